// Stand-in for the DI Server host: its business object commands, driven by the definitions in objects.xml.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MySqlConnector;

namespace SBODI_Server
{
    public partial class NodeClass
    {
        /// <summary>
        /// A section of an object: its table and fields, key first, and the column of each field
        /// </summary>
        private class Section
        {
            public string Name;
            public string Table;
            public bool Assigned;
            public string[] Fields;
            public string[] Columns;

            /// <summary>
            /// The condition on the key column, whose value is @p0
            /// </summary>
            public string ByKey => " WHERE `" + Columns[0] + "`=@p0";
        }

        private static readonly XNamespace Xs = "http://www.w3.org/2001/XMLSchema";
        private static readonly Dictionary<string, Section[]> Definitions = LoadDefinitions();

        private static Dictionary<string, Section[]> LoadDefinitions()
        {
            using (System.IO.Stream file = Assembly.GetExecutingAssembly().GetManifestResourceStream("objects.xml"))
                return XDocument.Load(file).Root.Elements("Object").ToDictionary(o => (string)o.Attribute("Name"), o => o.Elements("Section").Select(s =>
                {
                    string[][] fields = ((string)s.Attribute("Fields")).Split(',').Select(f => f.Split('=')).ToArray();
                    return new Section
                    {
                        Name = (string)s.Attribute("Name"),
                        Table = (string)s.Attribute("Table"),
                        Assigned = (bool?)s.Attribute("Assigned") ?? false,
                        Fields = fields.Select(f => f[0]).ToArray(),
                        Columns = fields.Select(f => f[f.Length - 1]).ToArray()
                    };
                }).ToArray());
        }

        /// <summary>
        /// The definition of the object that the element names
        /// </summary>
        private static Section[] Definition(string objectName)
        {
            return Definitions.TryGetValue(objectName ?? "", out Section[] sections) ? sections : throw new FaultException("Unknown object " + objectName);
        }

        /// <summary>
        /// The BO of an object command and its definition
        /// </summary>
        private static Section[] Definition(XElement command, out XElement bo)
        {
            bo = command.Descendants("BO").FirstOrDefault() ?? throw new FaultException("No BO in " + command.Name.LocalName);
            return Definition((string)bo.Element("AdmInfo")?.Element("Object"));
        }

        private static XElement Template(string objectName)
        {
            return Bom(objectName, Definition(objectName).Select(s => new XElement(s.Name, new XElement("row", s.Fields.Select(f => new XElement(f, ""))))).ToArray());
        }

        private static XElement Schema(string objectName)
        {
            XElement[] sections = Definition(objectName).Select(s => Element(s.Name, Element("row", s.Fields.Select(f => new XElement(Xs + "element",
                new XAttribute("name", f), new XAttribute("type", "xs:string"), new XAttribute("minOccurs", "0"))).ToArray(), "unbounded"))).ToArray();
            return new XElement(Xs + "schema", new XAttribute(XNamespace.Xmlns + "xs", Xs),
                Element("BOM", Element("BO", new[] { Element("AdmInfo", new XElement(Xs + "element", new XAttribute("name", "Object"), new XAttribute("type", "xs:string"))) }.Concat(sections).ToArray())));
        }

        /// <summary>
        /// An xs:element holding a sequence of the given elements
        /// </summary>
        private static XElement Element(string name, XElement[] children, string maxOccurs = null)
        {
            return new XElement(Xs + "element", new XAttribute("name", name), maxOccurs == null ? null : new XAttribute("maxOccurs", maxOccurs),
                new XElement(Xs + "complexType", new XElement(Xs + "sequence", children)));
        }

        private static XElement Element(string name, XElement child)
        {
            return Element(name, new[] { child });
        }

        /// <summary>
        /// The indexes of the section's fields that the row gives
        /// </summary>
        private static int[] Given(Section section, XElement row)
        {
            return Enumerable.Range(0, section.Fields.Length).Where(i => row.Element(section.Fields[i]) != null).ToArray();
        }

        private static string Key(Section main, XElement row)
        {
            string key = (string)row?.Element(main.Fields[0]);
            return string.IsNullOrEmpty(key) ? throw new FaultException("Missing key " + main.Fields[0]) : key;
        }

        private static XElement MainRow(Section[] sections, XElement bo)
        {
            return bo.Element(sections[0].Name)?.Element("row") ?? throw new FaultException("No row in " + sections[0].Name);
        }

        private XElement AddObject(XElement command)
        {
            Section[] sections = Definition(command, out XElement bo);
            using (MySqlConnection connection = Open())
            using (MySqlTransaction transaction = connection.BeginTransaction())
            {
                XElement row = MainRow(sections, bo);
                int[] given = Given(sections[0], row).Where(i => i > 0 || !sections[0].Assigned).ToArray();
                // The given fields go straight into the table as text, with no check of required
                // or valid values. The DI Server host validates an object before it adds it.
                Insert(connection, sections[0], given, given.Select(i => (string)row.Element(sections[0].Fields[i])).ToArray());
                string key = sections[0].Assigned ? (string)Rows(connection, "SELECT LAST_INSERT_ID() AS id")[0].Element("id") : Key(sections[0], row);
                foreach (Section section in sections.Skip(1))
                    foreach (XElement line in bo.Element(section.Name)?.Elements("row") ?? Enumerable.Empty<XElement>())
                    {
                        int[] fields = new[] { 0 }.Concat(Given(section, line).Where(i => i > 0)).ToArray();
                        Insert(connection, section, fields, fields.Select(i => i == 0 ? key : (string)line.Element(section.Fields[i])).ToArray());
                    }
                transaction.Commit();
                return new XElement("RetKey", key);
            }
        }

        private static void Insert(MySqlConnection connection, Section section, int[] fields, string[] values)
        {
            Execute(connection, "INSERT INTO " + section.Table + " (" + string.Join(",", fields.Select(i => "`" + section.Columns[i] + "`")) + ") VALUES ("
                + string.Join(",", fields.Select((_, n) => "@p" + n)) + ")", values);
        }

        private XElement GetByKey(XElement command)
        {
            string objectName = Value(command, "Object");
            Section[] sections = Definition(objectName);
            string key = Key(sections[0], command);
            using (MySqlConnection connection = Open())
            {
                XElement[] found = sections.Select(s => new XElement(s.Name, Rows(connection, "SELECT " + string.Join(",", s.Fields.Select((f, i) => "`" + s.Columns[i] + "` AS `" + f + "`"))
                    + " FROM " + s.Table + s.ByKey, key))).ToArray();
                if (!found[0].HasElements)
                    throw new FaultException("No " + objectName + " with key " + key);
                return Bom(objectName, found);
            }
        }

        private XElement UpdateObject(XElement command)
        {
            Section[] sections = Definition(command, out XElement bo);
            XElement row = MainRow(sections, bo);
            int[] given = Given(sections[0], row);
            // Only the main row is updated, and any line sections in the BO are ignored. The DI
            // Server host's UpdateObject also applies the lines that are sent.
            Change(sections, Key(sections[0], row), string.Join(",", given.Select((i, n) => "`" + sections[0].Columns[i] + "`=@p" + (n + 1))),
                given.Select(i => (string)row.Element(sections[0].Fields[i])).ToArray());
            return null;
        }

        private XElement RemoveObject(XElement command)
        {
            Section[] sections = Definition(command, out XElement bo);
            string key = Key(sections[0], MainRow(sections, bo));
            using (MySqlConnection connection = Open())
            using (MySqlTransaction transaction = connection.BeginTransaction())
            {
                foreach (Section section in sections)
                    if (Execute(connection, "DELETE FROM " + section.Table + section.ByKey, key) == 0 && section == sections[0])
                        throw new FaultException("No " + section.Name + " row with key " + key);
                transaction.Commit();
            }
            return null;
        }

        /// <summary>
        /// Cancels (Cancelled=Y and DocStatus=C) or closes (DocStatus=C) a document
        /// </summary>
        private XElement CloseDocument(XElement command, bool cancel)
        {
            Section[] sections = Definition(command, out XElement bo);
            if (!sections[0].Fields.Contains("DocStatus"))
                throw new FaultException(sections[0].Name + " is not a document");
            Change(sections, Key(sections[0], MainRow(sections, bo)), cancel ? "Cancelled='Y',DocStatus='C'" : "DocStatus='C'", new string[0]);
            return null;
        }

        /// <summary>
        /// Updates the main row with the key; the values are @p1, @p2, ...
        /// </summary>
        private void Change(Section[] sections, string key, string assignments, string[] values)
        {
            using (MySqlConnection connection = Open())
                if (Execute(connection, "UPDATE " + sections[0].Table + " SET " + assignments + sections[0].ByKey, new object[] { key }.Concat(values).ToArray()) == 0)
                    throw new FaultException("No " + sections[0].Name + " row with key " + key);
        }

        private static int Execute(MySqlConnection connection, string sql, params object[] values)
        {
            using (MySqlCommand cmd = Command(connection, sql, values))
                return cmd.ExecuteNonQuery();
        }
    }
}

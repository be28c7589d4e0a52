// Stand-in for the DI Server host's COM class SBODI_Server.NodeClass: it answers the library's SOAP
// envelopes from a MariaDB company database, through MySqlConnector. It models no licensing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using MySqlConnector;

namespace SBODI_Server
{
    /// <summary>
    /// The host's node: one SOAP envelope in, one out
    /// </summary>
    public interface Node
    {
        string Interact(string sInput);
    }

    /// <summary>
    /// A command that can't be carried out; its text becomes the fault's reason
    /// </summary>
    public class FaultException : Exception
    {
        public FaultException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Answers the command of an envelope; sessions live in one static table
    /// </summary>
    public partial class NodeClass : Node
    {
        private static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Dis = "http://www.sap.com/SBO/DIS";
        private static readonly ConcurrentDictionary<string, Session> Sessions = new ConcurrentDictionary<string, Session>();

        /// <summary>
        /// A logged-in company user and the connection string of its database
        /// </summary>
        private class Session
        {
            public string ID;
            public string ConnectionString;
            public string UserCode;
        }

        private Session session;

        public string Interact(string sInput)
        {
            XElement command = null;
            object content;
            try
            {
                XElement envelope = XElement.Parse(sInput);
                command = envelope.Element(Env + "Body")?.Elements().FirstOrDefault() ?? throw new FaultException("No command in the envelope");
                if (command.Name.LocalName != "Login")
                {
                    string sessionID = (string)envelope.Element(Env + "Header")?.Element("SessionID");
                    if (sessionID == null || !Sessions.TryGetValue(sessionID, out session))
                        throw new FaultException("Unknown or ended session");
                }
                content = Run(command);
            }
            catch (Exception e) when (e is FaultException || e is MySqlException || e is XmlException)
            {
                return Reply(new XElement(Env + "Fault",
                    new XElement(Env + "Code", new XElement(Env + "Value", "env:Receiver")),
                    new XElement(Env + "Reason", new XElement(Env + "Text", e.Message))));
            }
            return Reply(new XElement(Dis + (command.Name.LocalName + "Response"), new XAttribute(XNamespace.Xmlns + "dis", Dis), content));
        }

        private static string Reply(XElement inBody)
        {
            return new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "env", Env),
                new XElement(Env + "Body", inBody)).ToString(SaveOptions.DisableFormatting);
        }

        private object Run(XElement command)
        {
            switch (command.Name.LocalName)
            {
                case "Login": return Login(command);
                case "Logout": Sessions.TryRemove(session.ID, out _); return null;
                case "ExecuteSQL": return Bom("oRecordset", new XElement("Recordset", Rows(Value(command, "DoQuery"))));
                case "GetBusinessObjectTemplate": return Template(Value(command, "Object"));
                case "GetBusinessObjectXmlSchema": return Schema(Value(command, "Object"));
                case "AddObject": return AddObject(command);
                case "GetByKey": return GetByKey(command);
                case "UpdateObject": return UpdateObject(command);
                case "RemoveObject": return RemoveObject(command);
                case "CancelObject": return CloseDocument(command, true);
                case "CloseObject": return CloseDocument(command, false);
                case "Format_DateToString": return new XElement("Result", Date(command, "inDate").ToString((string)Company().Element("DateFormat"), CultureInfo.InvariantCulture));
                case "Format_StringToDate": return new XElement("Result", Text(Date(command, "inStr", (string)Company().Element("DateFormat"))));
                case "Format_MoneyToString": return MoneyToString(command);
                case "GetSystemCurrency": return new XElement("Currency", (string)Company().Element("SysCurrncy"));
                case "GetLocalCurrency": return new XElement("Currency", (string)Company().Element("MainCurncy"));
                case "GetCurrencyRate": return CurrencyRate(command);
                case "GetBPList": return BPList(command);
                case "GetDueDate": return DueDate(command);
                case "GetItemPrice": return ItemPrice(command);
                case "GetObjectPermission": return ObjectPermission(command);
                default: throw new FaultException("Unknown command " + command.Name.LocalName);
            }
        }

        private XElement Login(XElement command)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
            {
                Server = Value(command, "DatabaseServer"),
                Database = Value(command, "DatabaseName"),
                UserID = Value(command, "DatabaseUsername"),
                Password = Value(command, "DatabasePassword"),
                AllowUserVariables = true,
                IgnoreCommandTransaction = true
            };
            session = new Session { ID = Guid.NewGuid().ToString("N"), ConnectionString = builder.ConnectionString, UserCode = Value(command, "CompanyUsername") };
            if (Rows("SELECT INTERNAL_K FROM OUSR WHERE USER_CODE=@p0 AND UserPassword=@p1", session.UserCode, Value(command, "CompanyPassword")).Length == 0)
                throw new FaultException("Wrong company user name or password");
            Sessions[session.ID] = session;
            return new XElement("SessionID", session.ID);
        }

        /// <summary>
        /// The text of a parameter element of the command; a missing one is a fault
        /// </summary>
        private static string Value(XElement command, string name)
        {
            return (string)command.Element(name) ?? throw new FaultException("Missing " + name);
        }

        private static XElement Bom(string objectName, params object[] sections)
        {
            return new XElement("BOM", new XElement("BO", new XElement("AdmInfo", new XElement("Object", objectName)), sections));
        }

        private MySqlConnection Open()
        {
            MySqlConnection connection = new MySqlConnection(session.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs a statement whose values are the parameters @p0, @p1, ...; a row element per result row
        /// </summary>
        private XElement[] Rows(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
                return Rows(connection, sql, values);
        }

        private static XElement[] Rows(MySqlConnection connection, string sql, params object[] values)
        {
            using (MySqlCommand cmd = Command(connection, sql, values))
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                List<XElement> rows = new List<XElement>();
                while (reader.Read())
                    rows.Add(new XElement("row", Enumerable.Range(0, reader.FieldCount)
                        .Select(i => new XElement(XmlConvert.EncodeLocalName(reader.GetName(i)), Text(reader.GetValue(i))))));
                return rows.ToArray();
            }
        }

        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            MySqlCommand cmd = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }

        /// <summary>
        /// A column's value as the DI Server writes it: empty for NULL, dates as yyyyMMdd, numbers with a point
        /// </summary>
        private static string Text(object value)
        {
            if (value is DateTime date)
                return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

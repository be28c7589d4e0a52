/*
 * Tests XMLCommon against real files. Each test instance makes its own temp folder; File writes
 * the given content to a new GUID-named file in it, and Dispose deletes the folder with everything
 * in it. The last test drives XMLCommon's in-memory editing: XmlControl loads a file into the
 * instance, later edits act on that loaded copy, and nothing reaches disk until Save.
 */
using System;
using System.IO;
using System.Xml;
using DIServer.Common;

namespace DIServer.Tests
{
    /// <summary>
    /// XMLCommon on files in a temp folder
    /// </summary>
    public class XmlTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("xmlcommon").FullName;
        private readonly XMLCommon xml = new XMLCommon();

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string File(string content)
        {
            string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".xml");
            // System.IO.File is written out because the method named File hides the class inside
            // this type.
            System.IO.File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void SettingsFileValues()
        {
            string path = File("<configuration><appSettings><add key=\"a\" value=\"1\" /></appSettings><title>Old</title></configuration>");
            xml.SetXmlFileValue(path, "a", "2");
            // Setting an existing key overwrites its value, and setting a new key adds one.
            xml.SetXmlFileValue(path, "b", "3");
            string a = null, b = null, missing = "kept";
            xml.GetXmlFileValue(path, "a", ref a);
            xml.GetXmlFileValue(path, "b", ref b);
            // A missing key leaves the ref argument as it was, so "kept" survives.
            xml.GetXmlFileValue(path, "c", ref missing);
            Assert.Equal(new[] { "2", "3", "kept" }, new[] { a, b, missing });

            xml.SaveXMLTextValue(path, "title", "New");
            Assert.Equal("New", xml.GetXMLFromFile(path).SelectSingleNode("//title").InnerText);
        }

        [Fact]
        public void FileNodesAreInsertedFoundAndRemoved()
        {
            string path = File("<company><departments /></company>");
            xml.InsertNode(path, "departments", "D1", "department", new[] { "name", "phone" }, new[] { "Sales", "123" });
            // This makes department D2 with two manager and two employee children, in that order.
            xml.InsertDepartmentNode(path, "departments", "D2", "department", "manager", new[] { "Ann", "Bob" }, "employee", new[] { "Cy", "Di" });

            XmlDocument doc = xml.GetXMLFromFile(path);
            // InnerText joins the children's text, so the expected strings show both content and
            // order.
            Assert.Equal("Sales123", doc.SelectSingleNode("//department[@value='D1']").InnerText);
            Assert.Equal("AnnBobCyDi", doc.SelectSingleNode("//department[@value='D2']").InnerText);
            Assert.True(xml.IsExist(doc, "manager", "D2", "Bob", "department", "D2"));
            // The same manager under D2 must not be found when D1 is asked for.
            Assert.False(xml.IsExist(doc, "manager", "D2", "Bob", "department", "D1"));

            XmlDocument line = new XmlDocument();
            line.LoadXml("<lines><line><a>1</a><b>2</b></line></lines>");
            // The line from another document must end up under departments with its text "12", and
            // the call returns the target document.
            Assert.Equal("12", xml.InsertNodeToXMLDocument(doc, line.DocumentElement, "departments").SelectSingleNode("//departments/line").InnerText);

            // Only D1 is removed; D2 stays in the file.
            xml.RemoveNode(path, "departments", "department", "D1");
            Assert.False(xml.IsNodeExist(path, "department", "D1"));
            Assert.True(xml.IsNodeExist(path, "department", "D2"));
        }

        [Fact]
        public void EditsInMemoryAreSaved()
        {
            string path = File("<root><shop><item>A</item><name>N</name></shop><rows><row><id>1</id></row><row><id>2</id></row></rows></root>");
            // XmlControl must come first, because Replace, InsertElement, Delete, GetData and Save
            // all work on the document it loads.
            xml.XmlControl(path);
            xml.Replace("/root/shop/name", "M");
            xml.InsertElement("/root/shop", "offer", "kind", "k", "B");
            xml.InsertElement("/root/shop", "note", "C");
            xml.Delete("/root/shop/item");
            // GetData returns the two row children of /root/rows.
            Assert.Equal(2, xml.GetData("/root/rows").Count);
            xml.Save();

            // The expected XML shows the item deleted, the name replaced, and the offer and note
            // appended in call order.
            Assert.Equal("<shop><name>M</name><offer kind=\"k\">B</offer><note>C</note></shop>", xml.GetXMLFromFile(path).SelectSingleNode("/root/shop").OuterXml);
        }
    }
}

/*
 * Checks the business-object classes end to end. Templates come back as XmlDocuments and are
 * filled through XPath with Fill. They are submitted as OuterXml strings, and results are read
 * back through SQL selects whose rows are row elements. AddOrder is the shared helper that builds
 * and adds an order, and two tests rely on its returned key. Every test uses the Session imported
 * from Company and makes its own codes with Unique. Failure is detected by Fault appearing in the
 * returned XML, not by exceptions.
 */
using System.Linq;
using System.Xml;
using DIModel;
using DIServer;
using DIServer.Common;
using static DIServer.Tests.Company;

namespace DIServer.Tests
{
    /// <summary>
    /// Business objects through the stand-in
    /// </summary>
    public class ObjectTests
    {
        /// <summary>
        /// Sets the text of the first node matching xpath and returns the same document, so calls
        /// can be nested. SelectSingleNode gives null when nothing matches, so a wrong path throws
        /// NullReferenceException instead of being skipped.
        /// </summary>
        private static XmlDocument Fill(XmlDocument doc, string xpath, string value)
        {
            doc.SelectSingleNode(xpath).InnerText = value;
            return doc;
        }

        private static string AddOrder(params string[] items)
        {
            // The date is written as yyyyMMdd text before any lines are built.
            XmlDocument order = Fill(new Order().GetEmptyOrderXml(Session), "//Documents/row/DocDate", "20261215");
            // The template's first line row is the pattern. Each item gets a deep clone of it, so
            // every line keeps the pattern's other fields.
            XmlNode line = order.SelectSingleNode("//Document_Lines/row");
            foreach (string item in items)
            {
                // AppendChild returns the appended node, so copy is the clone now in the document.
                // The deep clone is what gives it the ItemCode and Quantity children that are set
                // next.
                XmlNode copy = line.ParentNode.AppendChild(line.CloneNode(true));
                copy["ItemCode"].InnerText = item;
                copy["Quantity"].InnerText = "2.5";
            }
            // The pattern is removed only after cloning, so items "I1","I2" give an order of
            // exactly two lines, and no items give an order with no lines.
            line.ParentNode.RemoveChild(line);
            // The add call answers with a RetKey root; its text is the new order's key, which
            // callers use as DocEntry in SQL.
            return new Order().AddOrder(Session, order.OuterXml).SelectSingleNode("/RetKey").InnerText;
        }

        [Fact]
        public void TemplateHasEverySectionAndField()
        {
            XmlDocument bp = new BusinessParter().GetEmptyBPXml(Session);
            Assert.Equal("oBusinessPartners", bp.SelectSingleNode("/BOM/BO/AdmInfo/Object").InnerText);
            string[] fields = bp.SelectNodes("/BOM/BO/BusinessPartners/row/*").Cast<XmlNode>().Select(n => n.Name).ToArray();
            // The partner row must hold exactly 17 field elements, so adding or dropping a
            // template field breaks this count.
            Assert.Equal(17, fields.Length);
            Assert.Contains("PriceListNum", fields);
            // The contact row must have exactly two child elements, both empty.
            Assert.Equal(new[] { "", "" }, Texts(bp, "/BOM/BO/ContactEmployees/row/*"));
        }

        [Fact]
        public void SchemaNamesTheFields()
        {
            XmlDocument schema = new Item().GetEmptyItemXml(Session);
            Assert.Equal("schema", schema.DocumentElement.LocalName);
            Assert.NotNull(schema.SelectSingleNode("//*[@name='Items']//*[@name='ItemCode']"));
            XmlDocument item = new ExecuteSQL().GetBusinessObjectTemplate(Session, "oItems");
            // A null namespace lets the schema's own target namespace be used. Validate with a
            // null handler throws on the first schema error, which fails the test.
            item.Schemas.Add(null, new XmlNodeReader(schema));
            item.Validate(null);
        }

        [Fact]
        public void AddedPartnerAndOrderAreFound()
        {
            string code = Unique("C");
            BusinessParter partners = new BusinessParter();
            string added = partners.AddBusinessPartner(Session, new MBusinessParter_Info { CardCode = code, CardName = "Added", GroupCode = "100" });
            // The reply is compared as literal text, so any extra whitespace or declaration would
            // fail.
            Assert.Equal("<RetKey>" + code + "</RetKey>", added);
            Assert.True(partners.IsCardCodeExist(Session, code));
            // The inner join to OCPR returns a row only if adding the partner also created a
            // contact under the same CardCode.
            XmlDocument bp = partners.SelectBP(Session, "select c.CardType, c.GroupCode, p.CardCode as Contact from OCRD c join OCPR p on p.CardCode=c.CardCode where c.CardCode='" + code + "'");
            Assert.Equal(new[] { "C", "100", code }, Texts(bp, "//row/*"));

            string docEntry = AddOrder("I1", "I2");
            XmlDocument lines = new Order().SelectOrder(Session, "select ItemCode, Quantity from RDR1 where DocEntry=" + docEntry + " order by ItemCode");
            Assert.Equal(new[] { "I1", "I2" }, Texts(lines, "//row/ItemCode"));
            // Invariant culture makes "2.5" parse the same whatever the machine's decimal
            // separator is.
            Assert.Equal(2.5m, decimal.Parse(Texts(lines, "//row/Quantity")[0], System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void GetByKeyReadsEveryField()
        {
            string code = Unique("I");
            // Inner Fill sets ItemCode, outer sets ItemName, both on the generic oItems template.
            XmlDocument item = Fill(Fill(new ExecuteSQL().GetBusinessObjectTemplate(Session, "oItems"), "//Items/row/ItemCode", code), "//Items/row/ItemName", "Bolt");
            Fill(Fill(item, "//ItemPrices/row/PriceList", "1"), "//ItemPrices/row/Price", "3.5");
            new ExecuteSQL().AddObject(Session, item.OuterXml);

            XmlDocument found = new Item().GetIteminfo(Session, code);
            // The item row read back must have exactly three fields, the third empty.
            Assert.Equal(new[] { code, "Bolt", "" }, Texts(found, "//Items/row/*"));
            // The price row must carry the item's own code, so GetIteminfo joins prices to the
            // item.
            Assert.Equal(code, found.SelectSingleNode("//ItemPrices/row/ItemCode").InnerText);

            MUser_Info manager = new User().GetUser(Session, "manager");
            Assert.Equal("Y", manager.Superuser);
            Assert.Equal("", manager.eMail);
            // An unknown user gives null rather than a Fault document.
            Assert.Null(new User().GetUser(Session, "nobody"));
        }

        [Fact]
        public void UpdateUserChangesSuperuser()
        {
            string clerk = Unique("U");
            // The user is inserted by plain SQL, so it exists without going through User.
            Sql("insert into OUSR (USER_CODE, U_NAME, eMail) values ('" + clerk + "', 'Clerk', 'clerk@example.com')");
            User users = new User();
            MUser_Info info = users.GetUser(Session, clerk);
            info.Superuser = "Y";
            Assert.DoesNotContain(Fault, users.UpdateUser(Session, info).OuterXml);

            Assert.True(users.IsAdmin(Session, clerk));
            // Only Superuser was changed, and the update must leave eMail as it was stored.
            Assert.Equal("clerk@example.com", users.GetUser(Session, clerk).eMail);
            // Reading another user must not change the info object already returned, so its
            // UserCode still names the clerk.
            users.GetUser(Session, "manager");
            Assert.Equal(clerk, info.UserCode);
        }

        [Fact]
        public void DeletedMessageIsGone()
        {
            DI_Message messages = new DI_Message();
            XmlDocument message = Fill(messages.GetMessageTemplate(Session), "//Subject", "Hello");
            string code = messages.addMessage(Session, message.OuterXml).SelectSingleNode("/RetKey").InnerText;

            Assert.DoesNotContain(Fault, messages.DeleteMessage(Session, code).OuterXml);
            // Code is compared unquoted, as a number, so the key must be numeric text.
            Assert.Equal(0, new XMLCommon().RowCount(messages.GetMessage(Session, "select Code from OALR where Code=" + code)));
            // Deleting the same code again must fault, so a second delete is not silently
            // accepted.
            Assert.Contains(Fault, messages.DeleteMessage(Session, code).OuterXml);
        }

        [Fact]
        public void CancelAndCloseMarkDocuments()
        {
            string cancelled = AddOrder("I1"), closed = AddOrder("I1");
            ExecuteSQL sql = new ExecuteSQL();
            // Cancel and close take a whole order document, identified only by the DocEntry filled
            // into the empty template.
            sql.CancelBusinessObject(Session, Fill(new Order().GetEmptyOrderXml(Session), "//DocEntry", cancelled).OuterXml);
            sql.CloseBusinessObject(Session, Fill(new Order().GetEmptyOrderXml(Session), "//DocEntry", closed).OuterXml);

            XmlDocument docs = new Order().SelectOrder(Session, "select Cancelled, DocStatus from ORDR where DocEntry in (" + cancelled + "," + closed + ") order by DocEntry");
            // Columns come as Cancelled then DocStatus per row. The cancelled order, added first,
            // is expected first with Y,C, and the closed one with N,C. Both end with status C.
            Assert.Equal(new[] { "Y", "C", "N", "C" }, Texts(docs, "//row/*"));
            // Cancelling a business-partner document must fault.
            Assert.Contains(Fault, sql.CancelBusinessObject(Session, Fill(new BusinessParter().GetEmptyBPXml(Session), "//CardCode", "C1").OuterXml).InnerXml);
        }

        [Fact]
        public void MissingObjectKeyOrRowIsFault()
        {
            ExecuteSQL sql = new ExecuteSQL();
            // An unknown object type, an unknown key, an update of a missing item and an add of a
            // blank template must each give Fault.
            Assert.Contains(Fault, sql.GetBusinessObjectTemplate(Session, "oNothing").InnerXml);
            Assert.Contains(Fault, new Item().GetIteminfo(Session, "nosuch").InnerXml);
            XmlDocument unknown = Fill(sql.GetBusinessObjectTemplate(Session, "oItems"), "//ItemCode", "nosuch");
            Assert.Contains(Fault, sql.UpdateBusinessObject(Session, unknown.OuterXml).InnerXml);
            Assert.Contains(Fault, sql.AddObject(Session, sql.GetBusinessObjectTemplate(Session, "oItems").OuterXml).InnerXml);
        }
    }
}

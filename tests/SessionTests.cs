/*
 * Covers sessions and SQL-backed reads. Login returns either a session string or text starting
 * with "Error", and the string is then passed to query calls until Logout ends it. Queries return
 * row elements that the tests read with Texts and count with RowCount. Most tests seed rows
 * directly through Sql under a prefix from Unique, then filter on that prefix so only their own
 * rows are seen.
 */
using System.Collections;
using System.Xml;
using DIServer;
using DIServer.Common;
using static DIServer.Tests.Company;

namespace DIServer.Tests
{
    /// <summary>
    /// Login, logout, SQL queries, filtered and lookup lists, and the SQL parts of User
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void LoginGivesSessionThatLogoutEnds()
        {
            DIServerBase server = new DIServerBase();
            string session = server.Login(Logon());
            // The returned text is passed as the assertion message, so a failed login shows its
            // error.
            Assert.False(session.StartsWith("Error"), session);
            Assert.Equal(1, new XMLCommon().RowCount(new ExecuteSQL().xmlExecuteSQL(session, "select 1 as one")));

            server.Logout(session);
            // After Logout the same session string must give Fault on any query.
            Assert.Contains(Fault, new ExecuteSQL().xmlExecuteSQL(session, "select 1 as one").InnerXml);

            DIModel.MLogon_Info clerk = Logon();
            clerk.CompanyUserName = Unique("U");
            // The password contains XML-special characters and must still log in, so the value has
            // to survive escaping on its way through Login.
            clerk.CompanyPassword = "a<b&c";
            Sql("insert into OUSR (USER_CODE, UserPassword) values ('" + clerk.CompanyUserName + "', 'a<b&c')");
            Assert.False(server.Login(clerk).StartsWith("Error"));
        }

        /// <summary>
        /// One case has a wrong password and the other an unknown database; both must return text
        /// starting with "Error" rather than throw.
        /// </summary>
        [Theory]
        [InlineData("manager", "wrong", "SBODemo")]
        [InlineData("manager", "manager", "NoSuchCompany")]
        public void BadLoginGivesError(string user, string password, string database)
        {
            DIModel.MLogon_Info logon = Logon();
            logon.CompanyUserName = user;
            logon.CompanyPassword = password;
            logon.DataBaseName = database;
            Assert.StartsWith("Error", new DIServerBase().Login(logon));
        }

        [Fact]
        public void QueryGivesRowsWithEmptyNulls()
        {
            string prefix = Unique("Q");
            Sql("insert into OCRD (CardCode, CardName) values ('" + prefix + "1', 'First'), ('" + prefix + "2', 'Second')");

            XmlDocument rows = new BusinessParter().SelectBP(Session, "select CardCode, CardName, Phone1 from OCRD where CardCode like '" + prefix + "%' order by CardCode");
            Assert.Equal(2, new XMLCommon().RowCount(rows));
            Assert.Equal(new[] { "First", "Second" }, Texts(rows, "//row/CardName"));
            // Phone1 is null in both rows, yet both elements must exist with empty text rather
            // than be left out.
            Assert.Equal(new[] { "", "" }, Texts(rows, "//row/Phone1"));
            // A less-than sign inside the SQL must pass through intact; only "First" sorts below
            // 'S'.
            Assert.Equal(new[] { "First" }, Texts(new BusinessParter().SelectBP(Session, "select CardName from OCRD where CardCode like '" + prefix + "%' and CardName < 'S'"), "//row/CardName"));
        }

        [Fact]
        public void QueryErrorIsFault()
        {
            // A bad query comes back as text containing Fault rather than as an exception.
            Assert.Contains(Fault, Sql("select nothing from NoSuchTable"));
        }

        [Fact]
        public void ListAppliesEveryCondition()
        {
            string prefix = Unique("L");
            Sql("insert into OCRD (CardCode, CardName, CardType) values ('" + prefix + "1', 'Alpha', 'S'), ('" + prefix + "2', 'Beta', 'S'), ('" + prefix + "3', 'Alpha', 'C'), ('" + prefix + "4', 'O''Neil', 'S')");
            // Each condition value is an operator and a value joined by a bar, and all conditions
            // must hold together. Of the four seeded rows only row 1 is type S with a name
            // starting "Al".
            IDictionary conditions = new Hashtable { { "CardType", "=|S" }, { "CardName", "like|Al%" } };

            XmlDocument rows = new BusinessParter().GetBPList(Session, conditions, "select CardCode from OCRD where CardCode like '" + prefix + "%'");
            Assert.Equal(new[] { prefix + "1" }, Texts(rows, "//row/CardCode"));
            // The value contains an apostrophe and must still match row 4, so it has to reach the
            // SQL correctly escaped.
            rows = new BusinessParter().GetBPList(Session, new Hashtable { { "CardName", "=|O'Neil" } }, "select CardCode from OCRD where CardCode like '" + prefix + "%'");
            Assert.Equal(new[] { prefix + "4" }, Texts(rows, "//row/CardCode"));
        }

        [Fact]
        public void LookupsReturnTheirRows()
        {
            int code = UniqueNumber();
            string name = Unique("N");
            // The inserts rely on each table's column order, since no column names are given.
            Sql("insert into OUDP values (" + code + ", '" + name + "')");
            Sql("insert into OSLP values (" + code + ", '" + name + "')");
            // The currency code is the name's first three characters, while the name itself is
            // what is checked later.
            Sql("insert into OCRN values ('" + name.Substring(0, 3) + "', '" + name + "')");
            // Two groups are seeded, one of type C and one of type S with code minus one.
            // GetGroupCode("C") must return only the first.
            Sql("insert into OCRG values (" + code + ", '" + name + "', 'C'), (" + (code - 1) + ", 'Other', 'S')");
            Sql("insert into OITB values (" + code + ", '" + name + "')");
            Sql("insert into OUBR values (" + code + ", '" + name + "')");

            BOCommon lookups = new BOCommon();
            Assert.Contains(name, Texts(lookups.GetDepartment(Session), "//row/Name"));
            Assert.Contains(name, Texts(lookups.GetSalePerson(Session), "//row/slpname"));
            Assert.Contains(name, Texts(lookups.GetCurrency(Session), "//row/CurrName"));
            Assert.Contains(name, Texts(lookups.GetItemGroup(Session), "//row/ItmsGrpNam"));
            Assert.Contains(name, Texts(lookups.GetBranch(Session), "//row/Name"));
            string[] customerGroups = Texts(lookups.GetGroupCode(Session, "C"), "//row/GroupCode");
            Assert.Contains(code.ToString(), customerGroups);
            Assert.DoesNotContain((code - 1).ToString(), customerGroups);
            Assert.Contains("manager", Texts(lookups.GetAllPerson(Session), "//row/USER_CODE"));
        }

        [Fact]
        public void UserSqlFindsAdminAndKey()
        {
            string clerk = Unique("U");
            Sql("insert into OUSR (USER_CODE, U_NAME) values ('" + clerk + "', 'Clerk')");
            User users = new User();

            Assert.True(users.IsAdmin(Session, "manager"));
            Assert.False(users.IsAdmin(Session, clerk));
            Assert.False(users.IsAdmin(Session, "nobody"));
            // The key from GetUserInternalKey must equal the INTERNAL_K column read directly.
            Assert.Equal(Texts(new ExecuteSQL().xmlExecuteSQL(Session, "select INTERNAL_K from OUSR where USER_CODE='" + clerk + "'"), "//INTERNAL_K")[0],
                users.GetUserInternalKey(Session, clerk));
            // An unknown user gives null rather than an empty string.
            Assert.Null(users.GetUserInternalKey(Session, "nobody"));
        }
    }
}

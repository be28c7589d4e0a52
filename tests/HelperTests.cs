/*
 * Checks the helper commands of ExecuteSQL end to end against a company database, using Session,
 * Sql, Unique, UniqueNumber, Logon and Fault from the statically imported Company. Each test seeds
 * the rows it needs with Sql and reads answers out of the returned XmlDocument by XPath. Bad input
 * is expected to come back as a document whose inner XML contains Fault, not as an exception.
 */
using System.Globalization;
using System.Xml;
using DIServer;
using static DIServer.Tests.Company;

namespace DIServer.Tests
{
    /// <summary>
    /// The DI helper commands through ExecuteSQL
    /// </summary>
    public class HelperTests
    {
        private readonly ExecuteSQL sql = new ExecuteSQL();

        /// <summary>
        /// Gives null when the XPath matches nothing, so an assertion on a missing node fails on
        /// the value instead of throwing.
        /// </summary>
        private static string Text(XmlDocument doc, string xpath)
        {
            return doc.SelectSingleNode(xpath)?.InnerText;
        }

        [Fact]
        public void FormatsFollowTheCompany()
        {
            // The expected texts fix the company's formats. Dates are day.month.year with points,
            // and amounts have two decimals, points between groups and a comma for decimals, so
            // -1234567.891 rounds to -1.234.567,89.
            Assert.Equal("15.12.2026", Text(sql.xmlDateToString(Session, "20261215"), "/Result"));
            Assert.Equal("20261215", Text(sql.xmlStringToDate(Session, "15.12.2026"), "/Result"));
            Assert.Equal("-1.234.567,89", Text(sql.xmlMoneyToString(Session, "-1234567.891"), "/Result"));
            // Month 13 does not parse as yyyyMMdd, and 12,5x is not a number, so both calls end as
            // faults.
            Assert.Contains(Fault, sql.xmlDateToString(Session, "20261345").InnerXml);
            Assert.Contains(Fault, sql.xmlMoneyToString(Session, "12,5x").InnerXml);
        }

        [Fact]
        public void CurrenciesAndRates()
        {
            Assert.Equal("USD", Text(sql.xmlGetSystemCurrency(Session), "/Currency"));
            Assert.Equal("EUR", Text(sql.xmlGetLocalCurrency(Session), "/Currency"));
            // Seeds exactly one USD rate, on 20261215, so the lookup for that day gives 1.25 and
            // the lookup for 20261216 finds no row and faults. EUR, the local currency, gets 1
            // without any ORTT row.
            Sql("delete from ORTT where Currency='USD'; insert into ORTT values ('20261215', 'USD', 1.25)");

            Assert.Equal(1.25m, decimal.Parse(Text(sql.xmlGetCurrenceRate(Session, "USD", "20261215"), "/Rate"), CultureInfo.InvariantCulture));
            Assert.Equal("1", Text(sql.xmlGetCurrenceRate(Session, "EUR", "20261216"), "/Rate"));
            Assert.Contains(Fault, sql.xmlGetCurrenceRate(Session, "USD", "20261216").InnerXml);
        }

        [Fact]
        public void PartnerListsDueDatesAndPrices()
        {
            string customer = Unique("C"), supplier = Unique("S"), item = Unique("I");
            int terms = UniqueNumber();
            // Worked: 20260131 plus one month clamps to 20260228, and ten more days give 20260310.
            // The supplier has no terms group, so the left join yields zero and its due date stays
            // 20260131.
            Sql("insert into OCTG values (" + terms + ", '1M10', 1, 10)");
            Sql("insert into OCRD (CardCode, CardType, PayTermsGrpCode, PriceListNum) values ('" + customer + "', 'C', " + terms + ", 2), ('" + supplier + "', 'S', null, null)");
            // List 1 prices the item at 10 EUR and list 2 at 20 USD. The customer uses list 2,
            // while the supplier's null list falls back to list 1.
            Sql("insert into ITM1 values ('" + item + "', 1, 10, 'EUR'), ('" + item + "', 2, 20, 'USD')");

            string[] customers = Texts(sql.xmlGetBPList(Session, "cCustomer"), "//row/CardCode");
            Assert.Contains(customer, customers);
            Assert.DoesNotContain(supplier, customers);
            Assert.Contains(supplier, Texts(sql.xmlGetBPList(Session, "S"), "//row/CardCode"));
            Assert.Contains(Fault, sql.xmlGetBPList(Session, "X").InnerXml);

            Assert.Equal("20260310", Text(sql.xmlGetDueDate(Session, "20260131", customer), "/DueDate"));
            Assert.Equal("20260131", Text(sql.xmlGetDueDate(Session, "20260131", supplier), "/DueDate"));
            Assert.Contains(Fault, sql.xmlGetDueDate(Session, "20260131", "nobody").InnerXml);

            XmlDocument price = sql.xmlGetItemPrice(Session, customer, item, "1", "20261215");
            Assert.Equal(20m, decimal.Parse(Text(price, "//Price"), CultureInfo.InvariantCulture));
            Assert.Equal("USD", Text(price, "//Currency"));
            Assert.Equal(10m, decimal.Parse(Text(sql.xmlGetItemPrice(Session, supplier, item, "1", "20261215"), "//Price"), CultureInfo.InvariantCulture));
            Assert.Contains(Fault, sql.xmlGetItemPrice(Session, supplier, "nosuch", "1", "20261215").InnerXml);
        }

        [Fact]
        public void PermissionIsFullForSuperuserElseUsr3()
        {
            string clerk = Unique("U");
            // The clerk has a USR3 row for oOrders only, so the lookup for oItems falls back to
            // none.
            Sql("insert into OUSR (USER_CODE, UserPassword) values ('" + clerk + "', 'pw'); insert into USR3 values ('" + clerk + "', 'oOrders', 'read')");
            DIModel.MLogon_Info logon = Logon();
            logon.CompanyUserName = clerk;
            logon.CompanyPassword = "pw";
            string clerkSession = new DIServerBase().Login(logon);

            Assert.Equal("full", Text(sql.xmlGetObjectPermission(Session, "oOrders"), "/Permission"));
            Assert.Equal("read", Text(sql.xmlGetObjectPermission(clerkSession, "oOrders"), "/Permission"));
            Assert.Equal("none", Text(sql.xmlGetObjectPermission(clerkSession, "oItems"), "/Permission"));
            Assert.Contains(Fault, sql.xmlGetObjectPermission(clerkSession, "oNothing").InnerXml);
        }
    }
}

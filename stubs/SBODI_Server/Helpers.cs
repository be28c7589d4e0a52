// Stand-in for the DI Server host: its helper commands (formats, currencies, partner lists, due dates,
// item prices and permissions), computed from the company database.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace SBODI_Server
{
    public partial class NodeClass
    {
        /// <summary>
        /// The company row of OADM
        /// </summary>
        private XElement Company()
        {
            XElement[] rows = Rows("SELECT MainCurncy, SysCurrncy, DateFormat, SumDec, DecSep, ThousSep FROM OADM");
            return rows.Length > 0 ? rows[0] : throw new FaultException("No company row in OADM");
        }

        /// <summary>
        /// A parameter in the given date format; one that does not parse is a fault
        /// </summary>
        private static DateTime Date(XElement command, string name, string format = "yyyyMMdd")
        {
            string text = Value(command, name);
            return DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                ? date : throw new FaultException(name + " is not a date in " + format + ": " + text);
        }

        private static decimal Amount(XElement command, string name)
        {
            string text = Value(command, name);
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount)
                ? amount : throw new FaultException(name + " is not an amount: " + text);
        }

        private XElement MoneyToString(XElement command)
        {
            decimal amount = Amount(command, "inMoney");
            XElement company = Company();
            NumberFormatInfo format = new NumberFormatInfo
            {
                NumberDecimalDigits = (int)company.Element("SumDec"),
                NumberDecimalSeparator = (string)company.Element("DecSep"),
                NumberGroupSeparator = (string)company.Element("ThousSep")
            };
            return new XElement("Result", amount.ToString("N", format));
        }

        private XElement CurrencyRate(XElement command)
        {
            string currency = Value(command, "Currency");
            DateTime day = Date(command, "Date");
            if (currency == (string)Company().Element("MainCurncy"))
                return new XElement("Rate", 1);
            XElement[] rates = Rows("SELECT Rate FROM ORTT WHERE Currency=@p0 AND RateDate=@p1", currency, day);
            return rates.Length > 0 ? new XElement("Rate", (string)rates[0].Element("Rate")) : throw new FaultException("No rate of " + currency + " on " + Text(day));
        }

        private XElement BPList(XElement command)
        {
            string type = Value(command, "CardType");
            switch (type)
            {
                case "cCustomer": type = "C"; break;
                case "cSupplier": type = "S"; break;
                case "cLid": type = "L"; break;
                case "C": case "S": case "L": break;
                default: throw new FaultException("Unknown CardType " + type);
            }
            return Bom("oBusinessPartners", new XElement("BusinessPartners", Rows("SELECT CardCode, CardName FROM OCRD WHERE CardType=@p0 ORDER BY CardCode", type)));
        }

        private XElement DueDate(XElement command)
        {
            DateTime refDate = Date(command, "refDate");
            string cardCode = Value(command, "CardCode");
            XElement[] terms = Rows("SELECT COALESCE(g.ExtraMonth, 0) AS ExtraMonth, COALESCE(g.ExtraDays, 0) AS ExtraDays FROM OCRD c LEFT JOIN OCTG g ON g.GroupNum=c.PayTermsGrpCode WHERE c.CardCode=@p0",
                cardCode);
            if (terms.Length == 0)
                throw new FaultException("Unknown business partner " + cardCode);
            return new XElement("DueDate", Text(refDate.AddMonths((int)terms[0].Element("ExtraMonth")).AddDays((int)terms[0].Element("ExtraDays"))));
        }

        private XElement[] ItemPrice(XElement command)
        {
            // Quantity and Date are only checked for form and then dropped. The price is always
            // the row of the partner's price list, or list 1 where the partner has none. The DI
            // Server host's GetItemPrice also weighs quantity and date, for special prices and
            // discounts.
            Amount(command, "Quantity");
            Date(command, "Date");
            string cardCode = Value(command, "CardCode"), itemCode = Value(command, "ItemCode");
            XElement[] prices = Rows("SELECT p.Price, p.Currency FROM OCRD c JOIN ITM1 p ON p.PriceList=COALESCE(c.PriceListNum, 1) WHERE c.CardCode=@p0 AND p.ItemCode=@p1",
                cardCode, itemCode);
            if (prices.Length == 0)
                throw new FaultException("No price of item " + itemCode + " for business partner " + cardCode);
            return new[] { prices[0].Element("Price"), prices[0].Element("Currency") };
        }

        private XElement ObjectPermission(XElement command)
        {
            string objectName = Value(command, "Object");
            Definition(objectName);
            XElement[] rows = Rows("SELECT CASE WHEN u.SUPERUSER='Y' THEN 'full' ELSE COALESCE(p.Permission, 'none') END AS Permission FROM OUSR u LEFT JOIN USR3 p ON p.UserCode=u.USER_CODE AND p.Object=@p1 WHERE u.USER_CODE=@p0",
                session.UserCode, objectName);
            return new XElement("Permission", rows.Length > 0 ? (string)rows[0].Element("Permission") : "none");
        }
    }
}

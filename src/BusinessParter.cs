/*
 * Builds business partner requests on ExecuteSQL: templates come from GetBusinessObjectTemplate
 * with "oBusinessPartners", adds go through AddObject and reads go through xmlExecuteSQL.
 * AddBusinessPartner fills a template from an MBusinessParter_Info before submitting it, while
 * GetBPList and IsCardCodeExist build SQL text before querying.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Collections;
using System.Text;

namespace DIServer
{
    /// <summary>
    /// 业务伙伴的数据接口类
    /// </summary>
    public class BusinessParter
    {
        protected DIServer.ExecuteSQL obj = new ExecuteSQL();

        public BusinessParter()
        {
        }
        /// <summary>
        /// 获得空的实体XML
        /// </summary>
        public XmlDocument GetEmptyBPXml(string SessionID)
        {
            return obj.GetBusinessObjectTemplate(SessionID, "oBusinessPartners");
        }

        /// <summary>
        /// USE AddObject to add BP
        /// </summary>
        public XmlDocument AddBP(string SessionID, string xmlBPObject)
        {
            return obj.AddObject(SessionID, xmlBPObject);
        }
        /// <summary>
        /// add a Business Parter
        /// </summary>
        public string AddBusinessPartner(string SessionID, DIModel.MBusinessParter_Info _info)
        {
            XmlDocument temp = GetEmptyBPXml(SessionID);
            // The template must hold at least two CardCode elements, and both get the same code;
            // with fewer, Item(1) is null and this line throws, as does any later XPath here that
            // matches nothing.
            temp.SelectNodes("//CardCode").Item(0).InnerText =_info.CardCode;
            temp.SelectNodes("//CardCode").Item(1).InnerText =_info.CardCode;
            temp.SelectSingleNode("//Address").InnerText =_info.Address;
            temp.SelectSingleNode("//CardForeignName").InnerText =_info.CardForeignName;
            temp.SelectSingleNode("//CardName").InnerText =_info.CardName;
            temp.SelectSingleNode("//ContactPerson").InnerText =_info.ContactPerson;
            temp.SelectSingleNode("//Currency").InnerText =_info.Currency;
            temp.SelectSingleNode("//Fax").InnerText =_info.Fax;
            temp.SelectSingleNode("//GroupCode").InnerText =_info.GroupCode;
            temp.SelectSingleNode("//Notes").InnerText =_info.Notes;
            temp.SelectSingleNode("//Phone1").InnerText =_info.Phone1;
            temp.SelectSingleNode("//Phone2").InnerText =_info.Phone2;
            temp.SelectSingleNode("//FreeText").InnerText =_info.FreeText;
            temp.SelectSingleNode("//EmailAddress").InnerText =_info.EmailAddress;
            temp.SelectSingleNode("//ZipCode").InnerText =_info.ZipCode;

            // Returns the result as a string, unlike AddBP, which returns the XmlDocument.
            return obj.AddObject(SessionID, temp.OuterXml).OuterXml;
        }
        /// <summary>
        /// sql to get BP info
        /// </summary>
        public XmlDocument SelectBP(string SessionID, string strSql)
        {
            return obj.xmlExecuteSQL(SessionID, strSql);
        }
        public XmlDocument GetBPList(string SessionID, System.Collections.IDictionary dict, string sql)
        {
            StringBuilder strBPList = new StringBuilder();
            StringBuilder strBuilder = new StringBuilder();

            // The two enumerators advance together, so the filters assume Keys and Values
            // enumerate in matching order; an empty dictionary leaves sql unchanged.
            IEnumerator keys = dict.Keys.GetEnumerator();
            IEnumerator values = dict.Values.GetEnumerator();
            string[] strarr = new string[2];
            string temp = "";

            for (int i = 0; i < dict.Count; i++)
            {
                keys.MoveNext();
                values.MoveNext();
                temp = (string)values.Current;
                // Each value reads "operator|text", and any parts after the second are dropped. A
                // value without '|' throws IndexOutOfRangeException, and a null value throws on
                // Split.
                strarr = temp.Split('|');
                // Example: key CardName with value "like|O'B%" appends " and  CardName like
                // N'O''B%' ". Only the text has its quotes doubled; the key and operator go in as
                // given, and sql must already end in a WHERE clause.
                strBuilder.Append(" and  " + keys.Current + " " + strarr[0] + " N'" + strarr[1].Replace("'", "''") + "' ");
            }
            strBPList.Append(sql + strBuilder.ToString());
            return this.SelectBP(SessionID, strBPList.ToString());

        }
        /// <summary>
        /// does the BP cardcode exist
        /// </summary>
        public bool IsCardCodeExist(string SessionID, string CardCode)
        {
            // A null CardCode is searched as an empty string, with single quotes doubled.
            string sql = "select cardcode from ocrd where cardcode=N'" + (CardCode ?? "").Replace("'", "''") + "' ";
            XmlDocument temp= obj.xmlExecuteSQL(SessionID, sql);
            XmlNode _node = temp.SelectSingleNode("//cardcode");
            if (_node != null)
            {
                // True only when a cardcode node exists and its text is not empty.
                if (_node.InnerText != "")
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }
}

/*
 * Gives purchase order access on ExecuteSQL: the "oPurchaseOrders" template, AddObject for adds
 * and xmlExecuteSQL for queries. GetPurchaseOrderList turns a dictionary of filters into AND
 * conditions, appends them to the sql the caller supplies, and runs the result through
 * SelectPurchaseOrder.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Collections;
using System.Text;

namespace DIServer
{
    /// <summary>
    /// 采购订单的数据接口类
    /// </summary>
    public class Purchase_Order
    {
        protected DIServer.ExecuteSQL obj = new ExecuteSQL();
        public Purchase_Order()
        {
        }
        /// <summary>
        /// get empty Purchase_Order xml
        /// </summary>
        public XmlDocument GetEmptyPurchaseOrderXml(string SessionID)
        {
            return obj.GetBusinessObjectTemplate(SessionID, "oPurchaseOrders");
        }
        /// <summary>
        /// add order to SAP
        /// </summary>
        public XmlDocument AddPurchaseOrder(string SessionID, string xmlPurchaseOrderObject)
        {
            return obj.AddObject(SessionID, xmlPurchaseOrderObject);
        }
        /// <summary>
        /// sql to get order info
        /// </summary>
        public XmlDocument SelectPurchaseOrder(string SessionID, string strSql)
        {
            return obj.xmlExecuteSQL(SessionID, strSql);
        }
        public XmlDocument GetPurchaseOrderList(string SessionID, System.Collections.IDictionary dict, string sql)
        {
            StringBuilder strPurchaseOrderList = new StringBuilder();
            StringBuilder strBuilder = new StringBuilder();

            // Both enumerators step once per entry, so the filters depend on Keys and Values
            // enumerating in the same order; with no entries, the sql runs unchanged.
            IEnumerator keys = dict.Keys.GetEnumerator();
            IEnumerator values = dict.Values.GetEnumerator();
            string[] strarr = new string[2];
            string temp = "";

            for (int i = 0; i < dict.Count; i++)
            {
                keys.MoveNext();
                values.MoveNext();
                temp = (string)values.Current;
                strarr = temp.Split('|');
                // Only the text after '|' has its single quotes doubled. Example: CardCode with
                // "<>|C'1" appends " and  CardCode <> N'C''1' "; sql must already have a WHERE
                // clause.
                strBuilder.Append(" and  " + keys.Current + " " + strarr[0] + " N'" + strarr[1].Replace("'", "''") + "' ");
            }
            strPurchaseOrderList.Append(sql + strBuilder.ToString());
            return this.SelectPurchaseOrder(SessionID, strPurchaseOrderList.ToString());

        }
    }
}

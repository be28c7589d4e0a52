/*
 * Gives sales order access on ExecuteSQL: GetEmptyOrderXml returns the "oOrders" template,
 * AddOrder submits caller-built XML through AddObject, and SelectOrder runs SQL text. GetOrderList
 * appends one AND condition per dictionary entry to the given sql before calling SelectOrder.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Collections;
using System.Text;

namespace DIServer
{
    /// <summary>
    /// 销售订单的数据接口类
    /// </summary>
    public class Order
    {
        protected DIServer.ExecuteSQL obj = new ExecuteSQL();
        public Order()
        {
        }
        /// <summary>
        /// get empty order xml
        /// </summary>
        public XmlDocument GetEmptyOrderXml(string SessionID)
        {
            return obj.GetBusinessObjectTemplate(SessionID, "oOrders");
        }
        /// <summary>
        /// add order to SAP
        /// </summary>
        public XmlDocument AddOrder(string SessionID, string xmlOrderObject)
        {
            return obj.AddObject(SessionID, xmlOrderObject);
        }
        /// <summary>
        /// sql to get order info
        /// </summary>
        public XmlDocument SelectOrder(string SessionID, string strSql)
        {
            return obj.xmlExecuteSQL(SessionID, strSql);
        }
        public XmlDocument GetOrderList(string SessionID, System.Collections.IDictionary dict, string sql)
        {
            StringBuilder strOrderList = new StringBuilder();
            StringBuilder strBuilder = new StringBuilder();

            // Keys and values advance together, which assumes they enumerate in matching order; an
            // empty dictionary runs sql as given.
            IEnumerator keys = dict.Keys.GetEnumerator();
            IEnumerator values = dict.Values.GetEnumerator();
            string[] strarr = new string[2];
            string temp = "";

            for (int i = 0; i < dict.Count; i++)
            {
                keys.MoveNext();
                values.MoveNext();
                temp = (string)values.Current;
                // Values read "operator|text"; without a '|', strarr[1] throws
                // IndexOutOfRangeException. Example: DocNum with "=|15" appends " and  DocNum =
                // N'15' ".
                strarr = temp.Split('|');
                strBuilder.Append(" and  " + keys.Current +" "+ strarr[0] +" N'"+ strarr[1].Replace("'", "''") +"' ");
            }
            // sql must already contain a WHERE clause, since every condition begins with " and ".
            strOrderList.Append(sql + strBuilder.ToString());
            return this.SelectOrder(SessionID, strOrderList.ToString());

      }

       

    }
}

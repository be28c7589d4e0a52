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
            StringBuilder strb = new StringBuilder();
            StringBuilder strb1 = new StringBuilder();

            IEnumerator f = dict.Keys.GetEnumerator();
            IEnumerator g = dict.Values.GetEnumerator();
            string[] str = new string[2];
            string temp = "";

            for (int i = 0; i < dict.Count; i++)
            {
                f.MoveNext();
                g.MoveNext();
                temp = (string)g.Current;
                str = temp.Split('|');
                strb1.Append(" and  " + f.Current.ToString() +" "+ str[0].ToString() +" N'"+ str[1].ToString().Replace("'", "''") +"' ");
            }
            strb.Append(sql + strb1.ToString());
            return this.SelectOrder(SessionID, strb.ToString());

      }

       

    }
}

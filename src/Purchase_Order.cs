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
                strb1.Append(" and  " + f.Current.ToString() + " " + str[0].ToString() + " N'" + str[1].ToString().Replace("'", "''") + "' ");
            }
            strb.Append(sql + strb1.ToString());
            return this.SelectPurchaseOrder(SessionID, strb.ToString());

        }
    }
}

/*
 * Wraps message objects ("oMessages") on ExecuteSQL: templates come from
 * GetBusinessObjectTemplate, adds go through AddObject, queries go through xmlExecuteSQL and
 * deletion goes through RemoveBusinessObject.
 */
using System.Data.SqlClient;
using System.Xml;

namespace DIServer
{
    /// <summary>
    /// 信息的接口类
    /// </summary>
    public class DI_Message
    {
        ExecuteSQL obj = new ExecuteSQL();
        /// <summary>
        /// get message template
        /// </summary>
        public XmlDocument GetMessageTemplate(string SessionID)
        {
            return obj.GetBusinessObjectTemplate(SessionID, "oMessages");
        }
        /// <summary>
        /// add xml msgObj to sap
        /// </summary>
        public XmlDocument addMessage(string SessionID, string xmlMsgObject)
        {
            return obj.AddObject(SessionID, xmlMsgObject);
        }
        /// <summary>
        /// get messgae xml
        /// </summary>
        public XmlDocument GetMessage(string SessionID, string Sql)
        {
            return obj.xmlExecuteSQL(SessionID, Sql);
        }
        /// <summary>
        /// delete a message
        /// </summary>
        public XmlDocument DeleteMessage(string SessionID, string ID)
        {
            XmlDocument xdc = this.GetMessageTemplate(SessionID);
            // Deletion sends an empty template with only Code set to ID; if the template has no
            // Code element, this throws NullReferenceException.
            xdc.SelectSingleNode("//Code").InnerText = ID;
            // The removal response replaces the template document and is what the caller gets
            // back.
            xdc=obj.RemoveBusinessObject(SessionID, xdc.OuterXml);
            return xdc;
        }

    }
}

/*
 * Gives user access on ExecuteSQL, with each method creating its own ExecuteSQL. SQL reads of OUSR
 * return the superuser flag and the internal key; GetUserinfo passes that key to xmlGetByKey for
 * the "oUsers" object, and GetUser maps the result onto MUser_Info. UpdateUser works the other
 * way, copying an MUser_Info into a fresh "oUsers" template and passing it to
 * UpdateBusinessObject.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace DIServer
{
    /// <summary>
    /// 系统用户的数据接口类
    /// </summary>
    public class User
    {
        /// <summary>
        /// GetUser overwrites this on every call and returns it, so the returned object is also
        /// held by this instance until the next call.
        /// </summary>
        protected DIModel.MUser_Info _info = new DIModel.MUser_Info();
        /// <summary>
        /// SelectUser info
        /// </summary>
        public XmlDocument SelectUser(string SessionID, string strSql)
        {
            ExecuteSQL obj = new ExecuteSQL();
            return obj.xmlExecuteSQL(SessionID, strSql);
        }

        /// <summary>
        /// check user is power user or not
        /// </summary>
        public bool IsAdmin(string SessionID, string UserID)
        {
            // A null UserID is searched as an empty string, with single quotes doubled.
            string sql = "SELECT SUPERUSER FROM OUSR WHERE USER_CODE=N'" + (UserID ?? "").Replace("'", "''") + "'";
            XmlDocument temp;
            XmlNodeList tempNode;
            ExecuteSQL mDb = new ExecuteSQL();

            temp = mDb.xmlExecuteSQL(SessionID, sql);
            tempNode = temp.SelectNodes("//SUPERUSER");

            // True only when the first SUPERUSER node's text is exactly "Y"; no row or any other
            // flag gives false.
            if (tempNode.Item(0) != null && tempNode.Item(0).InnerText == "Y")
                return true;
            return false;
        }
        public XmlDocument GetUserTemplate(string SessionID)
        {
            ExecuteSQL obj = new ExecuteSQL();
            return obj.GetBusinessObjectTemplate(SessionID, "oUsers");
        }
        /// <summary>
        /// get user info
        /// </summary>
        public XmlDocument GetUserinfo(string SessionID, string UserCode)
        {
            ExecuteSQL obj = new ExecuteSQL();
            string Object = "oUsers";
            string userKey = "";
            // When no user matches, GetUserInternalKey returns null and the key becomes
            // "<InternalKey></InternalKey> "; for internal key 5 it is
            // "<InternalKey>5</InternalKey> ".
            userKey = "<InternalKey>" + GetUserInternalKey(SessionID, UserCode) + "</InternalKey> ";

            return obj.xmlGetByKey(SessionID, Object, userKey);
        }
        /// <summary>
        /// get user Info object
        /// </summary>
        public DIModel.MUser_Info GetUser(string SessionID, string UserCode)
        {
            XmlDocument temp = this.GetUserinfo(SessionID, UserCode);
            // A fault is detected by a plain text search for "<env:Fault>" in the response, and in
            // that case null is returned.
            if (temp.InnerXml.Contains("<env:Fault>") == true)
                return null;
            else
            {
                try
                {
                    _info = new DIModel.MUser_Info();
                    // If any expected element is missing, Item(0) is null, and the
                    // NullReferenceException is caught below, so a partial response also yields
                    // null.
                    _info.InternalKey = temp.SelectNodes("//InternalKey").Item(0).InnerText;
                    _info.UserCode = temp.SelectNodes("//UserCode").Item(0).InnerText;
                    _info.UserName = temp.SelectNodes("//UserName").Item(0).InnerText;
                    _info.UserPassword = temp.SelectNodes("//UserPassword").Item(0).InnerText;
                    _info.Superuser = temp.SelectNodes("//Superuser").Item(0).InnerText;
                    _info.eMail = temp.SelectNodes("//eMail").Item(0).InnerText;
                    _info.MobilePhoneNumber = temp.SelectNodes("//MobilePhoneNumber").Item(0).InnerText;
                    _info.Defaults = temp.SelectNodes("//Defaults").Item(0).InnerText;
                    _info.FaxNumber = temp.SelectNodes("//FaxNumber").Item(0).InnerText;
                    _info.Department = temp.SelectNodes("//Department").Item(0).InnerText;
                    _info.Branch = temp.SelectNodes("//Branch").Item(0).InnerText;                                        
                    return _info;
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        ///  get user InternalKey
        /// </summary> 
        public string GetUserInternalKey(string SessionID, string UserCode)
        {
            string sql = "SELECT INTERNAL_K FROM OUSR WHERE USER_CODE=N'" + (UserCode ?? "").Replace("'", "''") + "'";
            XmlDocument temp;
            XmlNodeList tempNode;
            ExecuteSQL mDb = new ExecuteSQL();

            temp = mDb.xmlExecuteSQL(SessionID, sql);
            tempNode = temp.SelectNodes("//INTERNAL_K");

            // Returns null when no row comes back or the key text is empty.
            if (tempNode.Item(0) != null && tempNode.Item(0).InnerText != null && tempNode.Item(0).InnerText != "")
                return tempNode.Item(0).InnerText;
            return null;
        }
        /// <summary>
        /// updata user
        /// </summary>
        public XmlDocument UpdateUser(string SessionID, DIModel.MUser_Info info)
        {
            XmlDocument tempXml;
            ExecuteSQL obj = new ExecuteSQL();
            // Only the template fields listed here are set, and every XPath must match a node or
            // the assignment throws.
            tempXml =this.GetUserTemplate(SessionID);
            tempXml.SelectSingleNode("//InternalKey").InnerText = info.InternalKey;
            tempXml.SelectSingleNode("//UserCode").InnerText = info.UserCode;
            tempXml.SelectSingleNode("//UserName").InnerText = info.UserName;
            tempXml.SelectSingleNode("//UserPassword").InnerText = info.UserPassword;
            tempXml.SelectSingleNode("//Superuser").InnerText = info.Superuser;
            tempXml.SelectSingleNode("//eMail").InnerText = info.eMail;
            tempXml.SelectSingleNode("//MobilePhoneNumber").InnerText = info.MobilePhoneNumber;
            tempXml.SelectSingleNode("//Defaults").InnerText = info.Defaults;
            tempXml.SelectSingleNode("//FaxNumber").InnerText = info.FaxNumber;
            tempXml.SelectSingleNode("//Department").InnerText = info.Department;
            tempXml.SelectSingleNode("//Branch").InnerText = info.Branch;

            // Returns the UpdateBusinessObject response, not the filled template.
            return obj.UpdateBusinessObject(SessionID, tempXml.OuterXml);
        }
    }
}

using System;
using System.Linq;
using System.Xml;
using DIModel;
using DIServer;

namespace DIServer.Tests
{
    /// <summary>
    /// The company database that stubs/start-db.sh made, reached with the README's settings
    /// </summary>
    internal static class Company
    {
        /// <summary>
        /// The root of a fault reply, as the library's callers look for it
        /// </summary>
        public const string Fault = "<env:Fault>";

        private static readonly Lazy<string> session = new Lazy<string>(() => new DIServerBase().Login(Logon()));

        /// <summary>
        /// A session of manager, shared by the tests
        /// </summary>
        public static string Session => session.Value;

        public static MLogon_Info Logon()
        {
            return new MLogon_Info
            {
                DataBaseServer = Setting("DI_DB_SERVER", "localhost"),
                DataBaseName = Setting("DI_DB_NAME", "SBODemo"),
                DataBaseUserName = Setting("DI_DB_USER", "diserver"),
                DataBasePassword = Setting("DI_DB_PASSWORD", "diserver"),
                CompanyUserName = Setting("DI_COMPANY_USER", "manager"),
                CompanyPassword = Setting("DI_COMPANY_PASSWORD", "manager")
            };
        }

        private static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        /// <summary>
        /// A code no earlier run has used
        /// </summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static int UniqueNumber()
        {
            return Random.Shared.Next(1000, int.MaxValue);
        }

        public static string Sql(string strSql)
        {
            return new ExecuteSQL().xmlExecuteSQL(Session, strSql).OuterXml;
        }

        public static string[] Texts(XmlDocument doc, string xpath)
        {
            return doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }
    }
}

/*
 * Reads the login settings from environment variables, each with a built-in default, logs in
 * through DIServerBase, and uses the returned session string to print every row from
 * BOCommon.GetAllPerson, ask User.IsAdmin about manager and log out. A login result that starts
 * with Error counts as failure: it is written to standard error and the program exits with 1
 * without making any other call; otherwise it exits with 0.
 */
using System;
using System.Xml;
using DIModel;
using DIServer;
using DIServer.Common;

namespace DIServer.Example
{
    /// <summary>
    /// Logs in with the settings of the environment, shows the company's users and logs out
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            MLogon_Info logon = new MLogon_Info
            {
                DataBaseServer = Setting("DI_DB_SERVER", "localhost"),
                DataBaseName = Setting("DI_DB_NAME", "SBODemo"),
                DataBaseUserName = Setting("DI_DB_USER", "diserver"),
                DataBasePassword = Setting("DI_DB_PASSWORD", "diserver"),
                CompanyUserName = Setting("DI_COMPANY_USER", "manager"),
                CompanyPassword = Setting("DI_COMPANY_PASSWORD", "manager")
            };
            DIServerBase server = new DIServerBase();
            string session = server.Login(logon);
            if (session.StartsWith("Error"))
            {
                Console.Error.WriteLine(session);
                return 1;
            }
            Console.WriteLine("Session: " + session);
            foreach (XmlNode row in new BOCommon().GetAllPerson(session).SelectNodes("//row"))
                Console.WriteLine(row["INTERNAL_K"].InnerText + "\t" + row["USER_CODE"].InnerText + "\t" + row["U_NAME"].InnerText);
            Console.WriteLine("manager is admin: " + new User().IsAdmin(session, "manager"));
            server.Logout(session);
            return 0;
        }

        private static string Setting(string name, string fallback)
        {
            // Only an unset variable, which gives null, takes the fallback, because ?? replaces
            // null and nothing else.
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }
    }
}

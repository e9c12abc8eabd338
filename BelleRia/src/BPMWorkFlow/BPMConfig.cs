/*
 * Supplies the two connection strings used by the workflow database layer, each read on first use
 * and kept in a static field for later calls. ConnectionString first builds a string from the
 * database elements of Server.config; if that yields nothing, it falls back to the
 * ConnectionString_BPM app setting passed through PublicFuction.Decrypt. ConnectionStringToApp
 * reads an attribute from OUProviders/demoProvider.config. The setters replace the cached value,
 * and setting an empty value makes the next get read the files again.
 */
using System;
using System.Xml;
using System.Configuration;
using BelleRia.Base;

namespace BelleRia.BPMWorkFlow
{
    public class BPMConfig
    {
        private static String fieldConnectionString;
        private static String fieldConnectionStringToApp;

        public static string ConnectionString
        {
            get
            {
                // An empty cache, including one emptied through the setter, triggers a fresh read;
                // a non-empty value is returned without reading again.
                if (string.IsNullOrEmpty(fieldConnectionString))
                {
                    fieldConnectionString = ReadConnectionString();
                }
                // ReadConnectionString returns an empty string whenever Server.config or any of
                // its four elements cannot be read, and only that case reaches this fallback.
                if (string.IsNullOrEmpty(fieldConnectionString))
                {
                    fieldConnectionString = ReadConnectionString1();
                }
                return fieldConnectionString;
            }
            set { fieldConnectionString = value; }
        }

        public static String ConnectionStringToApp
        {
            get
            {
                if (string.IsNullOrEmpty(fieldConnectionStringToApp))
                {
                    fieldConnectionStringToApp = ReadConnectionStringToApp();
                }
                return fieldConnectionStringToApp;
            }
            set { fieldConnectionStringToApp = value; }
        }

        /// <summary>
        /// Errors from loading the file or finding the node are not caught here, so they reach the
        /// caller of ConnectionStringToApp.
        /// </summary>
        private static string ReadConnectionStringToApp()
        {
            string connStr = "";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("OUProviders/demoProvider.config");
            XmlNode nodeParent = xmlDoc.SelectSingleNode("/configuration/demoProvider/provider");
            connStr = nodeParent.Attributes["ConnectionString"].Value;
            return connStr;
        }

        private static string ReadConnectionString()
        {
            string connStr = "";
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load("Server.config");
                string server = xmlDoc.SelectSingleNode("/configuration/application/database/Server").InnerText.ToString();
                string uid = xmlDoc.SelectSingleNode("/configuration/application/database/Uid").InnerText.ToString();
                string password = xmlDoc.SelectSingleNode("/configuration/application/database/Password").InnerText.ToString();
                string database = xmlDoc.SelectSingleNode("/configuration/application/database/Database").InnerText.ToString();
                // For example, Server S1, Database D1, Uid U1 and Password P1 produce
                // server=S1;database=D1;UId=U1;Pwd='P1'.
                connStr = "server=" + server + ";database=" + database + ";UId=" + uid + ";Pwd='" + password + "'";
            }
            catch
            {
            }
            return connStr;
        }
        private static string ReadConnectionString1()
        {
            string connStr = "";

            connStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString_BPM"].ToString());
            return connStr;
        }
    }
}

/*
 * Holds application-wide settings in static fields, which are filled as a side effect of handling
 * a configuration section. OnApplicationStart records the application root and requests the
 * SysConfiguration section. When the configuration system hands that section to Create, Create
 * parses it as name/value pairs and copies the ConnectionString and ADOConnectionString keys into
 * the statics. Create itself returns null, so the object returned by GetConfig carries nothing.
 * The remaining connection strings are filled only through their setters.
 */
using System;
using System.Xml;
using System.Web;
using System.Configuration;
using System.Collections.Specialized;

namespace BelleRia.Base
{
    public class SysConfig : IConfigurationSectionHandler
    {
        #region IConfigurationSectionHandler 成员
        private static string appRoot;
        private static string fieldConnectionString;
        private static string cubeConnectionString;
        private static string dwConnectionString;
        private static string adoConnectionString;
        private static string gy;

        public Object Create(Object parent,
            Object configContext, XmlNode section)
        {
            NameValueCollection curSetting;

            try
            {
                NameValueSectionHandler sysSetting = new NameValueSectionHandler();
                // NameValueSectionHandler turns the section's entries into a key/value collection.
                curSetting = (NameValueCollection)sysSetting.Create(parent, configContext, section);

                if (curSetting != null)
                {
                    fieldConnectionString = ReadSetting(curSetting, "ConnectionString");
                    adoConnectionString = ReadSetting(curSetting, "ADOConnectionString");
                }
                else
                {
                    fieldConnectionString = String.Empty;
                    adoConnectionString = String.Empty;
                }
            }
            catch
            {
                // If parsing fails, both static strings keep whatever values they had before.
                curSetting = null;
            }

            return null;
        }
        public static void OnApplicationStart(String AppRoot)
        {
            appRoot = AppRoot;
            // The returned section object is ignored; the call is made only so that the section
            // handler runs.
            ConfigurationSettings.GetConfig("SysConfiguration");
        }

        #endregion

        #region 读取  Web.Config 变量 ReadSetting
        public static string ReadSetting(NameValueCollection settings, string key)
        {
            return ReadSetting(settings, key, false);
        }
        public static string ReadSetting(NameValueCollection settings, string key, Boolean bEncrypt)
        {
            try
            {
                // A missing key yields an empty string rather than null, and so does any failure
                // during the lookup.
                Object result = settings[key];
                if (result == null)
                    return String.Empty;

                if (!bEncrypt) return (string)result;
                return (string)result;

            }
            catch
            {
                return String.Empty;
            }
        }
        #endregion
        #region 常用配置参数

        public static string AppRoot
        {
            get { return appRoot; }
        }
        /// <summary>
        ///  获得数据库的链接路径
        /// </summary>
        public static string ConnectionString
        {
            get { return fieldConnectionString; }
            set { fieldConnectionString = value; }
        }
        /// <summary>
        ///  获得Olap数据库的链接路径
        /// </summary>
        public static string CubeConnectionString
        {
            // Create reads neither the cube nor the warehouse string, so both stay null until they
            // are assigned through their setters.
            get { return cubeConnectionString; }
            set { cubeConnectionString = value; }
        }
        /// <summary>
        ///  获得数据库的链接路径
        /// </summary>
        public static string DwConnectionString
        {
            get { return dwConnectionString; }
            set { dwConnectionString = value; }
        }
        /// <summary>
        /// 获得数据库ADO的链接路径
        /// </summary>
        public static string ADOConnectionString
        {
            get { return adoConnectionString; }
            set { adoConnectionString = value; }
        } 

        /// <summary>
        /// 获得数据库历史库ADO的链接路径
        /// </summary>
        public static string HistoryConnectionString
        {
            // Backed by the gy field, which within this class only this setter assigns.
            get { return gy; }
            set { gy = value; }
        }
        #endregion
    }
}

/*
 * Reads and writes parameters of the fixed ParamTypeID '10000000' in System_ParamValue and checks
 * user grants and the company name. Most checks read one ParamValueID, optionally per user through
 * ParamFlagName, and treat the text "1" as on and any other value, including a missing row, as
 * off. Lookups use SQL text with single quotes doubled by Escape, and reads use NOLOCK. IsPrintNew
 * combines a per-user row with the global row, and SetValue with a user builds the row's display
 * name from System_Users when it inserts or updates.
 */
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Linq;
using System.Data;

namespace BelleRia
{
    public class SystemUtil
    {
        public SystemUtil()
        { 
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string Escape(string value)
        {
            // Null becomes the empty string, and each ' becomes '' so the value stays inside a
            // quoted SQL literal. For example, ab'c becomes ab''c.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据参数代码获取相应的参数值
        /// </summary>
        /// <param name="ParamValueID">参数代码</param>
        /// <returns>参数值</returns>
        private string GetValue(string ParamValueID)
        {
            // The value comes through SystemParamValue rather than the direct queries below, so
            // its handling of missing or duplicate rows applies to every check that calls this
            // overload.
            SystemParamValue obj = new SystemParamValue();
            return obj.getParamValue("10000000", ParamValueID);
        }

        /// <summary>
        /// 根据参数代码获取相应的参数值
        /// </summary>
        /// <param name="ParamValueID">参数代码</param>
        /// <returns>参数值</returns>
        private string GetValueOld(string ParamValueID)
        {
            string sRet = string.Empty;
            // Any ParamFlagName matches, and ORDER BY ID makes the first row the one with the
            // lowest ID. If a per-user row has a lower ID than the global row, its value is the
            // one returned.
            string strSql = "select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = '10000000' and ParamValueID = '" + Escape(ParamValueID) + "' ORDER BY ID";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            if (table.Rows.Count > 0)
            {
                sRet = table.Rows[0][0].ToString();
            }

            return sRet;
        }

        /// <summary>
        /// 根据参数代码和标志代码获取相应的参数值
        /// </summary>
        /// <param name="ParamValueID">参数代码</param>
        /// <param name="ParamFlagName">要查询的标志代码</param>
        /// <returns>参数值</returns>
        private string GetValue(string ParamValueID, string ParamFlagName)
        {
            string sRet = string.Empty;
            // Both the code and the flag must match. No row gives the empty string, which the
            // callers read as off.
            string strSql = "select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = '10000000' and ParamValueID = '" + Escape(ParamValueID) + "' and ParamFlagName = '" + Escape(ParamFlagName) + "'";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            if (table.Rows.Count > 0)
            {
                sRet = table.Rows[0][0].ToString();
            }

            return sRet;
        }

        /// <summary>
        /// 根据参数代码和标志代码获取相应的参数值
        /// </summary>
        /// <param name="ParamValueID">参数代码</param>
        /// <param name="ParamFlagName">要查询的标志代码</param>
        /// <returns>参数值，若无资料，则返回'2'。</returns>
        private string GetValueNew(string ParamValueID, string ParamFlagName)
        {
            // Same query as the two-argument GetValue, but a missing row gives "2" instead of the
            // empty string. This lets IsPrintNew tell "no per-user row" apart from a stored "0".
            string sRet = "2";
            string strSql = "select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = '10000000' and ParamValueID = '" + Escape(ParamValueID) + "' and ParamFlagName = '" + Escape(ParamFlagName) + "'";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            if (table.Rows.Count > 0)
            {
                sRet = table.Rows[0][0].ToString();
            }

            return sRet;
        }

        /// <summary>
        /// 设置指定参数代码的值
        /// </summary>
        /// <param name="ParamValueID">参数代码</param>
        /// <param name="Value">参数值</param>
        public void SetValue(string ParamValueID, string Value)
        {
            // There is no ParamFlagName filter, so every row with this ParamValueID under the type
            // is overwritten, per-user rows included. If no row exists, nothing is inserted.
            string strSql = "update System_ParamValue set ParamValue = '" + Escape(Value) + "' where ParamTypeID = '10000000' and ParamValueID = '" + Escape(ParamValueID) + "'";
            DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 设置参数代码和标志代码的值
        /// </summary>
        /// <param name="ParamValueID">参数代码</param>
        /// <param name="ParamFlagName">要设置的标志代码</param>
        /// <param name="Value">参数值</param>
        public void SetValue(string ParamValueID, string ParamFlagName, string Value)
        {
            // One T-SQL batch does an upsert on the (ParamValueID, ParamFlagName) pair. It first
            // builds @ParamValueName from a prefix chosen by ParamValueID ('1' and '2' have their
            // own text, and others get '-') joined to the UserName whose UserID equals
            // ParamFlagName. If no such user exists, the variable stays NULL. The existing row is
            // then updated, or a new one is inserted, and OrderID is set to 0 in both cases.
            string strSql = "declare @ParamValueName varchar(200),@ParamValueID varchar(10) \r\nset @ParamValueID = '" + Escape(ParamValueID) + "' \r\nselect @ParamValueName = case when @ParamValueID = '1' then '发票是否自动跳号-' when @ParamValueID = '2' then '发票是否自动打印-' else '-' end +  UserName from System_Users WITH(NOLOCK) where UserID = '" + Escape(ParamFlagName) + "' \r\nif exists (select 1 from System_ParamValue WITH(NOLOCK) where ParamTypeID = '10000000' and ParamValueID = '" + Escape(ParamValueID) + "' and ParamFlagName = '" + Escape(ParamFlagName) + "')\r\nbegin \r\n  update System_ParamValue set ParamValue = '" + Escape(Value) + "',ParamValueName = @ParamValueName,OrderID = 0 where ParamTypeID = '10000000' and ParamValueID = '" + Escape(ParamValueID) + "' and ParamFlagName = '" + Escape(ParamFlagName) + "' \r\nend \r\nelse \r\nbegin \r\n  insert into System_ParamValue (ParamTypeID, ParamValueID, ParamFlagName, ParamValue,ParamValueName,OrderID) values ('10000000', '" + Escape(ParamValueID) + "', '" + Escape(ParamFlagName) + "', '" + Escape(Value) + "',@ParamValueName,0) \r\nend";
            DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 判断发票中显示列是否是分拆型
        /// </summary>
        /// <returns></returns>
        public bool IsSplit()
        {
            bool bRet = false;
            // Equals("1") is exact, so values such as "true", " 1" or "01" count as off.
            if (GetValue("72").Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断发票是否自动跳号
        /// </summary>
        /// <returns></returns>
        public bool IsAuto()
        {
            bool bRet = false;
            if (GetValue("1").Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断指定操作员发票是否自动跳号
        /// </summary>
        /// <param name="UserID">指定操作员</param>
        /// <returns></returns>
        public bool IsAuto(string UserID)
        {
            bool bRet = false;
            if (GetValue("1", UserID).Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断发票是否自动打印
        /// </summary>
        /// <returns></returns>
        public bool IsPrint()
        {
            bool bRet = false;
            // The global flag is read with GetValueOld, which does not filter on ParamFlagName and
            // returns the row with the lowest ID for code "2".
            if (GetValueOld("2").Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断指定操作员发票是否自动打印
        /// </summary>
        /// <param name="UserID">指定操作员</param>
        /// <returns>True:自动打印;False:不自动打印</returns>
        public bool IsPrint(string UserID)
        {
            bool bRet = false;
            if (GetValue("2", UserID).Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断指定操作员发票自动打印（根据指定用户标记和发票自动打印标记结合判断）
        /// </summary>
        /// <param name="UserID">指定操作员</param>
        /// <returns>True:自动打印;False:不自动打印</returns>
        public bool IsPrintNew(string UserID)
        {
            bool bRet = false;

            // The user's own row wins when it exists. Traced: with no row, "2" is returned and the
            // global IsPrint decides. With "1" the result is true, and with "0" or any other text
            // it is false even if the global flag is on. A stored "2" is handled the same as a
            // missing row.
            string strValue = GetValueNew("2", UserID);

            if (strValue.Equals("2"))
            {
                if (IsPrint())
                {
                    bRet = true;
                }
            }
            else if (strValue.Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断发票是否预览
        /// </summary>
        /// <returns></returns>
        public bool IsPreview()
        {
            bool bRet = false;
            if (GetValue("3").Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断是否需要结帐
        /// </summary>
        /// <returns></returns>
        public bool IsClosingNeed()
        {
            bool bRet = false;
            if (GetValue("7").Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 判断是否启用发票与夹打打发票捆绑的功能
        /// </summary>
        /// <returns></returns>
        public bool IsBillDEBindUse()
        {
            bool bRet = false;
            if (GetValue("23").Equals("1"))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 设置发票自动跳号
        /// </summary>
        /// <param name="Value">发票自动跳号标志值</param>
        /// <param name="UserID">用户编号</param>
        public void SetAuto(string Value, string UserID)
        {
            SetValue("1", UserID, Value);
        }

        /// <summary>
        /// 设置发票自动打印
        /// </summary>
        /// <param name="Value">发票自动打印标志值</param>
        /// <param name="UserID">用户编号</param>
        public void SetPrint(string Value, string UserID)
        {
            SetValue("2", UserID, Value);
        }

        /// <summary>
        /// 是否授权
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="GrantLitter"></param>
        /// <returns></returns>
        public bool IsGranted(string UserID, string GrantLitter)
        {
            bool bRet = false;
            // Only the first row for the user is read, and an unknown user gives false.
            string strSql = "SELECT SpecialFunction FROM [System_Users] WITH(NOLOCK) where UserID = '" + Escape(UserID) + "'";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            if (table.Rows.Count > 0)
            {
                string SpecialFunction2 = table.Rows[0][0].ToString();
                // The match needs commas on both sides of the grant code, so SpecialFunction must
                // be stored with leading and trailing commas. For ",A,B," and code "B", ",B," is
                // found and the result is true. For "A,B" and code "A", ",A," is not found and the
                // result is false.
                if (SpecialFunction2.IndexOf("," + GrantLitter + ",") != -1)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 获取单位名称
        /// </summary>
        /// <returns></returns>
        public string GetCompanyName()
        {
            string sRet = string.Empty;
            // TOP 1 without ORDER BY returns whichever row the server reads first when the table
            // holds more than one. An empty table gives the empty string.
            string strSql = "select top 1 CompanyName from System_Company WITH(NOLOCK)";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            if (table.Rows.Count > 0)
            {
                sRet = table.Rows[0][0].ToString();
            }

            return sRet;
        }
    }
}

/*
 * Manages published software versions in System_Version and their attached files in
 * System_VersionFiles. Most reads skip versions whose IsCanceled flag is set; GetVersionByName and
 * GetVersionFiles do not check it. Deleting a version only sets that flag, while deleting a file
 * removes its row. Versions are written through the System_Version_Add and System_Version_Update
 * procedures, which receive the acting user from SystemUsers.UserID. The search overload relies on
 * ConditionToDict to turn a delimited condition string into named filters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// 系统版本管理
    /// </summary>
    public class SystemVersion
    {
        /// <summary>
        /// 按查询条件查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetVersion(string condition)
        {
            // ConditionToDict returns null for a null or empty condition, and the indexers throw
            // when either key is absent. Callers must therefore send both SoftName and
            // VersionName, even with empty values, e.g. "SoftName∝§VersionName∝1.2".
            Dictionary<string, string> cond = ConditionToDict(condition);
            string SoftName = cond["SoftName"];
            string VersionName = cond["VersionName"];
            StringBuilder sql = new StringBuilder();
            // Joins System_Users twice to resolve the creator and last updater names. SystemType
            // 0, 1 and 2 are mapped to a display name, and any other value gives an empty string.
            sql.Append("SELECT a.*,u1.UserName AS CreateUserName,u2.UserName AS UpdateDateUserName, \r\n");
            sql.Append("CASE a.SystemType WHEN 0 THEN 'Windows' WHEN 1 THEN 'IOS' WHEN 2 THEN 'Android' ELSE '' END AS SystemTypeName\r\n");
            sql.Append("FROM System_Version a WITH(NOLOCK) \r\n");
            sql.Append("LEFT JOIN dbo.System_Users u1  WITH(NOLOCK) ON a.CreateUserID = u1.UserID\r\n");
            sql.Append("LEFT JOIN dbo.System_Users u2  WITH(NOLOCK) ON a.UpdateUserID = u2.UserID\r\n");
            sql.Append("WHERE a.IsCanceled = 0\r\n");
            // The emptiness test uses the untrimmed value, but the parameter below is trimmed. A
            // value of "  " therefore adds the filter with an empty pattern, LIKE '%%', which
            // matches every non-null SoftName.
            if (!string.IsNullOrEmpty(SoftName))
            {
                sql.Append("AND a.SoftName like '%'+@SoftName+'%'");
            }
            if (!string.IsNullOrEmpty(VersionName))
            {
                sql.Append("AND a.VersionName like '%'+@VersionName+'%'");
            }
            sql.Append("order by a.ID desc\r\n");
            ParameterList p = new ParameterList();
            // Both parameters are always added, even when their filter was not appended. A null
            // value is sent as an empty string.
            p.addParameter("@SoftName", SqlDbType.NVarChar, 100, (SoftName ?? string.Empty).Trim());
            p.addParameter("@VersionName", SqlDbType.NVarChar, 100, (VersionName ?? string.Empty).Trim());
            DataTable result = new DataTable();
            DataSource.Query(sql.ToString(), p, result);
            return result;
        }

        /// <summary>
        /// 按ID查询
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public DataTable GetVersion(long versionId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.*,u1.UserName AS CreateUserName FROM System_Version a WITH(NOLOCK) \r\n");
            sql.Append("LEFT JOIN dbo.System_Users u1  WITH(NOLOCK) ON a.CreateUserID = u1.UserID\r\n");
            // versionId is a long, so the formatted text is a plain number. A canceled or missing
            // ID yields an empty table.
            sql.AppendFormat("WHERE a.ID = {0} AND a.IsCanceled = 0\r\n", versionId);
            DataTable result = new DataTable();
            DataSource.Query(sql.ToString(), null, result);
            return result;
        }

        /// <summary>
        /// 查询所有附件
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public DataTable GetVersionFiles(long versionId)
        {
            // Returns the version's file rows without checking whether the version itself is
            // canceled; IsExistsFiles applies that check.
            string sql = string.Format("SELECT * FROM System_VersionFiles WHERE VersionID = {0}", versionId);
            DataTable result = new DataTable();
            DataSource.Query(sql, null, result);
            return result;
        }

        /// <summary>
        /// 按软件名称查询
        /// </summary>
        /// <param name="softName"></param>
        /// <returns></returns>
        public DataTable GetVersionByName(string softName)
        {
            // Exact name match with no IsCanceled filter, so canceled versions are returned too. A
            // null name is sent as an empty string.
            string sql = "SELECT * FROM System_Version WHERE SoftName =  @SoftName";
            ParameterList p = new ParameterList();
            p.addParameter("@SoftName", SqlDbType.NVarChar, 100, softName ?? string.Empty);
            DataTable result = new DataTable();
            DataSource.Query(sql, p, result);
            return result;
        }

        /// <summary>
        /// 查找是否存在附件
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public bool IsExistsFiles(long versionId)
        {
            bool result = false;
            // The subquery yields no ID when the version is canceled or missing. VersionID is then
            // compared with NULL, which matches nothing, so the method returns false.
            string sql = string.Format("SELECT * FROM System_VersionFiles WHERE VersionID = (SELECT ID FROM System_Version WHERE ID = {0} AND IsCanceled = 0)", versionId);
            DataTable rlt = new DataTable();
            DataSource.Query(sql, null, rlt);
            if (rlt != null && rlt.Rows.Count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 删除版本记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public bool DeleteVersion(long versionId)
        {
            // Soft delete: the row stays in the table with IsCanceled = 1, which hides it from
            // GetVersion and IsExistsFiles. The method returns true when the ReturnCode from
            // Execute has a positive Code.
            string sql = string.Format("UPDATE System_Version SET IsCanceled = 1 WHERE ID = {0}", versionId);
            return DataSource.Execute(sql, null).Code > 0;
        }

        /// <summary>
        /// 删除附件记录
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public bool DeleteFile(long fileId)
        {
            // Unlike DeleteVersion, this removes the file row itself, using the same positive-Code
            // test for success.
            string sql = string.Format("DELETE System_VersionFiles WHERE ID = {0}", fileId);
            return DataSource.Execute(sql, null).Code > 0;
        }

        /// <summary>
        /// 附件更新时，序号自动加一
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public bool UpdateVersionNumber(long versionId)
        {
            // The database computes the new number from the stored one in a single UPDATE, so no
            // read-then-write happens here.
            string sql = string.Format("UPDATE System_Version SET VersionNumber = VersionNumber + 1 WHERE ID = {0}", versionId);
            return DataSource.Execute(sql, null).Code > 0;
        }

        /// <summary>
        /// 发布新版本
        /// </summary>
        /// <param name="SoftName"></param>
        /// <param name="VersionName"></param>
        /// <param name="SystemType"></param>
        /// <param name="fileID"></param>
        /// <param name="Path"></param>
        /// <param name="NeedForcedUpdate"></param>
        /// <param name="VersionFeature"></param>
        /// <param name="IsCustomizeDownload"></param>
        /// <param name="CustomizeDownload"></param>
        /// <returns></returns>
        public ReturnCode AddVersion(string SoftName, string VersionName, string SystemType, long fileID, string Path, int NeedForcedUpdate, string VersionFeature, int IsCustomizeDownload, string CustomizeDownload, string BrowserUpgradeUrl)
        {
            ParameterList _Params = new ParameterList();
            _Params.addParameter("@SoftName", SqlDbType.NVarChar, 100, SoftName);
            _Params.addParameter("@VersionName", SqlDbType.NVarChar, 100, VersionName);
            // byte.Parse throws for SystemType text that is not an integer from 0 to 255, before
            // the procedure runs.
            _Params.addParameter("@SystemType", SqlDbType.TinyInt, 0, byte.Parse(SystemType));
            _Params.addParameter("@FileID", SqlDbType.NVarChar, 0, fileID);
            _Params.addParameter("@FilePath", SqlDbType.NVarChar, 500, Path);
            // The acting user comes from SystemUsers.UserID, not from an argument.
            _Params.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            _Params.addParameter("@NeedForcedUpdate", SqlDbType.Int, 0, NeedForcedUpdate);
            _Params.addParameter("@VersionFeature", SqlDbType.NVarChar, 1000, VersionFeature);
            _Params.addParameter("@IsCustomizeDownload", SqlDbType.Int, 0, IsCustomizeDownload);
            _Params.addParameter("@CustomizeDownload", SqlDbType.NVarChar, 200, CustomizeDownload);
            _Params.addParameter("@BrowserUpgradeUrl", SqlDbType.NVarChar, 200, BrowserUpgradeUrl);
            DataTable _dt = new DataTable();
            // Any rows the procedure returns land in _dt and are discarded; only the ReturnCode
            // reaches the caller.
            return DataSource.RunProc("System_Version_Add", _Params, _dt);
        }

        /// <summary>
        /// 更新版本
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="SoftName"></param>
        /// <param name="VersionName"></param>
        /// <param name="SystemType"></param>
        /// <param name="fileID"></param>
        /// <param name="Path"></param>
        /// <param name="NeedForcedUpdate"></param>
        /// <param name="VersionFeature"></param>
        /// <param name="IsCustomizeDownload"></param>
        /// <param name="CustomizeDownload"></param>
        /// <returns></returns>
        public ReturnCode UpdateVersion(string ID, string SoftName, string VersionName, string SystemType, long fileID, string Path, int NeedForcedUpdate, string VersionFeature, int IsCustomizeDownload, string CustomizeDownload, string BrowserUpgradeUrl)
        {
            ParameterList _Params = new ParameterList();
            // Sends the same parameters as AddVersion, plus @ID converted from text by
            // CNullToInt64.
            _Params.addParameter("@ID", SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(ID));
            _Params.addParameter("@SoftName", SqlDbType.NVarChar, 100, SoftName);
            _Params.addParameter("@VersionName", SqlDbType.NVarChar, 100, VersionName);
            _Params.addParameter("@SystemType", SqlDbType.TinyInt, 0, byte.Parse(SystemType));
            _Params.addParameter("@FileID", SqlDbType.NVarChar, 0, fileID);
            _Params.addParameter("@FilePath", SqlDbType.NVarChar, 500, Path);
            _Params.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            _Params.addParameter("@NeedForcedUpdate", SqlDbType.Int, 0, NeedForcedUpdate);
            _Params.addParameter("@VersionFeature", SqlDbType.NVarChar, 1000, VersionFeature);
            _Params.addParameter("@IsCustomizeDownload", SqlDbType.Int, 0, IsCustomizeDownload);
            _Params.addParameter("@CustomizeDownload", SqlDbType.NVarChar, 200, CustomizeDownload);
            _Params.addParameter("@BrowserUpgradeUrl", SqlDbType.NVarChar, 200, BrowserUpgradeUrl);
            DataTable _dt = new DataTable();
            return DataSource.RunProc("System_Version_Update", _Params, _dt);
        }

        /// <summary>
        /// 把条件语句转换为字典
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // Returns null, not an empty dictionary, for null or empty input.
            Dictionary<string, string> dict = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dict = new Dictionary<string, string>();
                // '§' separates pairs and '∝' separates a key from its value. For example,
                // "SoftName∝App§VersionName∝2" gives SoftName=App and VersionName=2.
                string[] cons = condition.Split('§');
                foreach (string con in cons)
                {
                    // Empty segments, such as the one after a trailing '§', are skipped.
                    if (!string.IsNullOrEmpty(con))
                    {
                        string[] keyval = con.Split('∝');
                        // Assigning instead of calling Add means a repeated key keeps its last
                        // value. A segment without '∝' throws IndexOutOfRangeException on
                        // keyval[1], and text after a second '∝' is dropped.
                        dict[keyval[0]] = keyval[1];
                    }
                }
            }
            return dict;
        }
    }
}

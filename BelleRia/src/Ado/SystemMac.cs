/*
 * Manages the System_MAC table of machine addresses that gate login. CheckMAC returns an empty
 * string when the address's row has Status 1 and a waiting message when it does not. For an
 * unknown address it registers the address through Regedit and Add(Hashtable), then returns a
 * first-visit message. Add(string) inserts a comma-separated batch in one SQL batch and reports
 * how many addresses were new. Del logs the MAC values it removes, and Update stamps the updating
 * user and time. Whether the check is on is cached in a static field shared by all instances and
 * backed by a parameter value.
 */
using System;
using System.Text;
using System.Data;
using BelleRia.Base;
using System.Collections;
namespace BelleRia.Ado
{
    /// <summary>
    /// MAC管理数据库表转换类
    ///</summary>
    public class SystemMAC : BusinessBase
    {
        public SystemMAC()
            : base("System_MAC")
        {

        }
        /// <summary>
        /// Holds "1" or "0" once loaded. Empty means not yet read, which makes the getter fetch the
        /// value on its next use.
        /// </summary>
        static string _ChkMac = string.Empty;
        /// <summary>
        /// 检查MAC
        /// </summary>
        public static bool ChkMac
        {
            get
            {
                // Reads the value keyed by "901001" and "20". If that comes back empty, the lookup
                // repeats on every access. Any value other than "1" counts as off.
                if (string.IsNullOrEmpty(_ChkMac)) _ChkMac = new SystemParamValue().getParamValue("901001", "20");
                return _ChkMac.Equals("1");
            }
            set
            {
                // Only updates the cache; SetChkMac is what also writes the stored value.
                _ChkMac = value ? "1" : "0";
            }
        }

        /// <summary>
        /// Set检查MAC
        /// </summary>
        public ReturnCode SetChkMac(int ChkMacValue)
        {
            // The stored value is written first, then the static cache is refreshed; the cache
            // changes even if rc reports failure. Any positive ChkMacValue turns the check on, and
            // zero or negative turns it off.
            ReturnCode rc = (new SystemParamValue().SetParamValue(901001, 20, ChkMacValue > 0 ? "1" : "0"));
            ChkMac = ChkMacValue > 0;
            return rc;
        }
        /// <summary>
        /// 检查MAC
        /// </summary>
        /// <returns></returns>
        public string CheckMAC(string MAC, string Account)
        {
            string sql = "Select * From System_MAC Where MAC=@MAC";

            DataTable dt = new DataTable();
            ParameterList pars = new ParameterList();
            pars.addParameter("@MAC", SqlDbType.VarChar, 0, MAC);
            DataSource.Query(sql, pars, dt);

            // Only the first matching row is inspected. Status 1 means approved and yields the
            // empty string; any other Status yields the not-yet-approved message.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (PublicFuction.CNullToInt(dr["Status"]) == 1)
                {
                    return string.Empty;
                }
                else
                    return "您电脑的MAC地址信息还未被审核，您现在还不能登录系统！";
            }
            else //不存在就
            {
                // The registration's ReturnCode is not checked, so the first-visit message is
                // returned either way.
                Regedit(MAC, Account);
                return "您的电脑首次访问系统，需要管理员审核您电脑的MAC地址信息后才能登录系统！";
            }
        }

        /// <summary>
        /// MAC 登记
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        public ReturnCode Regedit(string MAC, string Account)
        {
            Hashtable ht = new Hashtable();
            ht.Add("MAC", MAC);
            // IP is taken from PublicFunction.GetHostAddress, not from the caller.
            ht.Add("IP", PublicFunction.GetHostAddress());
            ht.Add("Remark", string.Format("{0}用户首次申请登录", Account));
            // An explicit 0 is not null, so Add(Hashtable) keeps it instead of filling in
            // SystemUsers.UserID.
            ht.Add("CreateUserID", 0);
            return this.Add(ht);
        }


        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is appended right after Where 1=1 and must start with a connector such as
            // " And A.Status=1". StatusName reads 启用 for Status 1 and 禁用 otherwise. The left joins
            // keep rows whose creating or updating user has no match.
            string strsql = "Select A.*,\nCase When A.Status=1 Then '启用' Else '禁用' End As StatusName,U.UserName As CreateUserName,U1.UserName As UpdateUserName\nFrom System_MAC A\nLeft Join System_Users U On A.CreateUserID=U.UserID \nLeft Join System_Users U1 On A.UpdateUserID=U1.UserID \nWhere 1=1";

            strsql += Condition;
            strsql += " Order By A.ID Desc ";

            DataTable InputData = new DataTable();
            DataSource.Query(strsql, null, InputData);
            return InputData;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="MAC"></param>
        /// <returns></returns>
        public ReturnCode Add(string MAC)
        {
            // Entries are trimmed and empty ones skipped, so "a, ,b," produces two inserts into
            // the @MAC table variable.
            string[] a = MAC.Split(',');
            StringBuilder s = new StringBuilder();
            s.Append("Declare \n@MAC Table(MAC varchar(200)) \nDeclare @C int \n");

            int k = 0, l = a.Length;
            string m;
            for (; k < l; k++)
            {
                m = a[k].Trim();
                if (!string.IsNullOrEmpty(m))
                {
                    s.AppendLine("Insert Into @MAC(MAC)values('" + PublicFuction.CStrToSqlStr( m  ) + "') ");
                }
            }

            // @C counts every submitted address. The next select returns it as OK together with
            // Error, the number already present in System_MAC. The insert then adds only the
            // absent addresses, with Status 1 and the current user as creator.
            s.AppendLine("Select @C=Count(*) From @MAC a");
            s.AppendLine("Select @C As OK, Count(*) As Error From @MAC A Inner Join System_MAC B On A.MAC=B.MAC");
            s.AppendLine("Insert Into System_MAC(MAC,IP,Status,CreateUserID)");
            s.AppendLine("Select A.MAC,@IP,1,@UserID From @MAC A \nLeft Join System_MAC B On A.MAC=B.MAC\nWhere B.ID Is Null ");


            DataTable dt = new DataTable();

            ParameterList ps = new ParameterList();

            ps.addParameter("@IP", SqlDbType.VarChar, 0, PublicFunction.GetHostAddress());
            ps.addParameter("@UserID", SqlDbType.VarChar, 0, SystemUsers.UserID);

            // The OK/Error select is the only statement in the batch that returns rows, so dt
            // holds that single row.
            ReturnCode ret = DataSource.Query(s.ToString(), ps, dt);

            if (dt.Rows.Count > 0)
            {
                int ok = PublicFuction.CNullToInt(dt.Rows[0]["OK"]);
                int errorCount = PublicFuction.CNullToInt(dt.Rows[0]["Error"]);
                // ok becomes the number actually added: submitting 5 with 2 already known gives ok
                // 3 and the summary 成功3条，失败2条.
                ok -= errorCount;
                if (ok > 0)
                {
                    ret.Summary = string.Format("成功{0}条" + (errorCount > 0 ? "，失败{1}条" : string.Empty), ok.ToString(), errorCount.ToString());
                }
                else
                {
                    // When nothing new was added the code becomes -10. The format string uses only
                    // {1}, so the summary shows just the failed count. An all-blank input gives
                    // 失败0条.
                    ret.Code = -10;
                    ret.Summary = string.Format("失败{1}条", ok.ToString(), errorCount.ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            // CreateUserID is filled with the logged-in user only when the caller supplied none.
            if (ht["CreateUserID"] == null)
            {
                ht.Add("CreateUserID", SystemUsers.UserID);
            }

            string strMAC = ht["MAC"] != null ? ht["MAC"].ToString().Trim() : string.Empty;
            // A missing or blank MAC returns -100 without touching the database.
            if (string.IsNullOrEmpty(strMAC))
            {
                rc.Code = -100;
                rc.Summary = "MAC值不能为空!";
                return rc;
            }
            try
            {
                string strsql = PublicFunction.GetInsertSql1(ht, "System_MAC");
                return DataSource.Execute(strsql, null);
            }
            catch (Exception e)
            {
                rc.Code = -100;
                // Only the exception's Source is reported, not its Message.
                rc.Summary = e.Source;
            }

            return rc;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="SID"></param>
        /// <returns></returns>
        public ReturnCode Del(string SID)
        {
            // The select runs before the delete in the same batch, so dt captures the MAC values
            // of the rows being removed for the log. SID passes through PublicFuction.FormatIN
            // before it fills both IN lists.
            string str = string.Format("Select * From System_MAC Where ID IN({0}) \nDelete System_MAC Where ID IN({0}) \n"
                , PublicFuction.FormatIN(SID));


            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.Query(str, null, dt);

            // The log entry is written whatever rc reports, listing the SID text and the captured
            // MAC values.
            new SystemOperationLog().add("删除ID:" + SID + ",MAC地址:" + PublicFunction.Table2Str(dt, "MAC")
                );



            return rc;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long ID)
        {
            ReturnCode rc = new ReturnCode();
            // UpdateUserID and UpdateTime are added only when missing. UpdateTime is given as the
            // text GetDate() to the SQL builder.
            if (ht["UpdateUserID"] == null)
            {
                ht.Add("UpdateUserID", SystemUsers.UserID);
            }
            if (ht["UpdateTime"] == null)
            {
                ht.Add("UpdateTime", "GetDate()");
            }

            try
            {
                string strsql = PublicFunction.GetUpdateSql(ht, "System_MAC", ID);
                return DataSource.Execute(strsql, null);
            }
            catch (Exception e)
            {
                rc.Code = -100;
                rc.Summary = e.Source;
            }

            return rc;
        }

    }
}

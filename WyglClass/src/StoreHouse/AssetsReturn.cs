/*
 * Manages asset-return documents: paged lists of returns and their detail lines, the current
 * user's operation rights, saving, workflow steps and soft deletion. Each workflow step is a
 * single stored-procedure call. Most steps come in pairs: the plain form takes the user from
 * SystemUsers.UserID, and the "2" form takes the user as an argument but calls the same procedure.
 * Save pulls an error message back from a parameter for low return codes. Delete changes the
 * linked assets before flagging the documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产退库,查询
    /// </summary>
    public class AssetsReturn
    {
        /// <summary>
        /// Same two-result-set paging contract as the other query methods: table 0 is the page and
        /// the first cell of table 1 is totalCount.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

 
        /// <summary>
        /// 获取资产退库，处理人员的操作权限
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpRoleList()
        {

            // Returns the Name property rows of controls on pages under menu '30505221' for which
            // one of the user's roles holds a rights entry. With no DISTINCT, a control granted to
            // two of the user's roles appears twice.
            string sqlStr = @"select b.* from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where a.RoleID in(select RoleID from System_RoleUser where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505221'))
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, pl, dt);
            // The table carries this name if it is added to a DataSet or serialized.
            dt.TableName = "OpRoleList";
            return dt;
        }

        public ReturnCode Save(ReturnAssets e, string saveStr)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            pl.addParameter("@ReturnID", SqlDbType.BigInt, 8, e.ID);
            pl.addParameter("@AdminID", SqlDbType.BigInt, 8, e.AdminID);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, e.Remark);
            pl.addParameter("@StartUserID", SqlDbType.BigInt, 0, e.StartUserID);
            pl.addParameter("@StartDepartmentID", SqlDbType.VarChar, 50, e.DepartmentID);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 20, e.StartDate);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, e.FileID);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);

             ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_Save", pl);
             // For return codes of -9010 or lower, Summary is replaced with the @ErrMsg text.
             // Other codes keep whatever RunProc set.
             if (rc.Code <= -9010)
             {
                 rc.Summary = pl.getParameter(0).Value.ToString();
             }
            return rc;
        }
        /// <summary>
        /// Fills one DataTable from SH_AssetsReturn_GetByID. Only the rows reach the caller.
        /// </summary>
        public DataTable GetReturnByID(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_GetByID", pl, dt);

            return dt;
        }
        /// <summary>
        /// 获取退库明细
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetReturnDetailByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same paging contract, against SH_AssetsReturn_GetDetailByQuery, for the detail lines
            // of returns.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_GetDetailByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 提交人工审核
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode SubmitCheck(long ID)
        {
            // Acts as the signed-in user. SubmitCheck2 calls the same procedure with a
            // caller-supplied user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_SubmitCheck", pl);
            return rc;
        }

        /// <summary>
        /// 审核通过
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CheckPass(long ID)
        {
            // Acts as the signed-in user. CheckPass2 is the variant with an explicit user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_CheckPass", pl);
            return rc;
        }

        /// <summary>
        /// 确认退库
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CheckReturn(long ID)
        {
            // Acts as the signed-in user. CheckReturn2 is the variant with an explicit user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_CheckReturn", pl);
            return rc;
        }

        /// <summary>
        /// 退回
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode BackReturn(long ID)
        {
            // Acts as the signed-in user. BackReturn2 is the variant with an explicit user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_BackReturn", pl);
            return rc;
        }

        /// <summary>
        /// 拒绝
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CheckRefuse(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            // The procedure name is passed exactly as spelled here and must match the database
            // name.
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_CheckRufuse", pl);
            return rc;
        }
        /// <summary>
        /// 对应的审核流程
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SubmitCheck2(long ID,long UserID)
        {
            // Identical to SubmitCheck except that the user ID recorded by the procedure is the
            // UserID argument.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_SubmitCheck", pl);
            return rc;
        }

        /// <summary>
        /// 审核通过
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CheckPass2(long ID, long UserID)
        {
            // Identical to CheckPass except for the explicit UserID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_CheckPass", pl);
            return rc;
        }

        /// <summary>
        /// 确认退库
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CheckReturn2(long ID, long UserID)
        {
            // Identical to CheckReturn except for the explicit UserID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_CheckReturn", pl);
            return rc;
        }

        /// <summary>
        /// 退回
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode BackReturn2(long ID, long UserID)
        {
            // Identical to BackReturn except for the explicit UserID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_BackReturn", pl);
            return rc;
        }

        /// <summary>
        /// 拒绝
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CheckRefuse2(long ID, long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, UserID);
            // Same procedure name and spelling as CheckRefuse, with the explicit UserID.
            ReturnCode rc = DataSource.RunProc("SH_AssetsReturn_CheckRufuse", pl);
            return rc;
        }

        /// <summary>
        /// 删除-2014-2-11
        /// 仅可删除 暂存 和已拒绝的单据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // IDs are parsed once and the same list is used in both statements, so both act on
                // the same returns.
                string idList = ToIdList(ids);
                // The first UPDATE sets AssetsStatus to 3 on every asset linked through detail
                // rows to listed returns that have CheckStatus 1 or 4 and are not deleted. The
                // second UPDATE then flags those returns. The order matters: both filter on
                // IsDelete=0, so flagging first would leave the assets unchanged. @@ROWCOUNT
                // counts deleted returns, not assets. Example: "3,4", where 3 has status 1 with
                // two assets and 4 has status 2: two assets change and one return is deleted.
                string strSql = @"UPDATE c SET c.AssetsStatus = 3
                                FROM SH_AssetsReturn a
                                INNER JOIN SH_AssetsReturnDetail b ON a.ID = b.ReturnID
                                INNER JOIN SH_Assets c ON b.AssetsID = c.ID
                                WHERE a.ID IN(" + idList + ") AND a.CheckStatus IN(1, 4) AND a.IsDelete=0 \r\n                \r\n                                UPDATE SH_AssetsReturn SET IsDelete=1  WHERE ID IN(" + idList + ") AND CheckStatus IN (1,4) AND IsDelete=0\r\n\r\n                                SELECT @@ROWCOUNT\r\n                            ";

                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                // A count above zero gives code 100 and a message with the count. A zero count or
                // missing row gives -100 with "nothing to delete".
                if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    rc.Code = 100;
                    rc.Summary = "共删除" + PublicFuction.CNullToInt(dt.Rows[0][0]) + "条数据";
                }
                else
                {
                    rc.Code = -100;
                    rc.Summary = "没有可以删除的数据";
                }
            }
            catch (Exception e)
            {
                // Exceptions, including the SQL error caused by an ID list with no numbers
                // ("IN()"), become -100 with the exception message.
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }

        /// <summary>
        /// 只保留数字ID，避免拼接SQL注入
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Same splitting as AssetsRegister.ToIdList: each comma piece is stripped of
            // whitespace and single quotes and kept only if it parses as long. Example: "'3', 4,x"
            // gives "3,4".
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string s in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(s.Trim().Trim('\''), out id))
                        list.Add(id.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}

/*
 * Maintains equipment fault descriptions. Listing runs a paged procedure for the current user,
 * which returns rows in result table 0 and the total count in table 1. Insert and Update run
 * parameterized SQL directly against Wygl_Equip_FaultSetting, with the acting user taken from
 * SystemUsers.UserID. Delete goes through a procedure and copies the message from its first result
 * cell into ReturnCode.Message.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Data;
using System.Text;

namespace WyglClass.Equip
{
    public class EquipPublicRoomFaultSetting
    {
        #region 设备故障设置

        #region 得到一个对象实体

        /// <summary>
        /// 根据Query得到故障记录列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // The current user id is passed on every query, so which rows come back can depend on
            // who is signed in.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

            DataSet ds = new DataSet();

            ReturnCode returnCode = DataSource.RunProc("Wygl_Equip_EquipPublicRoomFaultSetting_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }
        #endregion

        #region 添加

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(long classID, string faultDescription)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassID", SqlDbType.BigInt, 8, classID);
            pl.addParameter("@FaultDescription", SqlDbType.NVarChar, 2000, faultDescription);
            // The creating user comes from SystemUsers.UserID and cannot be set by the caller.
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            StringBuilder sbInsertSql = new StringBuilder();
            sbInsertSql.AppendLine("Insert into  Wygl_Equip_FaultSetting(ClassID,FaultDescription,CreateUserID)");
            sbInsertSql.AppendLine("     values(@ClassID,@FaultDescription,@CreateUserID)");
            // The new identity is selected into dt, but only the return code is handed back.
            sbInsertSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.Query(sbInsertSql.ToString(), pl, dt);

            return rc;
        }

        #endregion

        #region 修改

        /// <summary>
        /// 更新故障实体
        /// </summary>
        /// <returns></returns>
        public ReturnCode Update(long id, string faultDescription)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@FaultDescription", SqlDbType.NVarChar, 2000, faultDescription);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            StringBuilder sbInsertSql = new StringBuilder();
            // UpdateDate is set on the server with getdate(), so only the id, description and user
            // come from the client.
            sbInsertSql.AppendLine("Update Wygl_Equip_FaultSetting set FaultDescription=@FaultDescription,UpdateUserID=@UpdateUserID,UpdateDate=getdate()");
            sbInsertSql.AppendLine("where ID=@ID");

            ReturnCode rc = DataSource.Execute(sbInsertSql.ToString(), pl);

            return rc;
        }

        #endregion

        #region 删除

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">故障编号集合</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ParameterList pl = new ParameterList();
            string strErrMsg = "";
            pl.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            // @ErrMsg is sent with an empty string; the message used below is read from the result
            // set, not from this parameter.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, strErrMsg);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipFaultSetting_Delete", pl, ds);

            // Unlike the other classes, the message goes into Message rather than Summary; if the
            // procedure returns no table or row, this indexing throws.
            rc.Message = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);

            return rc;
        }

        #endregion

        #endregion
    }
}

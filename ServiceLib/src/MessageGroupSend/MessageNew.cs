/*
 * Data access for SMS group sends: the group-send record, its pre-generated and generated detail
 * rows, message templates, dropdown lists, and send statistics and replies. Every public method
 * builds a ParameterList and runs a stored procedure or inline SQL through DataSource. Most
 * methods fill and return a new DataTable. The paged queries share two private helpers.
 * PageParameters builds the page, condition and order-by parameters. PageQuery runs the procedure,
 * either on the default database or on a connection chosen by dbAccessID, and splits the result
 * into the page table and a total count.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.MessageGroupSend
{
    #region 短信群发 — 群发单、群发明细、模板与统计
    /// <summary>
    /// 短信群发（CRM_MessageGroup）：群发单保存与状态，群发明细（预生成、已生成），短信模板，发送统计与回复
    /// </summary>
    public class MessageNew
    {
        #region 群发单
        /// <summary>
        /// 保存群发单；成功时 Code 为群发单ID
        /// </summary>
        public ReturnCode Save(MessageEntity entity)
        {
            // The entity's ID is sent as is. Null strings become empty strings, and nullable dates
            // and amounts are passed as the nullable values themselves.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            paramList.addParameter("@MessageGroupKind", SqlDbType.VarChar, 20, entity.MessageGroupKind ?? "");
            paramList.addParameter("@MessageGroupType", SqlDbType.VarChar, 50, entity.MessageGroupType ?? "");
            paramList.addParameter("@FlowLayerID", SqlDbType.Int, 4, entity.WorkFlowType);
            paramList.addParameter("@TemplateID", SqlDbType.BigInt, 8, entity.TemplateID);
            paramList.addParameter("@MessageContent", SqlDbType.NVarChar, 500, entity.MessageContent ?? "");
            paramList.addParameter("@MessageGroupSendTime", SqlDbType.DateTime, 8, entity.MessageGroupSendTime);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, entity.Remark ?? "");
            paramList.addParameter("@ChargeSubject", SqlDbType.NVarChar, -1, entity.ChargeSubject ?? "");
            paramList.addParameter("@HouseID", SqlDbType.NVarChar, -1, entity.HouseID ?? "");
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, entity.Condition ?? "");
            paramList.addParameter("@CustomerType", SqlDbType.VarChar, 200, entity.CustomerType ?? "");
            paramList.addParameter("@CustomerTag", SqlDbType.VarChar, 200, entity.CustomerTag ?? "");
            paramList.addParameter("@ParkChargeDateBegin", SqlDbType.DateTime, 8, entity.ParkChargeDateBegin);
            paramList.addParameter("@ParkChargeDateEnd", SqlDbType.DateTime, 8, entity.ParkChargeDateEnd);
            paramList.addParameter("@PackageKind", SqlDbType.VarChar, 200, entity.PackageKind ?? "");
            paramList.addParameter("@ShouldChargeDateBegin", SqlDbType.DateTime, 8, entity.ShouldChargeDateBegin);
            paramList.addParameter("@ShouldChargeDateEnd", SqlDbType.DateTime, 8, entity.ShouldChargeDateEnd);
            paramList.addParameter("@CalcBeginDate", SqlDbType.DateTime, 8, entity.CalcBeginDate);
            paramList.addParameter("@CalcEndDate", SqlDbType.DateTime, 8, entity.CalcEndDate);
            paramList.addParameter("@ChargeSumBegin", SqlDbType.Decimal, 0, entity.ChargeSumBegin);
            paramList.addParameter("@ChargeSumEnd", SqlDbType.Decimal, 0, entity.ChargeSumEnd);
            paramList.addParameter("@IsIncludeDelaySum", SqlDbType.VarChar, 10, entity.IsIncludeDelaySum ?? "");
            // A null IsRepeatControl defaults to "0" instead of the empty string that the other
            // text fields get.
            paramList.addParameter("@IsRepeatControl", SqlDbType.VarChar, 10, entity.IsRepeatControl ?? "0");
            // The saving user comes from SystemUsers.UserID, not from the entity.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // Save does not regenerate details itself. SyncMessageGroup is a separate call that
            // takes the group ID as its own argument.
            return DataSource.RunProc("CRM_MessageGroup_Save", paramList);
        }

        /// <summary>
        /// 分期类短信：按群发单重新生成明细
        /// </summary>
        public ReturnCode SyncMessageGroup(long messageGroupID, MessageEntity entity)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, messageGroupID);
            paramList.addParameter("@MessageGroupKind", SqlDbType.VarChar, 20, entity.MessageGroupKind ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // Only the group ID and kind are sent; the rest of the entity is not used here.
            ReturnCode rc = DataSource.RunProc("CRM_MessageGroup_Sync", paramList);
            // Only a positive Code counts as success. Zero and negative codes both get the failure
            // text, which replaces any summary the procedure set.
            rc.Summary = rc.Code > 0 ? "同步成功！" : "同步失败！";
            return rc;
        }

        /// <summary>
        /// 删除群发单（只取数字ID）
        /// </summary>
        public ReturnCode Delete(string id)
        {
            ParameterList paramList = new ParameterList();
            // The id text is converted to a number before binding, so the procedure receives a
            // BigInt, not the raw string.
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            return DataSource.RunProc("CRM_MessageGroup_Delete", paramList);
        }

        /// <summary>
        /// 修改群发单状态（4 发送）
        /// </summary>
        public ReturnCode UpdateMessageGroupStatus(string id, string status)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            // Status text is converted to an int, and the same statement stamps the update user
            // and time.
            paramList.addParameter("@MessageGroupStatus", SqlDbType.Int, 4, PublicFuction.CNullToInt(status));
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // A plain UPDATE by ID that writes whatever status value it is given.
            return DataSource.Execute("UPDATE CRM_MessageGroup SET MessageGroupStatus=@MessageGroupStatus,UpdateUserID=@UserID,UpdateDate=getdate() WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 修改定时发送状态
        /// </summary>
        public ReturnCode UpdateRegularJobStatus(string id, string regularJobStatus)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            // The same pattern as the status update, applied to RegularJobStatus.
            paramList.addParameter("@RegularJobStatus", SqlDbType.Int, 4, PublicFuction.CNullToInt(regularJobStatus));
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.Execute("UPDATE CRM_MessageGroup SET RegularJobStatus=@RegularJobStatus,UpdateUserID=@UserID,UpdateDate=getdate() WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 取一张群发单
        /// </summary>
        public DataTable GetByID(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            // Uses the default database.
            DataSource.RunProc("CRM_MessageGroup_GetByID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 取一张群发单（指定数据库）
        /// </summary>
        public DataTable GetByID(string dbAccessID, long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            // Identical to the overload above, except that dbAccessID is passed so the procedure
            // runs against that database.
            DataSource.RunProc("CRM_MessageGroup_GetByID", paramList, dt, dbAccessID);
            return dt;
        }

        /// <summary>
        /// 群发单分页查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The shared paging parameters, with the current user's ID added after them.
            ParameterList paramList = PageParameters(pageSize, currentPage, condition, orderby);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // A null dbAccessID makes PageQuery use the default database.
            return PageQuery("CRM_MessageGroup_GetByQuery", paramList, null, out totalCount);
        }

        /// <summary>
        /// 按群发类型取群发数据
        /// </summary>
        public DataTable GetMessageGroupDataByKind(string messageKind, long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MessageGroupKind", SqlDbType.VarChar, 20, messageKind ?? "");
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            // Kind and ID go to one procedure, which decides what data to return for that kind.
            DataSource.RunProc("CRM_MessageGroup_GetDataByKind", paramList, dt);
            return dt;
        }
        #endregion

        #region 群发明细
        /// <summary>
        /// 已生成明细分页查询
        /// </summary>
        public DataTable GetDetailByQuery(int pageSize, int currentPage, string condition, string orderby, string dbAccessID, string messageGroupID, string houseID, out int totalCount)
        {
            ParameterList paramList = PageParameters(pageSize, currentPage, condition, orderby);
            // messageGroupID arrives as text and is converted. houseID is passed through as an
            // unparsed string, with null becoming empty.
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(messageGroupID));
            paramList.addParameter("@HouseID", SqlDbType.NVarChar, -1, houseID ?? "");
            // With a non-empty dbAccessID, PageQuery opens a connection to that database.
            return PageQuery("CRM_MessageGroupDetail_GetByQuery", paramList, dbAccessID, out totalCount);
        }

        /// <summary>
        /// 预生成明细分页查询
        /// </summary>
        public DataTable GetDetailPreByQuery(int pageSize, int currentPage, string condition, string orderby, string dbAccessID, string messageGroupID, string houseID, string houseName, out int totalCount)
        {
            ParameterList paramList = PageParameters(pageSize, currentPage, condition, orderby);
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(messageGroupID));
            paramList.addParameter("@HouseID", SqlDbType.NVarChar, -1, houseID ?? "");
            paramList.addParameter("@HouseName", SqlDbType.NVarChar, 200, houseName ?? "");
            // The same as GetDetailByQuery, plus a house-name filter, run against the
            // pre-generated detail procedure.
            return PageQuery("CRM_MessageGroupDetailPre_GetByQuery", paramList, dbAccessID, out totalCount);
        }

        /// <summary>
        /// 群发单的全部预生成明细
        /// </summary>
        public DataTable GetDetailPreByMessageGroupID(long messageGroupID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, messageGroupID);
            DataTable dt = new DataTable();
            // Reads with NOLOCK and orders by ID; rows being written at the same time may show up.
            DataSource.Query("SELECT * FROM CRM_MessageGroupDetailPre WITH(NOLOCK) WHERE MessageGroupID=@MessageGroupID ORDER BY ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 删除预生成明细（id 为逗号分隔的明细ID，即生成时写入的预发送短信 crm_messagesendpre）连同其与房间的关联
        /// </summary>
        public ReturnCode DeleteDetailPre(string messageGroupID, string id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(messageGroupID));
            // Service.ToIdList turns the comma-separated ids into the text spliced into both IN
            // clauses. The group ID stays a bound parameter.
            string ids = Service.ToIdList(id);
            // The first DELETE removes only pre-send rows linked to a room of this group, so IDs
            // that belong to another group are left untouched.
            string sql = "DELETE FROM crm_messagesendpre WHERE ID IN(" + ids + ") AND ID IN(SELECT r.MessageSendPreID FROM crm_messagegrouproomsendpre r"
                + " INNER JOIN CRM_MessageGroupRoomPre p ON p.ID=r.MessageGroupRoomPreID WHERE p.MessageGroupID=@MessageGroupID) \n"
                + "DELETE FROM crm_messagegrouproomsendpre WHERE MessageSendPreID IN(" + ids + ") AND MessageSendPreID NOT IN(SELECT ID FROM crm_messagesendpre)";
            // The second DELETE runs after the first in the same batch and drops link rows whose
            // pre-send row no longer exists. In the reverse order it would still find those rows
            // present and remove nothing.
            return DataSource.Execute(sql, paramList);
        }
        #endregion

        #region 模板与下拉数据
        /// <summary>
        /// 全部短信模板
        /// </summary>
        public DataTable GetAllTemplate()
        {
            DataTable dt = new DataTable();
            // The null is cast to ParameterList so the call resolves to the Query overload that
            // takes one.
            DataSource.Query("SELECT * FROM CRM_MessageTemplate WITH(NOLOCK) ORDER BY ID", (ParameterList)null, dt);
            return dt;
        }

        /// <summary>
        /// 某类别的短信模板
        /// </summary>
        public DataTable GetTemplateByType(short type)
        {
            ParameterList paramList = new ParameterList();
            // The template type is bound as a SmallInt to match the short argument.
            paramList.addParameter("@TemplateType", SqlDbType.SmallInt, 2, type);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM CRM_MessageTemplate WITH(NOLOCK) WHERE TemplateType=@TemplateType ORDER BY ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 取一个短信模板
        /// </summary>
        public DataTable GetTemplateByID(short id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM CRM_MessageTemplate WITH(NOLOCK) WHERE ID=@ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 群发类别可用的短信模板（启用的，加上当前已选的模板）
        /// </summary>
        public DataTable GetTemplateByMessageType(string currentTemplateID, string messageGroupType)
        {
            ParameterList paramList = new ParameterList();
            // The current template ID arrives as text and is converted to a number before binding.
            paramList.addParameter("@TemplateID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(currentTemplateID));
            paramList.addParameter("@MessageGroupType", SqlDbType.NVarChar, 100, messageGroupType ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_MessageTemplate_GetByMessageType", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 群发类别可用的短信模板
        /// </summary>
        public DataTable GetTemplateByMessageType(long currentTemplateID, string messageGroupType)
        {
            // Converts the number to text and delegates to the string overload, which converts it
            // back.
            return GetTemplateByMessageType(currentTemplateID.ToString(), messageGroupType);
        }

        /// <summary>
        /// 短信模板可用的关键字
        /// </summary>
        public DataTable GetKeyWords()
        {
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM CRM_MessageKeyWords WITH(NOLOCK) ORDER BY ID", (ParameterList)null, dt);
            return dt;
        }

        /// <summary>
        /// 收费科目（ID、ChargeItemName）
        /// </summary>
        public DataTable GetChargeSubjectList()
        {
            DataTable dt = new DataTable();
            // Passes a null parameter list, whereas the dbAccessID overload below passes an empty
            // ParameterList.
            DataSource.RunProc("CRM_MessageGroup_GetChargeSubjectList", null, dt);
            return dt;
        }

        /// <summary>
        /// 收费科目（指定数据库）
        /// </summary>
        public DataTable GetChargeSubjectList(string dbAccessID)
        {
            DataTable dt = new DataTable();
            // Runs the same procedure against the database named by dbAccessID.
            DataSource.RunProc("CRM_MessageGroup_GetChargeSubjectList", new ParameterList(), dt, dbAccessID);
            return dt;
        }

        /// <summary>
        /// 地区公司（DepartmentID、DepartmentName）
        /// </summary>
        public DataTable GetDQCompanyList()
        {
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_MessageGroup_GetDQCompanyList", null, dt);
            return dt;
        }

        /// <summary>
        /// 当前用户有权限的群发类别菜单（MenuID、MenuName）
        /// </summary>
        public DataTable GetOpRoleList()
        {
            // An empty dbAccessID makes the overload below use the default database.
            return GetOpRoleList("");
        }

        /// <summary>
        /// 当前用户有权限的群发类别菜单（指定数据库）
        /// </summary>
        public DataTable GetOpRoleList(string dbAccessID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // A menu is listed when any of the user's roles has a MenuRight that starts with '1'.
            // CHARINDEX finding the first '1' at position 1 means the first character is '1', so
            // '1010' qualifies and '0110' does not. DISTINCT collapses a menu granted by several
            // roles into one row.
            string sql = "SELECT DISTINCT m.MenuID,m.MenuName FROM System_RoleUser ru WITH(NOLOCK) INNER JOIN System_RoleRight rr WITH(NOLOCK) ON ru.RoleID=rr.RoleID INNER JOIN System_Menu m WITH(NOLOCK) ON m.MenuID=rr.MenuID WHERE ru.UserID=@UserID AND CHARINDEX('1',rr.MenuRight,1)=1";
            // Chooses the Query overload with or without the database ID.
            if (string.IsNullOrEmpty(dbAccessID))
                DataSource.Query(sql, paramList, dt);
            else
                DataSource.Query(sql, paramList, dt, dbAccessID);
            return dt;
        }
        #endregion

        #region 统计与回复
        /// <summary>
        /// 短信发送统计分页查询，条件取自页面的键值表
        /// </summary>
        public DataTable GetMessageDataList(int pageSize, int currentPage, Hashtable condition, out int totalCount)
        {
            // 页面条件的键值整体以 JSON 交给存储过程
            ParameterList paramList = PageParameters(pageSize, currentPage, Newtonsoft.Json.JsonConvert.SerializeObject(condition ?? new Hashtable()), "");
            // The JSON string fills the @Condition slot and the order-by is empty, so row order is
            // left to the procedure.
            return PageQuery("CRM_MessageSend_GetStatistics", paramList, null, out totalCount);
        }

        /// <summary>
        /// 短信发送汇总（按房屋、管理处、群发类型、发送日期、操作人；groupKind 为汇总方式）
        /// </summary>
        public DataTable GetMessageDataList_Post(string houseIDs, string precincts, string messageGroupKinds, string beginSendDate, string endSendDate, string operatorID, int groupKind)
        {
            ParameterList paramList = new ParameterList();
            // House and precinct lists pass through Service.ToIdList, while message group kinds
            // are sent as given.
            paramList.addParameter("@HouseIDs", SqlDbType.NVarChar, -1, Service.ToIdList(houseIDs));
            paramList.addParameter("@Precincts", SqlDbType.NVarChar, -1, Service.ToIdList(precincts));
            paramList.addParameter("@MessageGroupKinds", SqlDbType.NVarChar, 200, messageGroupKinds ?? "");
            paramList.addParameter("@BeginSendDate", SqlDbType.VarChar, 30, beginSendDate ?? "");
            paramList.addParameter("@EndSendDate", SqlDbType.VarChar, 30, endSendDate ?? "");
            // operatorID text is converted to a number; groupKind selects the way the procedure
            // summarises.
            paramList.addParameter("@OperatorID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(operatorID));
            paramList.addParameter("@GroupKind", SqlDbType.Int, 4, groupKind);
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_MessageSend_GetCollect", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 短信回复明细
        /// </summary>
        public DataTable GetMessageReplyList(string condition)
        {
            ParameterList paramList = new ParameterList();
            // The condition string is passed straight to the procedure, with null becoming empty.
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_MessageSend_GetReplyList", paramList, dt);
            return dt;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Builds the four parameters that every paged procedure here takes, with null condition or
        /// order-by becoming empty strings. Callers add their own extra parameters to the returned
        /// list.
        /// </summary>
        private static ParameterList PageParameters(int pageSize, int currentPage, string condition, string orderby)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby ?? "");
            return paramList;
        }

        /// <summary>
        /// 分页存储过程：第一张表为当前页数据，第二张第一格为总条数；dbAccessID 非空时在该数据库执行
        /// </summary>
        private static DataTable PageQuery(string procName, ParameterList paramList, string dbAccessID, out int totalCount)
        {
            DataSet ds = new DataSet();
            // An empty dbAccessID runs on the default database.
            if (string.IsNullOrEmpty(dbAccessID))
            {
                DataSource.RunProc(procName, paramList, ds);
            }
            else
            {
                // For another database, a SqlConnection is built from the connection string looked
                // up by the numeric sub-database ID. The using block disposes it once the call
                // returns.
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(DBAccessPageUrl.GetServerConnStringBySubDBID(PublicFuction.CNullToInt64(dbAccessID))))
                {
                    DataSource.RunProc(conn, procName, paramList, ds);
                }
            }
            // The total is the first cell of the second table, or 0 without a second table or
            // without rows in it. For example, tables [20 rows, {135}] give totalCount 135.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            // Returns an empty table instead of null when the procedure produced no table.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }
        #endregion
    }
    #endregion
}

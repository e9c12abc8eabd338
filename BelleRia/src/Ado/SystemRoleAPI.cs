/*
 * Manages role permissions stored in several role tables. SystemRoleAPI lists the API codes of a
 * module with a per-role HasPermission flag, and saves them through the System_RoleAPI_Save
 * procedure, using typed parameters throughout. SystemRoleChargeItem handles a role's charge
 * items, deposit items, bill types and special-value settings. Most saves replace a role's set by
 * deleting its rows and inserting the new list in one batch. Comma-separated id lists pass through
 * sqlIdList before they reach an IN clause. Some of its members use the inherited Parameters and
 * submit path, and others call DataSource directly.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// Stateless class: every method builds its own ParameterList and DataTable.
    /// </summary>
    public class SystemRoleAPI
    {
        public DataTable GetAPICodeModule(int roleId)
        {
            // RoleID sits in the LEFT JOIN's ON clause rather than in WHERE. This keeps every code
            // in the result, and HasPermission is 1 only where this role has a matching right row.
            string sqlstr = @"
                        SELECT a.*,
                        CASE WHEN b.CodeID IS NULL THEN 0 ELSE 1 END AS HasPermission 
                        FROM System_APICode a
                        LEFT JOIN System_RoleAPIRight b ON a.Code = b.CodeID AND b.RoleID = @RoleID
                        ORDER BY a.ModuleNo";

            DataTable dt = new DataTable();

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RoleID",SqlDbType.Int,0,roleId);

            DataSource.Query(sqlstr, parameters, dt);

            return dt;
        }

        /// <summary>
        /// 根据菜单节点返回特殊权限信息
        /// </summary>
        /// <param name="moduleNo"></param>
        /// <returns></returns>
        public DataTable GetAPICodeByModule(string moduleNo, int roleId)
        {
            // Dashes are stripped before matching, so "01-02" is looked up as "0102". moduleNo
            // must not be null, because Replace is called on it.
            moduleNo = moduleNo.Replace("-", "");
            string sqlstr = @"
                        SELECT a.*,b.RoleID,
                        CASE WHEN b.CodeID IS NULL THEN 0 ELSE 1 END AS HasPermission 
                        FROM System_APICode a
                        LEFT JOIN System_RoleAPIRight b ON a.Code = b.CodeID AND b.RoleID = @RoleID
                        WHERE a.ModuleNo = @ModuleNo
                        ORDER BY a.OrderID
                        ";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ModuleNo", SqlDbType.VarChar,20,moduleNo);
            parameters.addParameter("@RoleID", SqlDbType.Int,0,roleId);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 根据菜单节点返回特殊权限信息
        /// </summary>
        /// <param name="moduleNo"></param>
        /// <returns></returns>
        public string GetCodesByModule(string moduleNo)
        {
            string codes = string.Empty;
            moduleNo = moduleNo.Replace("-", "");
            // FOR XML PATH('') concatenates ",code" for each match, and STUFF removes the first
            // comma. Codes A and B give "A,B". IN with the single parameter acts as equality.
            string sqlstr = @"SELECT STUFF(
                            (SELECT ',' + Code FROM System_APICode WHERE ModuleNo IN(@ModuleNo) FOR XML PATH('')),1,1,'')";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ModuleNo", SqlDbType.VarChar, 20, moduleNo);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, parameters, dt);
            // codes stays the empty string when no row comes back.
            if (dt != null && dt.Rows.Count > 0)
            {
                codes = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return codes;
        }

        /// <summary>
        /// 保存角色特殊功能权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode SaveRoleAPIRight(int roleId, string ids)
        {
            // The current user from SystemUsers.UserID is passed along with the role and the ids
            // string.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RoleID",SqlDbType.Int,0,roleId);
            parameters.addParameter("@Ids", SqlDbType.VarChar, 0, ids);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("System_RoleAPI_Save", parameters, dt);
            // On a negative code, the first cell of the procedure's first result row is used as
            // the message summary.
            if (code.Code < 0)
            {
                code.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return code;
        }
    }
    /// <summary>
    /// Table-backed through BusinessBase. Members that use submit share the inherited Parameters
    /// state, while the others run their own SQL through DataSource.
    /// </summary>
    public class SystemRoleChargeItem : BusinessBase
    {
        //构造函数
        public SystemRoleChargeItem()
            : base("System_RoleChargeItem")
        { }

        /// <summary>
        /// Shared by findAll and findByRole. It reads without shared locks through WITH(NOLOCK).
        /// </summary>
        private const string selectText = " SELECT A.* FROM System_RoleChargeItem A WITH(NOLOCK) \n";
        /// <summary>
        /// 查询全部收费角色
        /// </summary>
        /// <returns>影响行数</returns>
        public override int findAll()
        {
            return submit(selectText, OperatorType.Query);
        }

        /// <summary>
        /// 根据角色查询
        /// </summary>
        /// <param name="roleId">角色id</param>
        /// <returns>影响行数</returns>
        public int findByRole(string roleId)
        {
            string sqlstr = selectText;
            // An empty or null roleId keeps the full list. A non-numeric one becomes "A.roleId =
            // NULL" through sqlId.
            if (roleId != null && !roleId.Equals(""))
                sqlstr = sqlstr + " WHERE A.roleId = " + sqlId(roleId);
            return submit(sqlstr, OperatorType.Query);
        }

        /// <summary>
        /// 根据RoleId查询
        /// </summary>
        /// <param name="roleId">角色id</param>
        /// <returns>datatable</returns>
        public DataTable findByRId(string roleId)
        {
            string select = " SELECT * FROM " + TableName;

            if (roleId != null && !roleId.Equals(""))
            {
                // Accepts a comma list: "3,5" gives "roleId in( 3,5)", and a bad entry becomes
                // NULL inside the list.
                select = select + " WHERE roleId in( " + sqlIdList(roleId) + ")";
            }

            DataTable dt = new DataTable();

            DataSource.Query(select, null, dt);
            return dt;
        }

        /// <summary>
        /// 分页查询收费项目
        /// </summary>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize,int currentPage, string condition, string orderby)
        {
            // Without an explicit order, rows are numbered by A.ID descending.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            // Every page request first deletes role rows whose ChargeItemID no longer exists in
            // Wygl_Charge_ChargeItem, and then reads the page.
            sb.AppendLine(" DELETE FROM System_RoleChargeItem WHERE ChargeItemID NOT IN(SELECT ID FROM dbo.Wygl_Charge_ChargeItem WITH(NOLOCK)) ");//同步删除收费的角色权限
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from System_RoleChargeItem a WITH(NOLOCK)");
            // condition is appended after "where 1=1", so it must start with AND, or be empty or
            // null.
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20, page 0 covers rows 1 to 20 and page 2
            // covers rows 41 to 60.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据角色Id字符串数组插入或者更新
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="chargeItemIds">收费项目ID字符串用逗号分隔</param>
        /// <returns></returns>
        public ReturnCode Insert(long roleId, string chargeItemIds)
        {
            StringBuilder sb = new StringBuilder();
            // The role's current rows are always deleted first, so an empty chargeItemIds clears
            // the role. chargeItemIds must not be null, because its Length is read.
            sb.AppendLine("delete from System_RoleChargeItem where roleId=" + roleId);

            if (chargeItemIds.Length > 0)
            {
                sb.AppendLine("insert into System_RoleChargeItem(RoleID,ChargeItemId)");
                // The insert selects from Wygl_Charge_ChargeItem, so only ids that exist there are
                // added. For "4,7,x" the list becomes in(4,7,NULL), which can add at most items 4
                // and 7.
                sb.AppendLine("select " + roleId + ", id from Wygl_Charge_ChargeItem a WITH(NOLOCK) where a.id in(" + sqlIdList(chargeItemIds) + ")");
            }
            return DataSource.Execute(sb.ToString(), null);
        }

        /// <summary>
        /// 收费项目审核权限保存
        /// </summary>
        /// <param name="values"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddChargeCheck(string values, long roleId)
        {
            StringBuilder sb = new StringBuilder();
            // Upsert keyed by RoleID and TypeID 35: the first save inserts the row, and later
            // saves overwrite TypeValue. GetChargeCheckValue reads the same TypeID.
            sb.Append("if not exists(select 1 from System_RoleSpecialValue WITH(NOLOCK) where RoleID = @RoleID and TypeID = 35)\r\n");
            sb.Append("begin\r\n");
            sb.Append("insert into System_RoleSpecialValue(RoleID,TypeID,TypeValue)\r\n");
            sb.Append(" values(@RoleID,35,@Values)\r\n");
            sb.Append("end\r\n");
            sb.Append("else\r\n");
            sb.Append("begin\r\n");
            sb.Append("update System_RoleSpecialValue set TypeValue = @Values\r\n");
            sb.Append("where RoleID = @RoleID and TypeID = 35\r\n");
            sb.Append("end");

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RoleID",SqlDbType.BigInt,1,roleId);
            parameters.addParameter("@Values", SqlDbType.VarChar, 4000, values);

            ReturnCode code = DataSource.Execute(sb.ToString(), parameters);

            return code;
        }

        /// <summary>
        /// 获取审核权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public DataTable GetChargeCheckValue(long roleId)
        {
            // roleId is a long, so the formatted SQL can only contain its digits.
            string sqlstr = string.Format("select * from System_RoleSpecialValue WITH(NOLOCK) where TypeID = 35 and RoleID = {0}", roleId);
           
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// 收费项目反审核权限保存
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddChargeUnCheck(string values, long roleId)
        {
            StringBuilder sb = new StringBuilder();
            // Same upsert as AddChargeCheck but for TypeID 50, which GetChargeUnCheckValue reads
            // back.
            sb.Append("if not exists(select 1 from System_RoleSpecialValue WITH(NOLOCK) where RoleID = @RoleID and TypeID = 50)\r\n");
            sb.Append("begin\r\n");
            sb.Append("insert into System_RoleSpecialValue(RoleID,TypeID,TypeValue)\r\n");
            sb.Append(" values(@RoleID,50,@Values)\r\n");
            sb.Append("end\r\n");
            sb.Append("else\r\n");
            sb.Append("begin\r\n");
            sb.Append("update System_RoleSpecialValue set TypeValue = @Values\r\n");
            sb.Append("where RoleID = @RoleID and TypeID = 50\r\n");
            sb.Append("end");

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RoleID", SqlDbType.BigInt, 1, roleId);
            parameters.addParameter("@Values", SqlDbType.VarChar, 4000, values);

            ReturnCode code = DataSource.Execute(sb.ToString(), parameters);

            return code;
        }

        /// <summary>
        /// 收费项目删除权限保存
        /// </summary>
        /// <param name="values"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddChargeDel(string values, long roleId)
        {
            StringBuilder sb = new StringBuilder();
            // Same upsert for TypeID 53, read back by GetChargeDelValue.
            sb.Append("if not exists(select 1 from System_RoleSpecialValue WITH(NOLOCK) where RoleID = @RoleID and TypeID = 53)\r\n");
            sb.Append("begin\r\n");
            sb.Append("insert into System_RoleSpecialValue(RoleID,TypeID,TypeValue)\r\n");
            sb.Append(" values(@RoleID,53,@Values)\r\n");
            sb.Append("end\r\n");
            sb.Append("else\r\n");
            sb.Append("begin\r\n");
            sb.Append("update System_RoleSpecialValue set TypeValue = @Values\r\n");
            sb.Append("where RoleID = @RoleID and TypeID = 53\r\n");
            sb.Append("end");

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RoleID", SqlDbType.BigInt, 1, roleId);
            parameters.addParameter("@Values", SqlDbType.VarChar, 4000, values);

            ReturnCode code = DataSource.Execute(sb.ToString(), parameters);

            return code;
        }

        /// <summary>
        /// 获取反审核权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public DataTable GetChargeUnCheckValue(long roleId)
        {
            string sqlstr = string.Format("select * from System_RoleSpecialValue WITH(NOLOCK) where TypeID = 50 and RoleID = {0}", roleId);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// Reads the TypeID 53 row that AddChargeDel writes. It returns no rows if that role has
        /// never been saved.
        /// </summary>
        public DataTable GetChargeDelValue(long roleId)
        {
            string sqlstr = string.Format("select * from System_RoleSpecialValue WITH(NOLOCK) where TypeID = 53 and RoleID = {0}", roleId);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存批量收款权限
        /// </summary>
        /// <param name="chargeItemIds"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddChargeDeposit(string chargeItemIds, long roleId)
        {
            StringBuilder sb = new StringBuilder();
            // Replace-all: the role's deposit items are deleted, and then only the listed ids that
            // are ParamValues of ParamTypeID '30350004' are inserted.
            sb.AppendLine("delete from System_RoleChargeDepositItem where roleId=" + roleId);

            if (chargeItemIds.Length > 0)
            {
                sb.AppendLine("insert into System_RoleChargeDepositItem(RoleID,ChargeItemId)");
                sb.AppendLine("select " + roleId + ", ParamValue from System_ParamValue a WITH(NOLOCK) where a.ParamTypeID='30350004' and a.ParamValue in(" + sqlIdList(chargeItemIds) + ")");
            }
            return DataSource.Execute(sb.ToString(), null);
        }

        /// <summary>
        /// 报事报修类型
        /// </summary>
        /// <param name="BillType"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddBillTypeRole(string BillType, long roleId)
        {
            StringBuilder sb = new StringBuilder();
            // Replace-all for the role's bill types, limited to ParamValues of ParamTypeID
            // '30350005'. An empty BillType only deletes.
            sb.AppendLine("delete from System_RoleBillType where roleId=" + roleId);

            if (BillType.Length > 0)
            {
                sb.AppendLine("insert into System_RoleBillType(RoleID,BillType)");
                sb.AppendLine("select " + roleId + ", ParamValue from System_ParamValue a WITH(NOLOCK) where a.ParamTypeID='30350005' and a.ParamValue in(" + sqlIdList(BillType) + ")");
            }
            return DataSource.Execute(sb.ToString(), null);
        }

        /// <summary>
        /// Reads back the rows written by AddBillTypeRole.
        /// </summary>
        public DataTable GetBillTypeRole(long roleId)
        {
            string sqlstr = string.Format("select * from System_RoleBillType WITH(NOLOCK) where RoleID = {0}", roleId);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns a comma-separated list of bill types for a user, combining the bill types of all
        /// the user's roles.
        /// </summary>
        public string GetBillTypeRole2(long UserID)
        {
            string BillTypes = string.Empty;
            string sqlstr = string.Empty;
            DataTable dt = new DataTable();
            // The first query joins the user's role ids into one string, for example "2,5".
            sqlstr = string.Format(" SELECT STUFF((SELECT ','+CONVERT(VARCHAR(10),RoleID) FROM dbo.System_RoleUser WHERE UserID = {0} FOR XML PATH('')),1,1,'') RoleIDs", UserID);
            dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            BillTypes = PublicFuction.CNullToStr(dt.Rows[0]["RoleIDs"]);
            // With no roles, "0" is used so that the next IN clause still has a value.
            if (string.IsNullOrEmpty(BillTypes))
            {
                BillTypes = "0";
            }
            // The second query gathers the bill types of all those roles into one comma string.
            sqlstr = string.Format(" SELECT STUFF((SELECT ','+CONVERT(VARCHAR(10),BillType) FROM dbo.System_RoleBillType WHERE RoleID in ({0}) FOR XML PATH('')),1,1,'') BillType", BillTypes);
            dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[0][0])))
            {
                BillTypes = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                // If the roles have no bill-type rows, every ParamValue of ParamTypeID '30350005'
                // is returned instead.
                sqlstr = string.Format(" SELECT STUFF((select ','+ParamValue from System_ParamValue a WITH(NOLOCK) where a.ParamTypeID='30350005' FOR XML PATH('')),1,1,'') BillType");
                dt = new DataTable();
                DataSource.Query(sqlstr, null, dt);
                BillTypes = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }

            return BillTypes;
        }

        /// <summary>
        /// Reads back the rows written by AddChargeDeposit.
        /// </summary>
        public DataTable GetChargeDepositValue(long roleId)
        {
            string sqlstr = string.Format("select * from System_RoleChargeDepositItem WITH(NOLOCK) where RoleID = {0}", roleId);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// 增加某个角色的资源权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="ChargeItemId">资源编号</param>
        /// <returns></returns>
        public ReturnCode add(string roleId, string ChargeItemId)
        {
            // Builds one batch inside begin and commit transaction. It deletes the role's rows and
            // then adds one insert per id.
            string insert = " begin transaction \n" + "Delete System_RoleChargeItem Where roleId=" + sqlId(roleId) + " \n";

            // ChargeItemId must not be null, because Split is called on it. Empty entries from
            // "1,,2," are skipped below.
            string[] IdArray = ChargeItemId.Split(',');
            for (int i = 0; i < IdArray.Length; i++)
            {
                // Each non-empty entry gets its own INSERT, and a non-numeric entry is written as
                // NULL through sqlId.
                if (!IdArray[i].Equals(""))
                {
                    insert = insert + " Insert Into System_RoleChargeItem(RoleID,ChargeItemID)" +
                             "Values(" + sqlId(roleId) + "," + sqlId(IdArray[i]) + ") \n";
                }
            }
            insert += "commit transaction\n ";
            return DataSource.Execute(insert, null);
        }

        /// <summary>
        /// 根据角色删除某个资源权限
        /// </summary>
        /// <param name="roleId">角色id</param>
        /// <returns>影响行数</returns>
        public int delete(string roleId)
        {
            // Deletes every row of the role through the inherited Parameters and submit. A
            // non-numeric roleId gives "roleId=NULL".
            Parameters.addConditions("AND", "roleId=" + sqlId(roleId));
            return submit(OperatorType.Delete);
        }

        /// <summary>
        /// 生成SQL数字编号，非数字时返回NULL
        /// </summary>
        private static string sqlId(string id)
        {
            long value;
            // Same parsing as in SystemPublish: spaces and quotes are trimmed, and anything
            // long.TryParse rejects becomes NULL.
            if (id != null && long.TryParse(id.Trim().Trim('\''), out value))
            {
                return value.ToString();
            }
            return "NULL";
        }

        /// <summary>
        /// 生成逗号分隔的SQL数字编号列表
        /// </summary>
        private static string sqlIdList(string ids)
        {
            // Each comma-separated entry is converted separately, so "1, 2,x" becomes "1,2,NULL".
            string[] idArray = ids.Split(',');
            for (int i = 0; i < idArray.Length; i++)
            {
                idArray[i] = sqlId(idArray[i]);
            }
            return string.Join(",", idArray);
        }
    }
}

/*
 * Reads and writes rows of the Wygl_Tenement_EmptyHouseItemInspectPlan table. It does this either
 * with SQL built here and sent through DataSource, or with stored procedures named after the
 * table. The entity-based Insert and Update bind every column as a typed parameter, while the
 * Hashtable overloads build column lists and quoted literals from the keys and values they
 * receive. Reads go from Get or the paged GetByQuery into ConvertEntity, which turns each DataRow
 * into an EmptyHouseItemInspectPlanEntity. Deletes first record the ids and reason with
 * PlanDeleteService, then remove the plans' check-item rows before the plan rows themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;
namespace WyglClass.Tenement
{
	public class EmptyHouseItemInspectPlan
	{
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public ReturnCode Insert(EmptyHouseItemInspectPlanEntity emptyHouseItemInspectPlan,out long id)
		{
			// The size argument follows each SQL type's storage size, for example 8 for BigInt and
			// DateTime, 4 for Int and 1 for TinyInt.
			ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.HouseID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, emptyHouseItemInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, emptyHouseItemInspectPlan.CycleTypeID);
            paramList.addParameter("@CheckItemCount", SqlDbType.Int, 4, emptyHouseItemInspectPlan.CheckItemCount);
            paramList.addParameter("@CompleteCount", SqlDbType.Int, 4, emptyHouseItemInspectPlan.CompleteCount);
            paramList.addParameter("@CompleteRate", SqlDbType.Decimal, 5, emptyHouseItemInspectPlan.CompleteRate);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.OpEndTime);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.OpUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.UpdateDate);

			StringBuilder strSql=new StringBuilder();
            // ID is not in the column list because the table generates it.
            strSql.AppendLine("Insert into  Wygl_Tenement_EmptyHouseItemInspectPlan(HouseID,PlanDate,PlanStatus,CycleTypeID,CheckItemCount,CompleteCount,CompleteRate,OpStartTime,OpEndTime,OpUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            strSql.AppendLine("     values(@HouseID,@PlanDate,@PlanStatus,@CycleTypeID,@CheckItemCount,@CompleteCount,@CompleteRate,@OpStartTime,@OpEndTime,@OpUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // Runs in the same batch as the insert, so the one-row result holds the identity
            // created in this scope by this statement.
            strSql.AppendLine("select SCOPE_IDENTITY()");

			DataTable dt=new DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), paramList, dt);
            // With no result row, id falls back to 0, while result still carries the status
            // DataSource reported.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
			return result;
		}
        /// <summary>
        /// 更新一条数据
        /// </summary>
		public ReturnCode Update(EmptyHouseItemInspectPlanEntity emptyHouseItemInspectPlan)
		{
			// Every column is overwritten, including CreateUserID and CreateDate, so the entity
			// passed in must carry all current values, for example one loaded with GetEntity and
			// then edited.
			ParameterList paramList=new ParameterList() ;
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.ID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.HouseID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, emptyHouseItemInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, emptyHouseItemInspectPlan.CycleTypeID);
            paramList.addParameter("@CheckItemCount", SqlDbType.Int, 4, emptyHouseItemInspectPlan.CheckItemCount);
            paramList.addParameter("@CompleteCount", SqlDbType.Int, 4, emptyHouseItemInspectPlan.CompleteCount);
            paramList.addParameter("@CompleteRate", SqlDbType.Decimal, 5, emptyHouseItemInspectPlan.CompleteRate);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.OpEndTime);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.OpUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, emptyHouseItemInspectPlan.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, emptyHouseItemInspectPlan.UpdateDate);

			StringBuilder strSql=new StringBuilder();
            strSql.AppendLine("Update Wygl_Tenement_EmptyHouseItemInspectPlan set HouseID=@HouseID,PlanDate=@PlanDate,PlanStatus=@PlanStatus,CycleTypeID=@CycleTypeID,CheckItemCount=@CheckItemCount,CompleteCount=@CompleteCount,CompleteRate=@CompleteRate,OpStartTime=@OpStartTime,OpEndTime=@OpEndTime,OpUserID=@OpUserID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            // ID only selects the row; with no row matching ID the statement changes nothing.
            strSql.AppendLine("where ID=@ID");
			return DataSource.Execute(strSql.ToString(),paramList);
		}

        /// <summary>
        /// 通过id删除一条数据【批量使用逗号分隔】
        /// </summary>
        public ReturnCode Delete(string ids,string reason)
        {
            // The deletion and its reason are recorded with the raw ids string before any row is
            // removed.
            PlanDeleteService plan = new PlanDeleteService();
            plan.AddDeleteInfo(PlanKind.EmptyHouse, ids,reason);
            // Only the numeric parts of ids reach the SQL text, for example "5, 9" becomes "5,9".
            string idList = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            // Both statements are sent in one call: check-item rows that point at the plans
            // through EmptyHouseInspectPlanID are removed first, then the plan rows.
            rc = DataSource.Execute("Delete from Wygl_Tenement_EmptyHouseCheckItemInspect where EmptyHouseInspectPlanID in(" + idList + ") Delete from Wygl_Tenement_EmptyHouseItemInspectPlan where id in(" + idList + ")", null);
			return rc;
        }

        /// <summary>
        /// 通过id删除一条数据
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // The long is turned into text and goes through the same id cleanup as a list, with an
            // empty reason.
            return Delete(id.ToString(),"");
        }

        /// <summary>
        /// 通过id删除一条数据【批量使用逗号分隔】
        /// </summary>
        public ReturnCode Delete(string id)
        {
            // Same as the two-argument form with an empty reason, so a comma-separated list is
            // accepted here too.
            return Delete(id,"");
        }
        /// <summary>
        /// 通过计划Id删除巡检计划
        /// </summary>
        /// <param name="scheduleID">计划id</param>
        /// <param name="condition">附加条件</param>
        /// <param name="reason">删除原因</param>
        /// <returns></returns>
        public ReturnCode DeleteByScheduleID(long scheduleID, string condition,string reason)
        {
            // All deletion work happens inside the procedure; this method only passes the
            // schedule, condition, plan kind, reason and the current user taken from
            // SystemUsers.UserID.
            ParameterList param = new ParameterList();
            param.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            param.addParameter("@Condition", SqlDbType.VarChar, 0, condition);
            param.addParameter("@kind", SqlDbType.Int, 0, PlanKind.EmptyHouse);
            param.addParameter("@userid", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            param.addParameter("@reason", SqlDbType.VarChar, 200, reason);
            
            return DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_DeleteByScheduleID", param);
        }

        /// <summary>
        /// 得到一个EmptyHouseItemInspectPlanEntity对象实体
        /// </summary>
        public EmptyHouseItemInspectPlanEntity GetEntity(long id)
        {
			// The id must exist: for an unknown id Get returns an empty table, and Rows[0] then
			// throws.
			DataTable dt = Get(id);
			return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 得到一个对象实体列表[根据查询条件]
        /// </summary>
		public List<EmptyHouseItemInspectPlanEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // One entity is built per row of the requested page, while totalCount is read from the
            // second result set of GetByQuery.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EmptyHouseItemInspectPlanEntity> list = new List<EmptyHouseItemInspectPlanEntity>();
            EmptyHouseItemInspectPlanEntity entity;
			foreach( DataRow row in dt.Rows )
			{
                entity = ConvertEntity(row);
			    list.Add(entity);
			}
			return list;
        }

        /// <summary>
        /// 增加一条数据[完全]
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Keys become column names and values become literals in the same pass, so both lists
            // stay aligned whatever order the Hashtable enumerates in.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // After CStrToSqlStr, spaces are stripped from the key and any ] is doubled before
                // the name is wrapped in brackets.
                strField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes SQL Null, so {PlanStatus:"1", OpUserID:""}
                // yields ([PlanStatus],[OpUserID]) values ('1',Null), with the keys in whichever
                // order the Hashtable gives.
                if (!(myEnumerator.Value.ToString().Equals("")))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }

            }
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Tenement_EmptyHouseItemInspectPlan ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the value list at the next
                // step is trimmed the same way.
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), null, dt);
            // The new identity comes from the first cell of the single-row result of
            // SCOPE_IDENTITY.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return result;
        }

        /// <summary>
        /// 更新一条数据[完全]
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Wygl_Tenement_EmptyHouseItemInspectPlan Set");
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            // i only marks the first pair: it moves from 1 to 2 there, and every later pair gets a
            // leading comma, so two keys give Set [A]='x',[B]=Null.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike the Hashtable Insert, values that are only whitespace also count as empty
                // and become Null; any other value has each ' doubled so it stays inside its
                // quoted literal.
                if (!(myEnumerator.Value.ToString().Trim().Equals("")))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strWhere = string.Empty;

            if (strSql.Length > 0)
            {
                // id is a long, so only a number is appended to the where clause.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode result = DataSource.Execute(strSql.ToString(), null);
            return result;
        }

		/// <summary>
		/// 巡检分析绘图
		/// </summary>
        public System.Data.DataTable RateSum(long projHouseID, DateTime opDateBegin, DateTime opDateEnd)
        {
			// Only the filled table is returned; the ReturnCode from RunProc stays inside the
			// method, so callers never see the status.
			ParameterList paramList = new ParameterList();
			paramList.addParameter("@ProjHouseID",SqlDbType.BigInt,8,projHouseID);
			paramList.addParameter("@OpDateBegin",SqlDbType.DateTime,8,opDateBegin);
			paramList.addParameter("@OpDateEnd",SqlDbType.DateTime,8,opDateEnd);
			DataTable dt = new DataTable();
			ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_RateSum",paramList,dt);
			return dt;
        }

        /// <summary>
        /// 根据房号得到巡检结果
        /// </summary>
        public System.Data.DataTable GetByHouseID(long houseID, DateTime opDateBegin, DateTime opDateEnd)
        {
            // Same pattern as RateSum, filtered by one house and a date range, and it also returns
            // only the table.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paramList.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            paramList.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_GetByHouseID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 保存问题处理信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveBugDeal(long planID, int bugDealIsDone, long bugDealUserID, string bugDealRemark)
        {
            // All the work is done by the procedure; the method hands back its ReturnCode
            // unchanged.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            paramList.addParameter("@bugDealIsDone", SqlDbType.Int, 8, bugDealIsDone);
            paramList.addParameter("@bugDealUserID", SqlDbType.BigInt, 8, bugDealUserID);
            paramList.addParameter("@bugDealRemark", SqlDbType.NVarChar, 500, bugDealRemark);
            return DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_SaveBugDeal", paramList);
        }

        /// <summary>
        /// 保存未完成处理信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveUnComp(long planID, int unCompIsDone, long unCompOpUserID, string unCompRemark)
        {
            // Same shape as SaveBugDeal, with the unfinished-handling fields passed to their own
            // procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            paramList.addParameter("@UnCompIsDone", SqlDbType.Int, 8, unCompIsDone);
            paramList.addParameter("@UnCompOpUserID", SqlDbType.BigInt, 8, unCompOpUserID);
            paramList.addParameter("@UnCompRemark", SqlDbType.NVarChar, 500, unCompRemark);
            return DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_SaveUnComp", paramList);
        }
        /// <summary>
        /// 按计划批量生成巡检计划
        /// </summary>
        /// <returns></returns>
        public ReturnCode InsertMulti(long scheduleID, string parkingIDs, byte planStatus, string planDate, int cycleTypeID, short cycErrSpan, int cycErrDays, string cycBeginDate, string cycEndDate, long userID)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first and without a value, so getParameter(0) below refers to it.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            // parkingIDs is bound to @HouseIDs as a single string of up to 4000 characters.
            paramList.addParameter("@HouseIDs", SqlDbType.NVarChar, 4000, parkingIDs);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, planDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, planStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.Int, 4, cycleTypeID);
            paramList.addParameter("@CycErrSpan", SqlDbType.TinyInt, 1, cycErrSpan);
            paramList.addParameter("@CycErrDays", SqlDbType.Int, 4, cycErrDays);
            paramList.addParameter("@CycBeginDate", SqlDbType.DateTime, 8, cycBeginDate);
            paramList.addParameter("@CycEndDate", SqlDbType.DateTime, 8, cycEndDate);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_InsertMulti", paramList);
            // Codes at or below -9010 replace Summary with the value of @ErrMsg after the call, so
            // a code of -9012 gets that message, while -9000 keeps its own Summary.
            if (rc.Code <= -9010)
            {
                rc.Summary = paramList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #region "内部函数"
        /// <summary>
        /// 通过ID得到一个对象实体
        /// </summary>
		public DataTable Get(long id)
		{
			StringBuilder strSql=new StringBuilder();
            // Left joins keep the plan row when the house or a user record is missing, and the
            // name columns are then null; each System_Users join has its own alias so the five
            // user names come back as separate columns.
            strSql.AppendLine("select a.*,b.HouseName,a10.UserName as OpUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,a14.UserName as BugDealUserName,a15.UserName as UnCompOpUserName  from Wygl_Tenement_EmptyHouseItemInspectPlan a ");
            strSql.AppendLine("          left join crm_houseInfo b on a.HouseID=b.ID");
            strSql.AppendLine("          left join System_Users a10 on a.OpUserID=a10.UserID ");
            strSql.AppendLine("          left join System_Users a11 on a.CreateUserID=a11.UserID ");
            strSql.AppendLine("          left join System_Users a13 on a.UpdateUserID=a13.UserID ");
            strSql.AppendLine("          left join System_Users a14 on a.BugDealUserID=a14.UserID ");
            strSql.AppendLine("          left join System_Users a15 on a.UnCompOpUserID=a15.UserID ");
            // id is a long, so the concatenated clause holds only a number, and an unknown id
            // gives an empty table.
            strSql.AppendLine("where a.Id=" + id);
			DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
			return dt;
        }

        /// <summary>
        /// 数据DataRow转换为EmptyHouseItemInspectPlanEntity
        /// </summary>
		private EmptyHouseItemInspectPlanEntity ConvertEntity(DataRow dr)
		{
            EmptyHouseItemInspectPlanEntity entity = new EmptyHouseItemInspectPlanEntity();
            // CycErrSpanName and HouseName are read only when the query supplied them; every other
            // column is indexed directly and must be present in the row.
            if (dr.Table.Columns.Contains("CycErrSpanName"))
            {
                entity.CycErrSpanName = dr["CycErrSpanName"].ToString();
            }
            // DBNull.ToString gives an empty string, so each check leaves the entity's default in
            // place for a null column instead of failing to parse.
            if (dr["ID"].ToString() != "")
            {
                entity.ID=long.Parse(dr["ID"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID=long.Parse(dr["HouseID"].ToString());
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            if (dr["PlanDate"].ToString() != "")
            {
                // Dates are parsed back from their text form, so the round trip uses the current
                // culture's date format on both sides.
                entity.PlanDate=DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr["PlanStatus"].ToString() != "")
            {
                entity.PlanStatus=byte.Parse(dr["PlanStatus"].ToString());
            }
            if (dr["CycleTypeID"].ToString() != "")
            {
                entity.CycleTypeID=byte.Parse(dr["CycleTypeID"].ToString());
            }
            if (dr["CheckItemCount"].ToString() != "")
            {
                entity.CheckItemCount=int.Parse(dr["CheckItemCount"].ToString());
            }
            if (dr["CompleteCount"].ToString() != "")
            {
                entity.CompleteCount=int.Parse(dr["CompleteCount"].ToString());
            }
            if (dr["CompleteRate"].ToString() != "")
            {
                entity.CompleteRate=decimal.Parse(dr["CompleteRate"].ToString());
            }
            if (dr["OpStartTime"].ToString() != "")
            {
                entity.OpStartTime=DateTime.Parse(dr["OpStartTime"].ToString());
            }
            if (dr["OpEndTime"].ToString() != "")
            {
                entity.OpEndTime=DateTime.Parse(dr["OpEndTime"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                entity.OpUserID=long.Parse(dr["OpUserID"].ToString());
            }
            // User names are copied without a check, so a null name from the left join becomes an
            // empty string.
            entity.OpUserName = dr["OpUserName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID=long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate=DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID=long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate=DateTime.Parse(dr["UpdateDate"].ToString());
            }
			return entity;
        }

        /// <summary>
        /// 通过分页获取数据
        /// </summary>
        /// <param name="pageSize">每一页包含的记录数</param>
        /// <param name="currentPage">待取得的页数</param>
        /// <param name="condition">条件语句</param>
        /// <param name="orderby">排序语句</param>
		private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            // The procedure must return two result sets: table 0 with the page rows and table 1
            // whose first cell holds the total count.
            paramList.addParameter("@PageIndex",SqlDbType.Int,4, currentPage);
            paramList.addParameter("@PageSize",SqlDbType.Int,4, pageSize);
            paramList.addParameter("@Condition",SqlDbType.NVarChar,1000, condition);
            paramList.addParameter("@OrderBy",SqlDbType.NVarChar,250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_GetByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 通过分页获取数据
        /// </summary>
        /// <param name="pageSize">每一页包含的记录数</param>
        /// <param name="currentPage">待取得的页数</param>
        /// <param name="condition">条件语句</param>
        /// <param name="orderby">排序语句</param>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This form drops the count, for callers that need only the page rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby,out totalCount);
        }
        
        /// <summary>
        /// 获取符合条件的记录数
        /// </summary>
        /// <param name="condition">条件语句</param>
		private int GetByQueryCount(string condition)
        {
            // The count is the first cell of the procedure's first result set.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_GetByQueryCount", paramList, ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 将逗号分隔的id串整理为只含数字的列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Null or empty input is returned as it is.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            // Each comma-separated part is trimmed and kept only if it parses as a long, then
            // written back from the number, so " 3,x, 015" becomes "3,15".
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }

        #endregion
    }
}

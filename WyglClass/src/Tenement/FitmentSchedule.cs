/*
 * Reads and writes schedule rows in Wygl_Tenement_FitmentSchedule through BelleRia.DataSource. It
 * does this either with typed parameters built from a FitmentScheduleEntity or with SQL text
 * assembled from a Hashtable of column names and values. Single-row and paged reads go through the
 * Wygl_Tenement_FitmentSchedule_GetByQuery procedure, and ConvertEntity maps each row of its first
 * result table into an entity. AutoSchedule ties the pieces together: it finds or inserts the
 * current-year schedule for a room's precinct, then asks FitmentInspectPlan to add entries under
 * that schedule's ID. The class keeps no state of its own, so its methods can be called in any
 * order.
 */
using System;

namespace WyglClass.Tenement
{
    public class FitmentSchedule
    {
        #region 添加一条Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 添加一条Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="FitmentSchedule">实体类</param>
        public BelleRia.Base.ReturnCode Insert(FitmentScheduleEntity FitmentSchedule,out long id)
        {
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@ScheduleName", System.Data.SqlDbType.NVarChar, 100, FitmentSchedule.ScheduleName);
            parameterList.addParameter("@ScheduleYear", System.Data.SqlDbType.Int, 4, FitmentSchedule.ScheduleYear);
            parameterList.addParameter("@ScheduleDate", System.Data.SqlDbType.DateTime, 8, FitmentSchedule.ScheduleDate);
            parameterList.addParameter("@ScheduleUserID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.ScheduleUserID);
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.HouseID);
            parameterList.addParameter("@FinishRate", System.Data.SqlDbType.Decimal, 5, FitmentSchedule.FinishRate);
            parameterList.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 500, FitmentSchedule.Remark);
            parameterList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.CreateUserID);
            parameterList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.UpdateUserID);
            parameterList.addParameter("@FromFitment", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.FromFitment);

            //增加巡查类型
            parameterList.addParameter("@CycleType", System.Data.SqlDbType.Int, 4, FitmentSchedule.CycleType);
            parameterList.addParameter("@IsAuto", System.Data.SqlDbType.Int, 4, FitmentSchedule.IsAuto);

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Insert into  Wygl_Tenement_FitmentSchedule(ScheduleName,ScheduleYear,ScheduleDate,ScheduleUserID,HouseID,FinishRate,IsAudit,AuditUserID,AuditDate,Remark,CreateUserID,UpdateUserID,FromFitment,CycleType,IsAuto)");
            // IsAudit, AuditUserID and AuditDate are fixed here rather than taken from the entity,
            // so a new schedule always starts as 0, 0 and null.
            strSql.AppendLine("     values(@ScheduleName,@ScheduleYear,@ScheduleDate,@ScheduleUserID,@HouseID,@FinishRate,0,0,null,@Remark,@CreateUserID,@UpdateUserID,@FromFitment,@CycleType,@IsAuto)");
            // SCOPE_IDENTITY() runs in the same batch as the insert, so it returns the identity
            // generated by this insert, and it comes back as the single cell of dt.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Query(strSql.ToString(), parameterList, dt);            
            
            // When the query yields no row, id is set to 0, so callers must check ReturnCode or id
            // before using the new ID.
            if (dt.Rows.Count > 0)
            {
                id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else {
                id = 0;
            }
            return ReturnCode;

        }
        #endregion

        #region 修改一条Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 修改一条Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="FitmentSchedule">实体类</param>	
        public BelleRia.Base.ReturnCode Update(FitmentScheduleEntity FitmentSchedule)
        {
            // Overwrites the editable columns of the row with the given ID. CreateUserID,
            // CreateDate and FromFitment are not touched, and UpdateDate comes from the entity
            // rather than from the database clock.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.ID);
            parameterList.addParameter("@ScheduleName", System.Data.SqlDbType.NVarChar, 100, FitmentSchedule.ScheduleName);
            parameterList.addParameter("@ScheduleYear", System.Data.SqlDbType.Int, 4, FitmentSchedule.ScheduleYear);
            parameterList.addParameter("@ScheduleDate", System.Data.SqlDbType.DateTime, 8, FitmentSchedule.ScheduleDate);
            parameterList.addParameter("@ScheduleUserID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.ScheduleUserID);
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.HouseID);
            parameterList.addParameter("@FinishRate", System.Data.SqlDbType.Decimal, 5, FitmentSchedule.FinishRate);
            parameterList.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 500, FitmentSchedule.Remark);
            parameterList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, FitmentSchedule.UpdateUserID);
            parameterList.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, FitmentSchedule.UpdateDate);

            //增加巡查类型
            parameterList.addParameter("@CycleType", System.Data.SqlDbType.Int, 4, FitmentSchedule.CycleType);
            parameterList.addParameter("@IsAuto", System.Data.SqlDbType.Int, 4, FitmentSchedule.IsAuto);

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Every update also resets IsAudit, AuditUserID and AuditDate, so saving any change
            // returns an audited schedule to the unaudited state.
            strSql.AppendLine("Update Wygl_Tenement_FitmentSchedule set ScheduleName=@ScheduleName,ScheduleYear=@ScheduleYear,ScheduleDate=@ScheduleDate,ScheduleUserID=@ScheduleUserID,HouseID=@HouseID,FinishRate=@FinishRate,IsAudit=0,AuditUserID=0,AuditDate=null,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,CycleType=@CycleType,IsAuto=@IsAuto");
            strSql.AppendLine("where ID=@ID");
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Execute(strSql.ToString(), parameterList);
            return ReturnCode;
        }
        #endregion

        #region 批量删除Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 批量删除Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="ids">ID串拼的字符串</param>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            // @ErrMsg must stay the first parameter added, because getParameter(0) reads its value
            // back into Summary when the procedure returns a code at or below -9010.
            parameterList.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            // ids goes to the procedure as a single NVarChar(2000) value, so a long list of IDs
            // must fit in that size.
            parameterList.addParameter("@IDs", System.Data.SqlDbType.NVarChar, 2000, ids);
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.RunProc("Wygl_Tenement_FitmentSchedule_Delete", parameterList);
            if (ReturnCode.Code <= -9010)
            {
                ReturnCode.Summary = parameterList.getParameter(0).Value.ToString();
            }
            return ReturnCode;
        }

        /// <summary>
        /// 批量删除Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="id">ID</param>
        public BelleRia.Base.ReturnCode Delete(long id)
        {
            // A single ID becomes a one-item string, e.g. 42 becomes "42", and takes the same
            // procedure path.
            return Delete(id.ToString());
        }
        #endregion

        #region 查询一条Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 查询一条Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="ID">Wygl_Tenement_FitmentSchedule的ID</param>
        /// <returns>FitmentScheduleEntity实体类</returns>
        public FitmentScheduleEntity GetEntity(long id)
        {
            // Get filters by ID. If no row matches, Rows[0] throws IndexOutOfRangeException, so
            // callers must pass an existing ID.
            System.Data.DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion

        #region 查询列表Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 查询列表Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="条件"></param>
        /// <param name="排序"></param>
        /// <returns>泛型集合</returns>
        public System.Collections.Generic.List<FitmentScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // condition and orderby are handed to the paging procedure unchanged. totalCount comes
            // from the procedure's second result table, not from the list, so it can differ from
            // list.Count.
            System.Data.DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            System.Collections.Generic.List<FitmentScheduleEntity> list = new System.Collections.Generic.List<FitmentScheduleEntity>();
            FitmentScheduleEntity FitmentSchedule;
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                FitmentSchedule = ConvertEntity(dr);
                list.Add(FitmentSchedule);
            }
            return list;
        }

        #endregion

        #region 将实体类添加到数据库
        /// <summary>
        /// 将实体类添加到数据库
        /// </summary>
        /// <param name="FitmentSchedule">实体</param>
        /// <returns>代码和消息</returns>
        public BelleRia.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // The column list and value list come from the same enumeration of ht, so each value
            // lands under its own key even though Hashtable order is unspecified. Example:
            // {ScheduleName: "A", Remark: ""} gives ([ScheduleName],[Remark]) values ('A',Null),
            // in some matching order.
            System.Collections.IDictionaryEnumerator idc = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder SQLlist = new System.Text.StringBuilder();
            System.Text.StringBuilder SQLvalues = new System.Text.StringBuilder();
            while (idc.MoveNext())
            {
                // Key text passes through CStrToSqlStr, then spaces are removed and ']' is doubled
                // before bracketing, so each key must already be the exact column name.
                SQLlist.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(idc.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes Null, so a whitespace-only value is
                // inserted as text, unlike Update(Hashtable), which trims before testing. A null
                // value in ht throws at ToString.
                if (!idc.Value.ToString().Equals(""))
                {
                    SQLvalues.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(idc.Value.ToString()) + "',");
                }
                else
                {
                    SQLvalues.Append("Null,");
                }
            }

            // Every item ends with a comma, so Substring(0, Length - 1) drops only the trailing
            // one. With an empty ht nothing is built and the query text stays empty.
            if (SQLlist.Length > 0)
            {

                strSql.AppendLine("Insert into Wygl_Tenement_FitmentSchedule ");
                strSql.AppendLine("(");
                strSql.AppendLine(SQLlist.ToString().Substring(0, SQLlist.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(SQLvalues.ToString().Substring(0, SQLvalues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Query(strSql.ToString(), null,dt);            
           
                // Unlike the entity Insert, there is no row-count check here, so dt must hold a
                // row or Rows[0] throws.
                id =  BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);            

            return ReturnCode;
        }
        #endregion

        #region 实体类更新到数据库
        /// <summary>
        /// 实体类更新到数据库
        /// </summary>
        /// <param name="FitmentSchedule">实体</param>
        /// <returns>代码和消息</returns>
        public BelleRia.Base.ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder(); // Sql语句公共变量
            System.Collections.IDictionaryEnumerator idc = ht.GetEnumerator();
            strSql.AppendLine("Update Wygl_Tenement_FitmentSchedule Set");
            // i only marks whether the first pair has been written: it moves from 1 to 2 after
            // that pair, and every later pair gets a leading comma. Example: {A:"x", B:" "} yields
            // [A]='x',[B]=Null in enumeration order.
            int i = 1;
            while (idc.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Unlike Insert(Hashtable), the key does not pass through CStrToSqlStr and spaces
                // are kept; only ']' is doubled.
                strSql.Append("[" + idc.Key.ToString().Replace("]", "]]") + "]=");
                if (!idc.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled, so it's becomes 'it''s' inside the literal. The
                    // value is trimmed only for the empty test; the untrimmed text is what gets
                    // written.
                    strSql.Append("'" + idc.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strWhere = string.Empty; // Where条件
            // strSql already holds the Update header, so this test always passes and the where
            // clause on ID is always appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Execute(strSql.ToString(), null);
            return ReturnCode;
        }
        #endregion

        #region 获取巡检类型
        /// <summary>
        /// 获取巡检类型
        /// </summary>
        /// <param name="iTypeId"></param>
        /// <returns></returns>
        public static string GetCycleType(string iTypeId)
        {
            string rStr = string.Empty;

            // A null or empty code returns "未知". Otherwise the code is trimmed before matching, so
            // " 3 " gives "双周巡检", while "   " trims to an empty string and, like "0" or any
            // unlisted code, gives "其它".
            if (!string.IsNullOrEmpty(iTypeId))
            {
                switch (iTypeId.Trim().ToLower())
                {
                    case "0": rStr = "其它"; break;
                    case "1": rStr = "日巡检"; break;
                    case "2": rStr = "周巡检"; break;
                    case "3": rStr = "双周巡检"; break;
                    case "4": rStr = "半月巡检"; break;
                    case "5": rStr = "月巡检"; break;
                    case "6": rStr = "季巡检"; break;
                    case "7": rStr = "半年巡查"; break;
                    case "8": rStr = "年巡检"; break;
                    default: rStr = "其它"; break;
                }
            }
            else {
                rStr = "未知";
            }

            return rStr;

        }

        #endregion

        #region 自动生成巡检计划，以及自动写入巡检项菜单
        /// <summary>
        /// 自动生成巡检计划，以及自动写入巡检项菜单
        /// </summary>
        /// <param name="roomID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode AutoSchedule(long roomID,string begin,string end)
        {
            // The room is looked up with GetEntityByHouseID, and the room's PrecinctID, not
            // roomID, keys the schedule, so rooms of one precinct share a schedule per year.
            var roomInfo = new WyglClass.House.RoomInfo().GetEntityByHouseID(roomID);

            var precinctID = roomInfo.PrecinctID.ToString();
            var precinctName = new WyglClass.House.HouseInfo().GetHouseName(precinctID);

            long squeduleId = 0;
            // Looks for this precinct's FromFitment=1 schedule in the database server's current
            // year.
            string s1 = "select ID from Wygl_Tenement_FitmentSchedule with(nolock) where HouseID=" + precinctID
                + " and ScheduleYear=DATEPART(YEAR, GETDATE()) and FromFitment=1";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            BelleRia.DataSource.Query(s1, null, dt1);
            // An existing schedule is reused only when exactly one row matches. Zero rows, and
            // also two or more, lead to inserting a new schedule.
            if (dt1.Rows.Count == 1)
            {
                squeduleId = Convert.ToInt64(dt1.Rows[0][0]);
            }
            else
            {
                FitmentScheduleEntity fitmentSchedule = new FitmentScheduleEntity();
                fitmentSchedule.ScheduleName = precinctName + "装修巡查计划";
                // The new row's year comes from the application clock, while the lookup above uses
                // the database's GETDATE(), so both clocks must agree on the year for later calls
                // to find this row.
                fitmentSchedule.ScheduleYear = DateTime.Now.Year;
                fitmentSchedule.ScheduleDate = DateTime.Now;
                fitmentSchedule.ScheduleUserID = fitmentSchedule.UpdateUserID = fitmentSchedule.CreateUserID = BelleRia.Ado.SystemUsers.UserID;
                fitmentSchedule.UpdateDate = fitmentSchedule.CreateDate = DateTime.Now.Date;
                fitmentSchedule.HouseID = roomInfo.PrecinctID;
                fitmentSchedule.FromFitment = true;
                // The ReturnCode from Insert is discarded. If no identity row comes back, Insert
                // sets squeduleId to 0, and that value is passed on below.
                this.Insert(fitmentSchedule,out squeduleId);
            }
            // Adds entries for this room under the found or created schedule, passing begin and
            // end through; the result of this call is what AutoSchedule returns.
            BelleRia.Base.ReturnCode error = new WyglClass.Tenement.FitmentInspectPlan().InsertMulti(squeduleId, roomID.ToString(), 0, "1900-01-01", 1, 1, 0, begin, end, BelleRia.Ado.SystemUsers.UserID);
            return error;
        }

        #endregion

        #region 创建实验计划前先检测当前楼盘是否存在自动创建的巡查计划

        /// <summary>
        /// 创建实验计划前先检测当前楼盘是否存在自动创建的巡查计划
        /// </summary>
        /// <param name="HouseID">楼盘ID</param>
        /// <param name="id">当前巡查计划ID</param>
        /// <returns></returns>
        public bool IsExistsAutoScheduleToPrecinctID(long HouseID, long id)
        {
            string sqlWhere = "";
            // With id 0, any IsAuto=1 schedule on HouseID counts. Otherwise the schedule with that
            // id is excluded, so a record does not match itself.
            if (id == 0)
            {
                sqlWhere = " select 1 from Wygl_Tenement_FitmentSchedule a with(nolock) where  a.IsAuto=1 and a.HouseID=" + HouseID;
            }
            else {
                sqlWhere = " select 1 from Wygl_Tenement_FitmentSchedule a with(nolock) where  a.IsAuto=1 and a.id<>"+id+" and a.HouseID=" + HouseID;
            }
            
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(sqlWhere, null, dt);
            // Returns true only when exactly one row comes back, so two or more matching schedules
            // give false.
            if (dt != null && dt.Rows.Count  == 1)
            {
                return true;
            }
            else {
                return false;
            }

        }




        #endregion


        #region 私有方法

        #region 查询Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 查询Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>返回DataTable</returns>
        private System.Data.DataTable Get(long id)
        {
            // Reuses the paging procedure with page size 1 and page index 0, filtering by the text
            // " and A.ID=<id>" with no ordering.
            System.Data.DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");
            return dt;
        }
        #endregion

        #region 将DataRow转成实体类
        /// <summary>
        /// 将DataRow转成实体类
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>FitmentScheduleEntity实体类</returns>
        private FitmentScheduleEntity ConvertEntity(System.Data.DataRow dr)
        {
            FitmentScheduleEntity FitmentSchedule = new FitmentScheduleEntity();
            // HouseName is optional and read only when the result has that column. Every other
            // column read below must exist, or the indexer throws.
            if (dr.Table.Columns.Contains("HouseName"))
            {
                FitmentSchedule.HouseName = dr["HouseName"].ToString();
            }
            // DBNull.ToString() returns an empty string, so each != "" test skips NULL columns and
            // leaves the entity's default, such as 0 or DateTime.MinValue, in place.
            if (dr["ID"].ToString() != "")
            {
                FitmentSchedule.ID = long.Parse(dr["ID"].ToString());
            }
            FitmentSchedule.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["ScheduleYear"].ToString() != "")
            {
                FitmentSchedule.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                FitmentSchedule.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                FitmentSchedule.ScheduleUserID = long.Parse(dr["ScheduleUserID"].ToString());
            }
            FitmentSchedule.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                FitmentSchedule.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["FinishRate"].ToString() != "")
            {
                FitmentSchedule.FinishRate = decimal.Parse(dr["FinishRate"].ToString());
            }
            if (dr["IsAudit"].ToString() != "")
            {
                FitmentSchedule.IsAudit = byte.Parse(dr["IsAudit"].ToString());
            }
            if (dr["AuditUserID"].ToString() != "")
            {
                FitmentSchedule.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            }
            FitmentSchedule.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "")
            {
                FitmentSchedule.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            FitmentSchedule.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                FitmentSchedule.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            FitmentSchedule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                FitmentSchedule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                FitmentSchedule.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            FitmentSchedule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                FitmentSchedule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            // FromFitment is compared with DBNull directly and converted with Convert.ToBoolean,
            // which accepts a bit or a number, with nonzero meaning true.
            if (dr["FromFitment"] != DBNull.Value)
            {
                FitmentSchedule.FromFitment = Convert.ToBoolean(dr["FromFitment"]);
            }

            if (dr["ID"].ToString() != "")
            {
                FitmentSchedule.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CycleType"].ToString() != "")
            {
                FitmentSchedule.CycleType = int.Parse(dr["CycleType"].ToString());
            }
            if (dr["IsAuto"].ToString() != "")
            {
                FitmentSchedule.IsAuto = int.Parse(dr["IsAuto"].ToString());
            }

            return FitmentSchedule;
        }
        #endregion

        #region 查询Wygl_Tenement_FitmentSchedule数据--带总行数
        /// <summary>
        /// 查询Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="条件"></param>
        /// <param name="排序"></param>
        /// <param name="totalCount">总行数</param>
        /// <returns>返回DataTable</returns>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure must return two tables: the rows of the requested page in Tables[0]
            // and the total count in the first cell of Tables[1]. returnCode is not inspected, so
            // both tables must be present.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            System.Data.DataSet ds = new System.Data.DataSet();
            BelleRia.Base.ReturnCode returnCode = BelleRia.DataSource.RunProc("Wygl_Tenement_FitmentSchedule_GetByQuery", parameterList, ds);
            totalCount = (int)BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        #region 查询Wygl_Tenement_FitmentSchedule数据
        /// <summary>
        /// 查询Wygl_Tenement_FitmentSchedule数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="条件"></param>
        /// <param name="排序"></param>
        /// <returns>返回DataTable</returns>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count for callers that only need the rows.
            int totalCount=0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        #endregion

        #region 根据条件进行计数
        /// <summary>
        /// 根据条件进行计数
        /// </summary>
        /// <param name="条件"></param>
        /// <returns>查询符合条件的总行数</returns>
        private int GetByQueryCount(string condition)
        {
            // Returns the first cell of the count procedure's first result table as the number of
            // rows matching condition.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            System.Data.DataSet ds = new System.Data.DataSet();
            BelleRia.Base.ReturnCode returnCode = BelleRia.DataSource.RunProc("Wygl_Tenement_FitmentSchedule_GetByQueryCount", parameterList, ds);
            return (int)BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
        #endregion
    }

}

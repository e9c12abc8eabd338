/*
 * Stores and fetches maintenance-plan check schedules in the
 * Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule table. Writes come in two forms. The
 * entity-based Insert, Update and Save bind each field as a typed parameter. The Hashtable
 * overloads turn keys into column names and values into string parameters. Reads go either through
 * Get, which joins in user, house and equipment-class names, or through paging stored procedures,
 * and ConvertEntity turns either kind of row into an entity. Delete removes a list of schedules
 * and detaches the maintenance records that referenced them in one transaction, but refuses the
 * whole list when any linked record is already rechecked.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.Equip
{
    public class MaintainPlanCheckSchedule
    {
       /// <summary>
       /// 添加运维方案检查计划
       /// </summary>
       /// <param name="maintainPlanCheckSchedule"></param>
       /// <returns></returns>
        public ReturnCode Insert(MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule, out long id)
        {
            // Binds every entity field except ID as a typed parameter, so the identity column is
            // left to the database and the new key is read back afterwards.
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@CheckScheduleName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.CheckScheduleName);
            parameters.addParameter("@EquipClassID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.EquipClassID);
            parameters.addParameter("@MaintainPlanBeginDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanBeginDate);
            parameters.addParameter("@MaintainPlanEndDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanEndDate);
            parameters.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ChargeUserID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.HouseID);
            parameters.addParameter("@Number", SqlDbType.Int, 4, maintainPlanCheckSchedule.Number);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 1000, maintainPlanCheckSchedule.Remark);
            parameters.addParameter("@CreateTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.CreateTime);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.CreateUserID);
            parameters.addParameter("@ToUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ToUserID);
            parameters.addParameter("@SendTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.SendTime);

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Insert into  Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule(CheckScheduleName,EquipClassID,MaintainPlanBeginDate,MaintainPlanEndDate,ChargeUserID,HouseID,Number,Remark,CreateTime,CreateUserID,ToUserID,SendTime)");
            strSql.AppendLine("     values(@CheckScheduleName,@EquipClassID,@MaintainPlanBeginDate,@MaintainPlanEndDate,@ChargeUserID,@HouseID,@Number,@Remark,@CreateTime,@CreateUserID,@ToUserID,@SendTime)");
            // SCOPE_IDENTITY returns the identity generated by this insert in the same scope, so
            // an identity produced by a trigger elsewhere does not leak in; it comes back as the
            // single cell of the result table.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSql.ToString(), parameters, dt);
            // When the query yields no row, id is set to 0 rather than left unassigned, so callers
            // can test id against 0; the ReturnCode still carries the database outcome.
            if (dt.Rows.Count>0)
	      {   
                id=PublicFuction.CNullToInt64(dt.Rows[0][0]);
	      } 
            else
	       {
                 id=0;
	       }
          return code;
        }

        /// <summary>
        /// 修改运维方案检查计划
        /// </summary>
        /// <param name="maintainPlanCheckSchedule"></param>
        /// <returns></returns> 
        public ReturnCode Update(MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule)
        {
            // Every column is rewritten from the entity, CreateTime and CreateUserID included, so
            // an entity built from scratch rather than loaded through GetEntity overwrites those
            // columns with whatever defaults it holds.
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@ID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ID);
            parameters.addParameter("@CheckScheduleName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.CheckScheduleName);
            parameters.addParameter("@EquipClassID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.EquipClassID);
            parameters.addParameter("@MaintainPlanBeginDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanBeginDate);
            parameters.addParameter("@MaintainPlanEndDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanEndDate);
            parameters.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ChargeUserID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.HouseID);
            parameters.addParameter("@Number", SqlDbType.Int, 4, maintainPlanCheckSchedule.Number);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 1000, maintainPlanCheckSchedule.Remark);
            parameters.addParameter("@CreateTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.CreateTime);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.CreateUserID);
            parameters.addParameter("@ToUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ToUserID);
            parameters.addParameter("@SendTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.SendTime);

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Update Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule set CheckScheduleName=@CheckScheduleName,  EquipClassID=@EquipClassID,MaintainPlanBeginDate=@MaintainPlanBeginDate,MaintainPlanEndDate=@MaintainPlanEndDate,ChargeUserID=@ChargeUserID,HouseID=@HouseID,Number=@Number,Remark=@Remark,CreateTime=@CreateTime,CreateUserID=@CreateUserID,ToUserID=@ToUserID,SendTime=@SendTime");
            // An ID that matches no row updates zero rows and raises nothing here.
            strSql.AppendLine("where ID=@ID");
            ReturnCode code = DataSource.Execute(strSql.ToString(), parameters);
            return code;
        }

        /// <summary>
        /// 删除运维方案检查计划
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        { 
            // Deletes the schedules in a comma-separated id list and resets the maintenance
            // records that pointed at them, unless any of those records is already rechecked.
            ReturnCode code=new ReturnCode();
              // ToIdList keeps only numeric parts so the list can be concatenated into the IN
              // clauses below; for example " 3, x ,5" becomes "3,5".
              ids = ToIdList(ids);
              System.Text.StringBuilder strSql = new System.Text.StringBuilder();
              // XACT_ABORT ON makes any runtime error in the batch roll back the whole
              // transaction, so the delete and the reset of maintenance rows either both happen or
              // neither does.
              strSql.AppendLine("SET XACT_ABORT ON BEGIN TRAN");
              // This is the only statement in the batch that returns rows, and it is what the code
              // reads back through dt: any row means at least one linked maintenance record has
              // ReCheckStatus 1.
              strSql.AppendLine("select 1 from  Wygl_Equip_Maintenance where ReCheckScheduleID in("+ids+")and ReCheckStatus=1 ");
              // The NOT EXISTS guard covers the whole id list at once: if even one listed schedule
              // has a rechecked maintenance record, no schedule in the list is deleted.
              strSql.AppendLine("Delete from Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule where id in(" + ids + ") and " +
                                       " not exists( select 1 from  Wygl_Equip_Maintenance where ReCheckScheduleID in(" + ids + ")and ReCheckStatus=1 )");
              // The trigger on Wygl_Equip_Maintenance is switched off only around the reset update
              // below, so that update does not fire it, and it is switched back on before the
              // commit.
              strSql.AppendLine(" ALTER TABLE Wygl_Equip_Maintenance DISABLE TRIGGER [TR_Wygl_Equip_Maintenance]");
              // Clears the recheck link and monitoring fields on maintenance rows that referenced
              // these schedules, under the same all-or-nothing guard as the delete.
              strSql.AppendLine("Update Wygl_Equip_Maintenance set ReCheckScheduleID=0,ReCheckFileID=0,MonitorUserID=0,MonitorContent='',MonitorDate=null where ReCheckScheduleID in(" + ids + ") and " +
                                       " not exists( select 1 from  Wygl_Equip_Maintenance where ReCheckScheduleID in(" + ids + ")and ReCheckStatus=1 )");  
              strSql.AppendLine("   ALTER TABLE Wygl_Equip_Maintenance ENABLE TRIGGER [TR_Wygl_Equip_Maintenance]");
              strSql.AppendLine("COMMIT TRAN");
              DataTable dt = new DataTable();
              code = DataSource.Query(strSql.ToString(), null, dt);
              // -9010 tells the caller the deletion was refused because a linked maintenance
              // record is already rechecked; otherwise the code is whatever the query returned.
              if (dt !=null &&dt.Rows.Count>0)
	       {
                   code.Code=-9010;
	       }
              return code;
        } 

        public ReturnCode Delete(long id)
        {   
              // Forwards a single id as a one-element list, e.g. 42 becomes "42".
              return Delete(id.ToString());
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only parts that parse as long, re-emitting
        /// them in canonical form ("007" becomes "7"); null, empty or wholly non-numeric input
        /// yields an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim(), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            return string.Join(",", list.ToArray());
        }

        private static string QuoteName(string name)
        {
            // Bracket-quotes an identifier, doubling any closing bracket so it stays part of the
            // name, e.g. a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }
        
        /// <summary>
        /// 得到一个计划实体类
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MaintainPlanCheckScheduleEntity GetEntity(long id)
        {
            // Get returns the joined row for the id; the id must exist, because with no row
            // Rows[0] throws.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 得到运维方案检查计划列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<MaintainPlanCheckScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // GetByQuery also fills totalCount with the count across all pages, while the list
            // holds only the requested page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            System.Collections.Generic.List<MaintainPlanCheckScheduleEntity> list = new System.Collections.Generic.List<MaintainPlanCheckScheduleEntity>();
            foreach (DataRow row in dt.Rows)
            {
                MaintainPlanCheckScheduleEntity entity = ConvertEntity(row);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Builds the column and value lists in one pass over the hashtable, so their orders match
        /// even though hashtable order is unspecified.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder strField = new System.Text.StringBuilder();
            System.Text.StringBuilder strValue = new System.Text.StringBuilder();
            ParameterList parameters = new ParameterList();
            int paramIndex = 0;
            while (myEnumerator.MoveNext())
            {
                // Each key becomes a bracket-quoted column name after CStrToSqlStr and with all
                // spaces removed.
                strField.Append(QuoteName(PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "")) + ",");
                // Empty-string values are written as the literal Null. Other values are bound as
                // NVarChar parameters @p0, @p1 and so on, and the conversion to each column type
                // is left to the database. For example {Remark: "x", Number: ""} gives
                // ([Remark],[Number]) values (@p0,Null). A value of only spaces is bound as is
                // here, while Update turns it into Null.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    string paramName = "@p" + paramIndex++;
                    strValue.Append(paramName + ",");
                    parameters.addParameter(paramName, SqlDbType.NVarChar, -1, myEnumerator.Value.ToString());
                }
                else
                {
                    strValue.Append("Null,");

                }
            }

            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the same is done for the
                // value list.
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSql.ToString(), parameters, dt);          
            // Reads the identity from the first row without a row-count check, so a query
            // returning no row throws here instead of yielding 0.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return code;
         }

        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            #region 修改语句

            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            ParameterList parameters = new ParameterList();
            int paramIndex = 0;

            //开始修改语句
            strSql.AppendLine("Update Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule Set");
            // i only records whether the first assignment has been written, so a comma goes before
            // every assignment but the first.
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
                // Keys are bracket-quoted but, unlike in the hashtable Insert, neither passed
                // through CStrToSqlStr nor stripped of spaces.
                strSql.Append(QuoteName(myEnumerator.Key.ToString()) + "=");
                // Values that are empty after trimming become Null; the others are bound as
                // NVarChar parameters numbered from @p0.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    string paramName = "@p" + paramIndex++;
                    strSql.Append(paramName);
                    parameters.addParameter(paramName, SqlDbType.NVarChar, -1, myEnumerator.Value.ToString());
                }
                else
                {
                    strSql.Append("Null");
                }

            }

            string strWhere = string.Empty;
            if (strSql.Length > 0)
            {
                // strSql already holds the Update header, so this condition is always true and the
                // where clause is always appended; id is a long, so it forms a numeric literal.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode code = DataSource.Execute(strSql.ToString(), parameters);
            return code;
            #endregion
        }
        
        public ReturnCode Save(MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule, out long id)
        {
            // Sends the whole entity, including ID and the display names EquipClassName and
            // HouseName, to the save stored procedure; what the procedure does with them is
            // decided inside it.
            ParameterList parameters = new ParameterList();
            string strSql = string.Empty;
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ID);
            parameters.addParameter("@CheckScheduleName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.CheckScheduleName);
            parameters.addParameter("@EquipClassID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.EquipClassID);
            parameters.addParameter("@EquipClassName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.EquipClassName);
            parameters.addParameter("@MaintainPlanBeginDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanBeginDate);
            parameters.addParameter("@MaintainPlanEndDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanEndDate);
            parameters.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ChargeUserID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.HouseID);
            parameters.addParameter("@HouseName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.HouseName);
            parameters.addParameter("@Number", SqlDbType.Int, 4, maintainPlanCheckSchedule.Number);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 1000, maintainPlanCheckSchedule.Remark);
            parameters.addParameter("@CreateTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.CreateTime);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.CreateUserID);
            parameters.addParameter("@ToUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ToUserID);
            parameters.addParameter("@SendTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.SendTime);
            
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule_Save", parameters, dt);
            // The first cell of the procedure's first result row is taken as the id; with no row,
            // id is 0.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return code;
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        private DataTable Get(long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Three joins to System_Users supply the charge, creator and recipient user names. The
            // house join supplies HouseName, and the equipment class's AncestorName is exposed as
            // EquipClassName, which ConvertEntity reads.
            strSql.AppendLine("select a.*,a4.UserName as ChargeUserName,a9.UserName as CreateUserName,a10.UserName as ToUserName,b.HouseName,c.AncestorName EquipClassName from Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule a ");
            strSql.AppendLine("          left join System_Users a4 on a.ChargeUserID=a4.UserID ");

            strSql.AppendLine("          left join System_Users a9 on a.CreateUserID=a9.UserID ");
            strSql.AppendLine("          left join System_Users a10 on a.ToUserID=a10.UserID ");
            strSql.AppendLine(" left join CRM_HouseInfo b on a.HouseID=b.ID");
            strSql.AppendLine(" left join Wygl_Equip_EquipClass c on c.ID=a.EquipClassID");
            // id is a long, so the concatenation can only add a number to the query.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            // The ReturnCode of the query is not checked; callers see only the table.
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 把一个datarow转成一个实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private MaintainPlanCheckScheduleEntity ConvertEntity(DataRow dr)
        {
            // Expects the joined name columns as well as the table's own, so rows must come from
            // Get or from a query that returns the same columns.
            MaintainPlanCheckScheduleEntity item = new MaintainPlanCheckScheduleEntity();

            // A database NULL reads as DBNull, whose ToString is empty, so each such check skips
            // the column and leaves the property at its default. Otherwise the value is parsed
            // from its string form in the current culture.
            if (dr["ID"].ToString() != "")
            {
                item.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["EquipClassID"].ToString() != "")
            {
                item.EquipClassID = long.Parse(dr["EquipClassID"].ToString());
            }
            if (dr["MaintainPlanBeginDate"].ToString() != "")
            {
                item.MaintainPlanBeginDate = DateTime.Parse(dr["MaintainPlanBeginDate"].ToString());
            }
            if (dr["MaintainPlanEndDate"].ToString() != "")
            {
                item.MaintainPlanEndDate = DateTime.Parse(dr["MaintainPlanEndDate"].ToString());
            }
            if (dr["ChargeUserID"].ToString() != "")
            {
                item.ChargeUserID = long.Parse(dr["ChargeUserID"].ToString());
            }
            // Name and text columns are copied as strings, so NULL becomes an empty string rather
            // than null.
            item.ChargeUserName = dr["ChargeUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                item.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["Number"].ToString() != "")
            {
                item.Number = int.Parse(dr["Number"].ToString());
            }
            item.Remark = dr["Remark"].ToString();
            if (dr["CreateTime"].ToString() != "")
            {
                item.CreateTime = DateTime.Parse(dr["CreateTime"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                item.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            item.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["ToUserID"].ToString() != "")
            {
                item.ToUserID = long.Parse(dr["ToUserID"].ToString());
            }
            item.ToUserName = dr["ToUserName"].ToString();
            if (dr["SendTime"].ToString() != "")
            {
                item.SendTime = DateTime.Parse(dr["SendTime"].ToString());
            }
            item.HouseName = dr["HouseName"].ToString();
            item.EquipClassName = dr["EquipClassName"].ToString();
            item.CheckScheduleName = dr["CheckScheduleName"].ToString();
            return item;
        }

        /// <summary>
        ///得到运维方案检查计划存储过程
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            // currentPage goes to @PageIndex. The procedure returns two tables: first the page of
            // rows, then a one-cell table with the total count.
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule_GetByQuery", parameters, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Runs the same paged query for callers that do not need the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        ///得到运维方案检查计划存储过程
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // Counts the rows matching the condition, reading the count from the first cell of the
            // procedure's first table.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_MaintainPlan_MaintainPlanCheckSchedule_GetByQueryCount", parameters, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}

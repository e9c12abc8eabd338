/*
 * Maps quality-record schedules to the Quality_QualityRecordSchedule table and to stored
 * procedures through DataSource, with ParameterList carrying every value. Typed entities are saved
 * with fixed column lists. Hashtables are saved with SQL built from their keys, and each non-empty
 * value is bound as a numbered NVarChar parameter. Reads run a paging procedure that returns a
 * data table plus a count table, and ConvertEntity turns each row into a
 * QualityRecordScheduleEntity. Deletes, task generation and the Frequency_ calls pass @ErrMsg as
 * the first parameter; when the return code is -9010 or lower, that parameter's value is copied
 * into the result's Summary.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace WyglClass.Quality
{
    /// <summary>
    /// 计划表
    /// </summary>
    public class QualityRecordSchedule
    {

        /// <summary>
        /// Binds all sixteen columns, then runs the insert and SCOPE_IDENTITY in one batch so that
        /// the new key comes back in the same result. If SCOPE_IDENTITY returns 42, id becomes 42
        /// and rc.Code is set to 42. If no row comes back, id is 0 and rc is returned as Query left
        /// it.
        /// </summary>
        public ReturnCode Insert(QualityRecordScheduleEntity qualityRecordSchedule, out long id)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@StandardID", SqlDbType.BigInt, 8, qualityRecordSchedule.StandardID);
            paras.addParameter("@ScheduleName", SqlDbType.NVarChar, 50, qualityRecordSchedule.ScheduleName);
            paras.addParameter("@StartDate", SqlDbType.DateTime, 8, qualityRecordSchedule.StartDate);
            paras.addParameter("@EndDate", SqlDbType.DateTime, 8, qualityRecordSchedule.EndDate);
            paras.addParameter("@ScheduleYear", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleYear);
            paras.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleDate);
            paras.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.ScheduleUserID);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 500, qualityRecordSchedule.Remark);
            paras.addParameter("@IsCreate", SqlDbType.TinyInt, 1, qualityRecordSchedule.IsCreate);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.CreateUserID);
            paras.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityRecordSchedule.CreateDate);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.UpdateUserID);
            paras.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityRecordSchedule.UpdateDate);
            paras.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityRecordSchedule.CheckLayer);
            paras.addParameter("@DepartmentID", SqlDbType.BigInt, 8, qualityRecordSchedule.DepartmentID);
            paras.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualityRecordSchedule.SchduleRule);
            //记录集对象
            StringBuilder sbInsertCommand = new StringBuilder();
            sbInsertCommand.AppendLine("Insert into  Quality_QualityRecordSchedule(StandardID,ScheduleName,StartDate,EndDate,ScheduleYear,ScheduleDate,ScheduleUserID,Remark,IsCreate,CreateUserID,CreateDate,UpdateUserID,UpdateDate,CheckLayer,DepartmentID,SchduleRule)");
            sbInsertCommand.AppendLine("     values(@StandardID,@ScheduleName,@StartDate,@EndDate,@ScheduleYear,@ScheduleDate,@ScheduleUserID,@Remark,@IsCreate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@CheckLayer,@DepartmentID,@SchduleRule)");
            sbInsertCommand.AppendLine("select SCOPE_IDENTITY()");
            DataTable temptable = new DataTable();
            ReturnCode rc = DataSource.Query(sbInsertCommand.ToString(), paras, temptable);
            if (temptable.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(temptable.Rows[0][0]);
                rc.Code = (int)id;
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// Binds the ID and all editable columns, then updates the one row with that ID. The
        /// CreateUserID and CreateDate columns are left out of the SET list, so the creation
        /// details stay as they are.
        /// </summary>
        public ReturnCode Update(QualityRecordScheduleEntity qualityRecordSchedule)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt, 8, qualityRecordSchedule.ID);
            paras.addParameter("@StandardID", SqlDbType.BigInt, 8, qualityRecordSchedule.StandardID);
            paras.addParameter("@ScheduleName", SqlDbType.NVarChar, 50, qualityRecordSchedule.ScheduleName);
            paras.addParameter("@StartDate", SqlDbType.DateTime, 8, qualityRecordSchedule.StartDate);
            paras.addParameter("@EndDate", SqlDbType.DateTime, 8, qualityRecordSchedule.EndDate);
            paras.addParameter("@ScheduleYear", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleYear);
            paras.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleDate);
            paras.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.ScheduleUserID);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 500, qualityRecordSchedule.Remark);
            paras.addParameter("@IsCreate", SqlDbType.TinyInt, 1, qualityRecordSchedule.IsCreate);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.UpdateUserID);
            paras.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityRecordSchedule.UpdateDate);
            paras.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityRecordSchedule.CheckLayer);
            paras.addParameter("@DepartmentID", SqlDbType.BigInt, 8, qualityRecordSchedule.DepartmentID);
            paras.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualityRecordSchedule.SchduleRule);

            //记录集对象
            StringBuilder sbUpdateCommand = new StringBuilder();
            sbUpdateCommand.AppendLine("Update Quality_QualityRecordSchedule set StandardID=@StandardID,ScheduleName=@ScheduleName,StartDate=@StartDate,EndDate=@EndDate,ScheduleYear=@ScheduleYear,ScheduleDate=@ScheduleDate,ScheduleUserID=@ScheduleUserID,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,CheckLayer=@CheckLayer,DepartmentID=@DepartmentID,SchduleRule=@SchduleRule");
            sbUpdateCommand.AppendLine("where ID=@ID");

            ReturnCode rc = DataSource.Execute(sbUpdateCommand.ToString(), paras);
            return rc;
        }

        public ReturnCode Delete(string ids)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@ids", SqlDbType.NVarChar, 4000, ids);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_Delete", paras);


            if (!(rc.Code > -9010))
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Sends a single ID through the string overload; for example, 15 is sent as "15".
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }


        /// <summary>
        /// Get asks for at most one row filtered on a.ID. If no row matches, Rows[0] throws instead
        /// of returning null.
        /// </summary>
        public QualityRecordScheduleEntity GetEntity(long id,long userID)
        {
            DataTable dt = Get(id, userID);
            return ConvertEntity(dt.Rows[0]);
        }



        /// <summary>
        /// Every row on the requested page goes through ConvertEntity; an empty page gives an empty
        /// list. totalCount comes from the procedure's second result table.
        /// </summary>
        public List<QualityRecordScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
            List<QualityRecordScheduleEntity> list = new List<QualityRecordScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                QualityRecordScheduleEntity qualityRecordSchedule = ConvertEntity(dr);
                list.Add(qualityRecordSchedule);
            }
            return list;
        }


        /// <summary>
        /// Each key becomes a bracketed column name and each value becomes either a parameter or a
        /// literal Null. The enumeration order is the Hashtable's own order, so the two lists
        /// always line up column for column. The values must not be null, because ToString is
        /// called on each one.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator objIe = ht.GetEnumerator();

            //记录集对象
            StringBuilder sbInsertCommand = new StringBuilder();

            StringBuilder fieldNames = new StringBuilder();

            StringBuilder fieldValues = new StringBuilder();

            ParameterList paras = new ParameterList();
            int paraIndex = 0;

            while (objIe.MoveNext())
            {
                // Spaces are removed from the key and every ']' is doubled, so the name stays
                // inside one [..] identifier. Each entry adds a trailing comma, which is trimmed
                // later.
                fieldNames.Append("[" + PublicFuction.CStrToSqlStr(objIe.Key.ToString()).Replace(" ","").Replace("]", "]]") + "],");

                //如果拿的值为""，那么写入Null
                if (!objIe.Value.ToString().Equals(""))
                {
                    // paraIndex only advances for non-empty values, so the parameter names stay
                    // consecutive. For example, {Remark:"x", EndDate:""} gives the values @p0 and
                    // Null.
                    string paraName = "@p" + paraIndex++;
                    // Size -1 binds the value as NVarChar(max), so the value is sent as text
                    // whatever the column's type.
                    paras.addParameter(paraName, SqlDbType.NVarChar, -1, objIe.Value.ToString());
                    fieldValues.Append(paraName + ",");
                }
                else
                {
                    fieldValues.Append("Null,");
                }
            }

            // With an empty Hashtable no SQL is built, and Query is called with an empty command
            // string.
            if (fieldNames.Length > 0)
            {
                sbInsertCommand.AppendLine("Insert into Quality_QualityRecordSchedule ");
                sbInsertCommand.AppendLine("(");
                // Substring drops the last character, which is the trailing comma added after the
                // final column name.
                sbInsertCommand.AppendLine(fieldNames.ToString().Substring(0, fieldNames.ToString().Length - 1));
                sbInsertCommand.AppendLine(")");
                sbInsertCommand.AppendLine("values");
                sbInsertCommand.AppendLine("(");
                sbInsertCommand.AppendLine(fieldValues.ToString().Substring(0, fieldValues.ToString().Length - 1));
                sbInsertCommand.AppendLine(")");
                sbInsertCommand.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable temptable = new DataTable();
            ReturnCode rc = DataSource.Query(sbInsertCommand.ToString(), paras, temptable);
            if (temptable.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(temptable.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        public ReturnCode Update(Hashtable ht, long id)
        {
            //记录集对象
            StringBuilder sbUpdateCommand = new StringBuilder();

            ParameterList paras = new ParameterList();
            int paraIndex = 0;

            IDictionaryEnumerator objIe = ht.GetEnumerator();
            sbUpdateCommand.AppendLine("Update Quality_QualityRecordSchedule Set");
            // i only marks the first pair. A comma goes before every pair except the first, which
            // avoids trimming afterward.
            int i = 1;
            while (objIe.MoveNext())
            {
                if (i > 1)
                {
                    sbUpdateCommand.Append(",");
                }
                else
                {
                    i++;
                }
                sbUpdateCommand.Append("[" + objIe.Key.ToString().Replace("]", "]]") + "]=");

                //如果拿的值为空，那么默认为Null
                if (!objIe.Value.ToString().Trim().Equals(""))
                {
                    string paraName = "@p" + paraIndex++;
                    paras.addParameter(paraName, SqlDbType.NVarChar, -1, objIe.Value.ToString());
                    sbUpdateCommand.Append(paraName);
                }
                else
                {
                    sbUpdateCommand.Append("Null");
                }
            }


            // The builder already holds the "Update" line at this point, so the where clause is
            // added every time. Because id is a long it is written as digits; for example, 12
            // gives " where ID=12".
            if (sbUpdateCommand.Length > 0)
            {
                sbUpdateCommand.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sbUpdateCommand.ToString(), paras);
            return rc;
        }


        /// <summary>
        /// 按计划生成任务
        /// </summary>
        /// <param name="scheduleID">计划任务ID</param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long scheduleID,long userID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GenerateByFrequency", paras);

            if (!(rc.Code > -9010))
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 按计划生成任务
        /// </summary>
        /// <param name="scheduleID">计划任务ID</param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paras.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GenerateByFrequencyAgain", paras);

            if (!(rc.Code > -9010))
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Pages the frequency records; unlike the schedule query, it takes no user ID and binds
        /// Condition as NVarChar(max). Table 0 holds the rows and table 1 holds the total count in
        /// its first cell.
        /// </summary>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby,out int totalCount)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_GetByQuery", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public ReturnCode Frequency_Delete(string ids)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_Delete", paras);


            if (!(rc.Code > -9010))
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Sends one schedule ID and a department ID string; the procedure decides how that string
        /// is parsed.
        /// </summary>
        public ReturnCode Frequency_Add(long scheduleID,string DepartmentIds)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paras.addParameter("@DepartmentIds", SqlDbType.NVarChar, -1, DepartmentIds);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_Add", paras);


            if (!(rc.Code > -9010))
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// The whole save payload goes to the procedure as one NVarChar(max) string.
        /// </summary>
        public ReturnCode Frequency_Save(string saveStr)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_Save", paras);


            if (!(rc.Code > -9010))
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #region 私有方法
        /// <summary>
        /// 获取对象信息
        /// </summary>
        /// <returns></returns>
        private DataTable Get(long id,long userID)
        {
            // The condition is a SQL fragment that starts with "and"; for example, id 7 gives "
            // and a.ID=7". pageSize 1 and page index 0 are passed, and the order-by is empty.
            return GetByQuery(1, 0, " and a.ID=" + id, userID, "");    //此处page为1，perpage随便写
        }


        /// <summary>
        /// 使用datarow实例化实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private QualityRecordScheduleEntity ConvertEntity(DataRow dr)
        {
            // StandardName is the only column that is optional. Every other column must be in the
            // row, or the indexer throws. A DBNull value turns into "" through ToString, so these
            // checks leave number and date fields at 0 or DateTime.MinValue. String fields take ""
            // instead.
            QualityRecordScheduleEntity qualityRecordSchedule = new QualityRecordScheduleEntity();

            if (dr.Table.Columns.Contains("StandardName"))
            {
                qualityRecordSchedule.StandardName = dr["StandardName"].ToString();
            }
            if (dr["ID"].ToString() != "")
            {
                qualityRecordSchedule.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["StandardID"].ToString() != "")
            {
                qualityRecordSchedule.StandardID = Int64.Parse(dr["StandardID"].ToString());
            }
            qualityRecordSchedule.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["StartDate"].ToString() != "")
            {
                // Dates are read back by parsing their ToString text with the current culture.
                qualityRecordSchedule.StartDate = Convert.ToDateTime(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                qualityRecordSchedule.EndDate = Convert.ToDateTime(dr["EndDate"].ToString());
            }
            if (dr["ScheduleYear"].ToString() != "")
            {
                qualityRecordSchedule.ScheduleYear = Convert.ToDateTime(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                qualityRecordSchedule.ScheduleDate = Convert.ToDateTime(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                qualityRecordSchedule.ScheduleUserID = Int64.Parse(dr["ScheduleUserID"].ToString());
            }
            qualityRecordSchedule.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                qualityRecordSchedule.CheckLayer = Byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["DepartmentID"].ToString() != "")
            {
                qualityRecordSchedule.DepartmentID = Int64.Parse(dr["DepartmentID"].ToString());
            }
            qualityRecordSchedule.DepartmentName = dr["DepartmentName"].ToString();
            qualityRecordSchedule.Remark = dr["Remark"].ToString();
            if (dr["IsCreate"].ToString() != "")
            {
                qualityRecordSchedule.IsCreate = Byte.Parse(dr["IsCreate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                qualityRecordSchedule.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            qualityRecordSchedule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                qualityRecordSchedule.CreateDate = Convert.ToDateTime(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                qualityRecordSchedule.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            qualityRecordSchedule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                qualityRecordSchedule.UpdateDate = Convert.ToDateTime(dr["UpdateDate"].ToString());
            }

            qualityRecordSchedule.SchduleRule = dr["SchduleRule"].ToString();

            // CheckLayerName is copied from the row as text, while CheckLayer above is parsed as a
            // byte.
            qualityRecordSchedule.CheckLayerName = dr["CheckLayerName"].ToString();


            return qualityRecordSchedule;
        }

        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition,string orderby,long userID, out int totalCount)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GetByQuery", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition,long userID ,string orderby)
        {
            // Runs the same query but throws the count away; this overload takes userID before
            // orderby.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby,userID, out totalCount);
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // Reads the count from the first cell of the first table of the count procedure's
            // result.
            ParameterList paras = new ParameterList();
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GetByQueryCount", paras, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }



        #endregion
    }
}

/*
 * Reads and writes daily plans in Project_DayPlan. Every read goes through GetList, which joins
 * System_Users for UserName, appends a raw SQL condition and maps rows with DataRow2Entity. Save
 * stamps the entity with SystemUsers.UserID and uses Exists to look for a row for that user and
 * PlanDate, copying its ID into the entity. It then updates content and summary or inserts a new
 * row. On success, inserts always go on to ChangeStatus, while updates do so only when isAuto is
 * false; ChangeStatus writes Status and PublishDateTime only when the status really changes.
 * CanSeePlan and IsShare decide visibility from ownership, status and the current user's
 * UnderLings, and findByManager lists those users with their status for a given day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using ProjectManagerLib.WeekPlan.Common;
using ProjectManagerLib.WeekPlan.Entity;

namespace ProjectManagerLib.WeekPlan.Service
{
    public class PlanDailyService : NSDAOBase
    {
        public PlanDailyService()
        {
            TableName = "Project_DayPlan";
        }

        public DailyEntity Get(long userid, DateTime PlanDate)
        {
            // The condition begins with AND because GetList appends it after WHERE 1 = 1. PlanDate
            // is turned into text by ToDateString and quoted as a SQL literal.
            string strCon = string.Format("AND a.UserID = {0} AND a.PlanDate = '{1}'",
                                          userid, PlanDate.ToDateString());
            // FirstOrDefault returns null when no row matches. If several rows share the date, it
            // returns one of them, since the query has no ORDER BY.
            DailyEntity entity = GetList(strCon).FirstOrDefault();
            return entity;
        }
        public DailyEntity Get(long id)
        {
            // Returns null for an unknown id; Delete and Update check for that null result.
            DailyEntity entity = GetList("AND a.ID = " + id).FirstOrDefault();
            return entity;
        }

        public List<DailyEntity> GetList(string Condition)
        {
            // WHERE 1 = 1 lets every condition be appended the same way, but each one must start
            // with AND or the SQL will not parse. The inner JOIN drops plans whose UserID has no
            // System_Users row.
            string sql = @"
                SELECT a.*,b.UserName FROM dbo.Project_DayPlan a
                JOIN dbo.System_Users b ON a.UserID = b.UserID
                WHERE 1 = 1 ";
            // A null or empty Condition returns every daily plan of every user.
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }


            var dt = new DataTable();
            DataSource.Query(sql, null, dt);
            List<DailyEntity> list = DataTable2EntityList(dt);
            return list;
        }

        public ReturnCode Save(DailyEntity entity)
        {
            return Save(entity, false);
        }

        public ReturnCode Save(DailyEntity entity, bool isAuto)
        {
            // Whatever UserID the caller set is replaced, so Exists searches only the current
            // user's rows.
            entity.UserID = SystemUsers.UserID;//这是为了提高安全性

            ReturnCode retCode;
            // When a row exists, Exists has already copied its ID into entity, and Update uses
            // that ID.
            if (Exists(entity))
            {
                retCode = Update(entity, isAuto);
            }
            else
            {
                long id;
                retCode = Add(entity, out id);
                // On the insert path entity.ID becomes the new identity, or 0 if the insert
                // failed.
                entity.ID = id;
            }

            return retCode;
        }

        public ReturnCode Delete(long id)
        {
            // The plan is loaded first so that both its existence and its stored owner can be
            // checked before deleting.
            DailyEntity entity = Get(id);
            if (entity == null)
            {
                return new ReturnCode() { Summary = "该计划不存在！" };
            }

            if (entity.UserID != SystemUsers.UserID)
            {
                return new ReturnCode() { Summary = "不能删除他人计划！" };
            }

            string sql = "DELETE FROM dbo.Project_DayPlan WHERE ID = @ID";

            var parList = new ParameterList();
            parList.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);

            ReturnCode retCode = DataSource.Execute(sql, parList);
            return retCode;
        }

        /// <summary>
        /// 只能看发布状态的计划
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool CanSeePlan(DailyEntity entity)
        {

            // The owner sees their own plan in any status. For anyone else, a Draft plan by a
            // subordinate gives false, while a Published one gives true only if IsShare finds the
            // owner among the current user's UnderLings.
            if (entity.UserID == SystemUsers.UserID)
            {
                return true;
            }
            if (entity.Status != PlanStatus.Published)
            {
                return false;
            }
            return IsShare(entity.UserID);
        }

        /// <summary>
        /// 是否被分享（是不是下属计划）
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool IsShare(long userid)
        {
            // Returns a row only when @PlanUserID is among the F1 values that f_splitstr returns
            // for the current user's UnderLings text with ',' as its second argument.
            var sql = @"SELECT 1
                            FROM dbo.System_Users a
                            WHERE
                            ( a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users WHERE UserID = @CurUserID),','))
                            ) AND a.UserID = @PlanUserID";
            var parList = new ParameterList();
            parList.addParameter("@PlanUserID", SqlDbType.BigInt, 0, userid);
            parList.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            var dt = new DataTable();
            DataSource.Query(sql, parList, dt);
            // Any count other than 1, including 0 for a user who is not listed, gives false.
            return dt.Rows.Count == 1;
        }

        public DataTable findByManager(DateTime PlanDate)
        {
            // Builds a T-SQL batch in which @a becomes '(' + Underlings + ')'. For example,
            // Underlings '5,8' gives '(5,8)', which is spliced into the dynamic exec string as an
            // IN list.
            string sql = " declare @a varchar(8000) \n";
            sql += "  select @a ='('+IsNull(Underlings,'') +')' from System_Users  where  UserID = '" + SystemUsers.UserID.ToString() + "' \n";
            // An empty or NULL Underlings value would give '' or '()', which cannot follow IN, so
            // it is replaced by '(0)'. Doubled quotes inside the exec string become single quotes
            // in the dynamic SQL. PlanDate goes in through DateTime.ToString(), so the literal
            // follows the current culture's format and includes the time. The LEFT JOIN with
            // ISNULL gives Status 0 to users who have no plan that day. Users whose isdifficulty
            // is 3 are excluded, and rows are ordered by the OrderID of the two system_paramvalue
            // lookups.
            sql += " if IsNull(@a,'') IN('','()') \nBegin \n Select @a='(0)' \nEnd \nexec ('select A.*,D.DepartmentName,ISNULL(w.Status,0) Status from System_Users A \nleft join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = 10400501 \nleft join system_paramvalue b on a.post = b.paramvalue and b.paramtypeid = 30  \nLEFT JOIN dbo.System_Department D ON A.DepartmentID = D.DepartmentID  \nLEFT JOIN Project_DayPlan W ON A.UserID = W.UserID AND W.PlanDate = ''" + PlanDate.ToString() + "''  \nwhere  IsNull(A.isdifficulty,0) Not IN (3) And convert(varchar(8),A.userID) in '+ @a+ ' Order By F.OrderID,B.OrderID ') \n";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        private bool Exists(DailyEntity entity)
        {
            // Matches on the same user and day as Get(userid, PlanDate). The found ID is written
            // into entity so that a later Update targets that row.
            string strCon = string.Format(" AND A.PlanDate = '{0}'  AND A.UserID = {1}",
                                          entity.PlanDate.ToDateString(), entity.UserID);
            List<DailyEntity> list = GetList(strCon);
            bool exists = list.Any();
            if (exists)
            {
                entity.ID = list[0].ID;
            }
            return exists;
        }

        private ReturnCode Add(DailyEntity entity, out long id)
        {
            // Status is not part of the insert. Add afterwards hands it to ChangeStatus, which
            // compares it with the stored value. SELECT @@IDENTITY returns the new ID as the only
            // result row.
            string sql = @"INSERT INTO dbo.Project_DayPlan (PlanDate,Content,Summary,UserID)
                            VALUES (@PlanDate,@Content,@Summary,@UserID)
                            SELECT @@IDENTITY";

            var parList = new ParameterList();
            parList.addParameter("@PlanDate", SqlDbType.DateTime, 0, entity.PlanDate);
            parList.addParameter("@Content", SqlDbType.VarChar, 0, entity.Content);
            parList.addParameter("@Summary", SqlDbType.VarChar, 0, entity.Summary);
            parList.addParameter("@UserID", SqlDbType.BigInt, 0, entity.UserID);


            DataTable dt = new DataTable();
            ReturnCode retCode = DataSource.Query(sql, parList, dt);
            id = 0L;
            if (retCode.Code == 100)
            {
                id = dt.Rows[0][0].CNullToInt64();
                // On success the result becomes that of ChangeStatus. A new Published plan, for
                // example, gets Status and PublishDateTime in a second statement.
                retCode = ChangeStatus(id, entity.Status);
            }
            return retCode;
        }

        private ReturnCode Update(DailyEntity entity, bool isAuto)
        {
            // The reload checks that the row still exists and reads its stored owner; the caller's
            // UserID is not used for the check.
            DailyEntity oldEntity = Get(entity.ID);
            if (oldEntity == null)
            {
                //数据已被删除
                return new ReturnCode() { Summary = "该计划不存在！" };
            }

            if (oldEntity.UserID != SystemUsers.UserID)
            {
                return new ReturnCode() { Summary = "不能修改他人计划！" };
            }

            // Only Content and Summary change here; PlanDate and UserID keep their stored values.
            string sql = @"UPDATE dbo.Project_DayPlan
                            SET Content = @Content,
                                Summary = @Summary,
                                UpdateDateTime = GETDATE()
                            WHERE ID = @ID";

            var parList = new ParameterList();
            parList.addParameter("@Content", SqlDbType.VarChar, 0, entity.Content);
            parList.addParameter("@Summary", SqlDbType.VarChar, 0, entity.Summary);
            parList.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);

            ReturnCode retCode = DataSource.Execute(sql, parList);
            // With isAuto true the stored status is kept. The single-argument Save passes false,
            // so a normal save may change Status.
            if (retCode.Code == 100 && !isAuto)
            {
                retCode = ChangeStatus(entity.ID, entity.Status);
            }
            return retCode;
        }

        /// <summary>
        /// Writes only when the stored status differs from the requested one. Publishing sets
        /// PublishDateTime to local DateTime.Now, and any other target status writes a null
        /// PublishDateTime. When nothing differs it returns Code 100 without a database call.
        /// </summary>
        private ReturnCode ChangeStatus(long id, PlanStatus status)
        {
            var retCode = new ReturnCode() { Code = 100 };
            DailyEntity oldEntity = Get(id);

            if (oldEntity.Status != status)
            {
                DateTime? dt = null;
                if (status == PlanStatus.Published)
                {
                    dt = DateTime.Now;
                }
                string sql = @"
                    UPDATE dbo.Project_DayPlan
                    SET Status = @Status,
                        PublishDateTime = @PublishDateTime
                    WHERE ID = @ID";

                var parList = new ParameterList();
                parList.addParameter("@Status", SqlDbType.Int, 0, ((int)status));
                parList.addParameter("@PublishDateTime", SqlDbType.DateTime, 0, dt);
                parList.addParameter("@ID", SqlDbType.BigInt, 0, oldEntity.ID);

                retCode = DataSource.Execute(sql, parList);
            }
            return retCode;
        }

        private List<DailyEntity> DataTable2EntityList(DataTable dt)
        {
            // Maps each row in table order, so lists keep the order of the query.
            return (from DataRow row in dt.Rows
                    select DataRow2Entity(row)).ToList();
        }

        private DailyEntity DataRow2Entity(DataRow row)
        {
            // Each column is checked before it is read, so queries that return fewer columns still
            // map; missing values keep the DailyEntity defaults.
            DataColumnCollection dcc = row.Table.Columns;
            var entity = new DailyEntity();
            if (dcc.Contains("ID"))
            {
                entity.ID = row["ID"].CNullToInt64();
            }
            if (dcc.Contains("PlanDate"))
            {
                entity.PlanDate = row["PlanDate"].CNullToDate();
            }
            if (dcc.Contains("Status"))
            {
                entity.Status = ((PlanStatus)row["Status"].CNullToInt());
            }
            if (dcc.Contains("Content"))
            {
                // ToString() turns a NULL column (DBNull) into an empty string, so Content and
                // Summary are never null after mapping.
                entity.Content = row["Content"].ToString();
            }
            if (dcc.Contains("Summary"))
            {
                entity.Summary = row["Summary"].ToString();
            }
            if (dcc.Contains("ViewCount"))
            {
                entity.ViewCount = row["ViewCount"].CNullToInt();
            }
            if (dcc.Contains("UserID"))
            {
                entity.UserID = row["UserID"].CNullToInt64();
            }
            if (dcc.Contains("CreateDateTime"))
            {
                entity.CreateDateTime = row["CreateDateTime"].CNullToDate();
            }
            if (dcc.Contains("UpdateDateTime"))
            {
                entity.UpdateDateTime = row["UpdateDateTime"].CNullToDate();
            }
            if (dcc.Contains("PublishDateTime"))
            {
                // A NULL PublishDateTime is skipped instead of being passed to CNullToDate, so
                // such rows map to a null value.
                if (row["PublishDateTime"] != DBNull.Value)
                {
                    entity.PublishDateTime = row["PublishDateTime"].CNullToDate();
                }
            }
            if (dcc.Contains("UserName"))
            {
                entity.UserName = row["UserName"].ToString();
            }
            return entity;
        }
    }
}

/*
 * Stores department conclusion reports in Project_DepConclude. Each report is keyed by a
 * concludeId that add generates itself and is linked to a workflow through flowId. Lookups filter
 * by day, type, user and the user's department, or by concludeId, and findResult reads the
 * workflow progress status of a conclusion. add, update and delete collect values in the base
 * class's Parameters and then call submit.
 */
using System;
using BelleRia;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;

namespace ProjectManagerLib
{
    public class DepConclude : BelleRia.BusinessBase
    {
        /// <summary>
        /// Static, so all instances in the process share it. add holds it while it reads the
        /// maximum concludeId and inserts, so two adds in the same process cannot take the same
        /// number.
        /// </summary>
        private static readonly object AddLock = new object();

        public DepConclude()
            : base("Project_DepConclude")
        {
        }

        /// <summary>
        /// 某天的某类型的部门总结
        /// date 格式 yyyy-mm-dd
        /// type 周工作总结等类型
        /// </summary>
        public DataTable findByDay(string date, string userId, string type)
        {
            string sql = " SELECT A.*,B.UserName FROM Project_DepConclude A  WITH(NOLOCK) \n LEFT JOIN System_Users B  WITH(NOLOCK) ON A.UserId = B.UserId WHERE 1=1";
            if (date != null && !date.Equals(""))
            {
                sql = sql + " AND A.RDate = '" + PublicFuction.CStrToSqlStr(date) + "'";
            }
            if (type != null && !type.Equals(""))
            {
                sql = sql + " AND A.RType = '" + PublicFuction.CStrToSqlStr(type) + "'";
            }
            if (userId != null && !userId.Equals(""))
            {
                sql = sql + " AND A.userId = '" + PublicFuction.CStrToSqlStr(userId) + "'";
            }
            // The department filter is always added: only rows whose DutyCell equals the
            // department of userId are returned, even when the other filters are skipped.
            sql = sql + " AND A.DutyCell = (Select DepartmentID From System_Users  WITH(NOLOCK) Where UserID='" + PublicFuction.CStrToSqlStr(userId) + "')";
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// With no concludeId the query covers the whole table. It runs through submit with
        /// QueryDetail, which returns an int rather than rows.
        /// </summary>
        public int findbyConcludeId(String concludeId)
        {
            String sql = " SELECT * FROM " + this.TableName;
            if (concludeId != null && !concludeId.Equals(""))
            {
                sql = sql + " WHERE concludeId = '" + PublicFuction.CStrToSqlStr(concludeId) + "'";
            }
            return this.submit(sql, OperatorType.QueryDetail);
        }

        /// <summary>
        /// Returns progress statuses above 1 for the flow, narrowed to one business id when
        /// concludeId is non-null. An empty table means no progress record above status 1 exists.
        /// </summary>
        public DataTable findResult(String flowId, String concludeId)
        {
            string sql = "SELECT ProgressStatus FROM WF_MainProgress  WHERE flowid= '" + PublicFuction.CStrToSqlStr(flowId) + "'";
            if (concludeId != null)
            {
                sql = sql + " AND businessId = '" + PublicFuction.CStrToSqlStr(concludeId) + "'";
            }
            sql += " AND ProgressStatus>1";
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// ISNULL(MAX(concludeId),0) yields 0 on an empty table, so the first conclusion gets 1.
        /// The base implementation is used only if no row comes back.
        /// </summary>
        public Int64 getMaxBusinessId()
        {
            String sql = " SELECT ISNULL(MAX(concludeId),0) AS MaxID FROM " + this.TableName;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table != null && table.Rows.Count > 0)
                return Convert.ToInt64(table.Rows[0].ItemArray[0]);
            return base.getMaxBusinessId();
        }

        /// <summary>
        /// With a current maximum of 41, the new row gets concludeId 42, and a file id is reserved
        /// from SystemFile and stored as fileID. If submit returns a negative value, that value is
        /// returned and outFileId stays -1. Otherwise the method returns concludeId, not the row's
        /// ID, and outFileId receives the file id.
        /// </summary>
        public long add(string flowId, string rdate, string rtype, string dutyCell, string topic, string concludeCode, string forward, String goodJobs, String badJobs, String sepConclude, String userId, out long outFileId)
        {
            lock (AddLock)
            {
            Int64 concludeId = this.getMaxBusinessId() + 1;
            Int64 fileID = new SystemFile().getFileId();
            outFileId = -1;
            Parameters.addParameter("@concludeId", PublicFuction.CNullToStr(concludeId));
            Parameters.addParameter("@flowId", flowId);
            Parameters.addParameter("@rdate", rdate);
            Parameters.addParameter("@rtype", rtype);
            Parameters.addParameter("@dutyCell", dutyCell);
            Parameters.addParameter("@topic", topic);
            Parameters.addParameter("@concludeCode", concludeCode);
            if (forward != null)
                Parameters.addParameter("@forward", forward);
            if (goodJobs != null)
                Parameters.addParameter("@goodJobs", goodJobs);
            if (badJobs != null)
                Parameters.addParameter("@badJobs", badJobs);
            if (sepConclude != null)
                Parameters.addParameter("@sepConclude", sepConclude);
            Parameters.addParameter("@userId", userId);
            // concludeDate is stamped with the current local time.
            Parameters.addParameter("@concludeDate", PublicFuction.CDateToStr(DateTime.Now));
            Parameters.addParameter("@fileID", PublicFuction.CNullToStr(fileID));
            Int64 id = 0;
            id = submit(OperatorType.Create, LoggerType.None);
            if (id >= 0)
            {
                outFileId = fileID;
                id = concludeId;
            }
            return id;
            }
        }

        /// <summary>
        /// Deletes by the row's ID column, not by concludeId.
        /// </summary>
        public int delete(long Id)
        {
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return this.submit(OperatorType.Delete);
        }


        /// <summary>
        /// forward, goodJobs, badJobs and sepConclude are written only when non-null, while
        /// dutyCell, topic and concludeCode are always set. The row is chosen by its numeric ID.
        /// </summary>
        public int update(String dutyCell, String topic, String concludeCode, String forward, String goodJobs, String badJobs, String sepConclude, long Id)
        {
            Parameters.addParameter("@dutyCell", dutyCell);
            Parameters.addParameter("@topic", topic);
            Parameters.addParameter("@concludeCode", concludeCode);

            if (forward != null)
                Parameters.addParameter("@forward", forward);
            if (goodJobs != null)
                Parameters.addParameter("@goodJobs", goodJobs);
            if (badJobs != null)
                Parameters.addParameter("@badJobs", badJobs);
            if (sepConclude != null)
                Parameters.addParameter("@sepConclude", sepConclude);

            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.Update);
        }

    }
}

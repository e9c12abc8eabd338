/*
 * Reads and deletes mobile audit rectification records in Quality_MobileAudit and its child table
 * Quality_MobileAuditStep through the BelleRia data layer. The two paged reads send page index,
 * page size, a condition and an ordering to stored procedures. They expect the first result table
 * to hold the page and the second to hold the total count. Delete first reduces its ID string to
 * plain numbers and refuses if any chosen record has AuditStatus above zero. Otherwise it removes
 * the step rows and then the main rows in one statement batch.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using System.Text;


namespace WyglClass.Audit
{
    /// <summary>
    /// 移动审计整改类
    /// </summary>
    public class QualityMobileAudit
    {
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            BelleRia.Base.ParameterList pList = new BelleRia.Base.ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            System.Data.DataSet dtb = new DataSet();
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_MobileAudit_GetByQuery", pList, dtb);
            // Table 1, row 0, column 0 of the procedure result is the total number of matches,
            // converted with CNullToInt. Table 0 is the requested page only.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(dtb.Tables[1].Rows[0][0]);

            return dtb.Tables[0];
        }

        /// <summary>
        /// 删除主表记录
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // The ID list is pasted into the SQL text, so it is first rebuilt from its numeric
            // entries alone.
            ids = ToIdList(ids);
            ReturnCode mReturn = new ReturnCode();
            // Counts the chosen records whose AuditStatus is above zero.
            string sql = "select count(1) from Quality_MobileAudit with(nolock) where ID in (" + ids + ") and AuditStatus>0 ";
            System.Data.DataSet dts = new DataSet();
            BelleRia.DataSource.Query(sql, dts);
            int count = BelleRia.Base.PublicFuction.CNullToInt(dts.Tables[0].Rows[0][0]);
            // A single approved record blocks the whole delete: Code -1 and the message come back
            // and nothing is removed. Otherwise one Execute call deletes the step rows whose
            // AuditID is in the list, then the main rows.
            if (count > 0)
            {
                mReturn.Code = -1;
                mReturn.Message = "要删除的审计整改存在已审批！";
            }
            else
                mReturn = BelleRia.DataSource.Execute(
                    "Delete from Quality_MobileAuditStep  where AuditID  in(" + ids + ");Delete from Quality_MobileAudit where id in(" + ids + ");", null);

            return mReturn;
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(ids))
                return ids;
            StringBuilder sb = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                long id;
                // Each comma part is trimmed of spaces, then of single quotes, and kept only if it
                // parses as a long. For example " 12,'34',x" becomes "12,34", and input with no
                // numeric part gives an empty string.
                if (long.TryParse(part.Trim().Trim('\''), out id))
                {
                    if (sb.Length > 0) sb.Append(",");
                    // Appending the parsed long rather than the text turns a form like "007" into
                    // "7".
                    sb.Append(id);
                }
            }
            return sb.ToString();
        }

        //获取主表详细记录信息
        public DataTable GetByID(long ID)
        {
            DataTable dtb = new DataTable();
            BelleRia.Base.ParameterList pList = new BelleRia.Base.ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // Fills one DataTable from the detail procedure for the single ID given.
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_MobileAudit_GetMobileAuditDetail_PDA", pList, dtb);
            return dtb;
        }
        /// <summary>
        /// 分页获取整改列表
        /// </summary>
        public DataTable GetStepListByAuditID(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            System.Data.DataSet dts = new DataSet();
            BelleRia.Base.ParameterList Plist = new BelleRia.Base.ParameterList();
            Plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            Plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            Plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            Plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_MobileAudit_GetMobileAuditStep", Plist, dts);
            // Same result layout as GetByQuery: table 0 is the page of step rows, and the first
            // cell of table 1 is the total count.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(dts.Tables[1].Rows[0][0]);

            return dts.Tables[0];
        }
    }
}

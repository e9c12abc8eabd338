/*
 * Fetches extra BPM task and step details for comma-separated ID lists. Each query method inlines
 * the list through SafeIdList, runs it with DataSource.Query and returns the raw DataTable.
 * GetTaskExtendInfo then turns the task rows into a dictionary keyed by task ID, holding urgency
 * and department names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
namespace PrideNex.Client
{
    public class NSBPMUtility
    {
        public static Dictionary<int, NSBPMTaskListItemExtend> GetTaskExtendInfo(string taskIDs)
        {
            Dictionary<int, NSBPMTaskListItemExtend> dict = new Dictionary<int, NSBPMTaskListItemExtend>();
            // Null or empty input returns an empty dictionary without touching the database.
            if (string.IsNullOrEmpty(taskIDs))
            {
                return dict; 
            }

            // Drops one trailing comma, e.g. "5,7," becomes "5,7".
            if (taskIDs.EndsWith(","))
            {
                taskIDs = taskIDs.Remove(taskIDs.Length - 1, 1);
            }

            DataTable dt = GetTaskExtendInfoDataTable(taskIDs);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int taskID = PublicFuction.CNullToInt(dt.Rows[i]["TaskID"]);
                    // When several rows share a TaskID, only the first row's values are kept.
                    if (!dict.ContainsKey(taskID))
                    {
                        NSBPMTaskListItemExtend listItem = new NSBPMTaskListItemExtend();
                        listItem.TaskID = taskID;
                        listItem.UrgentLevel = PublicFuction.CNullToInt(dt.Rows[i]["UrgentLevel"]);
                        listItem.OwnterDepartmentFullName = PublicFuction.CNullToStr(dt.Rows[i]["AncestorName"]);
                        listItem.HistoryDepartmentFullName = PublicFuction.CNullToStr(dt.Rows[i]["HistoryAncestorName"]);
                        listItem.HistoryDepartmentName = PublicFuction.CNullToStr(dt.Rows[i]["HistoryDepartmentName"]);
                        dict.Add(taskID, listItem);
                    }
                }
            }
            return dict;
        }

        public static DataTable GetTaskExtendInfoDataTable(string taskIds)
        {
            // The department is read in two ways: from the owner's user record, and from the
            // position's member full name. For the second, the text before the first '-' has the
            // prefix removed and is matched to DepartmentID, e.g. "A-B" gives "A". With no '-',
            // the name yields an empty string.
            string sql = @"select TaskID,UrgentLevel,d.AncestorName,f.AncestorName AS HistoryAncestorName,
                f.DepartmentName AS HistoryDepartmentName 
                from " + BPMDBSetting.DBNameSql + @"BPMInstTasks t with(nolock)
                LEFT JOIN dbo.System_Users u with(nolock) ON t.OwnerAccount=u.Account
                LEFT JOIN dbo.System_Department d with(nolock) ON u.DepartmentID = d.DepartmentID 
                left join " + BPMDBSetting.DBNameSql + @"BPMSysMemberIDMap b ON t.OwnerPositionID=b.ID
	            LEFT JOIN dbo.System_Department f WITH(NOLOCK) ON Replace(Substring(b.MemberFullName,0,charindex('-',b.MemberFullName)),'ObtelixOU://','') = f.DepartmentID 
                where TaskID in(" + SafeIdList(taskIds) + ")";

            DataTable dt = new DataTable();
            DataSource.Query(sql, (ParameterList)null, dt);

            return dt;
        }

        /// <summary>
        /// Returns one TaskID and RisedConsignID row per matching step, duplicates included.
        /// </summary>
        public static DataTable GetStepExtendInfoDataTable(string stepIDs)
        {
            string sql = @"select TaskID,RisedConsignID from " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps t with(nolock)
                 where StepID in(" + SafeIdList(stepIDs) + ")";

            DataTable dt = new DataTable();
            DataSource.Query(sql, (ParameterList)null, dt);

            return dt;
        }

        /// <summary>
        /// Keeps only the trimmed pieces that parse as long and rejoins them, e.g. " 5,x, 7" gives
        /// "5,7". When none parse it returns "NULL", so IN(NULL) stays valid SQL and matches no
        /// rows.
        /// </summary>
        internal static string SafeIdList(string ids)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(part.Trim(), out id))
                    {
                        parts.Add(id.ToString());
                    }
                }
            }
            return parts.Count > 0 ? string.Join(",", parts.ToArray()) : "NULL";
        }
    }
}

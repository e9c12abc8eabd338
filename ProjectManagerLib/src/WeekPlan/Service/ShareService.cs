/*
 * Stores and reads the week-plan and month-plan sharing settings of the user given by
 * SystemUsers.UserID. Save and SaveMonth replace that user's department and user share rows in one
 * batch, and GetMyShareUserList and GetMonthShareUserList read them back as two tables. The
 * remaining queries work the other way round and find active users whose plans the current user
 * may see. A user qualifies by sharing to the current user's department or to the user directly,
 * or by being named in the current user's UnderLings list. The week-status overload of
 * GetShareMeUserList also joins each user's week plan status and whether the current user has
 * viewed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using ProjectManagerLib.WeekPlan.Entity;

namespace ProjectManagerLib.WeekPlan.Service
{
    /// <summary>
    /// Holds no state; every method takes the current user from SystemUsers.UserID.
    /// </summary>
    public  class ShareService
    {
        /// <summary>
        /// 保存分享权限
        /// </summary>
        /// <param name="departmentids"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Save(string departmentids,string userids)
        {
            // The current user's existing rows are deleted first, so the saved settings are
            // exactly the ids passed in, and two empty strings clear all sharing.
            string strSQL = @"
DELETE FROM Project_WeekPlan_Share_Department WHERE PlanUserID = @CurUserID;
DELETE FROM Project_WeekPlan_Share_User WHERE PlanUserID = @CurUserID;";
            var pl = new ParameterList();
            int index = 0;
            // One index runs through both loops, so parameter names never clash. departmentids
            // "3,,5" and userids "7" bind @Item0 = 3, @Item1 = 5 and @Item2 = 7, and the empty
            // piece is skipped. Neither argument may be null, since Split is called on both.
            foreach (var id in departmentids.Split(','))
            {
                if (string.IsNullOrEmpty(id)) continue;
                strSQL += "INSERT INTO Project_WeekPlan_Share_Department(PlanUserID,DepartmentID) VALUES(@CurUserID,@Item" + index + ")";
                pl.addParameter("@Item" + index, SqlDbType.NVarChar, 0, id);
                index++;
            }
            
            foreach (var id in userids.Split(','))
            {
                if (string.IsNullOrEmpty(id)) continue;
                strSQL += "INSERT INTO Project_WeekPlan_Share_User(PlanUserID,UserID) VALUES(@CurUserID,@Item" + index + ")";
                pl.addParameter("@Item" + index, SqlDbType.NVarChar, 0, id);
                index++;
            }
            // @CurUserID is used by both deletes and every insert, and is bound once for the whole
            // batch.
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,
                                                   SystemUsers.UserID);
            return DataSource.Execute(strSQL, pl);
        }
        /// <summary>
        /// 保存月计划分享权限
        /// </summary>
        /// <param name="departmentids"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode SaveMonth(string departmentids, string userids)
        {
            // Same replace-all steps as Save, run against the month plan share tables.
            string strSQL = @"
DELETE FROM Project_MonthPlan_Share_Department WHERE PlanUserID = @CurUserID;
DELETE FROM Project_MonthPlan_Share_User WHERE PlanUserID = @CurUserID;";
            var pl = new ParameterList();
            int index = 0;
            foreach (var id in departmentids.Split(','))
            {
                if (string.IsNullOrEmpty(id)) continue;
                strSQL += "INSERT INTO Project_MonthPlan_Share_Department(PlanUserID,DepartmentID) VALUES(@CurUserID,@Item" + index + ")";
                pl.addParameter("@Item" + index, SqlDbType.NVarChar, 0, id);
                index++;
            }
            foreach (var id in userids.Split(','))
            {
                if (string.IsNullOrEmpty(id)) continue;
                strSQL += "INSERT INTO Project_MonthPlan_Share_User(PlanUserID,UserID) VALUES(@CurUserID,@Item" + index + ")";
                pl.addParameter("@Item" + index, SqlDbType.NVarChar, 0, id);
                index++;
            }
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,
                                                   SystemUsers.UserID);
            return DataSource.Execute(strSQL, pl);
        }
        /// <summary>
        /// 获取周计划分享设置
        /// </summary>
        /// <returns></returns>
        public DataSet GetMyShareUserList()
        {
            // Table 0 holds the departments and table 1 the users that the current user shares
            // week plans with; the order of Tables.Add fixes those positions.
            DataSet ds = new DataSet();
            string strSQL = @"
SELECT b.DepartmentID,b.DepartmentName FROM dbo.Project_WeekPlan_Share_Department a  WITH(NOLOCK) JOIN System_Department b  WITH(NOLOCK) ON a.DepartmentID = b.DepartmentID WHERE PlanUserID = @CurUserID";
            var pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,
                                                   SystemUsers.UserID);
            var dt = new DataTable();
            DataSource.Query(strSQL, pl, dt); ds.Tables.Add(dt);
            strSQL = @"SELECT b.UserID,b.UserName FROM dbo.Project_WeekPlan_Share_User a  WITH(NOLOCK) JOIN System_Users b  WITH(NOLOCK) ON a.UserID = b.UserID WHERE PlanUserID = @CurUserID";
            pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,
                                                   SystemUsers.UserID);
            var dt2 = new DataTable();
            DataSource.Query(strSQL, pl, dt2); ds.Tables.Add(dt2);
            return ds;
        }
        /// <summary>
        /// 获取月计划分享设置
        /// </summary>
        /// <returns></returns>
        public DataSet GetMonthShareUserList()
        {
            // Same two-table shape as GetMyShareUserList, read from the month plan share tables.
            DataSet ds = new DataSet();
            string strSQL = @"
SELECT b.DepartmentID,b.DepartmentName FROM dbo.Project_MonthPlan_Share_Department a  WITH(NOLOCK) JOIN System_Department b  WITH(NOLOCK) ON a.DepartmentID = b.DepartmentID WHERE PlanUserID = @CurUserID";
            var pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,
                                                   SystemUsers.UserID);
            var dt = new DataTable();
            DataSource.Query(strSQL, pl, dt); ds.Tables.Add(dt);
            strSQL = @"SELECT b.UserID,b.UserName FROM dbo.Project_MonthPlan_Share_User a  WITH(NOLOCK) JOIN System_Users b WITH(NOLOCK)  ON a.UserID = b.UserID WHERE PlanUserID = @CurUserID";
            pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,
                                                   SystemUsers.UserID);
            var dt2 = new DataTable();
            DataSource.Query(strSQL, pl, dt2); ds.Tables.Add(dt2);
            return ds;
        }
        /// <summary>
        /// 获取分享给我的用户及周计划状态
        /// </summary>
        /// <param name="planMonth"></param>
        /// <param name="weekIndex"></param>
        /// <returns></returns>
        public List<ShareUserEntity> GetShareMeUserList(DateTime planMonth,int weekIndex)
        {
            // A user qualifies when active (UserStatus 1) and one of these holds: the plan is
            // shared to a department the current user belongs to, or to the current user directly;
            // the user is listed in the current user's comma-separated UnderLings, split by
            // f_splitstr; or the user is the current user. The LEFT JOIN keeps users with no plan
            // for that month and week, and their Status becomes 0.
            string strSQL = @"
SELECT * FROM
(
    SELECT a.UserID,a.UserName,b.DepartmentID,b.DepartmentName,ISNULL(w.Status,0) Status,OrderStr,
           (SELECT 1 FROM Project_WeekPlan_ViewHistory v  WITH(NOLOCK) WHERE w.ID = v.PlanID AND v.UserID = @CurUserID) AS HasView
    FROM dbo.System_Users a JOIN dbo.System_Department b  WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID
    LEFT JOIN dbo.Project_WeekPlan w  WITH(NOLOCK) ON a.UserID = w.UserID AND w.PlanMonth = @PlanMonth AND w.WeekIndex = @WeekIndex
    WHERE a.UserStatus = 1 AND
    (
        EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d  WITH(NOLOCK) ON c.DepartmentID = d.DepartmentID AND a.UserID =     c.PlanUserID AND d.UserID = @CurUserID)
     OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
     OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
     OR a.UserID = @CurUserID
    )
) t
ORDER BY OrderStr,DepartmentID,Status DESC,UserID";
            var pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0,                                                   SystemUsers.UserID);
            // PlanMonth is bound as a DateTime, so it must equal the stored w.PlanMonth exactly
            // for a plan to join.
            pl.addParameter("@PlanMonth", SqlDbType.DateTime, 0, planMonth);
            pl.addParameter("@WeekIndex", SqlDbType.BigInt, 0, weekIndex);
            var dt = new DataTable();
            DataSource.Query(strSQL, pl,dt);
            // HasView is 1 only when a view-history row exists for this plan and the current user.
            // Otherwise the column is NULL, ToString gives an empty string and the flag is false.
            var list = dt.Rows.Cast<DataRow>().Select(row => new ShareUserEntity
                       {
                           DepartmentID = row["DepartmentID"].ToString(),
                           DepartmentName = row["DepartmentName"].ToString(),
                           UserID = PublicFuction.CNullToInt64(row["UserID"]),
                           UserName = row["UserName"].ToString(),
                           PlanStatus = PublicFuction.CNullToInt(row["Status"]),
                           HasView = row["HasView"].ToString() == "1"
                       }).ToList();
            return list;
        }

        /// <summary>
        /// 获取分享给我的用户)
        /// </summary>
        /// <returns></returns>
        public DataTable GetShareMeUserList()
        {
            // Same visibility rules as the week-status overload, but without the plan join, and
            // the current user is excluded rather than included.
            string strSQL = @"
    SELECT a.UserID,a.UserName,b.DepartmentID,b.DepartmentName
           
    FROM dbo.System_Users a  WITH(NOLOCK) JOIN dbo.System_Department b ON a.DepartmentID=b.DepartmentID
    WHERE a.UserStatus = 1 AND
    (
        EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d ON c.DepartmentID = d.DepartmentID AND a.UserID =     c.PlanUserID AND d.UserID = @CurUserID)
     OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
     OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
     ) and  a.UserID !=@CurUserID
    ORDER BY DepartmentID,UserID";
            var pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            var dt = new DataTable();
            DataSource.Query(strSQL, pl,dt);
            return dt;
        }
        /// <summary>
        /// 获取分享给我的用户)
        /// </summary>
        /// <returns></returns>
        public DataTable GetShareMonthUserList()
        {
            // Mirrors the parameterless GetShareMeUserList over the month plan share tables; the
            // UnderLings test is the same for both.
            string strSQL = @"
    SELECT a.UserID,a.UserName,b.DepartmentID,b.DepartmentName
           
    FROM dbo.System_Users a  WITH(NOLOCK) JOIN dbo.System_Department b  WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID
    WHERE a.UserStatus = 1 AND
    (
        EXISTS (SELECT 1 FROM dbo.Project_MonthPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d ON c.DepartmentID = d.DepartmentID AND a.UserID =     c.PlanUserID AND d.UserID = @CurUserID)
     OR EXISTS (SELECT 1 FROM dbo.Project_MonthPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
     OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
     ) and  a.UserID !=@CurUserID
    ORDER BY DepartmentID,UserID";
            var pl = new ParameterList();
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            var dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }
        /// <summary>
        /// 检查指定用户分享给我的
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool IsShare(long userid)
        {
            // The outer filter pins a to the single user @PlanUserID, so the query yields one row
            // when any sharing rule holds and none otherwise. Unlike the list queries, it has no
            // UserStatus test and no self case, so a user's own id passes only through the other
            // rules.
            string strSQL = @"
SELECT 1
FROM dbo.System_Users a
WHERE
(
      EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d  WITH(NOLOCK) ON c.DepartmentID = d.DepartmentID AND a.UserID = c.PlanUserID AND d.UserID = @CurUserID)
   OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
   OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
) AND a.UserID = @PlanUserID";
            var pl = new ParameterList();
            pl.addParameter("@PlanUserID", SqlDbType.BigInt, 0, userid);
            pl.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            var dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            return dt.Rows.Count == 1;

        }
        
    }
}

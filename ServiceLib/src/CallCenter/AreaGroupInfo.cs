/*
 * Reads and maintains area groups in CRM_AreaGroupInfo, where each group stores a leader and four
 * branch-level staff roles as user IDs. Both Query overloads resolve those five IDs to user names
 * and accounts through separate left joins on System_Users, ordered by OrderNO. Add binds a fixed
 * set of columns as parameters. Edit writes whatever keys the Hashtable holds and can also push
 * GroupType down to the company links of the group's areas. Delete removes a group together with
 * its areas and their company links in one transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace ServiceLib.CallCenter
{
    /// <summary>
    /// 地区组
    /// </summary>
    public class AreaGroupInfo
    {
        /// <summary>
        /// 查询全部
        /// </summary>
        /// <returns></returns>
        public DataTable Query()
        {
            // Uses five aliases of System_Users, one per role column. Because these are left
            // joins, a role ID with no matching user still returns the group row, with NULL name
            // and account.
            string strSQL = @"select a.* ,u.UserName as LeaderName,u.Account as LeaderAccount 
,u1.UserName as BranchServicerName,u1.Account as BranchServicerAccount 
,u2.UserName as BranchServicerManagerName,u2.Account as BranchServicerManagerAccount 
,u3.UserName as BranchMajorManagerName,u3.Account as BranchMajorManagerAccount 
,u4.UserName as BranchTopManagerName,u4.Account as BranchTopManagerAccount 
from CRM_AreaGroupInfo a 
Left Join System_Users u on a.LeaderID = u.UserID 
Left Join System_Users u1 on a.BranchServicerID = u1.UserID 
Left Join System_Users u2 on a.BranchServicerManagerID = u2.UserID 
Left Join System_Users u3 on a.BranchMajorManagerID = u3.UserID 
Left Join System_Users u4 on a.BranchTopManagerID = u4.UserID 
order by a.OrderNO 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 不汇总合并名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetIsSummaryMergeName(int value)
        {
            // Only 0 maps to 否 (no); any other value, such as 1 or -1, maps to 是 (yes).
            return value == 0 ? "否" : "是";
        }
        /// <summary>
        /// 根ID删除地区组
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            string strSQL = "begin transaction ";
            // Deletes run child first: the company links of the group's areas, then the areas,
            // then the group itself. The link delete finds its rows through CRM_AreaInfo, so it
            // must run before those areas are removed.
            strSQL += " delete CRM_Area2Company where AreaID in (select ID from CRM_AreaInfo where GroupID=@ID)";
            // After each statement, a non-zero @@error rolls back the whole transaction and ends
            // the batch, leaving all three tables as they were.
            strSQL += " if @@error != 0 begin rollback tran return end";
            strSQL += " delete CRM_AreaInfo where GroupID=@ID";
            strSQL += " if @@error != 0 begin rollback tran return end";
            strSQL += " delete CRM_AreaGroupInfo where ID=@ID";
            strSQL += " if @@error != 0 begin rollback tran return end";
            strSQL += " commit transaction";
            ParameterList pl = new ParameterList();

            // The single @ID parameter serves all three statements.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);

            return DataSource.Execute(strSQL, pl);
        }
        /// <summary>
        /// 查询地区组
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Query(long id)
        {
            // Uses the same projection and joins as Query(), filtered to the group whose ID equals
            // @ID.
            string strSQL = @"select a.* ,u.UserName as LeaderName,u.Account as LeaderAccount 
,u1.UserName as BranchServicerName,u1.Account as BranchServicerAccount 
,u2.UserName as BranchServicerManagerName,u2.Account as BranchServicerManagerAccount 
,u3.UserName as BranchMajorManagerName,u3.Account as BranchMajorManagerAccount 
,u4.UserName as BranchTopManagerName,u4.Account as BranchTopManagerAccount 
from CRM_AreaGroupInfo a 
Left Join System_Users u on a.LeaderID = u.UserID 
Left Join System_Users u1 on a.BranchServicerID = u1.UserID 
Left Join System_Users u2 on a.BranchServicerManagerID = u2.UserID 
Left Join System_Users u3 on a.BranchMajorManagerID = u3.UserID 
Left Join System_Users u4 on a.BranchTopManagerID = u4.UserID 
where a.ID=@ID order by a.OrderNO 
";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht)
        {
            StringBuilder broper = new StringBuilder();
            broper.Append("Update CRM_AreaGroupInfo Set ");
            ReturnCode result = null;
            // Without an ID key nothing is written, and a new default ReturnCode is returned.
            if (ht["ID"] != null)
            {
                // GroupType is read before the loop. A missing key gives 0 from Convert.ToInt32,
                // but the follow-up statement below only runs when the key exists.
                long areaGroupID = Convert.ToInt32(ht["ID"]);

                int groupType = Convert.ToInt32(ht["GroupType"]);
                // ID is removed from the caller's Hashtable so it is not written into the Set
                // list; the caller sees the key gone afterwards.
                ht.Remove("ID");
                System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    broper.Append("\n " + QuoteColumn(myEnumerator.Key.ToString())
                    + "=");
                    // Every value is written as a quoted string with single quotes doubled, so an
                    // empty string is stored as '' rather than NULL.
                    broper.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");

                }
                //最后一个","
                if (broper.Length > 0)
                {
                    // Removes the comma after the last assignment.
                    broper.Remove(broper.Length - 1, 1);
                }
                // When GroupType was supplied, a second statement is appended to the same text. It
                // sets that type on every CRM_Area2Company row of an area in this group; for
                // example, GroupType 2 on group 7 updates the links of all areas with GroupID 7.
                broper.Append(" where ID=").Append(areaGroupID);
                //更新地区驻地类型 同时更新
                if (ht["GroupType"] != null)
                    broper.Append(" update CRM_Area2Company set GroupType = " + groupType.ToString() + " where AreaID in (select ID from CRM_AreaInfo where GroupID = " + areaGroupID.ToString() + ") ");

                // Both statements are sent to the database as one batch.
                result = DataSource.Execute(broper.ToString(), null);
            }
            else
            {
                result = new ReturnCode();
            }
            return result;
        }
        private static string QuoteColumn(string name)
        {
            // Brackets the column name and doubles any closing bracket, as in "a]b" to "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// 添加地区组
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            string strSQL = @"insert into CRM_AreaGroupInfo(AreaGroupName,IsSummaryMerge,OrderNO,LeaderID,GroupType,BranchServicerID,BranchServicerManagerID,BranchMajorManagerID,BranchTopManagerID) 
  values(@AreaGroupName,@IsSummaryMerge,@OrderNO,@LeaderID,@GroupType,@BranchServicerID,@BranchServicerManagerID,@BranchMajorManagerID,@BranchTopManagerID)";
            // AreaGroupName is required; a missing key throws on ToString.
            string areaGroupName = ht["AreaGroupName"].ToString();
            // Convert.ToInt32 turns a missing value into 0 but throws on non-numeric text.
            int isSummaryMerge = Convert.ToInt32(ht["IsSummaryMerge"]);
            int groupType = Convert.ToInt32(ht["GroupType"]);
            int orderNO = Convert.ToInt32(ht["OrderNO"]);
            // Optional role IDs: a missing or empty value is stored as 0. The four branch role IDs
            // below follow the same rule.
            int leaderID = (ht["LeaderID"] != null && !ht["LeaderID"].ToString().Equals("")) ? Convert.ToInt32(ht["LeaderID"]) : 0;

            int branchServicerID = (ht["BranchServicerID"] != null && !ht["BranchServicerID"].ToString().Equals("")) ? Convert.ToInt32(ht["BranchServicerID"]) : 0;
            int branchServicerManagerID = (ht["BranchServicerManagerID"] != null && !ht["BranchServicerManagerID"].ToString().Equals("")) ? Convert.ToInt32(ht["BranchServicerManagerID"]) : 0;
            int branchMajorManagerID = (ht["BranchMajorManagerID"] != null && !ht["BranchMajorManagerID"].ToString().Equals("")) ? Convert.ToInt32(ht["BranchMajorManagerID"]) : 0;
            int branchTopManagerID = (ht["BranchTopManagerID"] != null && !ht["BranchTopManagerID"].ToString().Equals("")) ? Convert.ToInt32(ht["BranchTopManagerID"]) : 0;
            ParameterList pl = new ParameterList();

            // The name is bound as NVarChar with size 128.
            pl.addParameter("@AreaGroupName", SqlDbType.NVarChar, 128, areaGroupName);
            pl.addParameter("@IsSummaryMerge", SqlDbType.Int, 0, isSummaryMerge);
            pl.addParameter("@GroupType", SqlDbType.Int, 0, groupType);
            pl.addParameter("@OrderNO", SqlDbType.Int, 0, orderNO);
            pl.addParameter("@LeaderID", SqlDbType.Int, 0, leaderID);
            pl.addParameter("@BranchServicerID", SqlDbType.Int, 0, branchServicerID);
            pl.addParameter("@BranchServicerManagerID", SqlDbType.Int, 0, branchServicerManagerID);
            pl.addParameter("@BranchMajorManagerID", SqlDbType.Int, 0, branchMajorManagerID);
            pl.addParameter("@BranchTopManagerID", SqlDbType.Int, 0, branchTopManagerID);
            ReturnCode ret = DataSource.Execute(strSQL, pl);

            return ret;
        }
    }
}

/*
 * Manages the groups of a training term and their members. Groups are read as TrainingGroupEntity
 * objects through the base paged procedure, and a term's whole grouping is saved by a stored
 * procedure from a page string. Members are listed through PageProc with their own procedure, and
 * can be added, removed, marked as group or term leaders and sent text messages. Every ID list
 * placed in SQL passes through IdList first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 期次分组（表 Register_TrainingGroup，组员 Register_TrainingGroupStudent）
    /// </summary>
    public class TrainingGroup : RegisterBase
    {
        public TrainingGroup()
            : base("Register_TrainingGroup")
        {
        }

        /// <summary>
        /// 根据ID返回实体对象
        /// </summary>
        public TrainingGroupEntity GetEntity(long id)
        {
            int totalCount;
            TrainingGroupEntity entity = new TrainingGroupEntity();
            // Asks for page 0 with one row, filtered by a long ID. If nothing matches, a default
            // entity is returned.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "", out totalCount);
            if (dt.Rows.Count > 0)
            {
                NSEntityBase.Fill(entity, dt.Rows[0]);
            }
            return entity;
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表
        /// </summary>
        public List<TrainingGroupEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingGroupEntity> list = new List<TrainingGroupEntity>();
            foreach (DataRow row in dt.Rows)
            {
                TrainingGroupEntity entity = new TrainingGroupEntity();
                NSEntityBase.Fill(entity, row);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 保存期次的分组（页面提交的分组串交给存储过程 Register_TrainingGroup_Save 解析）
        /// </summary>
        public ReturnCode Save(long termID, string saveStr, long userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            // Only the procedure parses the save string; null is sent as empty.
            p.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingGroup_Save", p);
        }

        /// <summary>
        /// 组员分页查询（存储过程 Register_TrainingGroupStudent_GetByQuery）
        /// </summary>
        public DataTable GetByQueryStudent(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return PageProc("Register_TrainingGroupStudent_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 分组打印：期次各组及组员
        /// </summary>
        public DataTable GetPrint(long termID)
        {
            int totalCount;
            // Page size 9999 from page 0 returns up to 9999 members of the term in one call. Rows
            // are sorted by A1.OrderID, then GroupID, then higher TermLeader and GroupLeader
            // values first, then StudentNo.
            return GetByQueryStudent(9999, 0, " and A1.TermID=" + termID, " A1.OrderID,A.GroupID,A.TermLeader desc,A.GroupLeader desc,B.StudentNo ", out totalCount);
        }

        /// <summary>
        /// 把期次学员加入分组，ids 为期次学员ID（逗号分隔），已在本期次某组的不再加入
        /// </summary>
        public ReturnCode StudentAdd(long groupID, string ids)
        {
            // New members start with both leader flags set to 0.
            ParameterList p = new ParameterList();
            p.addParameter("@GroupID", SqlDbType.BigInt, 0, groupID);
            // A term student is skipped if it already belongs to any group in the target group's
            // term. Repeating the same IDs, or adding them to another group of that term,
            // therefore adds nothing. IDs with no matching term student row are dropped by the
            // Select.
            string sql = "Insert Into Register_TrainingGroupStudent(GroupID,TermStudentID,GroupLeader,TermLeader) \n"
                       + "Select @GroupID,S.ID,0,0 From Register_TrainingTermStudent S WITH(NOLOCK) \n"
                       + "Where S.ID In(" + IdList(ids) + ") And Not Exists(Select 1 From Register_TrainingGroupStudent G WITH(NOLOCK) \n"
                       + "  Inner Join Register_TrainingGroup T WITH(NOLOCK) On T.ID=G.GroupID \n"
                       + "  Where G.TermStudentID=S.ID And T.TermID=(Select TermID From Register_TrainingGroup WITH(NOLOCK) Where ID=@GroupID))";
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// 从分组中移除组员，ids 为组员记录ID
        /// </summary>
        public ReturnCode StudentDelete(long groupID, string ids)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@GroupID", SqlDbType.BigInt, 0, groupID);
            // Filtering on GroupID as well leaves member IDs from other groups untouched.
            return DataSource.Execute("Delete From Register_TrainingGroupStudent Where GroupID=@GroupID And ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 设置/取消组长
        /// </summary>
        public ReturnCode StudentLeader(long groupStudentID, int groupLeader)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, groupStudentID);
            p.addParameter("@GroupLeader", SqlDbType.Int, 0, groupLeader);
            // Only this member row changes; leader flags already set on other rows stay as they
            // are.
            return DataSource.Execute("Update Register_TrainingGroupStudent Set GroupLeader=@GroupLeader Where ID=@ID", p);
        }

        /// <summary>
        /// 设置/取消班长
        /// </summary>
        public ReturnCode StudentTermLeader(long groupStudentID, int termLeader)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, groupStudentID);
            p.addParameter("@TermLeader", SqlDbType.Int, 0, termLeader);
            return DataSource.Execute("Update Register_TrainingGroupStudent Set TermLeader=@TermLeader Where ID=@ID", p);
        }

        /// <summary>
        /// 发送短信：pns 为手机号（逗号分隔）；没有给出时发给分组（groupID 为 0 时为整个期次）的组员
        /// </summary>
        public ReturnCode SendMsg(long termID, long groupID, string msg, string pns, long userID)
        {
            // Any text other than commas is split and sent as given, and termID and groupID are
            // ignored. A value such as ",," counts as empty and falls through to the query.
            if (!string.IsNullOrEmpty(pns) && pns.Trim(',').Length > 0)
            {
                return RegisterMessage.Send(pns.Split(','), msg);
            }
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            p.addParameter("@GroupID", SqlDbType.BigInt, 0, groupID);
            // @GroupID=0 turns the group filter off, so the whole term is messaged. Send drops any
            // repeated numbers the joins return.
            string sql = "Select M.Mobile From Register_TrainingGroupStudent A WITH(NOLOCK) \n"
                       + "Inner Join Register_TrainingGroup G WITH(NOLOCK) On G.ID=A.GroupID \n"
                       + "Inner Join Register_TrainingTermStudent S WITH(NOLOCK) On S.ID=A.TermStudentID \n"
                       + "Inner Join Register_Member M WITH(NOLOCK) On M.ID=S.MemberID \n"
                       + "Where G.TermID=@TermID And (@GroupID=0 Or G.ID=@GroupID)";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, p, dt);
            // If the query fails, its code is returned and nothing is sent.
            return rc.Code < 0 ? rc : RegisterMessage.Send(dt, "Mobile", msg);
        }
    }

    /// <summary>
    /// 期次分组实体
    /// </summary>
    [Serializable]
    public class TrainingGroupEntity : NSEntityBase
    {
        public long TermID { get; set; }
        public string TermName { get; set; }
        public string TrainingCode { get; set; }
        public string GroupName { get; set; }
        public int StudentCount { get; set; }
        public int MaleCount { get; set; }
        public int FemaleCount { get; set; }
    }
}

/*
 * Manages the course timetable of a training term. Rows are read as TrainingCourseEntity objects
 * through the base paged procedure, and written by turning an entity into a Hashtable for the base
 * Insert and Update. A term's rows can be copied in bulk to another term, and the students of the
 * terms holding chosen courses can be sent a text message. ToHashtable decides which properties
 * reach the table; TermName, DayOfWeek and MsgCount are read but never written through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 期次课程安排（表 Register_TrainingCourse）
    /// </summary>
    public class TrainingCourse : RegisterBase
    {
        public TrainingCourse()
            : base("Register_TrainingCourse")
        {
        }

        /// <summary>
        /// 根据ID返回实体对象
        /// </summary>
        public TrainingCourseEntity GetEntity(long id)
        {
            int totalCount;
            // Asks for page 0 with one row, filtered by A.ID; because id is a long, the condition
            // holds only digits. When nothing matches, the entity is returned with default values,
            // not null.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "", out totalCount);
            TrainingCourseEntity entity = new TrainingCourseEntity();
            if (dt.Rows.Count > 0)
            {
                NSEntityBase.Fill(entity, dt.Rows[0]);
            }
            return entity;
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表
        /// </summary>
        public List<TrainingCourseEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row fills one entity through NSEntityBase.Fill, keeping the order the procedure
            // returned.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingCourseEntity> list = new List<TrainingCourseEntity>();
            foreach (DataRow row in dt.Rows)
            {
                TrainingCourseEntity entity = new TrainingCourseEntity();
                NSEntityBase.Fill(entity, row);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 新增课程安排
        /// </summary>
        public ReturnCode Insert(TrainingCourseEntity entity, out long id)
        {
            return Insert(ToHashtable(entity), out id);
        }

        /// <summary>
        /// 修改课程安排
        /// </summary>
        public ReturnCode Update(TrainingCourseEntity entity)
        {
            return Update(ToHashtable(entity), entity.ID);
        }

        /// <summary>
        /// 把一个期次的课程安排复制到当前期次
        /// </summary>
        /// <param name="termId">来源期次</param>
        /// <param name="curTermId">当前期次</param>
        public ReturnCode Copy(string termId, string curTermId)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(termId));
            p.addParameter("@CurTermID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(curTermId));
            // A single Insert ... Select copies every row of the source term and replaces only the
            // term ID. MsgCount is not in the column list.
            string sql = "Insert Into Register_TrainingCourse(TermID,CourseID,CourseName,TeacherID,TeacherName,CourseDate,TimeName,OrderID,TrainingCourseUnit) \n"
                       + "Select @CurTermID,CourseID,CourseName,TeacherID,TeacherName,CourseDate,TimeName,OrderID,TrainingCourseUnit \n"
                       + "From Register_TrainingCourse WITH(NOLOCK) Where TermID=@TermID";
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// 给所选课程所在期次的学员发送短信，并记下课程的短信条数
        /// </summary>
        /// <param name="TrainCourseIDs">课程ID，逗号分隔</param>
        /// <param name="msg">短信内容</param>
        /// <param name="userID">发送人</param>
        public ReturnCode SendMsg(string TrainCourseIDs, string msg, long userID)
        {
            // IdList reduces the ID text to digits and commas, and the result is used in both the
            // Select and the Update.
            string ids = IdList(TrainCourseIDs);
            DataTable dt = new DataTable();
            // Distinct keeps each number once, even when a student is in the terms of several
            // chosen courses.
            string sql = "Select Distinct M.Mobile From Register_TrainingCourse A WITH(NOLOCK) \n"
                       + "Inner Join Register_TrainingTermStudent S WITH(NOLOCK) On S.TermID=A.TermID \n"
                       + "Inner Join Register_Member M WITH(NOLOCK) On M.ID=S.MemberID \n"
                       + "Where A.ID In(" + ids + ")";
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code < 0)
            {
                return rc;
            }
            rc = RegisterMessage.Send(dt, "Mobile", msg);
            // Each selected course's MsgCount goes up by one, with NULL counted as 0, but only
            // when Send reports no failure. Send returns 100 when no number qualified, so the
            // count is raised in that case too. The Update's own result is not checked.
            if (rc.Code >= 0)
            {
                DataSource.Execute("Update Register_TrainingCourse Set MsgCount=IsNull(MsgCount,0)+1 Where ID In(" + ids + ")", null);
            }
            return rc;
        }

        private static Hashtable ToHashtable(TrainingCourseEntity entity)
        {
            // A null CourseDate and empty strings become NULL in the base class through
            // FieldValue.
            Hashtable ht = new Hashtable();
            ht.Add("TermID", entity.TermID);
            ht.Add("CourseID", entity.CourseID);
            ht.Add("CourseName", entity.CourseName);
            ht.Add("TeacherID", entity.TeacherID);
            ht.Add("TeacherName", entity.TeacherName);
            ht.Add("CourseDate", entity.CourseDate);
            ht.Add("TimeName", entity.TimeName);
            ht.Add("OrderID", entity.OrderID);
            ht.Add("TrainingCourseUnit", entity.TrainingCourseUnit);
            return ht;
        }
    }

    /// <summary>
    /// 期次课程安排实体
    /// 库中为空的字段读出为空串（页面对其调用 ToString()）
    /// </summary>
    [Serializable]
    public class TrainingCourseEntity : NSEntityBase
    {
        public long TermID { get; set; }
        public string TermName { get; set; } = "";
        public long CourseID { get; set; }
        public string CourseName { get; set; } = "";
        public long TeacherID { get; set; }
        public string TeacherName { get; set; } = "";
        /// <summary>
        /// Nullable, so a missing date stays null instead of taking a default value.
        /// </summary>
        public DateTime? CourseDate { get; set; }
        public string DayOfWeek { get; set; } = "";
        public string TimeName { get; set; } = "";
        public int OrderID { get; set; }
        public string TrainingCourseUnit { get; set; } = "";
        public int MsgCount { get; set; }
    }
}

/*
 * Maps rows of the teacher table to TrainingTeacherEntity objects and back, and keeps each
 * teacher's course links in line with a submitted XML list. Reads go through the base class's Get
 * and GetByQuery, and NSEntityBase.Fill copies each DataTable row into an entity. Writes first
 * flatten an entity into a Hashtable of thirteen column values with ToHashtable, then hand it to
 * the base Insert or Update. The course methods run their own SQL against the link table.
 * GetCourse lists a teacher's links with course names, and SaveTeacherCourse replaces that
 * teacher's whole set in one batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 培训教师（表 Register_TrainingTeacher，教师课程 Register_TrainingTeacherCourse）
    /// </summary>
    public class TrainingTeacher : RegisterBase
    {
        public TrainingTeacher()
            : base("Register_TrainingTeacher")
        {
        }

        /// <summary>
        /// 根据ID返回实体对象
        /// </summary>
        public TrainingTeacherEntity GetEntity(long id)
        {
            // The entity is created before the lookup, so an ID with no row gives a non-null
            // entity holding its property defaults (empty strings, null BirthDate, JobTitle 0).
            // Callers cannot use null to detect a missing row.
            TrainingTeacherEntity entity = new TrainingTeacherEntity();
            DataTable dt = Get(id);
            if (dt.Rows.Count > 0)
            {
                NSEntityBase.Fill(entity, dt.Rows[0]);
            }
            return entity;
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表
        /// </summary>
        public List<TrainingTeacherEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is passed straight through from the base paging query. The list holds
            // only the rows of the requested page, in the order GetByQuery returned them.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingTeacherEntity> list = new List<TrainingTeacherEntity>();
            foreach (DataRow row in dt.Rows)
            {
                TrainingTeacherEntity entity = new TrainingTeacherEntity();
                NSEntityBase.Fill(entity, row);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 新增教师
        /// </summary>
        public ReturnCode Insert(TrainingTeacherEntity entity, out long id)
        {
            // ID is not among the Hashtable keys, so the key of the new row comes back only
            // through id.
            return Insert(ToHashtable(entity), out id);
        }

        /// <summary>
        /// 修改教师
        /// </summary>
        public ReturnCode Update(TrainingTeacherEntity entity)
        {
            // The entity's ID selects the row. ToHashtable supplies all thirteen columns, so blank
            // strings and a null BirthDate are passed along as values too.
            return Update(ToHashtable(entity), entity.ID);
        }

        /// <summary>
        /// 教师已关联的课程
        /// </summary>
        public DataTable GetCourse(string teachId)
        {
            ParameterList p = new ParameterList();
            // The teacher ID arrives as text and goes through PublicFuction.CNullToInt64 before it
            // is bound as BigInt.
            p.addParameter("@TeacherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(teachId));
            DataTable dt = new DataTable();
            // The left join keeps links whose course row is gone, and CourseName is then DBNull.
            // Rows come back ordered by link ID.
            DataSource.Query("Select A.ID,A.CourseID,A.TeachLevel,C.CourseName From Register_TrainingTeacherCourse A WITH(NOLOCK) \n"
                + "Left Join Register_Course C WITH(NOLOCK) On C.ID=A.CourseID Where A.TeacherID=@TeacherID Order By A.ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 保存教师课程：xml 为 &lt;root&gt;&lt;item ID="" CourseID="" TeachLevel=""&gt;&lt;/item&gt;&lt;/root&gt;，
        /// 有 ID 的修改，没有的新增，不在其中的删除
        /// </summary>
        public ReturnCode SaveTeacherCourse(long teacherId, string xml)
        {
            XmlDocument doc = new XmlDocument();
            // Anything before the first "<root" (matched without regard to case) is cut off before
            // LoadXml. When the text starts with "<root" or has none, it is loaded unchanged.
            int start = xml.IndexOf("<root", StringComparison.OrdinalIgnoreCase);
            doc.LoadXml(start > 0 ? xml.Substring(start) : xml);

            ParameterList p = new ParameterList();
            p.addParameter("@TeacherID", SqlDbType.BigInt, 0, teacherId);
            // keep collects ",id" for each submitted item that already has an ID, and it feeds the
            // Not In list of the delete.
            StringBuilder keep = new StringBuilder();
            StringBuilder sql = new StringBuilder();
            // i numbers each item's parameters (@CourseID0, @TeachLevel0, @ID0, @CourseID1, ...).
            // Every statement in the batch can then bind its own values from one shared parameter
            // list.
            int i = 0;
            foreach (XmlNode item in doc.SelectNodes("/root/item"))
            {
                long id = PublicFuction.CNullToInt64(Attribute(item, "ID"));
                p.addParameter("@CourseID" + i, SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Attribute(item, "CourseID")));
                p.addParameter("@TeachLevel" + i, SqlDbType.VarChar, 50, Attribute(item, "TeachLevel"));
                // An ID that converts to a value above zero marks an existing link to update. Any
                // other ID inserts a new link.
                if (id > 0)
                {
                    keep.Append(",").Append(id);
                    p.addParameter("@ID" + i, SqlDbType.BigInt, 0, id);
                    // The update also matches TeacherID, so an ID that belongs to another
                    // teacher's link changes nothing.
                    sql.Append("Update Register_TrainingTeacherCourse Set CourseID=@CourseID" + i + ",TeachLevel=@TeachLevel" + i + " Where ID=@ID" + i + " And TeacherID=@TeacherID\n");
                }
                else
                {
                    sql.Append("Insert Into Register_TrainingTeacherCourse(TeacherID,CourseID,TeachLevel) Values(@TeacherID,@CourseID" + i + ",@TeachLevel" + i + ")\n");
                }
                i++;
            }
            // The leading 0 keeps the In list valid when keep is empty. With no kept IDs, every
            // link of the teacher is deleted before the inserts run. Example: items with IDs 5 and
            // 9 plus one item without an ID give Not In(0,5,9), two updates and one insert.
            string delete = "Delete From Register_TrainingTeacherCourse Where TeacherID=@TeacherID And ID Not In(0" + keep + ")\n";
            // The delete runs before the inserts, so rows added by this batch, whose IDs are not
            // in keep, are not removed. The script is sent as one command inside Begin/Commit
            // Transaction.
            return DataSource.Execute("Begin Transaction\n" + delete + sql + "Commit Transaction", p);
        }

        /// <summary>
        /// Returns an empty string for an absent attribute, so callers never get null.
        /// </summary>
        private static string Attribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? "" : attribute.Value;
        }

        /// <summary>
        /// Only these columns are written by Insert and Update. A property left out here never
        /// reaches the table through those two methods.
        /// </summary>
        private static Hashtable ToHashtable(TrainingTeacherEntity entity)
        {
            Hashtable ht = new Hashtable();
            ht.Add("TeacherName", entity.TeacherName);
            ht.Add("Sex", entity.Sex);
            ht.Add("BirthDate", entity.BirthDate);
            ht.Add("WorkDept", entity.WorkDept);
            ht.Add("ShortWorkDept", entity.ShortWorkDept);
            ht.Add("MobilePhone", entity.MobilePhone);
            ht.Add("Phone", entity.Phone);
            ht.Add("Summary", entity.Summary);
            ht.Add("Attachment", entity.Attachment);
            ht.Add("CardNo", entity.CardNo);
            ht.Add("BankCardNo", entity.BankCardNo);
            ht.Add("JobTitle", entity.JobTitle);
            ht.Add("OtherJobTitle", entity.OtherJobTitle);
            return ht;
        }
    }

    /// <summary>
    /// 培训教师实体
    /// 库中为空的字段读出为空串（页面对其调用 ToString()）
    /// </summary>
    [Serializable]
    public class TrainingTeacherEntity : NSEntityBase
    {
        public string TeacherName { get; set; } = "";
        public string Sex { get; set; } = "";
        /// <summary>
        /// BirthDate is the only nullable property; JobTitle is an int that defaults to 0.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public string WorkDept { get; set; } = "";
        public string ShortWorkDept { get; set; } = "";
        public string MobilePhone { get; set; } = "";
        public string Phone { get; set; } = "";
        public string Summary { get; set; } = "";
        public string Attachment { get; set; } = "";
        public string CardNo { get; set; } = "";
        public string BankCardNo { get; set; } = "";
        public int JobTitle { get; set; }
        public string OtherJobTitle { get; set; } = "";
    }
}

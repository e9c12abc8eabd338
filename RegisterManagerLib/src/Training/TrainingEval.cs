/*
 * Reads term student evaluations one page at a time and turns each row into a TrainingEvalEntity
 * with NSEntityBase.Fill. Everything else comes from the base class. Unlike TrainingCourseEntity,
 * the string properties here have no default, so they start as null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 期次学员评价（表 Register_TrainingEval）
    /// </summary>
    public class TrainingEval : RegisterBase
    {
        public TrainingEval()
            : base("Register_TrainingEval")
        {
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表
        /// </summary>
        public List<TrainingEvalEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes straight from the base paged call, while the list holds only the
            // rows of the requested page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingEvalEntity> list = new List<TrainingEvalEntity>();
            foreach (DataRow row in dt.Rows)
            {
                TrainingEvalEntity entity = new TrainingEvalEntity();
                NSEntityBase.Fill(entity, row);
                list.Add(entity);
            }
            return list;
        }
    }

    /// <summary>
    /// 期次学员评价实体
    /// </summary>
    [Serializable]
    public class TrainingEvalEntity : NSEntityBase
    {
        public long TermStudentID { get; set; }
        public string TrainingCode { get; set; }
        public string TermName { get; set; }
        public string StudentNo { get; set; }
        public string MemberName { get; set; }
        public int IsEval { get; set; }
        public DateTime? EvalDate { get; set; }
        public string EvalRemark { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}

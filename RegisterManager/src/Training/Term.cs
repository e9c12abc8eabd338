/*
 * Reads and maintains training terms. Lookups by category or by ID return a DataSet that always
 * holds at least one table, so callers can read Tables[0] directly. Course remarks and the
 * visibility flag are written with direct UPDATE statements. Saving and deleting go to stored
 * procedures, which hold the insert-or-update and delete rules.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 培训期次（表 Register_TrainingTerm）
    /// </summary>
    public class Term : RegisterBase
    {
        public Term()
            : base("Register_TrainingTerm")
        {
        }

        /// <summary>
        /// 按培训类别取期次（已加载显示的在前，新的期次在前）
        /// </summary>
        public DataSet GetTermByCateID(string cateID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CateID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(cateID));
            DataSet ds = new DataSet();
            // Orders by begin date, newest first; when two terms start on the same date, the
            // higher ID comes first.
            DataSource.Query("Select A.* From Register_TrainingTerm A WITH(NOLOCK) Where A.TrainingCategoryID=@CateID Order By A.TermBeginDate Desc,A.ID Desc", p, ds);
            // Gives callers a Tables[0] even when the query filled no table.
            if (ds.Tables.Count == 0)
            {
                ds.Tables.Add(new DataTable());
            }
            return ds;
        }

        /// <summary>
        /// 按ID取期次
        /// </summary>
        public DataSet GetTermByID(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            DataSet ds = new DataSet();
            // The left join keeps the term even when its category row is missing; the category's
            // code and name columns are then null.
            DataSource.Query("Select A.*,C.TrainingCode,C.TrainingName From Register_TrainingTerm A WITH(NOLOCK) Left Join Register_TrainingCategory C WITH(NOLOCK) On C.ID=A.TrainingCategoryID Where A.ID=@ID", p, ds);
            if (ds.Tables.Count == 0)
            {
                ds.Tables.Add(new DataTable());
            }
            return ds;
        }

        /// <summary>
        /// 保存期次课程说明
        /// </summary>
        public ReturnCode TermSaveCourseRemark(string remark, string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CourseRemark", SqlDbType.NVarChar, 0, remark ?? "");
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // Only CourseRemark changes, and a null remark is stored as an empty string.
            return DataSource.Execute("Update Register_TrainingTerm Set CourseRemark=@CourseRemark Where ID=@ID", p);
        }

        /// <summary>
        /// 保存期次（新增或修改，期次报表串 repXml 交给存储过程 Register_TrainingTerm_Save 解析）
        /// </summary>
        public ReturnCode TermSave(long id, string code, string category, string classId, string testPaper, string name, string shortName, long examId, string nameFront, string year, string beginDate, string endDate, string closeDate, string repXml, long userId)
        {
            // id is passed as given, so the procedure chooses between insert and update. String
            // IDs are converted with CNullToInt64, null text fields become empty strings, and the
            // three dates are sent as the caller's strings.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            p.addParameter("@TrainingCode", SqlDbType.NVarChar, 0, code ?? "");
            p.addParameter("@TrainingCategoryID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(category));
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(classId));
            p.addParameter("@TestPaperID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(testPaper));
            p.addParameter("@TermName", SqlDbType.NVarChar, 0, name ?? "");
            p.addParameter("@TermShortName", SqlDbType.NVarChar, 0, shortName ?? "");
            p.addParameter("@ExamID", SqlDbType.BigInt, 0, examId);
            p.addParameter("@TermNameFront", SqlDbType.NVarChar, 0, nameFront ?? "");
            p.addParameter("@TermYear", SqlDbType.NVarChar, 0, year ?? "");
            p.addParameter("@TermBeginDate", SqlDbType.NVarChar, 0, beginDate);
            p.addParameter("@TermEndDate", SqlDbType.NVarChar, 0, endDate);
            p.addParameter("@TermCloseDate", SqlDbType.NVarChar, 0, closeDate);
            // repXml carries the term's report choices as one string for the procedure to parse.
            p.addParameter("@ReportXml", SqlDbType.NVarChar, 0, repXml ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            return DataSource.RunProc("Register_TrainingTerm_Save", p);
        }

        /// <summary>
        /// 删除期次（已有学员的期次由存储过程拒绝）
        /// </summary>
        public ReturnCode TermDelete(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // The procedure, not this method, decides whether a term may be deleted, so check the
            // returned ReturnCode.
            return DataSource.RunProc("Register_TrainingTerm_Delete", p);
        }

        /// <summary>
        /// 设置期次是否加载显示，ids 为期次ID（逗号分隔）
        /// </summary>
        public ReturnCode TermShow(string ids, string isShow, string userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@IsShow", SqlDbType.Int, 0, PublicFuction.CNullToInt(isShow));
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            // Every listed term gets the same IsShow value and updater, and UpdateDate takes the
            // database server's clock through getdate().
            return DataSource.Execute("Update Register_TrainingTerm Set IsShow=@IsShow,UpdateUserID=@UpdateUserID,UpdateDate=getdate() Where ID In(" + IdList(ids) + ")", p);
        }
    }
}

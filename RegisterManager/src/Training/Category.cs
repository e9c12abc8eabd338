/*
 * Manages training categories in Register_TrainingCategory and reads their exam subjects from
 * Register_TrainingCategoryExam. Both list queries return only rows whose IsShow is 1. Saving and
 * deleting go through stored procedures that receive every value, including the exam XML text,
 * teacher IDs and the sign times carried by SignTime. CategoryShow sets visibility for several IDs
 * in one statement.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 培训类别（表 Register_TrainingCategory，类别考试科目 Register_TrainingCategoryExam）
    /// </summary>
    public class Category : RegisterBase
    {
        public Category()
            : base("Register_TrainingCategory")
        {
        }

        /// <summary>
        /// 已加载显示的全部培训类别
        /// </summary>
        public DataTable GetAllCategory()
        {
            DataTable dt = new DataTable();
            // IsNull(A.IsShow,0)=1 treats a null IsShow as 0, so both null and 0 rows are left
            // out.
            DataSource.Query("Select A.ID,A.TrainingCode,A.TrainingName From Register_TrainingCategory A WITH(NOLOCK) Where IsNull(A.IsShow,0)=1 Order By A.ID", null, dt);
            return dt;
        }

        /// <summary>
        /// 已加载显示的全部培训类别（全部字段）
        /// </summary>
        public DataTable GetAllCategoryDetail()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_TrainingCategory A WITH(NOLOCK) Where IsNull(A.IsShow,0)=1 Order By A.ID", null, dt);
            return dt;
        }

        /// <summary>
        /// 按ID取培训类别
        /// </summary>
        public DataTable GetCategoryByID(string id)
        {
            return Get(PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 培训类别的考试科目
        /// </summary>
        public DataTable GetExamsByCateID(string cateID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CateID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(cateID));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_TrainingCategoryExam A WITH(NOLOCK) Where A.TrainingCategoryID=@CateID Order By A.ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 保存培训类别（新增或修改；考试科目串 examXml 及讲师 teacherIDs 交给存储过程 Register_TrainingCategory_Save）
        /// </summary>
        public ReturnCode CategorySave(long id, string code, string name, string fullName, string enterprise, string certificateName, string certificateNameSecond, string prefix, int length, string fileCard, long userID, string teacherIDs, string examXml, SignTime signTime)
        {
            // A null SignTime is replaced by an empty one so its properties can be read. Those
            // properties are then null and go to the procedure as they are.
            signTime = signTime ?? new SignTime();
            ParameterList p = new ParameterList();
            // The ID is passed as given, and the procedure Register_TrainingCategory_Save handles
            // both new and existing categories.
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            p.addParameter("@TrainingCode", SqlDbType.NVarChar, 0, code ?? "");
            p.addParameter("@TrainingName", SqlDbType.NVarChar, 0, name ?? "");
            p.addParameter("@TrainingFullName", SqlDbType.NVarChar, 0, fullName ?? "");
            p.addParameter("@TrainingEnterprise", SqlDbType.NVarChar, 0, enterprise ?? "");
            p.addParameter("@CertificateName", SqlDbType.NVarChar, 0, certificateName ?? "");
            p.addParameter("@CertificateNameSecond", SqlDbType.NVarChar, 0, certificateNameSecond ?? "");
            p.addParameter("@CertificatePrefix", SqlDbType.NVarChar, 0, prefix ?? "");
            p.addParameter("@Certificatelength", SqlDbType.Int, 0, length);
            p.addParameter("@FileCard", SqlDbType.NVarChar, 0, fileCard ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            p.addParameter("@TeacherIDs", SqlDbType.NVarChar, 0, teacherIDs ?? "");
            p.addParameter("@ExamXml", SqlDbType.NVarChar, 0, examXml ?? "");
            p.addParameter("@AMSignInTime", SqlDbType.NVarChar, 0, signTime.taMSignInTime);
            p.addParameter("@AMSignOffTime", SqlDbType.NVarChar, 0, signTime.taMSignOffTime);
            p.addParameter("@PMSignInTime", SqlDbType.NVarChar, 0, signTime.tpMSignInTime);
            p.addParameter("@PMSignOffTime", SqlDbType.NVarChar, 0, signTime.tpMSignOffTime);
            p.addParameter("@NightSignInTime", SqlDbType.NVarChar, 0, signTime.tnightSignInTime);
            p.addParameter("@NightSignOffTime", SqlDbType.NVarChar, 0, signTime.tnightSignOffTime);
            return DataSource.RunProc("Register_TrainingCategory_Save", p);
        }

        /// <summary>
        /// 设置培训类别是否加载显示，ids 为类别ID（逗号分隔）
        /// </summary>
        public ReturnCode CategoryShow(string ids, string isShow, string userID)
        {
            ParameterList p = new ParameterList();
            // The isShow text is converted with CNullToInt before it is bound.
            p.addParameter("@IsShow", SqlDbType.Int, 0, PublicFuction.CNullToInt(isShow));
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            // The IDs go through IdList before being spliced into the IN clause. The user and time
            // stamp are written on every matched row.
            return DataSource.Execute("Update Register_TrainingCategory Set IsShow=@IsShow,UpdateUserID=@UpdateUserID,UpdateDate=getdate() Where ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 删除培训类别（已有期次的类别由存储过程拒绝）
        /// </summary>
        public ReturnCode CategoryDelete(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // Whether the category may be deleted is decided inside
            // Register_TrainingCategory_Delete, and its outcome comes back as the ReturnCode.
            return DataSource.RunProc("Register_TrainingCategory_Delete", p);
        }
    }

    /// <summary>
    /// 培训类别的签到/签退时间（上午、下午、晚上）
    /// </summary>
    [Serializable]
    public class SignTime
    {
        /// <summary>
        /// The six strings form in/off pairs for the morning, afternoon and evening sessions.
        /// CategorySave passes them through unchecked.
        /// </summary>
        public string taMSignInTime { get; set; }
        public string taMSignOffTime { get; set; }
        public string tpMSignInTime { get; set; }
        public string tpMSignOffTime { get; set; }
        public string tnightSignInTime { get; set; }
        public string tnightSignOffTime { get; set; }
    }
}

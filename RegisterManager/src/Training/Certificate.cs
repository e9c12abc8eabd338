/*
 * Data access for training-term certificates. Each method builds a ParameterList, then either
 * queries Register_TrainingCertificate directly or passes the work to a stored procedure through
 * DataSource, and returns a DataTable, a string or the call's ReturnCode. Numbering takes two
 * calls: GetMaxCerID reports the highest number already used in a category, then a
 * CreateCertificateNo overload numbers certificates from a chosen start. Issue dates, the audit
 * flag and the web display flag are changed separately, either by a certificate ID list or by a
 * term and a student-number range.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 期次学员证书（表 Register_TrainingCertificate：TermStudentID、CertificateID 证书编号、CertificateDate 发证日期、IsCanPrint 审核可打印、IsWebShow 网上显示）
    /// </summary>
    public class Certificate : RegisterBase
    {
        public Certificate()
            : base("Register_TrainingCertificate")
        {
        }

        /// <summary>
        /// 证书分页查询（存储过程 Register_TrainingCertificate_GetByQuery_Proc）
        /// </summary>
        public DataTable GetByQuery_Proc(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging, condition and sort are handled by the stored procedure through the base
            // PageProc, and the row total comes back in totalCount.
            return PageProc("Register_TrainingCertificate_GetByQuery_Proc", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 培训类别已用的最大证书编号（先比长度再比编号）
        /// </summary>
        public string GetMaxCerID(string cateID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CateID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(cateID));
            DataTable dt = new DataTable();
            // Sorting by length first puts longer numbers ahead before any text comparison: with
            // "99" and "100" stored, plain descending text order would return "99", but this query
            // returns "100". Rows with a null or empty number are skipped, and the joins keep only
            // certificates whose student belongs to a term of the given category.
            DataSource.Query("Select Top 1 C.CertificateID From Register_TrainingCertificate C WITH(NOLOCK) \n"
                + "Inner Join Register_TrainingTermStudent S WITH(NOLOCK) On S.ID=C.TermStudentID \n"
                + "Inner Join Register_TrainingTerm T WITH(NOLOCK) On T.ID=S.TermID \n"
                + "Where T.TrainingCategoryID=@CateID And IsNull(C.CertificateID,'')<>'' \n"
                + "Order By Len(C.CertificateID) Desc,C.CertificateID Desc", p, dt);
            // An empty string means the category has no numbered certificate yet.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 期次学员的证书编号及发证日期
        /// </summary>
        public DataTable GetCerNoByTermStudentId(string termStudentID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TermStudentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(termStudentID));
            DataTable dt = new DataTable();
            // Returns every matching row, so the table is empty when the student has no
            // certificate.
            DataSource.Query("Select C.CertificateID,C.CertificateDate From Register_TrainingCertificate C WITH(NOLOCK) Where C.TermStudentID=@TermStudentID", p, dt);
            return dt;
        }

        /// <summary>
        /// 按所选证书从起始编号起顺序生成证书编号
        /// </summary>
        public ReturnCode CreateCertificateNo(string cerIDs, string startCerID, string cerDate, string cateID)
        {
            // The selected certificate IDs go through IdList and reach the procedure as one text
            // parameter. A null start number is sent as an empty string, and the date stays a
            // string for the procedure to convert.
            ParameterList p = new ParameterList();
            p.addParameter("@IDs", SqlDbType.NVarChar, 0, IdList(cerIDs));
            p.addParameter("@StartCerID", SqlDbType.NVarChar, 0, startCerID ?? "");
            p.addParameter("@CertificateDate", SqlDbType.NVarChar, 0, cerDate);
            p.addParameter("@CateID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(cateID));
            return DataSource.RunProc("Register_TrainingCertificate_Create", p);
        }

        /// <summary>
        /// 按期次学号段从起始编号起顺序生成证书编号
        /// </summary>
        public ReturnCode CreateCertificateNo(long termID, string stuNoB, string stuNoE, string certID, string certDate)
        {
            // This overload picks certificates by term and student-number range instead of by ID.
            // Null range ends and a null start number are sent as empty strings.
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            p.addParameter("@StudentNoBegin", SqlDbType.NVarChar, 0, stuNoB ?? "");
            p.addParameter("@StudentNoEnd", SqlDbType.NVarChar, 0, stuNoE ?? "");
            p.addParameter("@StartCerID", SqlDbType.NVarChar, 0, certID ?? "");
            p.addParameter("@CertificateDate", SqlDbType.NVarChar, 0, certDate);
            return DataSource.RunProc("Register_TrainingCertificate_CreateAll", p);
        }

        /// <summary>
        /// 解锁证书（清除证书编号）
        /// </summary>
        public ReturnCode UnLock(string cerID, string termID)
        {
            ParameterList p = new ParameterList();
            // The certificate ID and the term ID are both converted with CNullToInt64, and the
            // procedure does the clearing.
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(cerID));
            p.addParameter("@TermID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(termID));
            return DataSource.RunProc("Register_TrainingCertificate_UnLock", p);
        }

        /// <summary>
        /// 所选证书的发证日期取期次结束日期
        /// </summary>
        public ReturnCode UpdateDate(string cerIDs)
        {
            // No parameter list is used because the ID list is written into the SQL text. Each
            // certificate's date is copied from the end date of the term reached through its term
            // student.
            return DataSource.Execute("Update C Set C.CertificateDate=T.TermEndDate From Register_TrainingCertificate C \n"
                + "Inner Join Register_TrainingTermStudent S On S.ID=C.TermStudentID \n"
                + "Inner Join Register_TrainingTerm T On T.ID=S.TermID \n"
                + "Where C.ID In(" + IdList(cerIDs) + ")", null);
        }

        /// <summary>
        /// 期次学号段的发证日期
        /// </summary>
        public ReturnCode UpdateDate(long termID, string stuNoB, string stuNoE, string certDate)
        {
            // Unlike the ID-based overload, this one writes the caller's date through a stored
            // procedure, to the range chosen by term and student numbers.
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            p.addParameter("@StudentNoBegin", SqlDbType.NVarChar, 0, stuNoB ?? "");
            p.addParameter("@StudentNoEnd", SqlDbType.NVarChar, 0, stuNoE ?? "");
            p.addParameter("@CertificateDate", SqlDbType.NVarChar, 0, certDate);
            return DataSource.RunProc("Register_TrainingCertificate_UpdateDate", p);
        }

        /// <summary>
        /// 审核证书（是否可打印），ids 为证书ID（逗号分隔）
        /// </summary>
        public ReturnCode Audit(long termID, string ids, int isCanPrint)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@IsCanPrint", SqlDbType.Int, 0, isCanPrint);
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            // Because of the join to the term student and the TermID filter, listed certificate
            // IDs that belong to other terms are left unchanged.
            return DataSource.Execute("Update C Set C.IsCanPrint=@IsCanPrint From Register_TrainingCertificate C \n"
                + "Inner Join Register_TrainingTermStudent S On S.ID=C.TermStudentID \n"
                + "Where S.TermID=@TermID And C.ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 设置证书是否在网上显示，ids 为证书ID（逗号分隔）
        /// </summary>
        public ReturnCode ShowOnWeb(long termID, string ids, int isWebShow)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@IsWebShow", SqlDbType.Int, 0, isWebShow);
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            // The term rule is the same as in Audit: only certificates whose student is in termID
            // get the new IsWebShow value.
            return DataSource.Execute("Update C Set C.IsWebShow=@IsWebShow From Register_TrainingCertificate C \n"
                + "Inner Join Register_TrainingTermStudent S On S.ID=C.TermStudentID \n"
                + "Where S.TermID=@TermID And C.ID In(" + IdList(ids) + ")", p);
        }
    }
}

/*
 * Supports training registrations through a set of queries and writes. On the read side it lists
 * registrations with their member and first class, pages through them, lists the classes in a
 * registration, finds students for class changes and checks registration numbers for duplicates.
 * On the write side it keeps per-resource receipt settings, audits, changes classes, deletes,
 * imports and prints student cards as HTML. Most queries append a caller-supplied Condition after
 * "Where 1=1", so the condition must begin with " And" and use the aliases given in each summary.
 * The multi-table deletes run inside a transaction and remove students before class rows, and
 * class rows before the registration. The three print methods collect rows of different shapes and
 * all pass them to PrintContent, which tolerates missing columns.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员报名（表 Register_MemberRegister；报名的培训班 Register_MemberRegisterTrainingClass；
    /// 培训班学员 Register_TrainingClassStudent；报名回执设置 Register_ReportPrint）
    /// </summary>
    public class MemberRegister : RegisterBase
    {
        /// <summary>
        /// Passes the table name Register_MemberRegister to RegisterBase; GetByQuery below hides
        /// the inherited method of the same name.
        /// </summary>
        public MemberRegister()
            : base("Register_MemberRegister")
        {
        }

        #region 查询
        /// <summary>
        /// 查询报名（A 报名、B 会员、T 所报第一个培训班的培训起止日期）
        /// </summary>
        public DataTable Query(string Condition)
        {
            // TID and the Outer Apply both take the class row with the lowest C.ID. The apply also
            // requires a matching Register_TrainingClass row, so if that first row has no class,
            // the dates come from the next row that does. Outer Apply keeps registrations that
            // have no classes, with TID and the dates null. The Left Join keeps registrations
            // whose member row is missing. Descending A.ID puts the highest IDs first.
            string sql = "Select A.*,B.MemberName,B.WorkCompany,B.Mobile,B.Email, \n"
                       + "(Select Top 1 C.TrainingClassID From Register_MemberRegisterTrainingClass C WITH(NOLOCK) Where C.MemberRegisterID=A.ID Order By C.ID) As TID, \n"
                       + "T.TrainingBeginDate,T.TrainingEndDate \n"
                       + "From Register_MemberRegister A WITH(NOLOCK) \n"
                       + "Outer Apply (Select Top 1 X.TrainingBeginDate,X.TrainingEndDate From Register_MemberRegisterTrainingClass C WITH(NOLOCK) \n"
                       + "  Inner Join Register_TrainingClass X WITH(NOLOCK) On X.ID=C.TrainingClassID Where C.MemberRegisterID=A.ID Order By C.ID) T \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Where 1=1 " + Condition + " \nOrder By A.ID Desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 报名分页查询（存储过程 Register_MemberRegister_GetByQuery）
        /// </summary>
        /// <param name="PageIndex">页码(从0开始)</param>
        /// <param name="PageSize">每页记录数</param>
        public new DataTable GetByQuery(int PageIndex, int PageSize, string Condition, string OrderBy, out int RecordCount)
        {
            // This hiding overload takes PageIndex before PageSize but forwards PageSize first and
            // PageIndex second to base.GetByQuery.
            return base.GetByQuery(PageSize, PageIndex, Condition, OrderBy, out RecordCount);
        }

        /// <summary>
        /// 按培训班的报名缴费分页查询（存储过程 Register_MemberRegister_GetByQuery_TrainingClass）
        /// </summary>
        public DataTable GetByQuery_TrainingClass(int PageIndex, int PageSize, string Condition, string OrderBy, out int RecordCount)
        {
            // RecordCount is whatever PageProc hands back through its out parameter for this
            // procedure and condition.
            return PageProc("Register_MemberRegister_GetByQuery_TrainingClass", PageSize, PageIndex, Condition, OrderBy, out RecordCount);
        }

        /// <summary>
        /// 报名的培训班及费用（A 报名培训班、B 会员、C 培训班、R 报名）
        /// </summary>
        public DataTable QueryTrainingClass(string Condition)
        {
            // Rows come from the registration-class table, so a registration with three classes
            // yields three rows. The Left Joins keep a row even when its registration, member or
            // class is missing, leaving those columns null. R.Status is the status of the whole
            // registration, repeated on each of its class rows.
            string sql = "Select A.*,C.TrainingClassName,C.StudyDate,C.StudyPlace,C.RegisterEndDateContent,C.TrainingEndDateContent,C.ClassHour,C.TrainingBeginDate,C.TrainingEndDate,B.MemberName,R.RegisterID,R.Status \n"
                       + "From Register_MemberRegisterTrainingClass A WITH(NOLOCK) \n"
                       + "Left Join Register_MemberRegister R WITH(NOLOCK) On R.ID=A.MemberRegisterID \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=R.MemberID \n"
                       + "Left Join Register_TrainingClass C WITH(NOLOCK) On C.ID=A.TrainingClassID \n"
                       + "Where 1=1 " + Condition + " \nOrder By A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 一次报名的学员（含学号、二维码图片）
        /// </summary>
        public DataTable QueryByMemberRegisterID(string MemberRegisterID)
        {
            // Delegates to a new Member instance. The columns that call returns decide what
            // GetPrintContent2 can put on each card.
            return new Member().QueryByMemberRegisterID(MemberRegisterID);
        }

        /// <summary>
        /// 可调班的学员（A 学员、B 会员、C 报名培训班、D 培训班）
        /// </summary>
        public DataTable GetChangeClass(string Condition)
        {
            // The Inner Joins drop students whose member row or registration-class row is missing,
            // while the registration and class are optional. A.ID is renamed
            // TrainingClassStudentId and A.MemberID becomes MID so that they stay distinct from
            // B.ID and the other columns that B.* brings in.
            string sql = "Select A.ID As TrainingClassStudentId,A.MemberID As MID,R.RegisterID,R.Content,R.ResourceID,B.MemberName As StudentName,B.*,C.TrainingClassID,D.TrainingClassName \n"
                       + "From Register_TrainingClassStudent A WITH(NOLOCK) \n"
                       + "Inner Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Inner Join Register_MemberRegisterTrainingClass C WITH(NOLOCK) On C.ID=A.MemberRegisterTrainingClassID \n"
                       + "Left Join Register_MemberRegister R WITH(NOLOCK) On R.ID=C.MemberRegisterID \n"
                       + "Left Join Register_TrainingClass D WITH(NOLOCK) On D.ID=C.TrainingClassID \n"
                       + "Where 1=1 " + Condition + " \nOrder By A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 报名号是否已被其他报名使用
        /// </summary>
        public bool ExistRegisterID(string id, string RegisterID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@RegisterID", SqlDbType.VarChar, 100, RegisterID ?? "");
            DataTable dt = new DataTable();
            // Count(1) always returns one row, so the Rows.Count test is only a guard. ID<>@ID
            // lets a registration keep its own number when it is edited. Example: if "R01" is held
            // only by ID 5, id "5" gives false and id "6" gives true. A null RegisterID is checked
            // as an empty string.
            DataSource.Query("Select Count(1) From Register_MemberRegister WITH(NOLOCK) Where RegisterID=@RegisterID And ID<>@ID", p, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
        #endregion

        #region 报名回执设置
        /// <summary>
        /// 资源（培训班发布）的报名回执设置
        /// </summary>
        public DataTable GetReportPrint(long resourceId)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ResourceID", SqlDbType.BigInt, 0, resourceId);
            DataTable dt = new DataTable();
            // The department named by ViewDept comes back as AncestorName. The Left Join keeps the
            // setting when no department matches, and a resource without a setting gives an empty
            // table.
            DataSource.Query("Select A.*,D.DepartmentName As AncestorName From Register_ReportPrint A WITH(NOLOCK) \n"
                + "Left Join System_Department D WITH(NOLOCK) On D.DepartmentID=A.ViewDept Where A.ResourceID=@ResourceID", p, dt);
            return dt;
        }

        /// <summary>
        /// 报名回执设置（A 回执设置、B 资源），条件如 " and b.id=1"
        /// </summary>
        public DataTable GetReportPrintMap(string Condition)
        {
            DataTable dt = new DataTable();
            // The Inner Join drops settings whose resource has no WEB_Resource row and adds that
            // resource's Title.
            DataSource.Query("Select A.*,B.Title From Register_ReportPrint A WITH(NOLOCK) \n"
                + "Inner Join WEB_Resource B WITH(NOLOCK) On B.ResourceID=A.ResourceID Where 1=1 " + Condition, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存资源的报名回执设置（没有时新增）
        /// </summary>
        public ReturnCode UpdateReportPrint(long resourceId, byte isRadioTrainingClass, string companyReportName, string personalReportName, int printPaged, int isShowHotel,
            int hotelDateModify, int isHotelFeeUnion, string warmTips, string payModeShow, int studentType, string agencyIds, string agencyNames, int memberType, string ViewDeptID, string IsShowCerMailAddr)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ResourceID", SqlDbType.BigInt, 0, resourceId);
            p.addParameter("@IsRadioTrainingClass", SqlDbType.TinyInt, 0, isRadioTrainingClass);
            p.addParameter("@CompanyReportName", SqlDbType.NVarChar, 200, companyReportName);
            p.addParameter("@PersonalReportName", SqlDbType.NVarChar, 200, personalReportName);
            p.addParameter("@PrintPaged", SqlDbType.Int, 0, printPaged);
            p.addParameter("@IsShowHotel", SqlDbType.Int, 0, isShowHotel);
            p.addParameter("@HotelDateModify", SqlDbType.Int, 0, hotelDateModify);
            p.addParameter("@IsHotelFeeUnion", SqlDbType.Int, 0, isHotelFeeUnion);
            p.addParameter("@WarmTips", SqlDbType.NVarChar, 0, warmTips);
            p.addParameter("@PayModeShow", SqlDbType.NVarChar, 200, payModeShow);
            p.addParameter("@StudentType", SqlDbType.Int, 0, studentType);
            p.addParameter("@AgencyIds", SqlDbType.VarChar, 4000, agencyIds);
            p.addParameter("@AgencyNames", SqlDbType.NVarChar, 4000, agencyNames);
            p.addParameter("@MemberType", SqlDbType.Int, 0, memberType);
            // Unlike the typed arguments, ViewDeptID and IsShowCerMailAddr arrive as strings and
            // are converted here.
            p.addParameter("@ViewDept", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ViewDeptID));
            p.addParameter("@IsShowCerMailAddr", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsShowCerMailAddr));
            string sets = "IsRadioTrainingClass=@IsRadioTrainingClass,CompanyReportName=@CompanyReportName,PersonalReportName=@PersonalReportName,PrintPaged=@PrintPaged,"
                        + "IsShowHotel=@IsShowHotel,HotelDateModify=@HotelDateModify,IsHotelFeeUnion=@IsHotelFeeUnion,WarmTips=@WarmTips,PayModeShow=@PayModeShow,"
                        + "StudentType=@StudentType,AgencyIds=@AgencyIds,AgencyNames=@AgencyNames,MemberType=@MemberType,ViewDept=@ViewDept,IsShowCerMailAddr=@IsShowCerMailAddr";
            // One batch updates the resource's existing setting or inserts one, so repeated saves
            // for a resource overwrite its row instead of adding new ones. The column list in sets
            // must stay in step with the insert's column and value lists. The full ReturnCode is
            // returned, not just the Message.
            string sql = "If Exists(Select 1 From Register_ReportPrint WITH(NOLOCK) Where ResourceID=@ResourceID)\n"
                       + "Update Register_ReportPrint Set " + sets + " Where ResourceID=@ResourceID\n"
                       + "Else\n"
                       + "Insert Into Register_ReportPrint(ResourceID,IsRadioTrainingClass,CompanyReportName,PersonalReportName,PrintPaged,IsShowHotel,HotelDateModify,IsHotelFeeUnion,"
                       + "WarmTips,PayModeShow,StudentType,AgencyIds,AgencyNames,MemberType,ViewDept,IsShowCerMailAddr) \n"
                       + "Values(@ResourceID,@IsRadioTrainingClass,@CompanyReportName,@PersonalReportName,@PrintPaged,@IsShowHotel,@HotelDateModify,@IsHotelFeeUnion,"
                       + "@WarmTips,@PayModeShow,@StudentType,@AgencyIds,@AgencyNames,@MemberType,@ViewDept,@IsShowCerMailAddr)";
            return DataSource.Execute(sql, p);
        }
        #endregion

        #region 审核、调班、删除、导入
        /// <summary>
        /// 审核报名（存储过程 Register_MemberRegister_Audit；GridUpdate 为页面提交的培训班费用修改串）
        /// </summary>
        public ReturnCode AuditMemberRegister(string id, string status, string remark, string remarkForAdmin, string registerId, string BuyBook, string ReceiveBookWay,
            string isHotel, string inDate, string outDate, int isMeal, int PayMode, string ReceiveReceiptWay, long agencyId, int studentType, string billHead,
            string GridUpdate, string CerMailAddr, string ContactName, string ContactMobile)
        {
            // Only id, status and the two dates are converted here; the other strings go through
            // as given, and a null GridUpdate is sent as an empty string. The whole audit,
            // including any fee changes in GridUpdate, is done by the procedure.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(status));
            p.addParameter("@Remark", SqlDbType.NVarChar, 0, remark);
            p.addParameter("@RemarkForAdmin", SqlDbType.NVarChar, 0, remarkForAdmin);
            p.addParameter("@RegisterID", SqlDbType.VarChar, 100, registerId);
            p.addParameter("@BuyBook", SqlDbType.VarChar, 50, BuyBook);
            p.addParameter("@ReceiveBookWay", SqlDbType.VarChar, 50, ReceiveBookWay);
            p.addParameter("@IsHotel", SqlDbType.VarChar, 50, isHotel);
            p.addParameter("@InDate", SqlDbType.DateTime, 0, RegisterValue.Date(inDate));
            p.addParameter("@OutDate", SqlDbType.DateTime, 0, RegisterValue.Date(outDate));
            p.addParameter("@IsMeal", SqlDbType.Int, 0, isMeal);
            p.addParameter("@PayMode", SqlDbType.Int, 0, PayMode);
            p.addParameter("@ReceiveReceiptWay", SqlDbType.VarChar, 50, ReceiveReceiptWay);
            p.addParameter("@AgencyID", SqlDbType.BigInt, 0, agencyId);
            p.addParameter("@StudentType", SqlDbType.Int, 0, studentType);
            p.addParameter("@BillHead", SqlDbType.NVarChar, 200, billHead);
            p.addParameter("@GridUpdate", SqlDbType.NVarChar, 0, GridUpdate ?? "");
            p.addParameter("@CerMailAddr", SqlDbType.NVarChar, 500, CerMailAddr);
            p.addParameter("@ContactName", SqlDbType.NVarChar, 100, ContactName);
            p.addParameter("@ContactMobile", SqlDbType.VarChar, 50, ContactMobile);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Register_MemberRegister_Audit", p);
        }

        /// <summary>
        /// 学员调到另一培训班（存储过程 Register_MemberRegister_ChangeClass）
        /// </summary>
        public ReturnCode ChangeClass(long memberId, long trainingClassStudentId, long newTrainingClassId)
        {
            // All the rules for moving the student row to the new class live in the procedure;
            // this method only binds the three IDs and the current user.
            ParameterList p = new ParameterList();
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, memberId);
            p.addParameter("@TrainingClassStudentID", SqlDbType.BigInt, 0, trainingClassStudentId);
            p.addParameter("@NewTrainingClassID", SqlDbType.BigInt, 0, newTrainingClassId);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Register_MemberRegister_ChangeClass", p);
        }

        /// <summary>
        /// 删除报名的一个培训班及其学员，并重计报名单金额（存储过程 Register_MemberRegister_SumBalance）
        /// </summary>
        public ReturnCode DeleteRegisterTrainingClass(string Id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Id));
            // The parent registration ID is read before the delete, because the row that holds it
            // is gone afterwards. Register_MemberRegister_SumBalance then runs for that parent.
            // Students are removed first because they refer to the class row through
            // MemberRegisterTrainingClassID. If ID matches no row, @MemberRegisterID stays NULL
            // and both deletes affect nothing.
            return DataSource.Execute("Declare @MemberRegisterID bigint\n"
                + "Select @MemberRegisterID=MemberRegisterID From Register_MemberRegisterTrainingClass Where ID=@ID\n"
                + "Begin Transaction\n"
                + "Delete From Register_TrainingClassStudent Where MemberRegisterTrainingClassID=@ID\n"
                + "Delete From Register_MemberRegisterTrainingClass Where ID=@ID\n"
                + "Exec Register_MemberRegister_SumBalance @MemberRegisterID\n"
                + "Commit Transaction", p);
        }

        /// <summary>
        /// 删除报名及其培训班、学员
        /// </summary>
        public new ReturnCode Delete(long ID)
        {
            // Hides any inherited Delete so that the registration's child rows are removed along
            // with it.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            // Deletes run from leaf to root in one transaction: first the students of every class
            // in the registration, then its class rows, then the registration itself.
            return DataSource.Execute("Begin Transaction\n"
                + "Delete From Register_TrainingClassStudent Where MemberRegisterTrainingClassID In(Select ID From Register_MemberRegisterTrainingClass Where MemberRegisterID=@ID)\n"
                + "Delete From Register_MemberRegisterTrainingClass Where MemberRegisterID=@ID\n"
                + "Delete From Register_MemberRegister Where ID=@ID\n"
                + "Commit Transaction", p);
        }

        /// <summary>
        /// 导入上传的报名样表（存储过程 Register_MemberRegister_Import，错误类型 9999）
        /// </summary>
        public ReturnCode Import(long ImportID)
        {
            // The procedure name and ImportID are all this method supplies; RegisterImport.Run
            // does the rest.
            return RegisterImport.Run("Register_MemberRegister_Import", ImportID);
        }
        #endregion

        #region 打印
        /// <summary>
        /// 打印一次报名的学员证
        /// </summary>
        public string GetPrintContent2(string ID)
        {
            // All three print paths use the same relative "QCodeImg/" folder for the QR images.
            return PrintContent(QueryByMemberRegisterID(ID), "QCodeImg/");
        }

        /// <summary>
        /// 打印所选培训班学员的学员证，ids 为 Register_TrainingClassStudent 的ID
        /// </summary>
        public string GetPrintContent_Students(string ids)
        {
            // B.* supplies MemberName and WorkCompany for the card. The class is Left Joined, so a
            // student with no class still prints, with an empty class line.
            string sql = "Select B.*,A.ID As TrainingStuID,A.StudentNo,A.QRCodeImageName,D.TrainingClassName \n"
                       + "From Register_TrainingClassStudent A WITH(NOLOCK) \n"
                       + "Inner Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join Register_MemberRegisterTrainingClass C WITH(NOLOCK) On C.ID=A.MemberRegisterTrainingClassID \n"
                       + "Left Join Register_TrainingClass D WITH(NOLOCK) On D.ID=C.TrainingClassID \n"
                       + "Where A.ID In(" + IdList(ids) + ") Order By A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return PrintContent(dt, "QCodeImg/");
        }

        /// <summary>
        /// 打印所选期次学员的学员证，ids 为 Register_TrainingTermStudent 的ID
        /// </summary>
        public string GetPrintContent_TermStudentIDs(string ids)
        {
            // TermName is aliased as TrainingClassName, so the card's class line shows the term
            // name without any change to PrintContent.
            string sql = "Select B.*,A.ID As TrainingStuID,A.StudentNo,A.QRCodeImageName,T.TermName As TrainingClassName \n"
                       + "From Register_TrainingTermStudent A WITH(NOLOCK) \n"
                       + "Inner Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join Register_TrainingTerm T WITH(NOLOCK) On T.ID=A.TermID \n"
                       + "Where A.ID In(" + IdList(ids) + ") Order By A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return PrintContent(dt, "QCodeImg/");
        }

        /// <summary>
        /// 学员证：每个学员一块，姓名、单位、学号、培训班及二维码图片
        /// </summary>
        private static string PrintContent(DataTable dt, string imageFolder)
        {
            StringBuilder sb = new StringBuilder();
            // An empty table produces an empty string.
            foreach (DataRow row in dt.Rows)
            {
                // page-break-after:always puts each card on its own printed page.
                sb.Append("<div class=\"StudentCard\" style=\"page-break-after:always;\">");
                sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"4\">");
                sb.Append("<tr><td>培训班</td><td>" + Html(row, "TrainingClassName") + "</td></tr>");
                sb.Append("<tr><td>姓名</td><td>" + Html(row, "MemberName") + "</td></tr>");
                sb.Append("<tr><td>单位</td><td>" + Html(row, "WorkCompany") + "</td></tr>");
                sb.Append("<tr><td>学号</td><td>" + Html(row, "StudentNo") + "</td></tr>");
                string image = Html(row, "QRCodeImageName");
                // The image row appears only when the encoded name is non-empty. Example: the
                // folder "QCodeImg/" and the name "7.png" give src "QCodeImg/7.png", resolved
                // relative to the page.
                if (image.Length > 0)
                {
                    sb.Append("<tr><td colspan=\"2\"><img src=\"" + imageFolder + image + "\" /></td></tr>");
                }
                sb.Append("</table></div>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string when the column is absent, which lets tables of different shapes
        /// share PrintContent. Values are HTML-encoded, so "&lt;b&gt;" in a name prints as text,
        /// and the image file name is encoded the same way before it goes into src.
        /// </summary>
        private static string Html(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row[column])) : "";
        }
        #endregion
    }
}

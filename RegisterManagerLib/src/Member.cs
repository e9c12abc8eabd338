/*
 * Maintains Register_Member records and the reports built on them. It covers condition-based and
 * paged queries, the students of one registration, statistics grouped by education, age, job title
 * and sex, saving and unlocking members, and password recovery by e-mail, SMS or security answers.
 * It also manages expert categories, which are stored as System_ParamValue rows of type 10601202
 * with rights in Register_ExpertRight. All three password routes first load the member through
 * FindByRegisterID, then build the message text with PasswordText. String conditions are appended
 * after "Where 1=1" and must begin with "And".
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Tools;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员（表 Register_Member，密码以 PublicFuction.Encrypt 加密保存）；专家类别为参数 10601202
    /// </summary>
    public class Member : RegisterBase
    {
        public Member()
            : base("Register_Member")
        {
        }

        #region 查询
        /// <summary>
        /// 查询会员（别名 A）
        /// </summary>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            // Newest members come first, because results are ordered by A.ID descending.
            DataSource.Query("Select A.* From Register_Member A WITH(NOLOCK) Where 1=1 " + Condition + " \nOrder By A.ID Desc", null, dt);
            return dt;
        }

        /// <summary>
        /// 会员分页查询（存储过程 Register_Member_GetByQuery）
        /// </summary>
        /// <param name="PageIndex">页码(从0开始)</param>
        /// <param name="PageSize">每页记录数</param>
        public new DataTable GetByQuery(int PageIndex, int PageSize, string Condition, string OrderBy, out int RecordCount)
        {
            // This hides the base method so that callers pass the page index first. It forwards to
            // the base overload with PageSize placed before PageIndex.
            return base.GetByQuery(PageSize, PageIndex, Condition, OrderBy, out RecordCount);
        }

        /// <summary>
        /// 按ID取会员
        /// </summary>
        public DataTable GetMemberById(string id)
        {
            return Get(PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 一次报名的会员（学员）
        /// </summary>
        public DataTable QueryByMemberRegisterID(string MemberRegisterID)
        {
            ParameterList p = new ParameterList();
            // The string ID is converted to Int64 before it becomes the only filter of the query.
            p.addParameter("@MemberRegisterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberRegisterID));
            DataTable dt = new DataTable();
            // Inner joins keep only students that have both a registration-class row and a member
            // row. IsTaxRegist is 1 when the member's TaxRegistNo is non-empty and 0 when it is
            // null or empty. The job title lookup casts ParamValueID to varchar because A.JobTitle
            // is compared as text here.
            string sql = "Select A.*,S.ID As TrainingStuID,S.StudentNo,S.QRCodeImageName,S.MemberRegisterTrainingClassID,C.TrainingClassID, \n"
                       + "S.Is_Hotel,S.Is_Meal,S.Meals_Str,S.InDate,S.OutDate,S.BankFile,T.MealsCount,P.ParamValueName As JobTitleName, \n"
                       + "T.Price,Case When IsNull(A.TaxRegistNo,'')<>'' Then 1 Else 0 End As IsTaxRegist \n"
                       + "From Register_TrainingClassStudent S WITH(NOLOCK) \n"
                       + "Inner Join Register_MemberRegisterTrainingClass C WITH(NOLOCK) On C.ID=S.MemberRegisterTrainingClassID \n"
                       + "Inner Join Register_Member A WITH(NOLOCK) On A.ID=S.MemberID \n"
                       + "Left Join Register_TrainingClass T WITH(NOLOCK) On T.ID=C.TrainingClassID \n"
                       + "Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=10400501 And Cast(P.ParamValueID As varchar(20))=A.JobTitle \n"
                       + "Where C.MemberRegisterID=@MemberRegisterID Order By S.ID";
            DataSource.Query(sql, p, dt);
            return dt;
        }

        /// <summary>
        /// 报名学员的学习情况（存储过程 Register_Member_QueryStudentByMemberRegisterID）
        /// </summary>
        public DataTable QueryStudentByMemberRegisterID(string Condition)
        {
            ParameterList p = new ParameterList();
            // A null condition is sent as an empty string. The size of 4000 bounds the text the
            // procedure receives.
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, Condition ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("Register_Member_QueryStudentByMemberRegisterID", p, dt);
            return dt;
        }

        /// <summary>
        /// 一次报名的开票（税务登记）信息，带报名会员的名称、单位电话（B）
        /// </summary>
        public DataTable QueryTaxRegistByMRID(string MemberRegisterID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@MemberRegisterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberRegisterID));
            DataTable dt = new DataTable();
            // Invoices drive the query, and the member is reached through the registration. An
            // invoice whose registration or member is missing still returns, with a null
            // MemberName and EntPhone.
            DataSource.Query("Select A.*,B.MemberName,B.EntPhone From Register_Invoice A WITH(NOLOCK) \n"
                + "Left Join Register_MemberRegister M WITH(NOLOCK) On M.ID=A.RegisterID \n"
                + "Left Join Register_Member B WITH(NOLOCK) On B.ID=M.MemberID \n"
                + "Where A.RegisterID=@MemberRegisterID Order By A.ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 报名会员报表（存储过程 Register_Member_GetRegisterMember）
        /// </summary>
        public DataTable GetRegisterMember(string Content, string EntAddress, string BeginDate, string EndDate, string TrainingClassIDs, string Status, string memberType, string isHotel, string sort, string sqlWhere)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Content", SqlDbType.NVarChar, 200, Content);
            p.addParameter("@EntAddress", SqlDbType.NVarChar, 200, EntAddress);
            p.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
            p.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            p.addParameter("@TrainingClassIDs", SqlDbType.VarChar, 4000, TrainingClassIDs);
            p.addParameter("@Status", SqlDbType.VarChar, 50, Status);
            p.addParameter("@MemberType", SqlDbType.VarChar, 50, memberType);
            p.addParameter("@IsHotel", SqlDbType.VarChar, 50, isHotel);
            p.addParameter("@Sort", SqlDbType.VarChar, 200, sort);
            // Only sqlWhere is replaced by an empty string when null. The other nine values are
            // passed as given, each with its declared type and size.
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, sqlWhere ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("Register_Member_GetRegisterMember", p, dt);
            return dt;
        }
        #endregion

        #region 统计
        /// <summary>
        /// 按学历统计
        /// </summary>
        public DataTable StatEducation(string condition)
        {
            // Education values are resolved against parameter type 5. See Stat for how unmatched
            // values are counted.
            return Stat("Education", 5, condition);
        }

        /// <summary>
        /// 按年龄段统计
        /// </summary>
        public DataTable StatAge(string condition)
        {
            // The inner query labels each member with an age band and the outer query counts each
            // label. DateDiff(Year, ...) counts calendar-year boundaries between BirthDay and
            // today, not full years lived. A null BirthDay goes to the '未填' band. Rows are sorted
            // by the label text.
            string sql = "Select T.AgeRange As Name,Count(1) As Num From (Select Case When A.BirthDay Is Null Then '未填' \n"
                       + " When DateDiff(Year,A.BirthDay,GetDate())<30 Then '30岁以下' When DateDiff(Year,A.BirthDay,GetDate())<40 Then '30-39岁' \n"
                       + " When DateDiff(Year,A.BirthDay,GetDate())<50 Then '40-49岁' When DateDiff(Year,A.BirthDay,GetDate())<60 Then '50-59岁' Else '60岁以上' End As AgeRange \n"
                       + " From Register_Member A WITH(NOLOCK) Where 1=1 " + condition + ") T Group By T.AgeRange Order By T.AgeRange";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 按职称统计
        /// </summary>
        public DataTable StatJobTitle(string condition)
        {
            // Job titles are resolved against parameter type 10400501, the same type the join
            // queries in this library use for JobTitleName.
            return Stat("JobTitle", 10400501, condition);
        }

        /// <summary>
        /// 按性别统计
        /// </summary>
        public DataTable StatSex(string condition)
        {
            // Members with a null Sex are counted under '未填'. Any other stored value becomes its
            // own group.
            string sql = "Select IsNull(A.Sex,'未填') As Name,Count(1) As Num From Register_Member A WITH(NOLOCK) Where 1=1 " + condition + " Group By A.Sex";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Shared by StatEducation and StatJobTitle. field is placed directly into the SQL as a
        /// column name of A, and only those two callers choose its value.
        /// </summary>
        private static DataTable Stat(string field, int paramTypeID, string condition)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ParamTypeID", SqlDbType.BigInt, 0, paramTypeID);
            // Groups by the looked-up name, so every value without a matching parameter row falls
            // into a single '其他' row. Values that share a name are summed together.
            string sql = "Select IsNull(P.ParamValueName,'其他') As Name,Count(1) As Num From Register_Member A WITH(NOLOCK) \n"
                       + "Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=@ParamTypeID And P.ParamValueID=A." + field + " \n"
                       + "Where 1=1 " + condition + " Group By P.ParamValueName";
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt;
        }
        #endregion

        #region 维护
        /// <summary>
        /// 保存会员：ID 为 0 时新增
        /// </summary>
        public ReturnCode Edit(Hashtable SaveData, string ID)
        {
            // Any ID that converts to a value above zero updates that row. Everything else inserts
            // a new member.
            long id = PublicFuction.CNullToInt64(ID);
            if (id > 0)
            {
                return Update(SaveData, id);
            }
            // A caller-supplied RegisterDate is kept. Only a missing key is filled with the
            // current time.
            if (!SaveData.ContainsKey("RegisterDate"))
            {
                SaveData["RegisterDate"] = DateTime.Now;
            }
            // Insert reports the new ID through the out argument, which overwrites the local id.
            // That ID is not returned to the caller.
            return Insert(SaveData, out id);
        }

        /// <summary>
        /// 保存个人会员：ID 为 0 时新增
        /// </summary>
        public ReturnCode PersonEdit(Hashtable saveHash, string MemberID)
        {
            return Edit(saveHash, MemberID);
        }

        /// <summary>
        /// 删除会员，编号用逗号分隔；返回提示
        /// </summary>
        public string Del(string IDs)
        {
            // Only the message text of the base Delete result reaches the caller, so success and
            // failure can only be told apart by the wording.
            ReturnCode rc = Delete(IDs);
            return rc.Message;
        }

        /// <summary>
        /// 解锁会员（登录错误次数清零）；返回提示
        /// </summary>
        public string Unlock(string ID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            // Resetting LoginError to 0 is the whole unlock. No other column is changed.
            ReturnCode rc = DataSource.Execute("Update Register_Member Set LoginError=0 Where ID=@ID", p);
            return rc.Message;
        }
        #endregion

        #region 找回密码
        /// <summary>
        /// 把密码发到会员的邮箱
        /// </summary>
        public ReturnCode SendPass(string RegisterID)
        {
            DataRow row;
            // FindByRegisterID sets row only when the account exists and the query succeeded. In
            // every other case its ReturnCode already carries the reason.
            ReturnCode rc = FindByRegisterID(RegisterID, out row);
            if (row == null)
            {
                return rc;
            }
            string email = PublicFuction.CNullToStr(row["Email"]);
            // A whitespace-only address counts as no e-mail and is rejected before any mail is
            // built.
            if (email.Trim().Length == 0)
            {
                rc.Code = -1;
                rc.Summary = "该会员没有登记邮箱";
                return rc;
            }
            // The text is built by PasswordText, which decrypts the stored password. The Mail
            // result is returned unchanged.
            return new Mail().SendMail(email, "会员密码", PasswordText(row));
        }

        /// <summary>
        /// 把密码以短信发到会员的手机
        /// </summary>
        public ReturnCode SendPassMobile(string RegisterID)
        {
            DataRow row;
            ReturnCode rc = FindByRegisterID(RegisterID, out row);
            if (row == null)
            {
                return rc;
            }
            string mobile = PublicFuction.CNullToStr(row["Mobile"]);
            if (mobile.Trim().Length == 0)
            {
                rc.Code = -1;
                rc.Summary = "该会员没有登记手机";
                return rc;
            }
            // Hands the number and text to SystemSendMobile and returns its ReturnCode.
            return new SystemSendMobile().PrepareToSend(mobile, PasswordText(row));
        }

        /// <summary>
        /// 回答法人代表、总经理正确时，把密码发到会员的邮箱和手机
        /// </summary>
        public ReturnCode SendPassQuestion(string RegisterID, string Corporation, string GeneralManager)
        {
            DataRow row;
            ReturnCode rc = FindByRegisterID(RegisterID, out row);
            if (row == null)
            {
                return rc;
            }
            // Both answers are compared after trimming, with null answers treated as empty
            // strings. The comparison is exact and case-sensitive.
            if (!PublicFuction.CNullToStr(row["Corporation"]).Trim().Equals((Corporation ?? "").Trim())
                || !PublicFuction.CNullToStr(row["GeneralManager"]).Trim().Equals((GeneralManager ?? "").Trim()))
            {
                rc.Code = -1;
                rc.Summary = "法人代表或总经理不正确";
                return rc;
            }
            // Each channel is tried only when the member has that contact. SendPass and
            // SendPassMobile each look the member up again by RegisterID.
            ReturnCode mail = PublicFuction.CNullToStr(row["Email"]).Trim().Length > 0 ? SendPass(RegisterID) : null;
            ReturnCode sms = PublicFuction.CNullToStr(row["Mobile"]).Trim().Length > 0 ? SendPassMobile(RegisterID) : null;
            if (mail == null && sms == null)
            {
                rc.Code = -1;
                rc.Summary = "该会员没有登记邮箱和手机";
                return rc;
            }
            // A successful mail result wins. Otherwise the SMS result is returned, or the failed
            // mail result when there was no SMS. For example, if mail returns Code -1 and SMS
            // returns 0, the caller gets the SMS result. If mail fails and no mobile is stored,
            // the caller gets the mail failure.
            return mail != null && mail.Code >= 0 ? mail : (sms ?? mail);
        }

        /// <summary>
        /// The row is the first match on RegisterID. It stays null both when the query fails, in
        /// which case the ReturnCode is left as DataSource set it, and when no row matches.
        /// </summary>
        private static ReturnCode FindByRegisterID(string RegisterID, out DataRow row)
        {
            row = null;
            ParameterList p = new ParameterList();
            p.addParameter("@RegisterID", SqlDbType.VarChar, 100, RegisterID ?? "");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Select A.* From Register_Member A WITH(NOLOCK) Where A.RegisterID=@RegisterID", p, dt);
            if (rc.Code >= 0 && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
            }
            else if (rc.Code >= 0)
            {
                // The query ran but found no member, so the successful code is turned into -1 with
                // a message that the account does not exist.
                rc.Code = -1;
                rc.Summary = "会员账号不存在";
            }
            return rc;
        }

        private static string PasswordText(DataRow row)
        {
            // Builds the message from the account name and the password decrypted with
            // PublicFuction.Decrypt, the reverse of the Encrypt used when passwords are stored.
            return "您的会员账号" + row["RegisterID"] + "的密码是：" + PublicFuction.Decrypt(PublicFuction.CNullToStr(row["Password"]));
        }
        #endregion

        #region 专家
        /// <summary>
        /// 专家类别分页查询（存储过程 Register_Expert_GetByQuery）
        /// </summary>
        public DataTable GetExpertList(int PageIndex, int PageSize, string Condition, string OrderBy, ref int RecordCount)
        {
            // The ref count is passed to PageProc as out, so whatever value the caller put in is
            // overwritten by the procedure's total.
            return PageProc("Register_Expert_GetByQuery", PageSize, PageIndex, Condition, OrderBy, out RecordCount);
        }

        /// <summary>
        /// 专家类别的权限（ParamValue、ParamValueName）
        /// </summary>
        public DataTable GetPersonExpertRight(string ExpertID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ExpertID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ExpertID));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.ParamValue,A.ParamValueName From Register_ExpertRight A WITH(NOLOCK) Where A.ExpertID=@ExpertID Order By A.ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 属于专家类别的会员
        /// </summary>
        public DataTable GetExpertPersonList(string ExpertID)
        {
            ParameterList p = new ParameterList();
            // The ID goes through Int64 and back to text, so only a number reaches the LIKE
            // pattern.
            p.addParameter("@ExpertID", SqlDbType.VarChar, 50, PublicFuction.CNullToInt64(ExpertID).ToString());
            DataTable dt = new DataTable();
            // ExpertList holds comma-separated category IDs. Adding commas on both sides makes
            // whole IDs match. For example, ",3,12," matches "%,12,%" but not "%,1,%".
            DataSource.Query("Select A.ID,A.MemberName From Register_Member A WITH(NOLOCK) Where ','+A.ExpertList+',' Like '%,'+@ExpertID+',%' Order By A.ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 新增专家类别及其权限（存储过程 Register_Expert_Save）
        /// </summary>
        public ReturnCode AddExpert(string ExpertName, string RightList)
        {
            return SaveExpert(0, ExpertName, RightList);
        }

        /// <summary>
        /// 修改专家类别及其权限（存储过程 Register_Expert_Save）
        /// </summary>
        public ReturnCode EditExpert(string ExpertID, string ExpertName, string RightList)
        {
            return SaveExpert(PublicFuction.CNullToInt64(ExpertID), ExpertName, RightList);
        }

        /// <summary>
        /// 删除专家类别，编号用逗号分隔；返回提示
        /// </summary>
        public string DelExpert(string ExpertIDs)
        {
            // The same ID list text is placed in both statements. Rights are removed first, then
            // the category's parameter rows of type 10601202, in one batch.
            string ids = IdList(ExpertIDs);
            ReturnCode rc = DataSource.Execute("Delete From Register_ExpertRight Where ExpertID In(" + ids + ")\n"
                + "Delete From System_ParamValue Where ParamTypeID=10601202 And ParamValueID In(" + ids + ")", null);
            return rc.Message;
        }

        /// <summary>
        /// AddExpert passes 0 and EditExpert passes the converted ID. The procedure receives the
        /// current SystemUsers.UserID with every save.
        /// </summary>
        private static ReturnCode SaveExpert(long expertID, string expertName, string rightList)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ExpertID", SqlDbType.BigInt, 0, expertID);
            p.addParameter("@ExpertName", SqlDbType.NVarChar, 200, expertName);
            p.addParameter("@RightList", SqlDbType.VarChar, 4000, rightList);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Register_Expert_Save", p);
        }
        #endregion
    }
}

/*
 * Reads and changes payment records that belong to registration classes. Two list queries share
 * one SQL builder. Pay records a receipt through a stored procedure. Cancel and RePay mark the
 * chosen records with IsCancel 1 or 2 through a single shared update. The write methods return the
 * result as the code and summary joined by "#".
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 报名缴费（表 Register_MemberRegisterPayment，按报名培训班 Register_MemberRegisterTrainingClass 记收款，IsCancel=1 为已作废（冲销）、2 为已退款，均不计入已收）
    /// </summary>
    public class MemberRegisterPayment : RegisterBase
    {
        /// <summary>
        /// Passes the table name Register_MemberRegisterPayment to RegisterBase.
        /// </summary>
        public MemberRegisterPayment()
            : base("Register_MemberRegisterPayment")
        {
        }

        /// <summary>
        /// 缴费明细（A 缴费、B 报名培训班、M 报名、C 培训班）
        /// </summary>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            // An empty moreFields gives only the base columns.
            DataSource.Query(QuerySql(Condition, ""), null, dt);
            return dt;
        }

        /// <summary>
        /// 缴费明细，带培训班所在期次名称（TermName）
        /// </summary>
        public DataTable QueryForshenzhen(string Condition)
        {
            DataTable dt = new DataTable();
            // TermName here is C.TrainingClassName, the same value as the TrainingClassName column
            // under a second name.
            DataSource.Query(QuerySql(Condition, ",C.TrainingClassName As TermName"), null, dt);
            return dt;
        }

        private static string QuerySql(string Condition, string moreFields)
        {
            // moreFields is spliced in directly after U.UserName, so it must start with a comma.
            // SquareTypeName is looked up in System_ParamValue by the fixed type ID and the row's
            // SquareType. The Left Joins keep payments whose class, registration, member,
            // parameter or user row is missing.
            return "Select A.*,M.RegisterID,R.MemberName,C.TrainingClassName,P.ParamValueName As SquareTypeName,U.UserName" + moreFields + " \n"
                 + "From Register_MemberRegisterPayment A WITH(NOLOCK) \n"
                 + "Left Join Register_MemberRegisterTrainingClass B WITH(NOLOCK) On B.ID=A.MemberRegisterTrainingClassID \n"
                 + "Left Join Register_MemberRegister M WITH(NOLOCK) On M.ID=B.MemberRegisterID \n"
                 + "Left Join Register_Member R WITH(NOLOCK) On R.ID=M.MemberID \n"
                 + "Left Join Register_TrainingClass C WITH(NOLOCK) On C.ID=B.TrainingClassID \n"
                 + "Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30350002 And P.ParamValue=A.SquareType \n"
                 + "Left Join System_Users U WITH(NOLOCK) On U.UserID=A.UserID \n"
                 + "Where 1=1 " + Condition + " \nOrder By A.ID";
        }

        /// <summary>
        /// 收款：培训费 PaidBalance、资料费 BookBalance 记入报名的培训班（存储过程 Register_MemberRegisterPayment_Pay）；返回 代码#提示
        /// </summary>
        public string Pay(string MemberRegisterID, string TrainingClassID, string PaidBalance, string BookBalance, string SquareType, string BillNo, string OccurDate, string Remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@MemberRegisterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberRegisterID));
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(TrainingClassID));
            // Both amounts are converted with CNullToDec and bound as Money.
            p.addParameter("@PaidBalance", SqlDbType.Money, 0, PublicFuction.CNullToDec(PaidBalance));
            p.addParameter("@BookBalance", SqlDbType.Money, 0, PublicFuction.CNullToDec(BookBalance));
            p.addParameter("@SquareType", SqlDbType.VarChar, 50, SquareType);
            p.addParameter("@BillNo", SqlDbType.NVarChar, 100, BillNo);
            p.addParameter("@OccurDate", SqlDbType.DateTime, 0, RegisterValue.Date(OccurDate));
            p.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Register_MemberRegisterPayment_Pay", p);
            // Example: Code 1 with Summary "done" returns "1#done".
            return rc.Code + "#" + rc.Summary;
        }

        /// <summary>
        /// 作废收款，Condition 为收款记录ID（逗号分隔）；返回 代码#提示
        /// </summary>
        public string Cancel(string Condition)
        {
            return SetCancel(Condition, 1);
        }

        /// <summary>
        /// 退款，Condition 为收款记录ID（逗号分隔）：记为已退款（IsCancel=2，与作废分开），报名单已收随之减少；返回 代码#提示
        /// </summary>
        public string RePay(string Condition)
        {
            return SetCancel(Condition, 2);
        }

        private string SetCancel(string ids, int isCancel)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@IsCancel", SqlDbType.Int, 0, isCancel);
            // Every ID in the list is set to the given value, overwriting any earlier IsCancel, so
            // a voided record can later be marked refunded and a refunded one voided.
            ReturnCode rc = DataSource.Execute("Update Register_MemberRegisterPayment Set IsCancel=@IsCancel Where ID In(" + IdList(ids) + ")", p);
            return rc.Code + "#" + rc.Summary;
        }
    }
}

/*
 * Reads meeting registration data through DataSource: per-date hotel room capacity against rooms
 * already booked, the booking rows themselves, the hotels open to a training class, the invoices
 * of a registration, the print data of a registration, and the students with their member and
 * class details. Every method builds a new DataTable or DataSet, has DataSource fill it, and
 * returns it. The string-condition methods append the caller's text after "Where 1=1", so that
 * text must be empty or start with "And". The ID-based methods pass their values as typed
 * parameters instead.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会议报名（表 Register_Meeting_MemberRegister；住宿 Register_Meeting_HotelList；会议酒店房间 Register_Resource_MeetDatePlaces；发票 Register_Invoice）
    /// </summary>
    public class Meeting_MemberRegister : RegisterBase
    {
        /// <summary>
        /// Binds the inherited table operations to Register_Meeting_MemberRegister.
        /// </summary>
        public Meeting_MemberRegister()
            : base("Register_Meeting_MemberRegister")
        {
        }

        /// <summary>
        /// 酒店各日的房间总数及已被其他报名订用的数量
        /// </summary>
        /// <param name="Condition">房间条件（别名 a，Register_Resource_MeetDatePlaces）</param>
        /// <param name="HotelCondition">订房条件（别名 b，Register_Meeting_HotelList）</param>
        public DataTable GetHotelList(string Condition, string HotelCondition)
        {
            // The room side (a) drives the query, and bookings (b) are left-joined on class,
            // hotel, date and type. HotelCondition is placed in the ON clause, so it narrows which
            // bookings are counted without dropping dates. Condition goes in WHERE and narrows the
            // room rows. IsNull(Sum(...),0) gives 0 on dates with no bookings. For example, with
            // SingRoomSum 10 and bookings of 3 and 2 single rooms on one date, that row returns
            // SingRoomSum 10 and SingRoom 5.
            string sql = "Select a.HotelDate,a.SingRoomSum,a.StandRoomSum,IsNull(Sum(b.SingRoom),0) As SingRoom,IsNull(Sum(b.StandRoom),0) As StandRoom \n"
                       + "From Register_Resource_MeetDatePlaces a WITH(NOLOCK) \n"
                       + "Left Join Register_Meeting_HotelList b WITH(NOLOCK) On b.TrainingClassID=a.TrainingClassID And b.HotelID=a.HotelID And b.HotelDate=a.HotelDate And b.type=a.type " + HotelCondition + " \n"
                       + "Where 1=1 " + Condition + " \n"
                       + "Group By a.HotelDate,a.SingRoomSum,a.StandRoomSum Order By a.HotelDate";
            // The result is whatever DataSource leaves in the table. The ReturnCode of the query
            // is not checked here, so a failed query reaches the caller as an empty or partial
            // table.
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 报名的订房明细
        /// </summary>
        public DataTable GetMHotelList(string Condition)
        {
            DataTable dt = new DataTable();
            // Rows are sorted by HotelDate, so a registration's bookings come back in stay order.
            DataSource.Query("Select * From Register_Meeting_HotelList WITH(NOLOCK) Where 1=1 " + Condition + " Order By HotelDate", null, dt);
            return dt;
        }

        /// <summary>
        /// 培训班可住的酒店
        /// </summary>
        public DataTable GetMeetDPlaces(string Condition)
        {
            DataTable dt = new DataTable();
            // Distinct reduces the room rows to one row per HotelID/HotelName pair, even when a
            // hotel has rows for several dates.
            DataSource.Query("Select Distinct HotelID,HotelName From Register_Resource_MeetDatePlaces WITH(NOLOCK) Where 1=1 " + Condition, null, dt);
            return dt;
        }

        /// <summary>
        /// 报名的发票
        /// </summary>
        public DataTable QueryInvoiceByRegID(long RegisterID, int Type)
        {
            // Both filters are typed parameters. Type separates the kinds of invoice stored for
            // one RegisterID, and rows come back in insertion (ID) order.
            ParameterList p = new ParameterList();
            p.addParameter("@RegisterID", SqlDbType.BigInt, 0, RegisterID);
            p.addParameter("@Type", SqlDbType.Int, 0, Type);
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_Invoice A WITH(NOLOCK) Where A.RegisterID=@RegisterID And A.Type=@Type Order By A.ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 报名打印：报名、培训班、学员三个结果集（存储过程 Register_Meeting_MemberRegisterPrint）
        /// </summary>
        public DataSet MemberRegisterPrint(long TrainingStuRegisterID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, TrainingStuRegisterID);
            DataSet ds = new DataSet();
            // RunProc fills the DataSet with each result set the procedure returns, one table per
            // set, in the order the procedure produces them.
            DataSource.RunProc("Register_Meeting_MemberRegisterPrint", p, ds);
            return ds;
        }

        /// <summary>
        /// 会议报名学员及其签到信息（A 学员 Register_Meeting_TrainingClassStudent、B 会员、C 报名培训班、D 报名、E 职务、f 会议培训班、w 会议资源）
        /// </summary>
        public DataTable GetRegister(string Condition)
        {
            // Starts from the student rows and left-joins member, registration class,
            // registration, job title (parameter type 10400501), meeting class and resource. A
            // student whose links are missing still appears, with nulls in the joined columns.
            // Condition can filter on any of the aliases A, B, C, D, E, f or w.
            string sql = "Select A.*,B.MemberName,B.Mobile,E.ParamValueName As JobTitleName,D.RegisterID,f.ID As TrainingClassID,w.ID As ResourceID \n"
                       + "From Register_Meeting_TrainingClassStudent A WITH(NOLOCK) \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join Register_Meeting_MemberRegisterTrainingClass C WITH(NOLOCK) On C.ID=A.MemberRegisterTrainingClassID \n"
                       + "Left Join Register_Meeting_MemberRegister D WITH(NOLOCK) On D.ID=C.MemberRegisterID \n"
                       + "Left Join System_ParamValue E WITH(NOLOCK) On E.ParamValueID=B.JobTitle And E.ParamTypeID=10400501 \n"
                       + "Left Join Register_Meeting_TrainingClass f WITH(NOLOCK) On f.ID=C.TrainingClassID \n"
                       + "Left Join WEB_Resource w WITH(NOLOCK) On w.ID=f.ResourceID \n"
                       + "Where 1=1 " + Condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}

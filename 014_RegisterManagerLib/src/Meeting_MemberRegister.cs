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
            string sql = "Select a.HotelDate,a.SingRoomSum,a.StandRoomSum,IsNull(Sum(b.SingRoom),0) As SingRoom,IsNull(Sum(b.StandRoom),0) As StandRoom \n"
                       + "From Register_Resource_MeetDatePlaces a WITH(NOLOCK) \n"
                       + "Left Join Register_Meeting_HotelList b WITH(NOLOCK) On b.TrainingClassID=a.TrainingClassID And b.HotelID=a.HotelID And b.HotelDate=a.HotelDate And b.type=a.type " + HotelCondition + " \n"
                       + "Where 1=1 " + Condition + " \n"
                       + "Group By a.HotelDate,a.SingRoomSum,a.StandRoomSum Order By a.HotelDate";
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
            DataSource.Query("Select * From Register_Meeting_HotelList WITH(NOLOCK) Where 1=1 " + Condition + " Order By HotelDate", null, dt);
            return dt;
        }

        /// <summary>
        /// 培训班可住的酒店
        /// </summary>
        public DataTable GetMeetDPlaces(string Condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select Distinct HotelID,HotelName From Register_Resource_MeetDatePlaces WITH(NOLOCK) Where 1=1 " + Condition, null, dt);
            return dt;
        }

        /// <summary>
        /// 报名的发票
        /// </summary>
        public DataTable QueryInvoiceByRegID(long RegisterID, int Type)
        {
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
            DataSource.RunProc("Register_Meeting_MemberRegisterPrint", p, ds);
            return ds;
        }
    }
}

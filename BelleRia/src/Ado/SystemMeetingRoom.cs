/*
 * Stores meeting rooms in System_MeetingRoom through the BusinessBase query helpers. findAll joins
 * each room's RoomStatus to its display name in System_ParamValue. add takes the next RoomId from
 * the current maximum. add, update and delete queue values and conditions into the inherited
 * Parameters and then call submit with the matching operation. Unlike SystemMessage.delete, none
 * of these methods clears Parameters first.
 */
using System;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public class SystemMeetingRoom : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SystemMeetingRoom()
            : base("System_MeetingRoom")
        {

        }

        /// <summary>
        /// 查询所有的会议室信息以及会议室的状态名称
        /// </summary>
        /// <returns></returns>
        public override int findAll()
        {
            // Only ParamValue rows with ParamTypeID 12 are joined. The left join keeps rooms with
            // no matching status, leaving RoomStatusName null.
            string strSql = "SELECT A.* ,B.ParamValueName AS RoomStatusName FROM System_MeetingRoom A WITH(NOLOCK) \r\n\t\t\t\t" +
                                 " LEFT JOIN System_ParamValue B  WITH(NOLOCK)  ON A.RoomStatus = B.ParamValue AND B.ParamTypeID = 12 ";
            return submit(strSql, OperatorType.Query);
        }

        /// <summary>
        /// 查询会议室的最大Id
        /// </summary>
        /// <returns></returns>
        public override long getMaxBusinessId()
        {
            // ISNULL turns an empty table into 0, so the first room gets RoomId 1. The base
            // implementation is used only if no row comes back.
            string strSql = " SELECT ISNULL(MAX(roomId),0) AS MaxID FROM System_MeetingRoom WITH(NOLOCK) ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }

        /// <summary>
        /// 添加会议室
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="roomStatus"></param>
        /// <param name="roomEquipment"></param>
        /// <param name="summary"></param>
        /// <returns></returns>
        public int add(string roomName, string roomStatus, string roomEquipment, string summary)
        {
            // The new RoomId is the maximum plus one; rooms numbered up to 7 give 8. The value is
            // sent as a string parameter.
            long maxId = getMaxBusinessId() + 1;
            Parameters.addParameter("@RoomName", roomName);
            Parameters.addParameter("@RoomStatus", roomStatus);
            // A null equipment or summary is left out of the insert entirely rather than written
            // as null.
            if (roomEquipment != null)
                Parameters.addParameter("@RoomEquipment", roomEquipment);
            if (summary != null)
                Parameters.addParameter("@Summary", summary);
            Parameters.addParameter("@RoomId", Convert.ToString(maxId));
            return submit(OperatorType.Insert);

        }

        /// <summary>
        /// 删除会议室
        /// </summary>
        /// <param name="Id">主键ID</param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // The condition is built from the numeric Id and matches the ID column, not RoomId.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.Delete);
        }

        /// <summary>
        /// 更新会议室
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="roomStatus"></param>
        /// <param name="roomEquipment"></param>
        /// <param name="summary"></param>
        /// <param name="Id">主键ID</param>
        /// <returns></returns>
        public int update(string roomName, string roomStatus, string roomEquipment, string summary, long Id)
        {
            // Only non-null arguments become SET values, so passing null leaves that column as it
            // was.
            if (roomName != null)
                Parameters.addParameter("@RoomName", roomName);
            if (roomStatus != null)
                Parameters.addParameter("@RoomStatus", roomStatus);
            if (roomEquipment != null)
                Parameters.addParameter("@RoomEquipment", roomEquipment);
            if (summary != null)
                Parameters.addParameter("@Summary", summary);
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.Update);

        }

    }
}

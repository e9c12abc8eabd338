// Plain stand-in for the building-management (IBMS) system client: the remote system is not rebuilt here.
// Every call answers as "not connected" (negative ReturnCode, empty result tables with the columns the callers read).
using System;
using System.Data;
using BelleRia.Base;

namespace nwibms
{
    internal static class NotConnected
    {
        public const string Message = "楼宇智能化系统未接入";

        public static ReturnCode Code()
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = -1;
            rc.Summary = Message;
            return rc;
        }

        public static DataTable Table(params string[] columns)
        {
            DataTable dt = new DataTable();
            foreach (string column in columns)
                dt.Columns.Add(column, typeof(string));
            return dt;
        }
    }

    public static class PublicFuns
    {
        /// <summary>房间助记码转换为系统房号：没有系统对照时原样返回（去掉首尾空格）</summary>
        public static string TransformRoomCode(string helpInput)
        {
            return helpInput == null ? string.Empty : helpInput.Trim();
        }
    }

    public class CustomerSync
    {
        public ReturnCode SyncCustomer(string roomCode, string customerCode, string customerName, string gender, string birthday, string remark)
        {
            return NotConnected.Code();
        }

        public ReturnCode DelRelationCustomer(string customerCode)
        {
            return NotConnected.Code();
        }

        public ReturnCode SyncRelationCustomer(string customerCode, string relation, string customerName, string gender, string birthday)
        {
            return NotConnected.Code();
        }
    }

    public class AutoInfoSync
    {
        public ReturnCode AddAutoInfo(string roomCode, string autoDescription, string autoNo, string autoBrandName, string reservationTime)
        {
            return NotConnected.Code();
        }

        public ReturnCode AddOuterAutoInfo(string roomCode, string autoDescription, string autoNo, string autoBrandName, string reservationTime)
        {
            return NotConnected.Code();
        }

        public ReturnCode DelAutoInfo(string autoID)
        {
            return NotConnected.Code();
        }

        public ReturnCode UpdateAutoInfo(string autoID, string newAutoNo, string autoDescription, string autoBrandName)
        {
            return NotConnected.Code();
        }

        public DataTable QueryAutoInOutRecord(string customerName, string roomCode, string autoNo, string inOut, string startTime, string endTime)
        {
            return NotConnected.Table();
        }
    }

    public class CardInfo
    {
        public DataTable QueryCardInfo(string customerID)
        {
            return NotConnected.Table();
        }
    }

    public class SendMessage
    {
        public bool Send(int plotID, int unitID, int floorID, int houseID, string message, ref string returnInfo)
        {
            returnInfo = NotConnected.Message;
            return false;
        }
    }

    public class FixInfo
    {
        private static readonly string[] Columns = { "报警ID", "报警时间", "报警主题", "报警内容", "报警处理意见", "报警处理时间", "报警处理人", "报警责任人", "报警处理结果", "报警回馈时间", "报警状态", "楼", "单元", "房间" };

        public DataTable Query(string startTime, string endTime, string title, string plotName, string floorUnitName, string floorName)
        {
            return NotConnected.Table(Columns);
        }

        public DataTable Query(string startTime, string endTime, string title, string plotName, string floorUnitName, string floorName, string fixID)
        {
            return NotConnected.Table(Columns);
        }
    }

    public class BAControl
    {
        public DataTable GetBAControlData(string baControlName, string startTime, string endTime, string baStatus)
        {
            return NotConnected.Table("设备描述", "设备型号", "IP地址", "楼名称", "单元名称", "端口号", "端口描述", "状态", "时间");
        }
    }
}

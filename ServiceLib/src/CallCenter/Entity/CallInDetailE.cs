/*
 * Describes one inbound call record. Timestamps, identifiers, agent and group data and status
 * codes are set from outside, while durations and display names are computed on read. The duration
 * properties subtract pairs of stored DateTime values and pass TotalSeconds through CNullToInt.
 * Three of them first check whether a timestamp's ToDateString result is empty, and use that to
 * choose between the subtraction and 0. GiveUpDuration and QueueDuration test the same
 * AgentAnswerTime condition with opposite outcomes, so for any record at most one of them performs
 * its subtraction. The name properties map CallType, CallState, Satisfy and PrecinctID to fixed
 * Chinese labels and return an empty string for codes they do not map.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.CallCenter.Entity
{
    /// <summary>
    /// 呼入明细实体
    /// </summary>
    public class CallInDetailE:NSEntityBase
    {
        /// <summary>
        /// 主叫号码
        /// </summary>
        public string CallerNum
        {
            get { return callerNum; }
            set { callerNum = value; }
        }
        private string callerNum;
        /// <summary>
        /// 接入时间
        /// </summary>
        public DateTime CallTime
        {
            get { return callTime; }
            set { callTime = value; }
        }
        private DateTime callTime;
        /// <summary>
        /// 放弃时长
        /// </summary>
        public int GiveUpDuration
        {
            get {
                // When AgentAnswerTime's date string is empty, the give-up time runs from CallTime
                // to HangupTime; for example a call at 10:00:00 hung up at 10:00:45 yields 45.
                // Otherwise the branch below returns 0.
                if (this.AgentAnswerTime.ToDateString().Equals(""))
                {
                    return ((this.HangupTime - this.CallTime).TotalSeconds).CNullToInt();
                }
                else return 0;
            }
        }
        /// <summary>
        /// 排队时长
        /// </summary>
        public int QueueDuration
        {
            get {
                // Takes the opposite branch to GiveUpDuration: when the answer date string is
                // non-empty it measures from CallAgentTime, not CallTime, to AgentAnswerTime, so
                // time before the transfer to an agent is not counted.
                if (!this.AgentAnswerTime.ToDateString().Equals(""))
                {
                    return ((this.AgentAnswerTime - this.CallAgentTime).TotalSeconds).CNullToInt();
                }
                else return 0;
            }
        }
        /// <summary>
        /// 摘机时间
        /// </summary>
        public DateTime PickUpTime
        {
            // Returns AgentAnswerTime itself, so the only way to change it is to set
            // AgentAnswerTime.
            get { return this.AgentAnswerTime; }
        }
        /// <summary>
        /// 振铃时长
        /// </summary>
        public int RingDuration
        {
            get {
                // The guard tests PopUpAnswerTime, the end of the interval, and measures back from
                // it to PopUpTime; for example ringing at 10:01:00 and answered at 10:01:08 gives
                // 8.
                if (!this.PopUpAnswerTime.ToDateString().Equals(""))
                {
                    return ((this.PopUpAnswerTime - this.PopUpTime).TotalSeconds).CNullToInt();
                }
                else return 0;
            }
        }
        /// <summary>
        /// 挂机时间
        /// </summary>
        public DateTime HangupTime
        {
            // HangupTime feeds only GiveUpDuration; TalkDuration uses AgentHangupTime instead.
            get { return hangupTime; }
            set { hangupTime = value; }
        }
        private DateTime hangupTime;
        /// <summary>
        /// 通话时长
        /// </summary>
        public int TalkDuration
        {
            // Unlike the other durations, this one has no date-string check: it always returns the
            // seconds from AgentAnswerTime to AgentHangupTime, as converted by CNullToInt.
            get { return ((this.AgentHangupTime - this.AgentAnswerTime).TotalSeconds).CNullToInt(); }
        }
        /// <summary>
        /// 坐席组名
        /// </summary>
        public string PrecinctDisplayName
        {
            // A PrecinctID of 0 shows the fixed label 其他 whatever PrecinctName holds; any other ID
            // shows PrecinctName as stored, which is null until it is set.
            get { return PrecinctID == 0 ? "其他" : PrecinctName; }
        }
        /// <summary>
        /// 坐席组ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        private long precinctID;
        /// <summary>
        /// 客服室名
        /// </summary>
        public string CustomerRoomName
        {
            get { return customerRoomName; }
            set { customerRoomName = value; }
        }
        private string customerRoomName;
        /// <summary>
        /// 客服室ID
        /// </summary>
        public long CustomerRoomID
        {
            get { return customerRoomID; }
            set { customerRoomID = value; }
        }
        private long customerRoomID;
        /// <summary>
        /// 坐席人ID
        /// </summary>
        public long AgentUserID
        {
            get { return agentUserID; }
            set { agentUserID = value; }
        }
        private long agentUserID;
        /// <summary>
        /// 坐席人名字
        /// </summary>
        public string AgentUserName
        {
            get { return agentUserName; }
            set { agentUserName = value; }
        }
        private string agentUserName;
        /// <summary>
        /// 满意度
        /// </summary>
        public int Satisfy
        {
            get { return satisfy; }
            set { satisfy = value; }
        }
        private int satisfy;
        /// <summary>
        /// 满意度评分
        /// </summary>
        public string SatisfyName
        {
            get
            {
                // Starts empty, so a Satisfy value outside 0 to 3 yields an empty string rather
                // than an exception.
                string str = "";
                switch (this.Satisfy)
                {
                    // Score 0 is labelled as not rated, and scores 1 to 3 run from satisfied down
                    // to dissatisfied.
                    case 0: str = "未评分"; break;
                    case 1: str = "满意"; break;
                    case 2: str = "基本满意"; break;
                    case 3: str = "不满意"; break;
                }
                return str;
            }
        }
        /// <summary>
        /// 录音文件名
        /// </summary>
        public string RecordFileName
        {
            get { return recordFileName; }
            set { recordFileName = value; }
        }
        private string recordFileName;
        /// <summary>
        /// 呼叫状态
        /// </summary>
        public int CallState
        {
            get { return callState; }
            set { callState = value; }
        }
        private int callState;
        /// <summary>
        /// 呼入类型
        /// </summary>
        public int CallType
        {
            get { return callType; }
            set { callType = value; }
        }
        private int callType;
        /// <summary>
        /// 呼叫状态名
        /// </summary>
        public string CallStateName
        {
            get
            {
                // CallType selects which table of CallState labels applies, so the same state code
                // reads differently for each type. State 1 is a read mark for types 1 and 2 and a
                // queue-overflow label in the default branch, and it has no label under type 13.
                string str = "";
                if (this.CallType == 1) { 
                    //语音留言
                    switch (this.CallState)
                    {
                        case -1: str = "新留言"; break;
                        case 0: str = "已处理"; break;
                        case 1: str = "已阅读"; break;
                        case -3: str = "正在留言"; break;
                    }
                }
                else if (this.CallType == 2)
                {
                    //传真留言
                    switch (this.CallState)
                    {
                        case -1: str = "新传真"; break;
                        case 0: str = "已处理"; break;
                        case 1: str = "已阅读"; break;
                        case -3: str = "正在传真"; break;
                    }
                }
                else if (this.CallType == 13) {
                    //IVR转坐席
                    switch (this.CallState)
                    {
                        case 2: str = "坐席未应答"; break;
                        case 3: str = "坐席拒接"; break;
                        case 4: str = "成功转坐席"; break;
                    }
                }
                else
                {
                    //语音呼入
                    switch (this.CallState)
                    {
                        // This table is used for any CallType other than 1, 2 or 13, including 0
                        // and values with no meaning elsewhere.
                        case 1: str = "转坐席排队溢出"; break;
                        case 2: str = "坐席未应答"; break;
                        case 3: str = "坐席拒接"; break;
                        case 4: str = "成功转坐席"; break;
                        case 5: str = "转坐席其他错误"; break;
                        case 6: str = "排队中放弃"; break;
                        case 7: str = "转座席时遇忙"; break;
                        case 8: str = "组中无成员登录"; break;
                        case 9: str = "免打扰"; break;
                        case -1: str = "转座振铃时客户放弃"; break;
                    }
                }
                // A code missing from the selected table, such as state 5 under type 13, returns
                // the empty string set at the start.
                return str;
            }
        }
        /// <summary>
        /// 原始呼入的呼叫日志ID
        /// </summary>
        public long RequestLogID
        {
            // RequestLogID, RequestToLogID and LogID are independent stored values; no property
            // here derives one from another.
            get { return requestLogID; }
            set { requestLogID = value; }
        }
        private long requestLogID;
        /// <summary>
        /// 坐席工号（分机号）
        /// </summary>
        public string RequestAgentID
        {
            get { return requestAgentID; }
            set { requestAgentID = value; }
        }
        private string requestAgentID;
        /// <summary>
        /// 呼入来自用户（原始的）[-1 内部转坐席]
        /// </summary>
        public long RequestUserID
        {
            get { return requestUserID; }
            set { requestUserID = value; }
        }
        private long requestUserID;
        /// <summary>
        /// 转坐席的呼叫日志ID【原始的日志ID（客户/坐席）】
        /// </summary>
        public long RequestToLogID
        {
            get { return requestToLogID; }
            set { requestToLogID = value; }
        }
        private long requestToLogID;
        /// <summary>
        /// 此次呼叫日志ID（新的）
        /// </summary>
        public long LogID
        {
            get { return logID; }
            set { logID = value; }
        }
        private long logID;
        /// <summary>
        /// ID
        /// </summary>
        public long CallInOutID
        {
            get { return callInOutID; }
            set { callInOutID = value; }
        }
        private long callInOutID;
        /// <summary>
        /// 来电转坐席时间
        /// </summary>
        public DateTime CallAgentTime
        {
            get { return callAgentTime; }
            set { callAgentTime = value; }
        }
        private DateTime callAgentTime;
        /// <summary>
        /// 坐席摘机接听时间
        /// </summary>
        public DateTime AgentAnswerTime
        {
            // AgentAnswerTime drives GiveUpDuration, QueueDuration, PickUpTime and TalkDuration,
            // so changing it shifts all four.
            get { return agentAnswerTime; }
            set { agentAnswerTime = value; }
        }
        private DateTime agentAnswerTime;
        /// <summary>
        /// 坐席振铃时间
        /// </summary>
        public DateTime PopUpTime
        {
            // PopUpTime and PopUpAnswerTime are used only by RingDuration.
            get { return popUpTime; }
            set { popUpTime = value; }
        }
        private DateTime popUpTime;
        /// <summary>
        /// 坐席振铃摘机时间
        /// </summary>
        public DateTime PopUpAnswerTime
        {
            get { return popUpAnswerTime; }
            set { popUpAnswerTime = value; }
        }
        private DateTime popUpAnswerTime;
        /// <summary>
        /// 坐席成功挂机时间
        /// </summary>
        public DateTime AgentHangupTime
        {
            get { return agentHangupTime; }
            set { agentHangupTime = value; }
        }
        private DateTime agentHangupTime;
        /// <summary>
        /// 坐席组名
        /// </summary>
        public string PrecinctName
        {
            // This is the raw group name; PrecinctDisplayName replaces it with the fixed label
            // when PrecinctID is 0.
            get { return precinctName; }
            set { precinctName = value; }
        }
        private string precinctName;
    }
}

/*
 * Describes one outbound call record. Agent, extension, number, timestamps and status codes are
 * set from outside, while TalkDuration and CallStateName are computed on read. TalkDuration
 * measures from AnswerTime to HangupTime only when AnswerTime's date string is non-empty, and
 * CallStateName picks a label table by CallType. There is no queue or ring timing here, and
 * HangupTime, not a separate agent hang-up time, ends the talk interval.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.CallCenter.Entity
{
    /// <summary>
    /// 呼出明细实体
    /// </summary>
    public class CallOutDetailE : NSEntityBase
    {
        /// <summary>
        /// 坐席ID
        /// </summary>
        public long AgentUserID
        {
            get { return agentUserID; }
            set { agentUserID = value; }
        }
        private long agentUserID;
        /// <summary>
        /// 坐席名
        /// </summary>
        public string AgentUserName
        {
            get { return agentUserName; }
            set { agentUserName = value; }
        }
        private string agentUserName;
        /// <summary>
        /// 分机号
        /// </summary>
        public string AgentID
        {
            get { return agentID; }
            set { agentID = value; }
        }
        private string agentID;
        /// <summary>
        /// 被叫号码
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
        /// 挂机时间
        /// </summary>
        public DateTime HangupTime
        {
            // HangupTime is the end point of the TalkDuration interval.
            get { return hangupTime; }
            set { hangupTime = value; }
        }
        private DateTime hangupTime;
        /// <summary>
        /// 通话时长
        /// </summary>
        public int TalkDuration
        {
            get { 
                // An empty answer date string leads straight to 0. Otherwise the seconds from
                // AnswerTime to HangupTime pass through CNullToInt; for example answered at
                // 14:00:10 and hung up at 14:03:10 gives 180.
                if (this.AnswerTime.ToDateString().Equals(""))
                {
                    return 0;
                }
                else
                {
                    return ((this.HangupTime - this.AnswerTime).TotalSeconds).CNullToInt();
                }
            }
        }
        /// <summary>
        /// 摘机时间
        /// </summary>
        public DateTime AnswerTime
        {
            // AnswerTime is both the guard and the start point of TalkDuration, so setting it
            // decides whether any talk time is reported.
            get { return answerTime; }
            set { answerTime = value; }
        }
        private DateTime answerTime;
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
        /// 呼出类型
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
                string str = "";
                // CallType 7 uses a wide table of states from -4 to 9; every other type, including
                // 0, falls through to the two-entry table below.
                if (this.CallType == 7)
                {
                    //IVR语音通知
                    switch (this.CallState)
                    {
                        case -4: str = "任务已取出"; break;
                        case -3: str = "默认"; break;
                        case -2: str = "其他原因失败"; break;
                        case -1: str = "无空闲的通道"; break;
                        case 0: str = "已应答"; break;
                        case 1: str = "无应答"; break;
                        case 2: str = "对方忙"; break;
                        case 3: str = "空号"; break;
                        case 4: str = "正在发送"; break;
                        case 5: str = "未发送"; break;
                        case 6: str = "已发送"; break;
                        case 7: str = "文件不存在"; break;
                        case 8: str = "发送失败"; break;
                        case 9: str = "超过发送次数"; break;
                    }
                }
                else
                {
                    //坐席尝试外呼
                    switch (this.CallState)
                    {
                        // Outside type 7 only states 7 and 8 are named, so any other state returns
                        // the empty string, including 0, which type 7 labels as answered.
                        case 7: str = "呼出成功"; break;
                        case 8: str = "呼出失败"; break;
                    }
                }
                return str;
            }
        }
        /// <summary>
        /// 外呼呼叫日志ID
        /// </summary>
        public long LogID {
            get { return logID; }
            set { logID = value; }
        }
        private long logID;
    }
}

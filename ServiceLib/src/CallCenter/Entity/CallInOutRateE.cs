/*
 * Holds inbound and outbound call counts and summed talk time, all set from outside, and computes
 * the average for each direction and percentage rates on read. Each computed value returns zero
 * when its divisor is zero.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.CallCenter.Entity
{
    /// <summary>
    /// 呼入呼出接通率实体
    /// </summary>
    public class CallInOutRateE : NSEntityBase
    {
        /// <summary>
        /// 呼入的电话数
        /// </summary>
        public int CallInTotal
        {
            // The totals are stored directly rather than summed from parts as in
            // AgentCallInOutSummaryE, so callers set the total and the answered count
            // independently.
            get { return callInTotal; }
            set { callInTotal = value; }
        }
        private int callInTotal;
        /// <summary>
        /// 成功接听的数量
        /// </summary>
        public int CallInAnswerTotal
        {
            get { return callInAnswerTotal; }
            set { callInAnswerTotal = value; }
        }
        private int callInAnswerTotal;
        /// <summary>
        /// 通话时长总和
        /// </summary>
        public long CallInTalkDurationTotal
        {
            get { return callInTalkDurationTotal; }
            set { callInTalkDurationTotal = value; }
        }
        private long callInTalkDurationTotal;
        /// <summary>
        /// 平均通话时长
        /// </summary>
        public int CallInTalkDurationAvg
        {
            get {
                if (this.CallInAnswerTotal == 0) return 0;
                // The int cast applies to the long total before the division, so this is integer
                // division that drops the fraction: 125 seconds over 2 answered calls gives 62.
                return (int)CallInTalkDurationTotal / this.CallInAnswerTotal;
            }
        }
        /// <summary>
        /// 接通率
        /// </summary>
        public decimal CallInAnswerRate
        {
            get {
                if (this.CallInTotal == 0) return 0.00m;
                // Answered calls are divided by total calls, rounded to four places and scaled to
                // a percentage: 7 of 9 gives 0.7778, returned as 77.78.
                return Math.Round((decimal)this.CallInAnswerTotal * 1.0m / this.CallInTotal, 4)*100;
            }
        }
        /// <summary>
        /// 呼出的电话数
        /// </summary>
        public int CallOutTotal
        {
            get { return callOutTotal; }
            set { callOutTotal = value; }
        }
        private int callOutTotal;
        /// <summary>
        /// 成功应答的数量
        /// </summary>
        public int CallOutAnswerTotal
        {
            get { return callOutAnswerTotal; }
            set { callOutAnswerTotal = value; }
        }
        private int callOutAnswerTotal;
        /// <summary>
        /// 通话时长总和
        /// </summary>
        public long CallOutTalkDurationTotal
        {
            get { return callOutTalkDurationTotal; }
            set { callOutTalkDurationTotal = value; }
        }
        private long callOutTalkDurationTotal;
        /// <summary>
        /// 平均通话时长
        /// </summary>
        public int CallOutTalkDurationAvg
        {
            get {
                if (this.CallOutAnswerTotal == 0) return 0;
                // Follows the same truncating pattern as the inbound average and divides by
                // answered outbound calls, not by all outbound calls.
                return (int)CallOutTalkDurationTotal / this.CallOutAnswerTotal;
            }
        }
        /// <summary>
        /// 应答率
        /// </summary>
        public decimal CallOutAnswerRate
        {
            get {
                if (this.CallOutTotal == 0) return 0.00m;
                // Uses the same rounding and scaling as CallInAnswerRate, with CallOutTotal as the
                // divisor.
                return Math.Round((decimal)this.CallOutAnswerTotal * 1.0m / this.CallOutTotal, 4) * 100;
            }
        }
    }
}

/*
 * Holds one agent's call statistics. The counters and durations with setters are filled in from
 * outside, and every total, rate and share is recomputed from them on each read rather than
 * stored. Inbound calls are split four ways, by answered or missed and by inner or customer
 * source. Outbound calls are split the same way by target, and satisfaction is split by score 0 to
 * 3. Every ratio property follows one pattern: it returns 0.00m when its denominator is zero, and
 * otherwise divides in decimal, rounds to four places and multiplies by 100, giving a percentage
 * with two decimals. Nothing is cached, so setting any counter changes every dependent total and
 * ratio at once.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.CallCenter.Entity
{
    /// <summary>
    /// 坐席通话统计实体
    /// </summary>
    public class AgentCallInOutSummaryE : NSEntityBase
    {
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
        /// 坐席人姓名
        /// </summary>
        public string AgentUserName
        {
            get { return agentUserName; }
            set { agentUserName = value; }
        }
        private string agentUserName;
        #region 在线情况
        /// <summary>
        /// 在线时长
        /// </summary>
        public long OnlineDuration
        {
            // Serves as the denominator of OnlineEfficiency, so it has to be in the same unit as
            // the call duration properties; zero makes that rate 0.00.
            get { return onlineDuration; }
            set { onlineDuration = value; }
        }
        private long onlineDuration;
        #endregion
        #region 呼入:共计、来自内部人员、来自客户
        /// <summary>
        /// 总呼入数
        /// </summary>
        public int CallInTotal
        {
            // Sums all four stored inbound counters, so it always equals CallInTotalFromInner plus
            // CallInTotalFromCustomer; for example 8 inner answered, 12 customer answered, 1 inner
            // missed and 4 customer missed give 25.
            get { return CallInAnswerFromInner + CallInAnswerFromCustomer + CallInUnAnswerFromInner + CallInUnAnswerFromCustomer; }
        }
        /// <summary>
        /// 总内部呼入数
        /// </summary>
        public int CallInTotalFromInner
        {
            // The inner-source part of CallInTotal, answered plus missed; the customer-source part
            // below mirrors it.
            get { return CallInAnswerFromInner + CallInUnAnswerFromInner; }
        }
        /// <summary>
        /// 总客户呼入数
        /// </summary>
        public int CallInTotalFromCustomer
        {
            get { return CallInAnswerFromCustomer + CallInUnAnswerFromCustomer; }
        }
        /// <summary>
        /// 内部接入数
        /// </summary>
        public int CallInAnswerFromInner
        {
            get { return callInAnswerFromInner; }
            set { callInAnswerFromInner = value; }
        }
        private int callInAnswerFromInner;
        /// <summary>
        /// 客户接入数
        /// </summary>
        public int CallInAnswerFromCustomer
        {
            get { return callInAnswerFromCustomer; }
            set { callInAnswerFromCustomer = value; }
        }
        private int callInAnswerFromCustomer;
        /// <summary>
        /// 内部未接数
        /// </summary>
        public int CallInUnAnswerFromInner
        {
            get { return callInUnAnswerFromInner; }
            set { callInUnAnswerFromInner = value; }
        }
        private int callInUnAnswerFromInner;
        /// <summary>
        /// 客户未接数
        /// </summary>
        public int CallInUnAnswerFromCustomer
        {
            get { return callInUnAnswerFromCustomer; }
            set { callInUnAnswerFromCustomer = value; }
        }
        private int callInUnAnswerFromCustomer; 
        #endregion
        #region 通话时长：共计、内呼客户通话时长、内呼坐席通话时长
        /// <summary>
        /// 通话总时长
        /// </summary>
        public long CallInDurationTotal
        {
            // Only the inner and customer inbound durations make up this total; outbound talk time
            // is kept apart in CallOutDurationTotal, and the two are combined only in
            // OnlineEfficiency.
            get { return CallInDurationFromInner + CallInDurationFromCustomer; }
        }
        /// <summary>
        /// 内部通话时长
        /// </summary>
        public long CallInDurationFromInner
        {
            get { return callInDurationFromInner; }
            set { callInDurationFromInner = value; }
        }
        private long callInDurationFromInner;
        /// <summary>
        /// 客户通话时长
        /// </summary>
        public long CallInDurationFromCustomer
        {
            get { return callInDurationFromCustomer; }
            set { callInDurationFromCustomer = value; }
        }
        private long callInDurationFromCustomer; 
        #endregion
        #region 呼出电话数：共计、外呼客户外呼坐席
        /// <summary>
        /// 总应答呼出数
        /// </summary>
        public int CallOutAnswerTotal
        {
            // No stored outbound grand total exists, so this sum and CallOutUnAnswerTotal together
            // form the outbound part of the CallAnswerRatio denominator.
            get { return CallOutAnswerToInner + CallOutAnswerToCustomer; }
        }
        /// <summary>
        /// 内部呼出应答数
        /// </summary>
        public int CallOutAnswerToInner
        {
            get { return callOutAnswerToInner; }
            set { callOutAnswerToInner = value; }
        }
        private int callOutAnswerToInner;
        /// <summary>
        /// 客户呼出应答数
        /// </summary>
        public int CallOutAnswerToCustomer
        {
            get { return callOutAnswerToCustomer; }
            set { callOutAnswerToCustomer = value; }
        }
        private int callOutAnswerToCustomer;
        /// <summary>
        /// 总未应答呼出数
        /// </summary>
        public int CallOutUnAnswerTotal
        {
            // Counts only in the denominator of CallAnswerRatio, never in its numerator.
            get { return CallOutUnAnswerToInner + CallOutUnAnswerToCustomer; }
        }
        /// <summary>
        /// 内部呼出未应答数
        /// </summary>
        public int CallOutUnAnswerToInner
        {
            get { return callOutUnAnswerToInner; }
            set { callOutUnAnswerToInner = value; }
        }
        private int callOutUnAnswerToInner;
        /// <summary>
        /// 客户呼出未应答数
        /// </summary>
        public int CallOutUnAnswerToCustomer
        {
            get { return callOutUnAnswerToCustomer; }
            set { callOutUnAnswerToCustomer = value; }
        }
        private int callOutUnAnswerToCustomer; 
        #endregion
        #region 呼出通话时长
        /// <summary>
        /// 总通话时长
        /// </summary>
        public long CallOutDurationTotal
        {
            // Added to CallInDurationTotal to form the numerator of OnlineEfficiency.
            get { return CallOutDurationToInner + CallOutDurationToCustomer; }
        }
        /// <summary>
        /// 内部通话时长
        /// </summary>
        public long CallOutDurationToInner
        {
            get { return callOutDurationToInner; }
            set { callOutDurationToInner = value; }
        }
        private long callOutDurationToInner;
        /// <summary>
        /// 外部通话时长
        /// </summary>
        public long CallOutDurationToCustomer
        {
            get { return callOutDurationToCustomer; }
            set { callOutDurationToCustomer = value; }
        }
        private long callOutDurationToCustomer; 
        #endregion
        #region 在线率 = （呼入通话总时长+呼出通话总时长）/ 在线总时长
        /// <summary>
        /// 在线率
        /// </summary>
        public decimal OnlineEfficiency
        {
            get
            {
                // Guards the division below: decimal division by zero throws
                // DivideByZeroException, so an agent with zero online duration reports 0.00
                // instead.
                if (this.OnlineDuration == 0)
                {
                    return 0.00m;
                }
                // The sum is cast to decimal before dividing so the fraction is kept, and rounding
                // to four places before multiplying by 100 leaves two decimals. Example: 1800 s
                // inbound plus 600 s outbound over 3600 s online gives 0.6666…, rounded to 0.6667,
                // then 66.67. Math.Round uses banker's rounding on exact midpoints.
                return Math.Round((decimal)(CallInDurationTotal + CallOutDurationTotal) * 1.0m / OnlineDuration, 4) * 100;
            }
        } 
        #endregion
        #region 接入率 = （呼入接入数 + 呼出应答数）/ （呼入总数 + 呼出总数）
        /// <summary>
        /// 接入率
        /// </summary>
        public decimal CallAnswerRatio
        {
            get
            {
                // The denominator is every inbound call plus every outbound call, answered or not;
                // when all of them are zero the ratio is reported as 0.00.
                if ((CallInTotal + CallOutUnAnswerTotal + CallOutAnswerTotal) == 0)
                {
                    return 0.00m;
                }
                // The numerator counts answered inbound calls from both sources plus answered
                // outbound calls. Example: 20 answered and 5 missed inbound, with 6 answered and 9
                // missed outbound, gives 26 / 40 = 0.65, returned as 65.
                return Math.Round((decimal)(CallInAnswerFromCustomer + CallInAnswerFromInner + CallOutAnswerTotal) * 1.0m / (CallInTotal + CallOutUnAnswerTotal + CallOutAnswerTotal), 4) * 100;
            }
        } 
        #endregion
        #region 满意度
        /// <summary>
        /// 0分统计
        /// </summary>
        public int Satisfy0Count
        {
            // Each score count is stored separately and also feeds SatisfyTotal, so all four
            // should be set before any ratio is read.
            get { return satisfy0Count; }
            set { satisfy0Count = value; }
        }
        private int satisfy0Count;
        /// <summary>
        /// 0分占比
        /// </summary>
        public decimal Satisfy0Ratio
        {
            get
            {
                // Every SatisfyNRatio divides its own count by SatisfyTotal with the same guard
                // and rounding. The four ratios are rounded separately, so counts 1, 1, 1 and 0
                // give 33.33 for each of the first three, and they sum to 99.99, not 100.
                if (this.SatisfyTotal == 0)
                {
                    return 0.00m;
                }
                else
                {
                    return Math.Round((decimal)this.Satisfy0Count * 1.0m / (decimal)this.SatisfyTotal, 4) * 100;
                }
            }
        }
         
        /// <summary>
        /// 1分统计
        /// </summary>
        public int Satisfy1Count
        {
            get { return satisfy1Count; }
            set { satisfy1Count = value; }
        }
        private int satisfy1Count;
        /// <summary>
        /// 1分占比
        /// </summary>
        public decimal Satisfy1Ratio
        {
            get
            {
                if (this.SatisfyTotal == 0)
                {
                    return 0.00m;
                }
                else
                {
                    return Math.Round((decimal)this.Satisfy1Count * 1.0m / (decimal)this.SatisfyTotal, 4) * 100;
                }
            }
        }
         
        /// <summary>
        /// 2分统计
        /// </summary>
        public int Satisfy2Count
        {
            get { return satisfy2Count; }
            set { satisfy2Count = value; }
        }
        private int satisfy2Count;
        /// <summary>
        /// 2分占比
        /// </summary>
        public decimal Satisfy2Ratio
        {
            get
            {
                if (this.SatisfyTotal == 0)
                {
                    return 0.00m;
                }
                else
                {
                    return Math.Round((decimal)this.Satisfy2Count * 1.0m / (decimal)this.SatisfyTotal, 4) * 100;
                }
            }
        }
         
        /// <summary>
        /// 3分统计
        /// </summary>
        public int Satisfy3Count
        {
            get { return satisfy3Count; }
            set { satisfy3Count = value; }
        }
        private int satisfy3Count;
        /// <summary>
        /// 3分占比
        /// </summary>
        public decimal Satisfy3Ratio
        {
            get
            {
                if (this.SatisfyTotal == 0)
                {
                    return 0.00m;
                }
                else
                {
                    return Math.Round((decimal)this.Satisfy3Count * 1.0m / (decimal)this.SatisfyTotal, 4) * 100;
                }
            }
        }
        
        /// <summary>
        /// 总数（已评分）
        /// </summary>
        public int SatisfyTotal
        {
            // Score 0 is included alongside 1 to 3, so every stored score count widens the base of
            // all four ratios; for example counts 2, 5, 2 and 1 give 10, making Satisfy1Ratio 50.
            get { return (this.Satisfy0Count + this.Satisfy1Count + this.Satisfy2Count + this.Satisfy3Count); }
        }
        #endregion
    }
}

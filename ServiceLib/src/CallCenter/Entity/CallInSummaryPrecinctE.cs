/*
 * Carries the inbound call count for one agent group. PrecinctDisplayName follows the same rule as
 * CallInDetailE: it returns the fixed label 其他 for PrecinctID 0 and PrecinctName otherwise.
 */
using BelleRia.Base;

namespace ServiceLib.CallCenter.Entity
{
    /// <summary>
    /// 呼入统计表按坐席组统计
    /// </summary>
    public class CallInSummaryPrecinctE : NSEntityBase
    {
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
        /// 坐席组名
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
        private string precinctName;
        /// <summary>
        /// 坐席组名
        /// </summary>
        public string PrecinctDisplayName {
            get { 
                // Any stored PrecinctName is ignored when PrecinctID is 0, so every row with ID 0
                // shows the same label.
                return PrecinctID==0?"其他":PrecinctName;
            }
        }
        /// <summary>
        /// 呼入数
        /// </summary>
        public int CallInCount
        {
            get { return callInCount; }
            set { callInCount = value; }
        }
        private int callInCount;
    }
}

using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 不满意原因饼图数据源
    /// </summary>
    public class SerivceSatisfactionReasonPie : NSEntityBase
    {
        /// <summary>
        /// 不满意原因参数值名称
        /// </summary>
        private String __ParamValueName; public String ParamValueName
        { get { return __ParamValueName; } set { __ParamValueName = value; } }

        /// <summary>
        /// 对应数字
        /// </summary>
        private Int64 __Number; public Int64 Number
        { get { return __Number; } set { __Number = value; } }
    }
}

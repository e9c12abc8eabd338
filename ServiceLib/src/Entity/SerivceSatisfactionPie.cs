using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 满意度饼图数据源
    /// </summary>
    public class SerivceSatisfactionPie : NSEntityBase
    {
        /// <summary>
        /// 参数值名称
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

/*
 * Carries one entry pairing a category name with a 64-bit time value; it holds no logic beyond
 * what its base entity supplies.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ServiceTimeUse : NSEntityBase
    {
        /// <summary>
        /// 时间
        /// </summary>
        private Int64 __Time; public Int64 Time
        { get { return __Time; } set { __Time = value; } }

        /// <summary>
        /// 分类名称
        /// </summary>
        private String __Name; public String Name
        { get { return __Name; } set { __Name = value; } }

    }
}

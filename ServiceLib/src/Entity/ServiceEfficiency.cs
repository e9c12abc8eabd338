/*
 * Carries one entry pairing a category name with a 64-bit count; it holds no logic beyond what its
 * base entity supplies.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ServiceEfficiency : NSEntityBase
    {
        /// <summary>
        /// 数字
        /// </summary>
        private Int64 __Number; public Int64 Number
        { get { return __Number; } set { __Number = value; } }

        /// <summary>
        /// 分类名称
        /// </summary>
        private String __Name; public String Name
        { get { return __Name; } set { __Name = value; } }

    }
}

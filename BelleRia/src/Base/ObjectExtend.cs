/*
 * Extension-method forms of PublicFuction's CNullTo conversions. Each one passes its value
 * straight to the PublicFuction method of the same name, so both forms give identical results.
 */
using System;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：ObjectExtend.cs
    ///  功能：取值转换的扩展写法，如 row["ID"].CNullToInt64()，规则同 PublicFuction 的同名方法
    /// </summary>
    public static class ObjectExtend
    {
        public static string CNullToStr(this object value)
        {
            // Because these extend object, they can be called on any value, including a null
            // reference or a boxed DBNull, and the value is passed on unchanged.
            return PublicFuction.CNullToStr(value);
        }

        public static int CNullToInt(this object value)
        {
            return PublicFuction.CNullToInt(value);
        }

        public static Int64 CNullToInt64(this object value)
        {
            return PublicFuction.CNullToInt64(value);
        }

        public static short CNullToSnt(this object value)
        {
            return PublicFuction.CNullToSnt(value);
        }

        public static byte CNullToByte(this object value)
        {
            return PublicFuction.CNullToByte(value);
        }

        public static DateTime CNullToDate(this object value)
        {
            return PublicFuction.CNullToDate(value);
        }

        public static string CNullToDateString(this object value)
        {
            return PublicFuction.CNullToDateString(value);
        }
    }
}

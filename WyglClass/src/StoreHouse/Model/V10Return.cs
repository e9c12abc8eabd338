using System;
using System.Web;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// v10返回类
    /// </summary>
    public class V10Return
    {
        /// <summary>
        /// 返回状态,200成功
        /// </summary>
        public string resultCode { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string resultMsg { get; set; }
        /// <summary>
        /// 日志
        /// </summary>
        public string restLog { get; set; }
        /// <summary>
        /// 参数数据对象
        /// </summary>
        public Object resultData { get; set; }
    }
}

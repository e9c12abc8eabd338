using System;
using BelleRia.Base;

namespace ServiceLib
{
    #region 服务模块 — 服务内容设置实体类
    /// <summary>
    /// 服务内容设置（SR_ServiceContent）：按房屋、风格类型预设的服务内容
    /// </summary>
    [Serializable]
    public class ServiceContentEntity : NSEntityBase
    {
        /// <summary>
        /// 房屋ID（页面可传逗号分隔的多个，逐个保存）
        /// </summary>
        public string HouseID { get; set; }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 风格类型
        /// </summary>
        public string StyleID { get; set; }

        /// <summary>
        /// 风格类型名称
        /// </summary>
        public string StyleName { get; set; }

        /// <summary>
        /// 服务内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 创建日期（查询时为日期条件）
        /// </summary>
        public string CreateDate { get; set; }
    }
    #endregion
}

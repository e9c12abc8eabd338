using System;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维保修免检房屋实体
    /// </summary>
    [Serializable]
    public partial class RepairExemptEntity : NSEntityBase
    {
        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 管理处名称
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 房屋ID（与管理处ID相同时为整个管理处）
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseRoomName { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 修改人姓名
        /// </summary>
        public string UpdateUserName { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }

    }
}

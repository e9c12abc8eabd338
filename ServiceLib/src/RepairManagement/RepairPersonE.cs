using System;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维修人员实体
    /// </summary>
    [Serializable]
    public partial class RepairPersonE : NSEntityBase
    {
        /// <summary>
        /// 所属管理处ID（逗号分隔）
        /// </summary>
        public string PrecinctID { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string IDCardNum { get; set; }

        /// <summary>
        /// EMS账号
        /// </summary>
        public string EMSAccount { get; set; }

        /// <summary>
        /// 工种（1、2、3）
        /// </summary>
        public int RepairJob { get; set; }

    }
}

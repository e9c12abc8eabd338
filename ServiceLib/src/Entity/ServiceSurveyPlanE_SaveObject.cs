using System;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 服务单回访问卷登记：页面提交的保存对象（QuestionNaireAdd）
    /// </summary>
    [Serializable]
    public class ServiceSurveyPlanE_SaveObject
    {
        /// <summary>
        /// 服务单ID
        /// </summary>
        public long BusinessID { get; set; }

        /// <summary>
        /// 问卷方案ID
        /// </summary>
        public long SurveyPlanID { get; set; }

        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 房屋ID
        /// </summary>
        public long CustomerRoomID { get; set; }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string CustomerRoomName { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string LinkPhone { get; set; }
    }
}

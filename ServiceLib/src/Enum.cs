namespace ServiceLib
{
    	/// <summary>
	/// 通知客户类型
	/// </summary>
	public enum ERemindUserType
    {
		/// <summary>
		/// 请求人
		/// </summary>
		ReceptionUser = 1,
		/// <summary>
		/// 委托人
		/// </summary>
		OrderUser = 2,
		/// <summary>
		/// 请求人上级主管
		/// </summary>
		ReceptionUpUser = 3,
		/// <summary>
		/// 请求人本部门督办
		/// </summary>
		Monitor = 4,
		/// <summary>
		/// 上级督办
		/// </summary>
		MonitorUp = 5,
        /// <summary>
        /// 操作人
        /// </summary>
        Operator = 6,
        /// <summary>
        /// 供应商
        /// </summary>
        Buiness= 7,
        /// <summary>
        /// 按部门
        /// </summary>
        Department = 8,
        /// <summary>
        /// 按角色
        /// </summary>
        Role = 9,
        /// <summary>
        /// 按人员
        /// </summary>
        DepartmentUser = 10,
    }


	/// <summary>
	/// 无法接单原因
	/// </summary>
	public enum ECanNotAcceptReason
	{
		/// <summary>
		/// 未知错误
		/// </summary>
		UnKnow = 0,
		/// <summary>
		/// 当前服务单据不允许处理状态
		/// </summary>
		InvalidServiceState = -101,
		/// <summary>
		/// 当前处理状态不允许接单
		/// </summary>
		InvalidProgressState = -102,
		/// <summary>
		/// 单据已接, 重复接单
		/// </summary>
		AcceptedByMe = -103,
		/// <summary>
		/// 当前用户不是当前处理人
		/// </summary>
		IsNotCurrHandler = -104,
		/// <summary>
		/// 已被其他人接单
		/// </summary>
		AcceptedByOtherHandler = -105,
		/// <summary>
		/// 流程自动接单
		/// </summary>
		AutomaticAccepted = -106
    }
}

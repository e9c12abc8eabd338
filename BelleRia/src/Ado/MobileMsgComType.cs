namespace BelleRia.Ado
{
    /// <summary>
    /// 移动端推送消息的职能组成类型（SystemMobileMessagePush.SetPushMsgRead 的业务类型）
    /// </summary>
    public enum MobileMsgComType
    {
        /// <summary>
        /// 报事派单
        /// </summary>
        RepairAssignment = 2,
        /// <summary>
        /// 报事最后回访员
        /// </summary>
        RepairLastReturnVisitor = 3
    }
}

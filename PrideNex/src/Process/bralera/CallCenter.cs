namespace PrideNex.Process.bralera
{
    /// <summary>
    /// 呼叫中心业务对象（CallCenterWorkflow 更新来电记录状态时创建，没有调用其成员）
    /// </summary>
    public class CallCenter
    {
    }
}

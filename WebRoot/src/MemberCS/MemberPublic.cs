namespace WebRoot.MemberCS
{
    /// <summary>
    /// 页面公用方法：与 BelleRia.PublicFrame 相同（如 GetReplacedMessage 去掉消息中的换行、逗号、引号和反斜杠），页面以 MemberCS.MemberPublic 调用
    /// </summary>
    public class MemberPublic : BelleRia.PublicFrame
    {
    }
}

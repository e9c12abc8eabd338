namespace WebRoot.OfficeManagement.RoutinelyManager.Document
{
    /// <summary>
    /// 发文的公共 Ajax 类：信息发布页（News/PublishAdd、PublishEdit）用 AjaxPro.Utility.RegisterTypeForAjax 注册；
    /// 首版代码中没有脚本或服务端代码调用它的方法，故不含方法
    /// </summary>
    public class SendDocument
    {
    }
}

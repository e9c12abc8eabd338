using System;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// 信息发布 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(PublishAdd)) 注册本类（MemberManager/CertificateAdd、PracticingEdit），调用方未用到其它成员
    /// </summary>
    public class PublishAdd
    {
    }
}

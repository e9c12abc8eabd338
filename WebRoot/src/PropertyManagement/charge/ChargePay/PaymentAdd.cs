using System;

namespace WebRoot.PropertyManagement.charge.ChargePay
{
    /// <summary>
    /// 付款管理 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(PaymentAdd)) 注册本类，调用方未用到其它成员
    /// </summary>
    public class PaymentAdd
    {
    }
}

using System;

namespace WebRoot.PropertyManagement.charge.ChargePay
{
    /// <summary>
    /// 已收费用列表 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargePaidList)) 注册本类，调用方未用到其它成员
    /// </summary>
    public class ChargePaidList
    {
    }
}

using System;

namespace WebRoot.PropertyManagement.charge.Report
{
    /// <summary>
    /// 收费明细 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeDetail)) 注册本类，调用方未用到其它成员
    /// </summary>
    public class ChargeDetail
    {
    }
}

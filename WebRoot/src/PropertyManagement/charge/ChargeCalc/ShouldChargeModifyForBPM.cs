using System;

namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    /// <summary>
    /// 应收调整(流程) Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(ShouldChargeModifyForBPM)) 注册本类，调用方未用到其它成员
    /// </summary>
    public class ShouldChargeModifyForBPM
    {
    }
}

using System;

namespace WebRoot.PropertyManagement.charge.ChargePay
{
    /// <summary>
    /// 打印税票 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(PrintTaxBill)) 注册本类，调用方未用到其它成员
    /// </summary>
    public class PrintTaxBill
    {
    }
}

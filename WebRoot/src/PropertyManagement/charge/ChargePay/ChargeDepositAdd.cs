namespace WebRoot.PropertyManagement.charge.ChargePay
{
    /// <summary>
    /// 押金收取的公共 Ajax 类：收费对象选择页（publicInfo/OfficeManagement/ShowSelect/ChargeObject）用 AjaxPro.Utility.RegisterTypeForAjax 注册，供页面脚本调用；
    /// 首版代码中没有脚本或服务端代码调用它的方法，故不含方法
    /// </summary>
    public class ChargeDepositAdd
    {
    }
}

using System;

namespace WebRoot.PropertyManagement.Charge.ChargeSet
{
    /// <summary>
    /// 房间收费设置列表 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeHouseList)) 注册本类，调用方未用到其它成员
    /// </summary>
    public class ChargeHouseList
    {
    }
}

using System;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// 数据导入 Ajax 方法类
    /// 页面以 AjaxPro.Utility.RegisterTypeForAjax(typeof(DataImport)) 注册本类（PropertyManagement/charge/Develop、ChargeCalc/ShouldChargeImportForBPM），调用方未用到其它成员
    /// </summary>
    public class DataImport
    {
    }
}

namespace WebRoot.SystemManager.system
{
    /// <summary>
    /// 部门树的公共 Ajax 类：页面用 AjaxPro.Utility.RegisterTypeForAjax 注册，供页面脚本调用；
    /// 首版代码中没有脚本或服务端代码调用它的方法，故不含方法
    /// </summary>
    public class DepartmentTree
    {
    }
}

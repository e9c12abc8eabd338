using System;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// 信息发布查询：信息发布页（RoutinelyManager/News/PublishAdd）按本页的菜单 MenuID 取新增权限，并注册本类的 Ajax 方法
    /// </summary>
    public class PublishQueryList : BasePage
    {
        /// <summary>
        /// 菜单编号（信息发布）
        /// </summary>
        public string MenuID = "101000";
    }
}

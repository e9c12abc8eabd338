using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 活动申报业务基类：按页面给的表名（如 Register_AdvancedCommunity、Register_AdvancedGarden）查询、增改、删除
    /// </summary>
    public class ActivityBase : RegisterBase
    {
        public ActivityBase(string tableName)
            : base(tableName)
        {
        }
    }
}

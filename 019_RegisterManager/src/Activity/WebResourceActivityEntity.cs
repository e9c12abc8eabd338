using System;
using BelleRia.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 活动申报实体（表 Register_WebResourceActivity）
    /// </summary>
    [Serializable]
    public class WebResourceActivityEntity : NSEntityBase
    {
    }
}

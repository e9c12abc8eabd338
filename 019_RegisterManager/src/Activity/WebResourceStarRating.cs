using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 星级评定申报（页面给表名：Register_WebResourceActivity_StarRating_Comprehensive、Register_WebResourceActivity_LevelAssessment 等）
    /// </summary>
    public class WebResourceStarRating : ActivityBase
    {
        public WebResourceStarRating(string tableName)
            : base(tableName)
        {
        }
    }
}

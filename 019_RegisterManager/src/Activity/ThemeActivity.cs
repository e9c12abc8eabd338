using System;
using BelleRia;
using BelleRia.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 主题活动申报（页面给表名，如 Register_ThemeActivity）
    /// </summary>
    public class ThemeActivity : ActivityBase
    {
        public ThemeActivity(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// 删除申报（Register_WebResourceActivity.ID，逗号分隔）及其在本表的申报内容
        /// </summary>
        public ReturnCode DeleteAll(string ids)
        {
            string idList = IdList(ids);
            return DataSource.Execute("Delete From " + TableName + " Where WebResourceActivityID In(" + idList + ");\n" +
                "Delete From Register_WebResourceActivity Where ID In(" + idList + ");", null);
        }
    }
}

/*
 * A theme activity filing; the caller supplies the table name, which goes straight to
 * ActivityBase.
 */
using System;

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
    }
}

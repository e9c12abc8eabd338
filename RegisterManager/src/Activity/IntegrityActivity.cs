/*
 * An activity filing whose table name is chosen by the caller and passed to ActivityBase; it adds
 * no members.
 */
using System;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 诚信活动申报（页面给表名，如 Register_IntegrityActivity）
    /// </summary>
    public class IntegrityActivity : ActivityBase
    {
        public IntegrityActivity(string tableName)
            : base(tableName)
        {
        }
    }
}

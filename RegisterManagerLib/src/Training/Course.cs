/*
 * Course library table class that saves a course from a Hashtable of column values. It chooses
 * between insert and update by the ID entry, and uses the base fetch and delete for everything
 * else.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 培训课程库（表 Register_Course）
    /// </summary>
    public class Course : RegisterBase
    {
        public Course()
            : base("Register_Course")
        {
        }

        /// <summary>
        /// 按ID取课程
        /// </summary>
        public DataTable GetCourseByID(string id)
        {
            return Get(PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 保存课程：有 ID 时修改，否则新增
        /// </summary>
        public ReturnCode Save(Hashtable ht)
        {
            // ID is read first, then removed from the caller's Hashtable so it is not written as a
            // column. An ID of 0 or less, or no ID at all, means insert. The new ID from Insert is
            // not passed back.
            long id = PublicFuction.CNullToInt64(ht["ID"]);
            ht.Remove("ID");
            if (id > 0)
            {
                return Update(ht, id);
            }
            return Insert(ht, out id);
        }

        /// <summary>
        /// 删除课程，编号用逗号分隔
        /// </summary>
        public ReturnCode Del(string ids)
        {
            return Delete(ids);
        }
    }
}

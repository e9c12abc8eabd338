/*
 * Reads one inspection category row from CheckHouse_CheckClass by ID and maps it into
 * CCheckClassBase, returning null when no row has that ID.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace NewSee.CheckHouseLib
{
    /// <summary>
    /// 验房检查类别（功能指标，表CheckHouse_CheckClass）
    /// </summary>
    public class CCheckClassBase
    {
        /// <summary>
        /// ID is held as text, although it is queried as a bigint.
        /// </summary>
        public string ID { get; set; }
        public string ClassName { get; set; }
        /// <summary>结果录入方式：0选择结果，其它录入文字</summary>
        public int Type { get; set; }
    }

    public class CCheckClass
    {
        /// <summary>
        /// 加载检查类别
        /// </summary>
        public CCheckClassBase LoadCheckClass(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query("select ID,ClassName,Type from CheckHouse_CheckClass with(nolock) where ID=@ID", pl, dt);
            // When no row matches, callers receive null and must test for it.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // Column values are converted through the PublicFuction helpers rather than cast
            // directly.
            DataRow row = dt.Rows[0];
            return new CCheckClassBase()
            {
                ID = PublicFuction.CNullToStr(row["ID"]),
                ClassName = PublicFuction.CNullToStr(row["ClassName"]),
                Type = PublicFuction.CNullToInt(row["Type"])
            };
        }
    }
}

/*
 * Groups one matrix for display: its code, name and sort order, the column conditions, the row
 * entries and the cell values. The constructor starts all three lists empty, so callers can add to
 * them at once. A setter accepts any list, null included.
 */
using System.Collections.Generic;
using BelleRia.Base;
using Grove.ORM;


namespace BelleRia.Matrix
{
    public class MatrixShowModule
    {
        public MatrixShowModule()
        {
            C = new List<MatrixConditionModule>();
            R = new List<MatrixResultModule>();
            F = new List<MatrixFinalModule>();
        }

        /// <summary>
        /// 需求书编码
        /// </summary>
        private string _mid;

        /// <summary>
        /// 需求书编码
        /// </summary>
        public string MID
        {
            get { return this._mid; }
            set { this._mid = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _matrixName;

        /// <summary>
        /// 名称
        /// </summary>
        public string MatrixName
        {
            get { return this._matrixName; }
            set { this._matrixName = value; }
        }

        /// <summary>
        /// 排序
        /// </summary>
        private int _orderby;

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderBy
        {
            get { return this._orderby; }
            set { this._orderby = value; }
        }

        /// <summary>
        /// 列条件
        /// </summary>
        private List<MatrixConditionModule> _c;

        /// <summary>
        /// 列条件
        /// </summary>
        public List<MatrixConditionModule> C
        {
            // Holds MatrixConditionModule items, each with its own OrderBy; the list keeps
            // insertion order and nothing here sorts it.
            get { return this._c; }
            set { this._c = value; }
        }

        /// <summary>
        /// 行条件
        /// </summary>
        private List<MatrixResultModule> _r;

        /// <summary>
        /// 行条件
        /// </summary>
        public List<MatrixResultModule> R
        {
            get { return this._r; }
            set { this._r = value; }
        }

        /// <summary>
        /// 格子的值
        /// </summary>
        private List<MatrixFinalModule> _f;

        /// <summary>
        /// 格子的值
        /// </summary>
        public List<MatrixFinalModule> F
        {
            // Cells are matched by MatrixFinalModule.Equals, which compares only RowNum and
            // ColumnNum. Contains or IndexOf with a probe holding just a row and column therefore
            // finds the stored cell at that position.
            get { return this._f; }
            set { this._f = value; }
        }

    }
}

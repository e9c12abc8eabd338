using System;
using System.Collections.Generic;

namespace BelleRia.Matrix
{
    /// <summary>
    /// Selection made on a grid: the grid id M, the chosen columns C, and a row R.
    /// </summary>
    public class MatrixSelectModule
    {
        /// <summary>
        /// 需求书ID
        /// </summary>
        private string _m;

        /// <summary>
        /// 需求书ID
        /// </summary>
        public string M
        {
            get { return this._m; }
            set { this._m = value; }
        }

        /// <summary>
        /// 列
        /// </summary>
        private List<Object> _c;

        /// <summary>
        /// 列
        /// </summary>
        public List<Object> C
        {
            get { return this._c; }
            set { this._c = value; }
        }

        /// <summary>
        /// 行
        /// </summary>
        private string _r;

        /// <summary>
        /// 行
        /// </summary>
        public string R
        {
            get { return this._r; }
            set { this._r = value; }
        }
    }
}

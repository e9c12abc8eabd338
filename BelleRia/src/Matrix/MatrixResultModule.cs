namespace BelleRia.Matrix
{
    /// <summary>
    /// One row result of a grid, ordered by OrderBy.
    /// </summary>
    public class MatrixResultModule
    {
        /// <summary>
        /// 结果ID
        /// </summary>
        private string _rid;

        /// <summary>
        /// 结果ID
        /// </summary>
        public string RID
        {
            set { _rid = value; }
            get { return _rid; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _resultName;

        /// <summary>
        /// 名称
        /// </summary>
        public string ResultName
        {
            set { _resultName = value; }
            get { return _resultName; }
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
            set { _orderby = value; }
            get { return _orderby; }
        }

    }
}

namespace BelleRia.Matrix
{
    /// <summary>
    /// One column condition of a grid, ordered by OrderBy.
    /// </summary>
    public class MatrixConditionModule
    {
        /// <summary>
        /// 条件ID
        /// </summary>
        private string _cid;

        /// <summary>
        /// 条件ID
        /// </summary>
        public string CID
        {
            set { _cid = value; }
            get { return _cid; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _conditionName;

        /// <summary>
        /// 名称
        /// </summary>
        public string ConditionName
        {
            set { _conditionName = value; }
            get { return _conditionName; }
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

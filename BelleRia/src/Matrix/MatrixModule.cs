using System.Data;

namespace BelleRia.Matrix
{
    /// <summary>
    /// 需求书名称
    /// </summary>
    public class MatrixModule
    {
        /// <summary>
        /// 表名称
        /// </summary>
        private string _mid;

        /// <summary>
        /// 表名称
        /// </summary>
        public string MID
        {
            set { _mid = value; }
            get { return _mid; }
        }

        /// <summary>
        /// 需求书名称
        /// </summary>
        private string _mName;

        /// <summary>
        /// 需求书名称
        /// </summary>
        public string MName
        {
            set { _mName = value; }
            get { return _mName; }
        }

        /// <summary>
        /// 表头条件
        /// </summary>
        private DataTable _titleInfo;

        /// <summary>
        /// 表头条件
        /// </summary>
        public DataTable TitleInfo
        {
            set { _titleInfo = value; }
            get { return _titleInfo; }
        }

    }
}

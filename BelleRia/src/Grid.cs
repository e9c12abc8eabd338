/*
 * Turns a requested page, page size and total count into a clamped 0-based page and a half-open
 * row range. All values are computed once in the constructor and only read afterwards; GridHead
 * reuses them to start a list XML fragment.
 */
using System.Text;

namespace BelleRia
{
    /// <summary>
    /// 列表分页：按每页条数、当前页（从1开始，页面 Ajax 传入）和总条数计算本页的起止行，
    /// 并生成列表 XML 的表头（&lt;TABLE&gt;&lt;Count&gt;…&lt;PageSize&gt;…&lt;CurrentPage&gt;…，当前页从0开始）
    /// </summary>
    public class Grid
    {
        /// <summary>未给每页条数时的默认值</summary>
        public const int DefaultPageSize = 20;

        private readonly int _pageSize;
        private readonly int _currentPage;
        private readonly int _recordCount;
        private readonly int _beginRow;
        private readonly int _endRow;

        public Grid(int PageSize, int CurrentPage, int RecordCount)
        {
            // Page sizes of zero or less fall back to 20.
            _pageSize = PageSize > 0 ? PageSize : DefaultPageSize;
            // Converts the 1-based page to 0-based and clamps it at 0, so 0 or a negative page
            // means the first page.
            _currentPage = CurrentPage - 1 < 0 ? 0 : CurrentPage - 1;
            _recordCount = RecordCount < 0 ? 0 : RecordCount;

            // 页码超出时显示最后一页
            int begin = _currentPage * _pageSize;
            // Example: size 20, 45 records, page 10 gives begin 180, which is past the end, so the
            // page becomes (45-1)/20 = 2 and begin becomes 40.
            if (begin >= _recordCount && _recordCount > 0)
            {
                _currentPage = (_recordCount - 1) / _pageSize;
                begin = _currentPage * _pageSize;
            }
            else if (_recordCount == 0)
            {
                // With no records, BeginRow and EndRow are both 0 and the page is empty.
                _currentPage = 0;
                begin = 0;
            }
            _beginRow = begin;
            // The end is capped at the count: in the example above, 40+20 = 60 becomes 45.
            _endRow = begin + _pageSize > _recordCount ? _recordCount : begin + _pageSize;
        }

        /// <summary>每页条数</summary>
        public int PageSize { get { return _pageSize; } }

        /// <summary>当前页（从0开始）</summary>
        public int CurrentPage { get { return _currentPage; } }

        /// <summary>总条数</summary>
        public int RecordCount { get { return _recordCount; } }

        /// <summary>本页第一行的下标（含）</summary>
        public int BeginRow { get { return _beginRow; } }

        /// <summary>本页最后一行之后的下标（不含）</summary>
        public int EndRow { get { return _endRow; } }

        /// <summary>列表 XML 表头</summary>
        public string GridHead
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Only the opening part is built; <TABLE> is left unclosed, and CurrentPage is the
                // clamped 0-based value.
                sb.Append("<TABLE>");
                sb.Append("<Count>" + _recordCount.ToString() + "</Count>");
                sb.Append("<PageSize>" + _pageSize.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>" + _currentPage.ToString() + "</CurrentPage>");
                return sb.ToString();
            }
        }
    }
}

using BelleRia;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>BelleRia.Grid: the rows of the page a list asks for (page numbers from 1), and the page shown when it asks past the end.</summary>
    public class SharedGridTests
    {
        [Fact]
        public void PageRowsAndHeadOfTheAskedPage()
        {
            Grid grid = new Grid(20, 2, 45);

            Assert.Equal(20, grid.BeginRow);
            Assert.Equal(40, grid.EndRow);
            Assert.Equal("<TABLE><Count>45</Count><PageSize>20</PageSize><CurrentPage>1</CurrentPage>", grid.GridHead);
        }

        [Fact]
        public void PagePastTheEndShowsTheLastPageAndEmptyListShowsNone()
        {
            Grid last = new Grid(20, 9, 45);
            Assert.Equal(2, last.CurrentPage);
            Assert.Equal(40, last.BeginRow);
            Assert.Equal(45, last.EndRow);

            Grid empty = new Grid(0, 3, 0);
            Assert.Equal(20, empty.PageSize);
            Assert.Equal(0, empty.BeginRow);
            Assert.Equal(0, empty.EndRow);
        }
    }
}

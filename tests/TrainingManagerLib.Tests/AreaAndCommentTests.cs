/*
 * Two xUnit tests build small in-memory DataTables and check the library's tree and comment
 * helpers. The first adds area rows to an AreaItem root and looks areas up by ID at any depth. The
 * second starts from a reply row and has Comment.GetFatherComment list the comments above it.
 */
using System.Data;
using TrainingManagerLib;
using Xunit;

namespace TrainingManagerLib.Tests
{
    public class AreaAndCommentTests
    {
        // The area tree is assembled as AreaTree.load does: layer 1 under the root, deeper
        // areas under the node their ParentID names.
        [Fact]
        public void AreaTree_FindsAreasAtAnyDepth()
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "ID", "ORGName", "ParentID", "Layer", "OrderID", "AncestorID" })
                dt.Columns.Add(c);
            // Rows are listed parent before child, and the loop depends on that order. Row 3 names
            // ParentID 2, so area 2 must already be in the tree when row 3 is added. Otherwise
            // getChildById returns null and addChild is called on null.
            dt.Rows.Add("1", "华东", "0", "1", "01", "");
            dt.Rows.Add("2", "上海", "1", "2", "0101", "1");
            dt.Rows.Add("3", "浦东", "2", "3", "010101", "1,2");
            dt.Rows.Add("4", "华南", "0", "1", "02", "");

            AreaItem root = new AreaItem();
            foreach (DataRow row in dt.Rows)
            {
                AreaItem item = new AreaItem(row);
                if (item.Layer == 1)
                    root.addChild(item);
                else
                    root.getChildById(item.ParentID).addChild(item);
            }

            AreaItem pudong = root.getChildById(3);
            Assert.Equal("浦东", pudong.Name);
            Assert.Equal("上海", root.getChildById(pudong.ParentID).Name);
            Assert.Equal("华南", root.getChildById(4).Name);
            // An ID that is not in the tree gives null rather than an exception.
            Assert.Null(root.getChildById(9));
        }

        // A reply carries the chain of comments it answers, nearest first, as script objects
        // with the text escaped for a JavaScript string.
        [Fact]
        public void CommentReply_ListsTheCommentsItAnswers()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(long));
            dt.Columns.Add("FatherID", typeof(long));
            dt.Columns.Add("Content");
            dt.Rows.Add(1L, 0L, "讲得\"好\"");
            dt.Rows.Add(2L, 1L, "同意\n赞");
            dt.Rows.Add(3L, 2L, "回复");

            // Row 3 answers 2, which answers 1. From it the chain lists ID 2 and then ID 1, with
            // indexes counted up from the 0 passed in. A newline becomes <br> and a double quote
            // gets a backslash.
            string json = new Comment().GetFatherComment(dt, dt.Rows[2], 0);

            Assert.Equal("{ObteLix_Json_Index:0,ID:\"2\",FatherID:\"1\",Content:\"同意<br>赞\"},\n"
                + "{ObteLix_Json_Index:1,ID:\"1\",FatherID:\"0\",Content:\"讲得\\\"好\\\"\"}", json);
            // A comment with FatherID 0 answers nothing, so the result is the empty string.
            Assert.Equal(string.Empty, new Comment().GetFatherComment(dt, dt.Rows[0], 0));
        }
    }
}

/*
 * Builds a small stamp-type tree from table rows and checks lookup by ID across the whole tree. It
 * finds a third-layer node, then its parent through ParentId, and a top-level node that comes
 * after a full sibling subtree. A missing ID gives null, and the root counts only its direct
 * children.
 */
using System.Data;
using AdministrationLib.Stamp;
using Xunit;

namespace AdministrationLib.Tests
{
    public class StampTypeTreeTests
    {
        /// <summary>
        /// Rows come parent-first: each FatherID names a row listed above it. The loop therefore
        /// finds the father before adding the child; any other order would leave the father unfound
        /// when the child is added.
        /// </summary>
        private static DataTable TypeRows()
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "StampTypeID", "StampTypeName", "FatherID", "LayerID", "OrderID", "Flag", "Remark", "AncestorName" })
                dt.Columns.Add(c);
            dt.Rows.Add("10", "公章", "0", "1", "1", "", "", "");
            dt.Rows.Add("11", "合同章", "10", "2", "1", "", "", "公章");
            dt.Rows.Add("12", "合同章(分公司)", "11", "3", "1", "", "", "公章/合同章");
            dt.Rows.Add("20", "法人章", "0", "1", "2", "", "", "");
            return dt;
        }

        // The tree is assembled as StampTypeTree.load does: layer 1 under the root, deeper
        // rows under the node their FatherID names, found by a depth-first search.
        [Fact]
        public void StampTypeTree_FindsNodesAtAnyDepthAndAcrossSiblings()
        {
            StampTypeItem root = new StampTypeItem();
            foreach (DataRow row in TypeRows().Rows)
            {
                StampTypeItem item = new StampTypeItem(row);
                if (item.LayerID == 1)
                    root.addChild(item);
                else
                    root.getChildById(row["FatherID"].ToString()).addChild(item);
            }

            StampTypeItem deep = root.getChildById("12");
            Assert.Equal("合同章(分公司)", deep.StampTypeName);
            Assert.Equal("合同章", root.getChildById(deep.ParentId).StampTypeName);
            // "20" lies past a whole subtree that doesn't hold it
            Assert.Equal("法人章", root.getChildById("20").StampTypeName);
            Assert.Null(root.getChildById("99"));
            // Only rows 10 and 20 are layer 1, so the root holds two children; rows 11 and 12 sit
            // below them.
            Assert.Equal(2, root.Childs.Length);
        }
    }
}

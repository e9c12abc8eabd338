/*
 * Builds an in-memory hierarchy of Item nodes from table rows, hanging them under a single root
 * node, then looks up nodes and their parents by ID through that root.
 */
using System.Data;
using BelleRia.Base;

namespace WyglClass.Build
{
	public class BuildDocumentTree
    {
        private Item root = new Item();

        public BuildDocumentTree()
        {
        }
        public BuildDocumentTree(DataTable dt)
        {
            load(dt);

        }
        /// <summary>
        /// 根节点
        /// </summary>
       public Item Root {
           get { return root; }
       }

       public void load(DataTable dt)
        {
            Item parent = null;
            if (dt.Rows.Count == 0) return;
            int rowCount = dt.Rows.Count;
            for (int i = 0; i < rowCount; i++)
            {
                DataRow itm = dt.Rows[i];
                parent = new Item(itm);
                // A LayerID of -1 marks a top-level row, which is attached straight to root. Any
                // other row goes under the node found for its ParentID, so that parent must
                // already have been added by an earlier row.
                if (parent.LayerID == -1)
                {
                    this.root.addChild(parent);
                }
                else
                {
                    this.root.getChildById(PublicFuction.CNullToInt(itm["ParentID"])).addChild(parent);
                }
            }


        }

       /// <summary>
       /// 树里面xml元素Item
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
        public Item findById(int id)
        {
         return   root.getChildById(id);

        }

        /// <summary>
        /// 树里面xml元素Item
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Item findParentById(int id)
        {
            // Two lookups: first the node itself, then the node for its ParentID. An unknown id
            // yields null.
            Item it = root.getChildById(id);
            if (it != null)
                return root.getChildById(it.ParentID);
            return null;
        }
     
    }
}

using System;
using System.Linq;
using System.Data;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// Tree 树,一般从DataTable中加载
    /// </summary>
    public class Tree
    {
        /// <summary>
        /// 树根
        /// </summary>
        private Item root = new Item();
        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public Tree()
        {
        }
        /// <summary>
        /// 带DataTable构造函数
        /// </summary>
        /// <param name="dt">带树结构的DataTable</param>
        public Tree(DataTable dt)
	    {          
            // Loads right away; if dt is null, load throws on the Rows access.
            load(dt);
        }
        /// <summary>
        /// 树根
        /// </summary>
        public Item Root
        { get { return root; } }

        /// <summary>
        /// 装载带结构的DataTable
        /// </summary>
        /// <param name="dt"></param>
        public void load(DataTable dt)
        {
            Item it=null;
            
            // An empty table leaves the tree with only its bare root.
            if(dt.Rows.Count==0) return;

            for (int i = dt.Rows.Count, j =0; j< i; j++)
            {
                DataRow dr = dt.Rows[j];
                it = new Item(dr);
                // Rows of layer 1 hang off the root. Deeper rows look up their parent anywhere in
                // the tree, so a parent's row must come before its children; a row whose parent is
                // not in the tree is left out, as the other tree loaders leave it.
                if(it.LayerID== 1)
                {
                    root.addChild(it);
                 }
                else
                {
                    // A ParentID that is null converts to 0 through CNullToInt before the lookup.
                    Item parent = root.getChildById(PublicFuction.CNullToInt(dr["ParentID"]));
                    if (parent != null) parent.addChild(it);
             
                }
            }

        }

        /// <summary>
        /// 根据Id查找树节点
        /// </summary>
        /// <param name="id">需要查找的id</param>
        /// <returns>找到的节点</returns>
        public Item findById(int id)
        {
            // The search starts below the root, so the root node itself is never returned.
            return root.getChildById(id);         
        }
     

        /// <summary>
        /// 根据Id查找其父节点
        /// </summary>
        /// <param name="id">需要查找的id</param>
        /// <returns>其父节点,找不到时为null</returns>
        public Item findParentById(int id)
        {
            // The parent is found by a second search on ParentID; a layer-1 node's parent is the
            // root, which this lookup does not return.
            Item it = root.getChildById(id);
            if (it!=null)
                return root.getChildById(it.ParentID);
            else
                return null;
        }   

    }


}

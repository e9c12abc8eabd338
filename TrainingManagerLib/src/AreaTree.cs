/*
 * Builds the whole organization hierarchy as soon as it is constructed. It reads every
 * TR_Organization row through AreaType.Query, hangs each row under an empty root, and then answers
 * lookups by ID through that root.
 */
using System.Data;
using BelleRia.Base;

namespace TrainingManagerLib
{
    public class AreaTree
    {
        /// <summary>
        /// Empty placeholder with ID 0; layer-1 rows become its direct children.
        /// </summary>
        AreaItem root = new AreaItem();

        /// <summary>
        /// 构造方法,自动初始化地域树
        /// </summary>
        public AreaTree()
        {
            load();
        }

        /// <summary>
        /// 树根
        /// </summary>
        public AreaItem Root
        {
            get { return root; }
        }

        /// <summary>
        /// 地域树加载
        /// </summary>
        public void load()
        {
            // Calling load again adds every row a second time, because root is not cleared.
            AreaType areaType = new AreaType();
            DataTable dt = areaType.Query(string.Empty);            
            AreaItem item = null;
            int iRowCount = dt.Rows.Count;
            for (int i = 0; i < iRowCount; i++)
            {
                DataRow dr = dt.Rows[i];
                item = new AreaItem(dr);
                if (item.Layer == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    // Rows arrive sorted by OrderStr, and each non-layer-1 row is attached to an
                    // already loaded parent. Its parent must therefore come earlier, or
                    // getChildById returns null and addChild throws NullReferenceException.
                    root.getChildById(PublicFuction.CNullToInt(dr["ParentID"])).addChild(item);
                }
            }
        }

        /// <summary>
        /// 根据ID查询实体
        /// </summary>
        public AreaItem findById(int ID)
        {
             return root.getChildById(ID);            
        }

        /// <summary>
        /// 根据ID查询父实体
        /// </summary>
        public AreaItem findParentById(int ID)
        {
            // getChildById never returns the root itself, so a layer-1 node whose ParentID matches
            // no loaded row yields null.
            AreaItem subItem = root.getChildById(ID);	
            if (subItem != null)
                return root.getChildById(subItem.ParentID);
            else
                return null;
        }
    }
}

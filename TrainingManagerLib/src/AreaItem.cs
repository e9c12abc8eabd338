/*
 * Holds one TR_Organization row as a tree node, and links nodes into an in-memory hierarchy where
 * each node owns a list of child nodes. The DataRow constructor copies ID, ORGName, ParentID,
 * Layer, OrderID and AncestorID from the row. Nodes are then linked with addChild, and
 * getChildById searches the subtree below a node depth-first.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia.Base;

namespace TrainingManagerLib
{
    /// <summary>
    /// 地域结点类
    /// </summary>
    public class AreaItem
    {
        int id, fatherID, layer;
        string name, orderID, ancestorID;

        /// <summary>
        /// Children in insertion order. It is filled only through addChild and read back through
        /// Childs as a fresh array copy.
        /// </summary>
        ArrayList childs = new ArrayList();

        /// <summary>
        /// 空值构造
        /// </summary>
        public AreaItem()
        { }

        /// <summary>
        /// 值构造
        /// </summary>
        /// <param name="dr"></param>
        public AreaItem(DataRow dr)
        {
            id = PublicFuction.CNullToInt(dr["ID"]);
            name = PublicFuction.CNullToStr(dr["ORGName"]);
            fatherID = PublicFuction.CNullToInt(dr["ParentID"]);
            layer = PublicFuction.CNullToInt(dr["Layer"]);
            orderID = PublicFuction.CNullToStr(dr["OrderID"]);
            ancestorID = PublicFuction.CNullToStr(dr["AncestorID"]);            
        }

        /// <summary>
        /// 地域结点唯一ID
        /// </summary>
        public int ID
        {
            get { return id; }
        }

        /// <summary>
        /// 地域名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 父地域结点唯一ID
        /// </summary>
        public int ParentID
        {
            get { return fatherID; }
            set { fatherID = value; }
        }        

        /// <summary>
        /// 地域层次
        /// </summary>
        public int Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        /// <summary>
        /// 地域编号
        /// </summary>
        public string OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }

        /// <summary>
        /// 地域祖先编号
        /// </summary>
        public string AncestorID
        {
            get { return ancestorID; }
            set { ancestorID = value; }
        }

        /// <summary>
        /// 是否存在子结点
        /// </summary>
        public bool hasChild
        {
            // Goes through Childs, so each check builds a new copy of the child array.
            get { return Childs.Length > 0; }
        }

        /// <summary>
        /// 子结点列表
        /// </summary>
        public AreaItem[] Childs
        {
            get
            {
                // Copying into a new array means callers cannot add or remove children through the
                // returned value, though the child nodes themselves are shared.
                AreaItem[] members = new AreaItem[childs.Count];
                childs.CopyTo(members);
                return members;
            }
        }

        /// <summary>
        /// 添加子结点
        /// </summary>
        /// <param name="item"></param>
        public void addChild(AreaItem item)
        {
            childs.Add(item);
        }

        /// <summary>
        /// 根据地域结点唯一ID得到地域子结点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AreaItem getChildById(int id)
        {
            // Searches only descendants, never this node itself. Each child is checked, then that
            // child's subtree is searched before the next child, and the first match or null is
            // returned. Example: with children A(1), which has child C(3), and B(2), asking for 3
            // finds C under A before B is looked at.
            AreaItem subItem = null;
            for (int i = 0; i < childs.Count; i++)
            {
                if (Childs[i].ID.Equals(id))
                    subItem = Childs[i];
                else if (Childs[i].hasChild)
                {
                    subItem = Childs[i].getChildById(id);
                }
                if (subItem != null)
                    break;
            }
            return subItem;
        }
    }
}

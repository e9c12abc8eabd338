/*
 * Holds one node of a tree of items loaded from data rows and lets callers link nodes and search
 * them. The DataRow constructor fills every field, and ID, ResKind, ResID and ParentID have no
 * setters, so only that constructor sets them. Children are added one at a time through addChild
 * into a private list, and getChildById walks that list depth first.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using BelleRia.Base;

namespace WyglClass.House
{
    public class HouseItem
    {
        private long id;
        private string resKind;
        private string resID;
        private string resName;
        private int orderID;
        private string resComment;
        private string resIcon;
        private string parentID;
        private string ancestorID;
        /// <summary>
        /// Backing list for addChild; it stays private, and Childs only hands out copies of it.
        /// </summary>
        private ArrayList childs = new ArrayList();

        /// <summary>
        /// 构造函数，初始化为空
        /// </summary>
        public HouseItem()
        {
        }

        /// <summary>
        /// 主要用于界面的加载，显示内容非常少
        /// </summary>
        public HouseItem(DataRow dr)
        {
            // Each column named here must exist in the row, since the DataRow indexer throws for
            // an unknown column name; each value goes through a PublicFuction conversion helper.
            this.id = PublicFuction.CNullToInt64(dr["ID"]);
            this.resKind = PublicFuction.CNullToStr(dr["ResKind"]);
            this.resID = PublicFuction.CNullToStr(dr["ResID"]);
            this.resName = PublicFuction.CNullToStr(dr["ResName"]);
            this.orderID = PublicFuction.CNullToInt(dr["OrderID"]);
            this.resComment = PublicFuction.CNullToStr(dr["ResComment"]);
            this.resIcon = PublicFuction.CNullToStr(dr["ResIcon"]);
            this.parentID = PublicFuction.CNullToStr(dr["ParentID"]);
            this.ancestorID = PublicFuction.CNullToStr(dr["AncestorID"]);
        }

        public long ID
        {
            get { return id; }
        }

        public string ResKind
        {
            get { return resKind; }
        }

        public string ResID
        {
            get { return resID; }
        }

        public string ResName
        {
            get { return resName; }
            set { resName = value; }
        }

        public int OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }

        public string ResComment
        {
            get { return resComment; }
            set { resComment = value; }
        }

        public string ResIcon
        {
            get { return resIcon; }
            set { resIcon = value; }
        }

        public string ParentID
        {
            get { return parentID; }
        }

        public string AncestorID
        {
            get { return ancestorID; }
            set { ancestorID = value; }
        }

        public bool hasChild
        {
            // True once addChild has been called at least once, because nothing else adds to or
            // removes from the list.
            get { return Childs.Length > 0; }
        }

        public HouseItem[] Childs
        {
            get
            {
                // A new array is built on every call, so changing the returned array does not
                // change this node's children.
                HouseItem[] its = new HouseItem[childs.Count];
                childs.CopyTo(its);
                return its;
            }
        }

        public void addChild(HouseItem item)
        {
            childs.Add(item);
        }

        /// <summary>
        /// Searches descendants, not this node itself, in insertion order: each child is compared
        /// by ID, and only a child that does not match is searched in turn. The first hit ends the
        /// loop, so with duplicate IDs the earlier branch wins, and null comes back when nothing
        /// matches. Example: children A(1) and B(2), with B holding C(5): getChildById(5) checks A,
        /// finds no children there, checks B, recurses and returns C.
        /// </summary>
        public HouseItem getChildById(long ID)
        {
            HouseItem ret = null;

            for (int i = 0; i < childs.Count; i++)
            {
                if (Childs[i].ID.Equals(ID)) ret = Childs[i];
                else if (Childs[i].hasChild)
                {
                    ret = Childs[i].getChildById(ID);
                }

                if (ret != null) break;

            }
            return ret;
        }
    }
}

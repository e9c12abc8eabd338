/*
 * Holds one node of a check-class tree built from a database row, with its direct children kept in
 * a list that callers grow through addChild. Children are handed out only as fresh arrays from
 * Childs, and getChildById walks the subtree depth-first to find a descendant by numeric id.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// CheckClassTypeItem 的摘要说明。
    /// </summary>
    public class CheckClassTypeItem
    {
        /// <summary>
        /// Has no setter, so only the DataRow constructor sets it; the parameterless constructor
        /// leaves it 0.
        /// </summary>
        private int id;
        private string name;
        private string parentid;
        private long layerid;
        private int orderid;
        private string remark;
        private string ancestorName;
        private ArrayList childs = new ArrayList();

        public CheckClassTypeItem()
        {

        }
        /// <summary>
        /// Reads the columns ID, CheckClassName, ParentID, LayerID, OrderID, Remark and
        /// AncestorName; a row missing any of them makes the DataRow indexer throw.
        /// </summary>
        public CheckClassTypeItem(DataRow dr)
        {
            this.id = PublicFuction.CNullToInt(dr["ID"]);
            this.name = PublicFuction.CNullToStr(dr["CheckClassName"]);
            this.parentid = PublicFuction.CNullToStr(dr["ParentID"]);
            this.layerid = PublicFuction.CNullToInt64(dr["LayerID"]);
            this.orderid = PublicFuction.CNullToInt(dr["OrderID"]);
            this.remark= PublicFuction.CNullToStr(dr["Remark"]);
            this.ancestorName = PublicFuction.CNullToStr(dr["AncestorName"]);
        }

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string AncestorName
        {
            get { return ancestorName; }
            set { ancestorName = value; }
        }
        public long LayerID
        {
            get { return layerid; }
            set { layerid = value; }
        }

        public int OrderID
        {
            get { return orderid; }
            set { orderid = value; }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        public string ParentID
        {
            get { return parentid; }
            set { parentid = value; }
        }
        public bool hasChild
        {
            get { return Childs.Length > 0; }
        }
        public CheckClassTypeItem[] Childs
        {
            get
            {
                // Copies into a new array on every read, so changing the returned array does not
                // alter this item's list, though the child objects themselves are shared.
                CheckClassTypeItem[] s = new CheckClassTypeItem[childs.Count];
                childs.CopyTo(s);
                return s;
            }
        }
        public void addChild(CheckClassTypeItem item)
        {
            childs.Add(item);
        }

        /// <summary>
        /// Searches only descendants, never this item; ID goes through int.Parse, so null or
        /// non-numeric text throws. A child whose id matches is returned without looking beneath
        /// it, otherwise that child's subtree is searched before the next sibling: with children 5
        /// (holding 7) and 7, asking for "7" returns the grandchild under 5. Returns null when
        /// nothing matches.
        /// </summary>
        public CheckClassTypeItem getChildById(string ID)
        {
            CheckClassTypeItem rval = null;
            for (int i = 0; i < childs.Count; i++)
            {
                if (Childs[i].id.Equals(int.Parse(ID)))
                    rval = Childs[i];
                else
                    if (Childs[i].hasChild)
                    {
                        rval = Childs[i].getChildById(ID);
                    }
                if (rval != null)
                {
                    break;
                }
            }
            return rval;
        }

    }
}

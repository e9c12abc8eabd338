/*
 * Holds one node of an equipment-type tree: the DataRow constructor fills ID, Name, ParentID,
 * LayerID, OrderID, Remark and AncestorName, and addChild appends child nodes to a private list.
 * Childs, hasChild and getChildById all read that list, and the last of these searches the whole
 * subtree by ID.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BelleRia.Base;
using System.Data;
using BelleRia.Ado;

namespace ServiceLib
{
    public class EquipTypeItem
    {
        private int id;
        private string name;
        private string parentid;
        private long layerid;
        private int orderid;
        private string remark;
        private string ancestorName;

        /// <summary>
        /// Children sit in an untyped ArrayList; addChild is the only method that adds to it, so
        /// every element is an EquipTypeItem.
        /// </summary>
        private ArrayList childs = new ArrayList();
        public EquipTypeItem()
        {
        }

        /// <summary>
        /// The row must contain all seven columns read here. The PublicFuction CNull helpers do the
        /// conversions, and ParentID stays a string while Id is an int.
        /// </summary>
        public EquipTypeItem(DataRow dr)
        {
            id = PublicFuction.CNullToInt(dr["ID"]);
            name = PublicFuction.CNullToStr(dr["Name"]);
            parentid = PublicFuction.CNullToStr(dr["ParentID"]);
            layerid = PublicFuction.CNullToInt64(dr["LayerID"]);
            orderid = PublicFuction.CNullToInt(dr["OrderID"]);
            remark = PublicFuction.CNullToStr(dr["Remark"]);
            this.ancestorName = PublicFuction.CNullToStr(dr["AncestorName"]);
        }

        public int Id
        {
            get
            {
                return id;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string AncestorName
        {
            get
            {
                return ancestorName;
            }
            set
            {
                ancestorName = value;
            }
        }
        public long LayerID
        {
            get
            {
                return layerid;
            }
            set
            {
                layerid = value;
            }
        }
        public int OrderID
        {
            get
            {
                return orderid;
            }
            set
            {
                orderid = value;
            }
        }
        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                remark = value;
            }
        }
        public string ParentID
        {
            get
            {
                return parentid;
            }
            set
            {
                parentid = value;
            }
        }
        public bool hasChild
        {
            get
            {
                return Childs.Length > 0;
            }
        }

        public EquipTypeItem[] Childs
        {
            get
            {
                // Each read copies the list into a new array, so changing the returned array
                // leaves the tree as it was, though the nodes in it are shared.
                EquipTypeItem[] childs1 = new EquipTypeItem[childs.Count];
                childs.CopyTo(childs1);
                return childs1;
            }
        }

        public void addChild(EquipTypeItem item)
        {
            childs.Add(item);
        }

        /// <summary>
        /// Searches depth first: each child is checked before its descendants, the first match is
        /// returned, and null comes back when nothing matches. When there are children, ID goes
        /// through int.Parse, so a non-numeric ID throws FormatException. With children 2 (which
        /// has child 5) and 3, searching "5" checks 2, recurses into 2, finds 5 and stops before
        /// reaching 3.
        /// </summary>
        public EquipTypeItem getChildById(string ID)
        {
            EquipTypeItem node=null;
            for (int j = 0; j < childs.Count; j++)
            {
                if (Childs[j].id.Equals(int.Parse(ID)))

                    node= Childs[j];

                else if (Childs[j].hasChild)
                {
                    node = Childs[j].getChildById(ID);
                }
                if (node != null)
                break;
            }
            return node;

        }


    }
}

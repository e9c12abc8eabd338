/*
 * Builds an in-memory tree of items, each read from a data row with ID, Code, Name, ParentID,
 * LayerID, OrderID, AncestorID and Remark columns. Children are attached one at a time with
 * addChild. getChildById searches the whole subtree below an item depth-first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Equip
{
    public class Item
    {
        public Item()
        {
        }


        /// <summary>
        /// Each column goes through CNullToInt or CNullToStr instead of a direct cast. All eight
        /// columns must be present in the row.
        /// </summary>
        public Item(DataRow dr)
        {
            this.id = PublicFuction.CNullToInt(dr["ID"]);
            this.code = PublicFuction.CNullToStr(dr["Code"]);
            this.name = PublicFuction.CNullToStr(dr["Name"]);
            this.parentID = PublicFuction.CNullToInt(dr["ParentID"]);
            this.layerID = PublicFuction.CNullToInt(dr["LayerID"]);
            this.orderID = PublicFuction.CNullToStr(dr["OrderID"]);
            this.ancestorID = PublicFuction.CNullToStr(dr["AncestorID"]);
            this.remark = PublicFuction.CNullToStr(dr["Remark"]);
        }

        int id;
        /// <summary>
        /// ID has no setter. Only the DataRow constructor sets it, so an Item made with the empty
        /// constructor keeps 0.
        /// </summary>
        public int ID
        {
            get { return this.id; }
        }

        string code;
        public string Code
        {
            get { return this.code; }
            set { this.code = value; }
        }


        string name;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }


        int parentID;
        public int ParentID
        {
            get { return this.parentID; }
            set { this.parentID = value; }
        }


        int layerID;
        public int LayerID
        {
            get { return this.layerID; }
            set { this.layerID = value; }
        }


        string orderID;
        public string OrderID
        {
            get { return this.orderID; }
            set { this.orderID = value; }
        }


        string ancestorID;
        public string AncestorID
        {
            get { return this.ancestorID; }
            set { this.ancestorID = value; }
        }


        string remark;
        public string Remark
        {
            get { return this.remark; }
            set { this.remark = value; }
        }


        /// <summary>
        /// Children keep the order they were added in. hasChild reads the copied Childs array and
        /// checks its length.
        /// </summary>
        ArrayList childs = new ArrayList();
        public bool hasChild { get { return this.Childs.Length > 0; } }

        /// <summary>
        /// Returns a new array copy on each read, so changing the array does not change the
        /// children. addChild is the only way to add one.
        /// </summary>
        public Item[] Childs
        {
            get
            {
                Item[] tmp = new Item[this.childs.Count];
                this.childs.CopyTo(tmp);
                return tmp;
            }
        }

        public void addChild(Item item)
        {
            this.childs.Add(item);
        }

        /// <summary>
        /// Compares each direct child, then searches inside that child before moving on to the
        /// next. It returns the first match, or null if there is none, and never compares the item
        /// itself.
        /// </summary>
        public Item getChildById(int id)
        {
            Item result = null;
            for (int i = 0; i < this.childs.Count; i++)
            {
                if (this.Childs[i].ID.Equals(id))
                    result = this.Childs[i];
                else if (this.Childs[i].hasChild)
                {
                    result = this.Childs[i].getChildById(id);
                }
                if (result != null)
                    break;
            }
            return result;
        }

    }
}

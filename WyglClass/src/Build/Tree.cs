/*
 * Builds an in-memory hierarchy of Item nodes from DataTable rows under one shared root. Each row
 * is attached by its layer and ParentID, and lookups by id go through that root.
 */
using System;
using System.Data;
using BelleRia.Base;

namespace WyglClass.Build
{
    public class Tree
    {
        private Item root = new Item();
        public Tree()
        {
        }
        public Tree(DataTable dt)
        {
            load(dt);
        }

        public Item Root 
        {
            get { return root; }
        }
        public void load(DataTable dt) 
        {
            Item menu = null;
            if (dt.Rows.Count == 0) return;
            // Rows are attached in table order. A row below layer 1 has its parent looked up at
            // the moment it is read, so a parent row must come before its children.
            for (int i = dt.Rows.Count, j = 0; j < i; j++)
            {
                DataRow row = dt.Rows[j];
                menu = new Item(row);
                if (menu.LayerID == 1)
                {
                    root.addChild(menu);
                }
                else
                {
                    root.getChildById(PublicFuction.CNullToInt(row["ParentID"])).addChild(menu);
                }
            }
        }

        public Item findById(int id) 
        {
            return root.getChildById(id);
        }
        public Item findParentById(int id) 
        {
            Item menu = root.getChildById(id);
            if (menu != null) return root.getChildById(menu.ParentID);
            else return null;
        }
    }
}

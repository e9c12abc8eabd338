/*
 * Builds an in-memory tree of CheckClassTypeItem objects under a single root item from a DataTable
 * of rows. Each constructor calls one of the load overloads, which fills a CheckClassTypeSet and
 * hands its table to SetRoot. SetRoot links each row to the root or to its parent item. The find
 * methods then search that tree through the root.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    public class CheckClassTypeTree
    {
        /// <summary>
        /// The root is never cleared, so calling load again adds the new rows beside those already
        /// in the tree.
        /// </summary>
        CheckClassTypeItem root = new CheckClassTypeItem();
        public CheckClassTypeTree()
        {
            this.load();
        }
        public CheckClassTypeTree(string StyleCatalog)
        {
            this.load(StyleCatalog);
        }
        public CheckClassTypeTree(string StyleCatalog,long PrecinctID)
        {
            this.load(StyleCatalog, PrecinctID);
        }
        public CheckClassTypeTree(string str, string type)
        {
            this.load(str,type);
        }
        public CheckClassTypeItem Root
        {
            get
            {
                return root;
            }
        }
        public void load()
        {
            CheckClassTypeSet itemset = new CheckClassTypeSet();
            itemset.findAll();
            SetRoot(itemset.Datatable);
        }
        public void load(string StyleCatalog, long PrecinctID)
        {
            
            CheckClassTypeSet itemset = new CheckClassTypeSet();
            SetRoot(itemset.Query(StyleCatalog, PrecinctID));           
        }
        public void load(string StyleCatalog)
        {
            CheckClassTypeSet classTypeSet = new CheckClassTypeSet();
            SetRoot(classTypeSet.queryAll(StyleCatalog));
        }
        public void load(String str, string type)
        {
            CheckClassTypeSet classTypeSet = new CheckClassTypeSet();
            classTypeSet.find(str, type);
            SetRoot(classTypeSet.Datatable);
        }
        
        public void SetRoot(DataTable dt)
        {
            CheckClassTypeItem item = null;
            // A null table leaves the tree empty. Rows are handled in table order, and a child is
            // attached by looking up its parent among items already added, so parents should come
            // before their children.
            if (dt == null) return;
            int count = dt.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                item = new CheckClassTypeItem(dr);
                if (item.LayerID == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    DataRow[] drs = null;

                    drs = dt.Select("ID=" + dr["ParentID"]);
                    if (drs.Length > 0)
                    {
                        // A ParentID of "0" is mapped to "" here, so "0", null and empty all mean
                        // the row has no parent.
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(drs[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(drs[0]["ParentID"])))
                        {
                            // Walks up the ancestors. Example: rows 1 (parent 0), 2 (parent 1) and
                            // 3 (parent 2); for row 3 the walk goes 2 then 1 and stops at 1. It
                            // breaks with an empty result if an ancestor ID has no row.
                            while (!(string.IsNullOrEmpty(PublicFuction.CNullToStr(drs[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(drs[0]["ParentID"]))))
                            {
                                drs = dt.Select("ID=" + drs[0]["ParentID"]);
                                if (drs.Length == 0)
                                    break;
                            }
                        }
                    }
                    if (drs.Length > 0)
                    {
                        // Attaches only when the ancestor walk ended on a row. The lookup uses the
                        // row's direct ParentID.
                        root.getChildById(PublicFuction.CNullToStr(dr["ParentID"])).addChild(item);
                    }
                }
            }
        }
        public CheckClassTypeItem findById(string ClassID)
        {
            return root.getChildById(ClassID);
        }
        public CheckClassTypeItem findParentById(string ClassID)
        {
            CheckClassTypeItem item = root.getChildById(ClassID);
            if (item != null)
                return root.getChildById(item.ParentID);
            else return null;

        }
    }
}

/*
 * Builds an in-memory tree of committee department items from database rows. Each constructor
 * calls a load overload, which fetches a DataTable through CommitteeDeptSet and passes it to
 * SetRoot. SetRoot puts layer-1 rows directly under a shared root item and each deeper row under
 * its parent, which it finds by searching from that root. The lookup methods also search from the
 * root.
 */
using System;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
namespace ServiceLib
{
    public class CommitteeDeptTree
    {
        /// <summary>
        /// Placeholder item that is not built from a row; it only holds the layer-1 items as
        /// children.
        /// </summary>
        private CommitteeDeptItem root = new CommitteeDeptItem();

        public CommitteeDeptTree()
        {
            load();
        }

        public CommitteeDeptTree(string StyleCatalog)
        {
            load(StyleCatalog);
        }

        public CommitteeDeptTree(String StyleCatalog, long PrecinctID)
        {
            load(StyleCatalog, PrecinctID);
        }

        public CommitteeDeptTree(string str, string type)
        {
            load(str, type);
        }
     
        public CommitteeDeptItem Root
        {
            get { return root; }
        }

        /// <summary>
        /// Loads every row, unfiltered.
        /// </summary>
        public void load()
        {
            CommitteeDeptSet cs = new CommitteeDeptSet();
            cs.findAll();
            SetRoot(cs.Datatable);
        }

        /// <summary>
        /// 加载指定风格的所有树形菜单
        /// </summary>
        public void load(String StyleCatalog,long PrecinctID)
        {
            DataTable Dtbl = new CommitteeDeptSet().Query(StyleCatalog,PrecinctID);
            SetRoot(Dtbl);
        }

        public void load(String StyleCatalog)
        {
            CommitteeDeptSet cs = new CommitteeDeptSet();
            SetRoot(cs.queryAll(StyleCatalog));
        }
         /// <summary>
         ///整体加载树形菜单
         /// </summary>
         /// <param name="str">Where条件语句</param>
         public void load(string str,string type)
        {
            CommitteeDeptSet cs = new CommitteeDeptSet();
            cs.find(str,type);
            SetRoot(cs.Datatable);
        }

        /// <summary>
        /// Appends to the existing root without clearing it, so loading twice adds the rows again.
        /// </summary>
        public void SetRoot(DataTable dt)
        {
            // 装载Root
            CommitteeDeptItem deptSet = null;
            // A null table leaves the tree unchanged.
            if (dt == null) return;
            int count = dt.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                DataRow row = dt.Rows[i];
                deptSet = new CommitteeDeptItem(row);
                // Layer-1 rows become top-level items regardless of their ParentID.
                if (deptSet.LayerID == 1)
                {
                    root.addChild(deptSet);
                }
                else
                {
                    DataRow[] drows = null;
                    // Looks for the parent row in the same table; a row whose parent is absent is
                    // not added.
                    drows = dt.Select("ID=" + row["ParentID"]);
                    if (drows.Length > 0)
                    {
                        // A ParentID that is null, empty or "0" counts as having no parent, so the
                        // ancestor walk is skipped.
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(drows[0]["ParentID"])== "0"? "" : PublicFuction.CNullToStr(drows[0]["ParentID"])))
                        {
                            // Climbs the ancestors to check that the chain is complete. For
                            // example, a row with ParentID 5, whose row 5 has ParentID 2 and whose
                            // row 2 has ParentID 0, ends at row 2 with drows non-empty. If an
                            // ancestor is missing, drows becomes empty and the row is dropped.
                            while (true)
                            {
                                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(drows[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(drows[0]["ParentID"])))
                                {
                                    drows = dt.Select("ID=" + drows[0]["ParentID"]);
                                    if (drows.Length == 0)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (drows.Length > 0)
                    {
                        // The item is attached to the direct parent named in its own ParentID, not
                        // to the top ancestor found above.
                        root.getChildById(PublicFuction.CNullToStr(row["ParentID"])).addChild(deptSet);
                    }
                }
            }
        }
        public CommitteeDeptItem findById(string ClassID)
        {
           return root.getChildById(ClassID);
        }
        /// <summary>
        /// Returns null when the item itself is not found.
        /// </summary>
        public CommitteeDeptItem findParentById(string ClassID)
        {
           CommitteeDeptItem Item= root.getChildById(ClassID);
           if (Item != null) return root.getChildById(Item.ParentID);
           else return null;
        }

    }
}

/*
 * Builds a tree of position types from a DataTable of rows that carry ID, ParentID and LayerID.
 * Each constructor picks a query on PositionTypeSet through one of the load overloads, and every
 * overload passes its table to SetRoot. SetRoot adds items under the single root field, which has
 * no data of its own. Lookups then search that root by ID.
 */
using System.Data;
using BelleRia.Base;
using BelleRia;
namespace ServiceLib
{
    public class PositionTypeTree
    {
        /// <summary>
        /// Every load and SetRoot call adds items to this one instance, and it is never replaced.
        /// </summary>
        private PositionTypeItem root = new PositionTypeItem();
        public PositionTypeTree()
        {
            load();
        }
        public PositionTypeTree(string StyleCatalog)
        {
            load(StyleCatalog);
        }
        public PositionTypeTree(string StyleCatalog, long PrecinctID)
        {
            load(StyleCatalog, PrecinctID);
        }
        /// <summary>
        /// 政维修只显示类型角色权限下的服务类型
        /// </summary>
        /// <param name="str"></param>
        /// <param name="type"></param>
        public PositionTypeTree(string str, string type)
        {
            load(str, type);
        }


        public PositionTypeItem Root
        {
            get
            {
                return root;
            }
        }

        public void load()
        {
            PositionTypeSet set = new PositionTypeSet();
            set.findAll();
            SetRoot(set.Datatable);
        }

        /// <summary>
        /// 查询服务类型树，可以按业态查询(120812修改)
        /// </summary>
        public void load(string StyleCatalog, long PrecinctID)
        {
            // The query filters by StyleCatalog and PrecinctID.
            DataTable dt = new PositionTypeSet().Query(StyleCatalog, PrecinctID);
            SetRoot(dt);
        }

        public void load(string StyleCatalog)
        {
            PositionTypeSet set = new PositionTypeSet();
            SetRoot(set.queryAll(StyleCatalog));
        }


        public void load(string str, string type)
        {
            PositionTypeSet set = new PositionTypeSet();
            set.find(str, type);
            SetRoot(set.Datatable);
        }
        /// <summary>
        /// 查询结果的树图
        /// </summary>
        /// <param name="dt"></param>
        public void SetRoot(DataTable dt)
        {
            PositionTypeItem child = null;
            // A null table leaves the tree unchanged.
            if (dt == null)
                return;
            int rowCount = dt.Rows.Count;

            for (int i = 0; i < rowCount; i++)
            {
                DataRow dr = dt.Rows[i];

                child = new PositionTypeItem(dr);
                // Layer-1 rows hang directly under the root. Other rows must trace back through
                // the table to a top ancestor before they are attached.
                if (child.LayerID == 1)
                {
                    root.addChild(child);

                }
                else
                {
                    DataRow[] findRows = null;
                    // A row whose parent row is missing from the table is left out of the tree.
                    findRows = dt.Select("ID=" + dr["ParentID"]);
                    if (findRows.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(findRows[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(findRows[0]["ParentID"])))
                        {
                            // This walks up the ancestors until it reaches one whose ParentID is
                            // empty or "0". For example, C has parent B, B has A, and A has "0",
                            // so C is attached under B. If row A is absent, the lookup comes back
                            // empty and C is skipped.
                            while (true)
                            {
                                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(findRows[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(findRows[0]["ParentID"])))
                                {
                                    findRows = dt.Select("ID=" + findRows[0]["ParentID"]);
                                    if (findRows.Length == 0)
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
                    if (findRows.Length > 0)
                    {

                        // The parent is looked up among the items added so far, so a parent row
                        // must come before its children in the table.
                        root.getChildById(PublicFuction.CNullToStr(dr["ParentID"])).addChild(child);



                    }
                }
            }
        }

        public PositionTypeItem findById(string ClassID)
        {
            return root.getChildById(ClassID);
        }

        public PositionTypeItem findParentById(string ClassID)
        {
            // This returns null when the ID is not in the tree.
            PositionTypeItem item = root.getChildById(ClassID);
            if (item != null)
                return root.getChildById(item.ParentID);
            else
                return null;

        }

    }

}

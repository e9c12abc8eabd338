/*
 * Builds an in-memory tree of equipment types from rows that EquipTypeSet supplies, with the rows
 * chosen by the constructor overload. Each constructor calls its matching load, which fetches a
 * DataTable and hands it to SetRoot. SetRoot hangs layer-1 rows off a blank shared root and nests
 * every other row under its parent item. findById and findParentById then search that root by ID.
 */
using System;
using System.Data;
using BelleRia.Base;

namespace ServiceLib
{
    public class EquipTypeTree
    {
        /// <summary>
        /// Blank holder whose children are the layer-1 types. load and SetRoot add to it without
        /// clearing it, so a second load appends its rows beside those already there.
        /// </summary>
        private EquipTypeItem root = new EquipTypeItem();

        /// <summary>
        /// 构造
        /// </summary>
        public EquipTypeTree()
        {

            load();

        }

        /// <summary>
        /// 业态
        /// </summary>
        /// <param name="StyleCatalog"></param>
        public EquipTypeTree(string StyleCatalog)
        {
            load(StyleCatalog);
        }

        /// <summary>
        /// 构造
        /// </summary>
        public EquipTypeTree(string StyleCatalog, long PrecinctID)
        {

            load(StyleCatalog, PrecinctID);

        }


        /// <summary>
        /// 构造 根据参数查询信息
        /// </summary>
        public EquipTypeTree(string str, string type)
        {

            load(str, type);

        }

        public EquipTypeItem Root
        {
            get
            {
                return root;
            }
        }

        /// <summary>
        /// 构造并载入树(查询所有)
        /// </summary>
        public void load()
        {

            EquipTypeSet da = new EquipTypeSet();

            da.findAll();
            // findAll fills da.Datatable rather than returning a table, so it must run before
            // Datatable is read.
            SetRoot(da.Datatable);
        }

        /// <summary>
        /// 构造并载入树(查询包含客户选中业态)
        /// </summary>
        public void load(string StyleCatalog, long PrecinctID)
        {
            EquipTypeSet da = new EquipTypeSet();

            DataTable tb = da.Query(StyleCatalog, PrecinctID);

            SetRoot(tb);
        }

        /// <summary>
        /// 构造并载入树
        /// </summary>
        public void load(string StyleCatalog)
        {

            EquipTypeSet da = new EquipTypeSet();

            SetRoot(da.queryAll(StyleCatalog));
        }

        /// <summary>
        /// 构造并载入树
        /// </summary>
        public void load(string str, string type)
        {

            EquipTypeSet da = new EquipTypeSet();

            da.find(str, type);
            SetRoot(da.Datatable);
        }


        /// <summary>
        /// 设置树根
        /// </summary>
        public void SetRoot(DataTable dt)
        {
            EquipTypeItem item = null;

            if (dt == null) return;
            // Rows are handled in table order. The attach step below looks the parent up among
            // items already added, so a parent row must come before its children.
            for (int i = dt.Rows.Count, j = 0; j < i; j++)
            {
                DataRow dr = dt.Rows[j];
                item = new EquipTypeItem(dr);

                if (item.LayerID == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    DataRow[] drs = null;
                    // Finds the parent row with a filter expression. With no match, drs stays
                    // empty and the row is dropped.
                    drs = dt.Select("ID=" + dr["ParentID"]);
                    if (drs.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(drs[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(drs[0]["ParentID"])))
                        {
                            // Walks up the ancestors until a ParentID is empty or "0". If some
                            // ancestor has no row, drs ends empty and the item is skipped. For
                            // example, C under B under A, with A's ParentID "0": drs goes from [B]
                            // to [A], the walk stops, and C is attached to B.
                            while (true)
                            {
                                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(drs[0]["ParentID"]) == "0" ? "" : PublicFuction.CNullToStr(drs[0]["ParentID"])))
                                {
                                    drs = dt.Select("ID=" + drs[0]["ParentID"]);
                                    if (drs.Length == 0)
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

                    if (drs.Length > 0)
                    {
                        // Attaches the item to its direct parent, searched from root by ID; the
                        // ancestor found above only decides whether this happens.
                        root.getChildById(PublicFuction.CNullToStr(dr["ParentID"])).addChild(item);
                    }
                }
            }
        }


        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="ClassID"></param>
        /// <returns></returns>
        public EquipTypeItem findById(string ClassID)
        {
            return root.getChildById(ClassID);
        }

        /// <summary>
        /// 查找其父类
        /// </summary>
        /// <param name="ClassID"></param>
        /// <returns></returns>
        public EquipTypeItem findParentById(string ClassID)
        {
            // Makes two searches from root, first for the item and then for the item whose ID is
            // its ParentID. Returns null when ClassID is not found.
            EquipTypeItem typeItem = root.getChildById(ClassID);
            if (typeItem != null)
                return root.getChildById(typeItem.ParentID);
            else
                return null;
        }
    }
}

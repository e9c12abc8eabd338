/*
 * Builds a tree of responsibility items under an empty root node from rows that ServersRspnSet
 * returns. Each constructor picks one query (all rows, by style catalog, by style catalog and
 * precinct, or by a condition) and hands the resulting table to SetRoot. SetRoot hangs layer-1
 * rows on the root and every other row beneath the node its ParentId names. Root and findById can
 * therefore reach only rows that found a place.
 */
using System.Data;
using BelleRia.Base;
namespace ServiceLib
{
    /// <summary>
    /// ServersRspnTree 事务定责树：按层级、序号排好的行挂成树
    /// </summary>
    public class ServersRspnTree
    {
        /// <summary>
        /// The root is an empty item that holds the first layer. It is created once per tree, so
        /// calling load or SetRoot again adds rows to the existing tree instead of replacing it.
        /// </summary>
        ServersRspnItem root = new ServersRspnItem();
        public ServersRspnTree()
        {
            load();
        }

        /// <summary>
        /// 依风格类型查询
        /// </summary>
        public ServersRspnTree(string StyleCatalog)
        {
            load(StyleCatalog);
        }

        /// <summary>
        /// 依风格类型、物业查询
        /// </summary>
        public ServersRspnTree(string StyleCatalog, long PrecinctID)
        {
            load(StyleCatalog, PrecinctID);
        }

        /// <summary>
        /// 依条件（以 where 开头的 SQL 条件）查询；type 为页面的用途（list、currency）
        /// </summary>
        public ServersRspnTree(string Condition, string type)
        {
            ServersRspnSet setting = new ServersRspnSet();
            SetRoot(setting.QueryByCondition(Condition));
        }

        public ServersRspnItem Root
        {
            get
            {
                return root;
            }
        }

        public void load()
        {
            ServersRspnSet setting = new ServersRspnSet();
            setting.findAll();
            SetRoot(setting.Datatable);
        }

        public void load(string StyleCatalog, long PrecinctID)
        {
            ServersRspnSet setting = new ServersRspnSet();
            SetRoot(setting.Query(StyleCatalog, PrecinctID));
        }

        public void load(string StyleCatalog)
        {
            ServersRspnSet setting = new ServersRspnSet();
            SetRoot(setting.queryAll(StyleCatalog));
        }

        /// <summary>
        /// 第一层挂在根下，其余挂在 FatherID 所指的节点下；找不到上级的行不挂
        /// </summary>
        public void SetRoot(DataTable dt)
        {
            if (dt == null)
                return;
            foreach (DataRow dr in dt.Rows)
            {
                ServersRspnItem item = new ServersRspnItem(dr);
                if (item.LayerID == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    // The parent is searched for only among nodes attached so far. A row whose
                    // parent row comes later in the table is dropped and not retried.
                    ServersRspnItem parent = root.getChildById(item.ParentId);
                    if (parent != null)
                        parent.addChild(item);
                }
            }
        }

        public ServersRspnItem findById(string ID)
        {
            return root.getChildById(ID);
        }
    }
}

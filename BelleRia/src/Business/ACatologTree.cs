/*
 * Builds an in-memory archive catalog tree from the Administration_Archives table and also offers
 * a flat query over the same table. ACatologTree's constructor calls load. load reads the rows
 * ordered by their shifted layer, wraps each row in an ACatologItem, and attaches it to the tree.
 * A top-level row goes straight under an empty root item. Any other row goes under the
 * already-loaded item whose ArchivesId equals its FatherArchivesID, found by the depth-first
 * search in getById. getItem flattens any subtree into a caller-supplied list in pre-order, and
 * Query returns raw rows with a computed HasChild column.
 */
using System;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using System.Collections;

namespace BelleRia.Business
{
    /// <summary>
    /// 档案目录树节点
    /// </summary> 
    public class ACatologItem
    {
        /// <summary>
        /// ID
        /// </summary> 
        private long id;

        /// <summary>
        /// 档案ID
        /// </summary> 
        private long archivesId;
        /// <summary>
        /// 档案名
        /// </summary> 
        private string archivesName;
        /// <summary>
        /// 上级档案ID
        /// </summary> 
        private long parentId;
        /// <summary>
        /// 层级
        /// </summary> 
        private int layer;
        /// <summary>
        /// 是否叶子
        /// </summary> 
        private string isLeaf;
        /// <summary>
        /// 摘要
        /// </summary> 
        private string summary;

       

        /// <summary>
        /// 档案科室
        /// </summary> 
        private String departmentID;

        /// <summary>
        /// 是否有子节点
        /// </summary> 
        private String hasChild;
        /// <summary>
        /// 子节点
        /// </summary>
        private ArrayList childs = new ArrayList();

        /// <summary>
        /// 构造
        /// </summary> 
        public ACatologItem()
        {
        }

        /// <summary>
        /// 构造
        /// </summary> 
        /// <param name="dr">表记录</param>  
        public ACatologItem(System.Data.DataRow dr)
        {
            // Every column is read by name and converted through a PublicFuction helper, so the
            // row must carry all nine columns that the SELECT in load produces. DataRow's indexer
            // throws ArgumentException for a column the table lacks.
            id = PublicFuction.CNullToInt64(dr["ID"]);
            archivesId = PublicFuction.CNullToInt64(dr["ArchivesId"]);
            archivesName = PublicFuction.CNullToStr(dr["ArchivesName"]);
            parentId = PublicFuction.CNullToInt64(dr["FatherArchivesID"]);
            layer = PublicFuction.CNullToInt(dr["Layer"]);
            isLeaf = PublicFuction.CNullToStr(dr["IsLeaf"]);
            summary = PublicFuction.CNullToStr(dr["Summary"]);
            departmentID = PublicFuction.CNullToStr(dr["DepartmentID"]);
            hasChild = PublicFuction.CNullToStr(dr["HasChild"]);
        }

        /// <summary>
        /// 档案id
        /// </summary> 
        public long ArchivesId
        {
            get { return this.archivesId; }
        }

        /// <summary>
        /// 档案名
        /// </summary> 
        public string ArchivesName
        {
            get { return this.archivesName; }
        }

        /// <summary>
        /// 上级档案ID
        /// </summary> 
        public long ParentId
        {
            get { return this.parentId; }
        }

        /// <summary>
        /// 层级
        /// </summary> 
        public int Layer
        {
            get { return this.layer; }
        }

        /// <summary>
        /// 是否叶子
        /// </summary> 
        public bool IsLeaf
        {
            // Only the exact string "1" counts as a leaf; null, empty, "0" or "1 " all give false.
            get { return this.isLeaf!=null && this.isLeaf.Equals("1"); }
        }

        /// <summary>
        /// 摘要
        /// </summary> 
        public string Summary
        {
            get { return this.summary; }
        }
        /// <summary>
        /// 部门
        /// </summary> 
        public string DepartmentID
        {
            get { return this.departmentID; }
        }

        /// <summary>
        /// 是否有子节点
        /// </summary> 
        public string HasChild
        {
            get { return this.hasChild; }
        }

        /// <summary>
        /// 子目录
        /// </summary> 
        public ACatologItem[] Childs
        {
            get
            {
                // Each read builds a new array copy of the child list, so callers cannot add or
                // remove children through it. addChild is the only way to grow the list, though
                // the items in the copy are the same shared objects.
                ACatologItem[] itemsTmp = new ACatologItem[childs.Count];
                childs.CopyTo(itemsTmp);
                return itemsTmp;

            }
        }

        /// <summary>
        /// 增加子目录
        /// </summary>
        public void addChild(ACatologItem item)
        {
            childs.Add(item);
        }

        /// <summary>
        /// 获取指定ID的记录
        /// </summary>
        public ACatologItem getById(long archivesId)
        {

            // A pre-order depth-first search: it checks this item first, then each child's subtree
            // in the order the children were added, and returns the first match or null. The root
            // built by the parameterless constructor keeps the default ArchivesId of 0, so a
            // search for 0 returns the root itself.
            ACatologItem rst = null;

            if (this.ArchivesId.Equals(archivesId))
                return this;

            foreach (ACatologItem item in this.Childs)
            {
                rst = item.getById(archivesId);

                if (rst != null)
                {
                    return rst;
                }
            }

            return rst;

        }

    }

    /// <summary>
    /// 档案目录树
    /// </summary> 
    public class ACatologTree
    {
        /// <summary>
        /// 根节点
        /// </summary>
        private ACatologItem root = new ACatologItem();

        /// <summary>
        /// 构造
        /// </summary> 
        public ACatologTree()
        {
            // Constructing a tree always runs the catalog query at once, so every new ACatologTree
            // costs one database round trip.
            load();
        }

        /// <summary>
        /// 根节点
        /// </summary> 
        public ACatologItem Root
        {
            get
            {
                return this.root;
            }
        }

        /// <summary>
        /// 读入目录
        /// </summary>
        public void load()
        {
            
            ACatologItem node = null;
            // The SQL subtracts one from Layer, so stored layer 1 becomes 0 and is hung under the
            // root, and stored layers 2 and 3 become 1 and 2. Ordering by Layer makes sure a
            // parent row is attached before its children look it up. HasChild is 1 when any row
            // names this row's ArchivesID as its FatherArchivesID.
            string sqlComm = " SELECT ID,ArchivesID, ArchivesName,FatherArchivesID,Layer-1 AS Layer,IsLeaf,Summary,departmentID, case When (select COUNT(1)aa From Administration_Archives Where FatherArchivesID = A.ArchivesID)>0 then 1 else 0 end HasChild from Administration_Archives A where layer>0 order by Layer";
            
            
            DataTable dtblTmp = new DataTable();            

            DataSource.Query(sqlComm, null, dtblTmp);

            if (dtblTmp == null)
                return;

            foreach (DataRow dr in dtblTmp.Rows)
            {
                node = new ACatologItem(dr);
                //根节点
                if (node.Layer<1)
                {
                    root.addChild(node);
                }
                else
                {
                    
                    // The parent is matched on ArchivesId, not on the ID column. If no earlier row
                    // has that ArchivesId, getById returns null and the addChild call throws a
                    // NullReferenceException.
                    root.getById(node.ParentId).addChild(node);
                }
            }
        }

        /// <summary>
        /// 获取子项目
        /// </summary>
        public void getItem(ACatologItem item, ArrayList list)
        {
            // The list is appended to and never cleared, and each item is added before its
            // descendants. For example, a root with children A (which holds A1) and B yields root,
            // A, A1, B.
            list.Add(item);
            
            foreach (ACatologItem tmpItem in item.Childs)
            {
                
                this.getItem(tmpItem, list);
            }
        }


        /// <summary>
        /// 获取子项目
        /// </summary>
        public DataTable Query( string Condition)
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            sqlComm.Append("    SELECT A.*");
            sqlComm.Append("    ,(CASE WHEN EXISTS(SELECT TOP 1 1 FROM Administration_Archives B WHERE B.FatherArchivesID=A.ArchivesID) THEN 1 ELSE 0 END) AS HasChild");
            sqlComm.Append("    FROM Administration_Archives A");
            // The "1=1" clause lets Condition be appended verbatim, so Condition must begin with
            // its own connector, for example " AND Layer=2".
            sqlComm.Append("    WHERE 1=1");
            if (!string.IsNullOrEmpty(Condition))
            {
                sqlComm.Append(Condition);
            
            }
            DataTable dtblTmp = new DataTable();

            DataSource.Query(sqlComm.ToString(), null, dtblTmp);
            return dtblTmp;
        }
    }
}

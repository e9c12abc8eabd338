/*
 * Represents one node in a tree of stamp types: it carries the type's fields, which one
 * constructor fills from a DataRow, and keeps its direct children in a private list that only
 * addChild grows. Callers assemble the tree with addChild, and getChildById searches the nodes
 * below a node depth-first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BelleRia.Base;
using System.Data;

namespace AdministrationLib.Stamp
{
    /// <summary>
    /// 印章类型信息
    /// </summary>
    public class StampTypeItem
    {
        /// <summary>
        /// Numeric form of the type ID, set only by the DataRow constructor and exposed read-only
        /// through Id.
        /// </summary>
        private int id;
        private string stampTypeID;
        private string stampTypeName;
        private string fatherid;  //父节点ID
        private long layerid;   //图层ID
        private int orderid;
        private string flag;      //该类型是固定类型
        private string remark;
        private string ancestorName; //祖先节点
        /// <summary>
        /// Children are kept in insertion order; addChild checks for neither duplicates nor cycles.
        /// </summary>
        private ArrayList childs = new ArrayList();     //子节点

        #region 构造器
        public StampTypeItem()
        {
        }

        /// <summary>
        /// 根据数据填充印章信息
        /// </summary>
        /// <param name="dr">数据行，将根据列名自动获取值。</param>
        public StampTypeItem(DataRow dr)
        {
            // id and StampTypeID both come from the StampTypeID column, once as an int and once as
            // text. Every named column must exist in the row, or the DataRow indexer throws.
            id = PublicFuction.CNullToInt(dr["StampTypeID"]);
            StampTypeID = PublicFuction.CNullToStr(dr["StampTypeID"]);
            StampTypeName = PublicFuction.CNullToStr(dr["StampTypeName"]);
            fatherid = PublicFuction.CNullToStr(dr["FatherID"]);
            layerid = PublicFuction.CNullToInt64(dr["LayerID"]);
            orderid = PublicFuction.CNullToInt(dr["OrderID"]);
            flag = PublicFuction.CNullToStr(dr["Flag"]);
            remark = PublicFuction.CNullToStr(dr["Remark"]);
            ancestorName = PublicFuction.CNullToStr(dr["AncestorName"]);
        }
        #endregion
        /// <summary>
        /// 获取本节点印章类型ID。
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }
        public string StampTypeID
        {
            get
            {
                return stampTypeID;
            }
            set
            {
                stampTypeID = value;
            }
        }
        public string StampTypeName
        {
            get
            {
                return stampTypeName;
            }
            set
            {
                stampTypeName = value;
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
        public string Flag
        {
            get
            {
                return flag;
            }
            set
            {
                flag = value;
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

        /// <summary>
        /// 获取父节点ID。
        /// </summary>
        public string ParentId
        {
            get
            {
                return fatherid;
            }
            set
            {
                fatherid = value;
            }
        }

        /// <summary>
        /// 获取是否包含子节点。
        /// </summary>
        public bool hasChild
        {
            get
            {
                // Builds a fresh copy of the child array on each read, only to test its length.
                return Childs.Length > 0;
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
        /// <summary>
        /// 获取该节点包含的直接子节点。
        /// </summary>
        public StampTypeItem[] Childs
        {
            get
            {
                // Returns a new array copied from the list, so changing the array leaves this
                // node's children unchanged.
                StampTypeItem[] Childs = new StampTypeItem[childs.Count];
                childs.CopyTo(Childs);
                return Childs;
            }
        }

        /// <summary>
        /// 将指定项作为子节点增加到当前项中。
        /// </summary>
        /// <param name="item">要增加的子节点。</param>
        public void addChild(StampTypeItem item)
        {
            childs.Add(item);
        }
        /// <summary>
        /// 在树中查找是否有指定ID的印章类型项。
        /// </summary>
        /// <param name="StampTypeID">要查找的印章类型ID。</param>
        /// <returns>获取指定ID的印章类型项，如果不存在则返回null。</returns>
        public StampTypeItem getChildById(string StampTypeID)
        {
            // Runs a depth-first, pre-order search of the descendants only; this node's own ID is
            // never compared. The first match stops the loop. Example: with children A, which has
            // child C, and B, searching for C checks A, then A's children, and returns C before B
            // is visited.
            StampTypeItem result = null;
            for (int i = 0; i < childs.Count; i++)
            {
                // A child whose StampTypeID is null throws here, because Equals is called on it.
                if (Childs[i].StampTypeID.Equals(StampTypeID))
                    result = Childs[i];
                else if (Childs[i].hasChild)
                {
                    result = Childs[i].getChildById(StampTypeID);
                }

                if (result != null)
                    break;
            }

            return result;
        }
    }
}

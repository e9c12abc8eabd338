/*
 * Builds an in-memory tree node from one SR_ServiceRspn row, mapping its columns to properties,
 * and links child nodes through addChild. Childs returns a copy of the child list, and hasChild
 * reports whether any child exists. getChildById searches the subtree depth-first for an ID.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// ServersRspnItem 事务定责树的节点（SR_ServiceRspn 的一行及其下级）
    /// </summary>
    public class ServersRspnItem
    {
        public ServersRspnItem()
        {
        }
        /// <summary>
        /// The row must contain the ServiceRspnID, ServiceRspnName, FatherID, LayerID, OrderID and
        /// Remark columns. Only AncestorName is optional.
        /// </summary>
        public ServersRspnItem(DataRow dr)
        {
            this.servicerspnID = PublicFuction.CNullToStr(dr["ServiceRspnID"]);
            this.servicerspnName = PublicFuction.CNullToStr(dr["ServiceRspnName"]);
            this.fatherid = PublicFuction.CNullToStr(dr["FatherID"]);
            this.layerid = PublicFuction.CNullToInt64(dr["LayerID"]);
            this.orderid = PublicFuction.CNullToInt(dr["OrderID"]);
            this.remark = PublicFuction.CNullToStr(dr["Remark"]);
            // When the query did not return AncestorName, the node's own name is used as its full
            // name.
            this.ancestorName = dr.Table.Columns.Contains("AncestorName") ? PublicFuction.CNullToStr(dr["AncestorName"]) : this.servicerspnName;
        }
        private string servicerspnID;
        /// <summary>
        /// 定责ID
        /// </summary>
        public string ServiceRspnID
        {
            get { return servicerspnID; }
            set { servicerspnID = value; }
        }
        private string servicerspnName;
        /// <summary>
        /// 定责名称
        /// </summary>
        public string ServiceRspnName
        {
            get { return servicerspnName; }
            set { servicerspnName = value; }
        }
        private string ancestorName;
        /// <summary>
        /// 全名（含上级）
        /// </summary>
        public string AncestorName
        {
            get { return ancestorName; }
            set { ancestorName = value; }
        }
        private long layerid;
        public long LayerID
        {
            get { return layerid; }
            set { layerid = value; }
        }
        private int orderid;
        public int OrderID
        {
            get { return orderid; }
            set { orderid = value; }
        }
        private string remark;
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        private string fatherid;
        /// <summary>
        /// The value is the parent's ID as text and is read from the FatherID column.
        /// </summary>
        public string ParentId
        {
            get { return fatherid; }
            set { fatherid = value; }
        }
        public bool hasChild
        {
            // This is true once addChild has been called at least once on this node.
            get { return childs.Count > 0; }
        }
        private ArrayList childs = new ArrayList();
        public ServersRspnItem[] Childs
        {
            get
            {
                // A new array is returned on each read, so changing it does not change the node's
                // children. The child nodes themselves are shared, though.
                ServersRspnItem[] temp = new ServersRspnItem[childs.Count];
                childs.CopyTo(temp);
                return temp;
            }
        }
        public void addChild(ServersRspnItem item)
        {
            childs.Add(item);
        }
        /// <summary>
        /// 在下级中（逐层）按ID查找节点
        /// </summary>
        public ServersRspnItem getChildById(string servicerspnID)
        {
            // The search is depth-first in insertion order. Each child is checked, then its whole
            // subtree, before the next sibling, and the first match wins. The node itself is never
            // compared. The comparison is an exact string match.
            foreach (ServersRspnItem child in childs)
            {
                if (child.servicerspnID == servicerspnID)
                    return child;
                ServersRspnItem rs = child.getChildById(servicerspnID);
                if (rs != null)
                    return rs;
            }
            // The method returns null when no descendant has the ID.
            return null;
        }
    }
}

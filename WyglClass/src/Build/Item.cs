/*
 * Holds one node of a code tree built from a DataRow: its ID, code, name, parent ID, layer, order
 * string, ancestor string and remark, plus a private list of child nodes. Callers link nodes by
 * calling addChild, and getChildById then searches the resulting subtree depth first.
 */
using System;
using System.Data;

namespace WyglClass.Build
{
	/// <summary>
	/// 树形结构的代码项。
	/// </summary>
	public class Item
	{
		private int id;
		private string code;
		private string name;
		private int parentID;
		private int layerID;
		private string orderID;
		private string remark;
		private string ancestorID; // 祖先ID字符串

		/// <summary>
		/// Children kept in insertion order; only addChild changes this list.
		/// </summary>
		private System.Collections.ArrayList childs=new System.Collections.ArrayList();
		public Item()
		{
		}

		// 通过DataRow构造对象
		public Item(System.Data.DataRow dr)
		{
			// 初始化对象成员
			id=BelleRia.Base.PublicFuction.CNullToInt(dr["ID"]);
			code=BelleRia.Base.PublicFuction.CNullToStr(dr["Code"]);
			name=BelleRia.Base.PublicFuction.CNullToStr(dr["Name"]);
			parentID=BelleRia.Base.PublicFuction.CNullToInt(dr["ParentID"]);
			layerID=BelleRia.Base.PublicFuction.CNullToInt(dr["LayerID"]);
			orderID=BelleRia.Base.PublicFuction.CNullToStr(dr["OrderID"]);
			ancestorID=BelleRia.Base.PublicFuction.CNullToStr(dr["AncestorID"]);
			remark=BelleRia.Base.PublicFuction.CNullToStr(dr["Remark"]);
		}
		//-----------------------属性定义---------------------//
		public int ID
		{
			// ID has no setter, so only the DataRow constructor sets it, and it stays 0 for an
			// Item made with the empty constructor.
			get{return id;}
		}
		
		public string Code
		{
			get{return code;}
			set{code=value;}
		}
	
		public string Name
		{
			get{return name;}
			set{name=value;}
		}
	
		public int ParentID
		{
			get{return parentID;}
			set{parentID=value;}
		}
		public int LayerID
		{
			get{return layerID;}
			set{layerID=value;}
		}
		public string OrderID
		{
			get{return orderID;}
			set{orderID=value;}
		}
		public string AncestorID
		{
			get{return ancestorID;}
			set{ancestorID=value;}
		}
		public string Remark
		{
			get{return remark;}
			set{remark=value;}
		}

		//-----------------------属性定义结束---------------------//

		// 检查此对象是否有子对象
		public bool hasChild
		{
			// Reads Childs, which builds a new array on each access, only to check its length.
			get{return Childs.Length>0;}
		}

		// 返回此节点的子节点集合
		public Item[] Childs
		{
			// The returned array is a copy, so changing it does not add or remove children of this
			// node.
			get
			{
				// 创建一个新的数组用来存放对象子对象引用
				Item[] items=new Item[childs.Count];
				// 赋值
				childs.CopyTo(items);
				// 返回对象数组
				return items;
			}
		}

		// 增加一个子节点到此节点
		public void addChild(Item item)
		{
			childs.Add(item);
		}
		// 根据ID返回对象子节点
		// 注意：节点不能为自身
		public Item getChildById(int id)
		{
			// A child whose ID matches is returned without searching below it. A child's subtree
			// is searched only when that child does not match, and the loop stops at the first
			// hit. The node's own ID is never compared, so a search for it finds something only if
			// a descendant shares that ID.
			Item item=null;
			for(int i=0;i<childs.Count;i++)
			{
				// 如果子节点中有匹配子节点
				 if(Childs[i].ID.Equals(id))item=Childs[i];
					// 如果子节点中有子节点
					else if(Childs[i].hasChild)
				{
					// 递归查找匹配的子节点
					item=Childs[i].getChildById(id);
				}
				if(item!=null)
				{
					break;
				}
			}
			return item;
		}
	
	}
}

/*
 * Builds an in-memory tree of survey plan types and runs the SQL for CRM_InvestPlanType.
 * InvestPlanTree.load gets rows through InvestPlanType.Query from a stored procedure. Layer-1 rows
 * go under a blank root, and every other row goes under the item whose ID equals its ParentID,
 * found by depth-first search, so a parent row must arrive before its children. InvestPlanItem
 * holds one row's fields plus its child list. Add, Edit and Del write the table directly and take
 * the acting user ID from the web session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data;

namespace WyglClass.Invest
{
    public class InvestPlanItem
    {
        int id;
        string name;
        int fatherID;
        int layer;
        string orderID;
        string ancestorID;
        /// <summary>
        /// Holds children in insertion order. Childs hands out a copied array, so callers cannot
        /// change this list through it.
        /// </summary>
        System.Collections.ArrayList childs = new System.Collections.ArrayList();

        public InvestPlanItem() { }

        /// <summary>
        /// Missing or null columns are turned into defaults by the CNullTo helpers.
        /// </summary>
        public InvestPlanItem(DataRow dr)
        {
            id = PublicFuction.CNullToInt(dr["ID"]);
            name = PublicFuction.CNullToStr(dr["InvestPlanTypeName"]);
            fatherID = PublicFuction.CNullToInt(dr["ParentID"]);
            layer = PublicFuction.CNullToInt(dr["Layer"]);
            orderID = PublicFuction.CNullToStr(dr["OrderID"]);
            ancestorID = PublicFuction.CNullToStr(dr["AncestorID"]);
        }

        public int ID
        {
            get { return id; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int ParentID
        {
            get { return fatherID; }
            set { fatherID = value; }
        }
        public int Layer
        {
            get { return layer; }
            set { layer = value; }
        }
        public string OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
        public string AncestorID
        {
            get { return ancestorID; }
            set { ancestorID = value; }
        }
        public bool hasChild
        {
            get
            {
                return Childs.Length > 0;
            }
        }
        public InvestPlanItem[] Childs
        {
            get
            {
                InvestPlanItem[] items = new InvestPlanItem[childs.Count];
                childs.CopyTo(items);
                return items;
            }
        }

        public void addChild(InvestPlanItem item)
        {
            childs.Add(item);
        }

        /// <summary>
        /// Searches depth-first, pre-order, and returns the first descendant with the ID, or null.
        /// The item itself is never compared, only its descendants.
        /// </summary>
        public InvestPlanItem getChildById(int id)
        {
            InvestPlanItem item = null;
            for (int i = 0; i < childs.Count; i++)
            {
                // Each Childs access builds a fresh array, while the loop bound uses the
                // underlying list's count.
                if (Childs[i].ID.Equals(id))
                    item = Childs[i];
                else if (Childs[i].hasChild)
                {
                    // A null from the recursive search means not found under this child, so the
                    // loop moves on to the next sibling.
                    item = Childs[i].getChildById(id);
                }
                if (item != null)
                    break;
            }
            return item;
        }
    }

    /// <summary>调查方案类型目录</summary>
    public class InvestPlanTree
    {
        /// <summary>
        /// The root has ID 0 and no row, and it holds the layer-1 types.
        /// </summary>
        private InvestPlanItem root = new InvestPlanItem();

        /// <summary>
        /// The constructor loads immediately, so every new tree queries the database.
        /// </summary>
        public InvestPlanTree()
        {
            load();
        }

        public InvestPlanItem Root
        {
            get { return root; }
        }

        public void load()
        {
            Hashtable ht = new Hashtable();
            ht.Add("@DepartmentID", 0);
            DataTable dt = new InvestPlanType().Query(ht);
            InvestPlanItem item = null;
            for (int i = 0, j = dt.Rows.Count; i < j; i++)
            {
                DataRow dr = dt.Rows[i];
                item = new InvestPlanItem(dr);
                if (item.Layer == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    // Precondition: the parent must already be in the tree. Otherwise getChildById
                    // returns null and the addChild call fails.
                    root.getChildById(PublicFuction.CNullToInt(dr["ParentID"])).addChild(item);
                }
            }
        }
        //按ID查找分类
        public InvestPlanItem findById(int ID)
        {
            return root.getChildById(ID);
        }
        //查找父级分类
        public InvestPlanItem findParentById(int ID)
        {
            // For a layer-1 item, the lookup searches descendants for its ParentID and usually
            // returns null, because the root itself is never matched.
            InvestPlanItem item = root.getChildById(ID);
            if (item != null)
                return root.getChildById(item.ParentID);
            else return null;
        }
    }

    //调查方案类型
    public class InvestPlanType
    {
        public InvestPlanType() { }
        /// <summary>查询所有调查方案类型</summary>
        public DataTable FindAll()
        {
            string Sql = " Select * From CRM_InvestPlanType Order By OrderStr";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }
        /// <summary>条件查询调查方案类型</summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable Query(System.Collections.Hashtable ht)
        {
            // Adds @UserID to the caller's Hashtable. Passing the same Hashtable again makes
            // Hashtable.Add throw on the duplicate key.
            ht.Add("@UserID", SystemUsers.UserID);
            ParameterList paraLst = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_InvestPlanType_GetTree", paraLst, dt);
            return dt;
        }

        public DataTable Query(string Condition)
        {
            // Condition is appended directly after "Where 1=1" and may refer to alias A.
            string Sql = " Select A.* From CRM_InvestPlanType A " +
                " Where 1=1";
            if (Condition != null)
            {
                Sql += Condition;
            }
            Sql += "Order By OrderStr";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }
        /// <summary>添加</summary>
        /// <param name="TypeName">分类名称</param>
        /// <param name="ParentID">父类ID</param>
        /// <returns></returns>
        public ReturnCode Add(string TypeName, long ParentID, long DepartmentID)
        {
            ReturnCode rc = new ReturnCode();
            // Within one batch, the parent's Layer+1 and DepartmentID are read over the arguments.
            // A parent at Layer 2 gives the new row Layer 3 and the parent's DepartmentID. If no
            // parent row exists, the Select assigns nothing, so Layer becomes 1 and DepartmentID
            // keeps the argument, or null when it is 0 or less. OrderID is always 1.
            string Sql = "Begin Transaction \n" +
                "Declare @ParentID bigint,@TypeName varchar(400),@Layer varchar(400),@DepartmentID bigint \n" +
                "Select @ParentID=" + ParentID + ",@TypeName='" + PublicFuction.CStrToSqlStr(TypeName) + "',@DepartmentID=" + (DepartmentID > 0 ? DepartmentID.ToString() : "null") + " \n" +
                "Select @Layer=IsNull(Layer,0)+1,@DepartmentID=DepartmentID From CRM_InvestPlanType Where ID=@ParentID \n" +
                "Insert Into CRM_InvestPlanType(InvestPlanTypeName,ParentID,Layer,OrderID,DepartmentID,CreateUserID) \n" +
                "Select @TypeName,@ParentID,IsNull(@Layer,1),1,@DepartmentID," + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                "";
            Sql += "Commit Transaction";
            rc = DataSource.Execute(Sql, null);
            return rc;
        }
        /// <summary>修改</summary>
        /// <param name="TypeName">分类名称</param>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public ReturnCode Edit(string TypeName, long ID)
        { 
            ReturnCode rc = new ReturnCode();
            // Only the name, UpdateUserID and UpdateTime change. @Layer is declared but not set.
            string Sql = "Begin Transaction \n" +
                "Declare @ID bigint,@TypeName varchar(400),@Layer varchar(400) \n" +
                "Select @ID=" + ID + ",@TypeName='" + PublicFuction.CStrToSqlStr(TypeName) + "' \n" +
                "Update CRM_InvestPlanType Set InvestPlanTypeName=@TypeName,UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",UpdateTime=GetDate() \n" +
                "Where ID=@ID  \n" +
                "";
            Sql += "Commit Transaction";
            rc = DataSource.Execute(Sql, null);
            return rc;
        }
        /// <summary>删除</summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public ReturnCode Del(long ID)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            string Sql = "";
            // Finds plans on this type or any type below it: a type matches when '|'+ID+'|'
            // appears in its AncestorID+'|'+ID+'|'. For ID 5, the pattern is '%|5|%'. Any match
            // returns Code -100 without deleting.
            Sql = " select * from CRM_InvestPlan \n" +
                "Where InvestPlanTypeID in (select ID from CRM_InvestPlanType b where (b.AncestorID+'|'+convert(varchar(10),b.ID)+'|' like '%|'+convert(varchar(10)," + ID + ")+'|%')) ";
            DataSource.Query(Sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                rc.Code = -100;
                rc.Summary = "该分类下存在调查，不能删除！";
                return rc;
            }

            Sql = "Begin Transaction \n" +
                  "Declare @ID bigint \n" +
                  "Select @ID=" + ID + "\n" +
                "Delete CRM_InvestPlanType  \n" +
              "Where ID IN(@ID) And ID NOT IN(Select ParentID From CRM_InvestPlanType)  \n" +//判断是否存在子类
                "";
            Sql += "Commit Transaction";
            rc = DataSource.Execute(Sql, null);
            return rc;
        }
    }
}

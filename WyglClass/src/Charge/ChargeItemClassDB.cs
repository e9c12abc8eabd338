/*
 * Stores and reads charge-item classes, a tree held in Wygl_Charge_ChargeItem_Class through
 * ParentClassID, LayerID, OrderID and an AncestorID path string. Get, GetByParentID and HasCode
 * read it, while Add and edit write it. Writes report through the nested Result, which ToResult
 * fills from the ReturnCode. Callers supply the layer and ancestor path themselves, and only Add
 * completes the path by appending the new row's own ID.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 收费项目分类（表 Wygl_Charge_ChargeItem_Class，页面 Charge_ChargeItemClass_Edit 调用）
    /// </summary>
    public class ChargeItemClassDB
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public class Result
        {
            /// <summary>是否成功</summary>
            public bool Res;
            /// <summary>失败信息</summary>
            public string Message = "";
        }

        /// <summary>
        /// 得到分类（含父类别名称 parentName）
        /// </summary>
        public DataTable Get(int id)
        {
            // The self-join fetches the parent's name, and isnull turns a missing parent into an
            // empty parentName rather than null.
            string strSql = @"select a.*,isnull(b.ClassName,'') as parentName from Wygl_Charge_ChargeItem_Class a with(nolock)
                              left join Wygl_Charge_ChargeItem_Class b with(nolock) on b.ID=a.ParentClassID
                              where a.ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 0, id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 新增分类（祖先串与修改时一样，末尾加上新分类自己的ID："|0|id|"）
        /// </summary>
        public Result Add(string code, string name, string parentID, string layerID, string orderID, string ancestorID, string remark, int userID, DateTime createDate)
        {
            // The insert and the update run as one batch, and SCOPE_IDENTITY picks the ID that
            // insert generated, so AncestorID becomes the given path plus '|' + ID + '|'; path X
            // and new ID 12 give X|12|.
            string strSql = @"insert into Wygl_Charge_ChargeItem_Class(ClassCode,ClassName,ParentClassID,LayerID,OrderID,AncestorID,Remark,CreateUserID,CreateDate)
                              values(@ClassCode,@ClassName,@ParentClassID,@LayerID,@OrderID,@AncestorID,@Remark,@CreateUserID,@CreateDate)
                              update Wygl_Charge_ChargeItem_Class set AncestorID=@AncestorID+'|'+cast(ID as varchar(20))+'|' where ID=SCOPE_IDENTITY()";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassCode", SqlDbType.VarChar, 50, code);
            pl.addParameter("@ClassName", SqlDbType.VarChar, 100, name);
            // Parent, layer and order arrive as text and are converted with CNullToInt before
            // binding.
            pl.addParameter("@ParentClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(parentID));
            pl.addParameter("@LayerID", SqlDbType.Int, 0, PublicFuction.CNullToInt(layerID));
            pl.addParameter("@OrderID", SqlDbType.Int, 0, PublicFuction.CNullToInt(orderID));
            pl.addParameter("@AncestorID", SqlDbType.VarChar, 500, ancestorID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 500, remark);
            // The creator and creation date come from the caller, not from SystemUsers or
            // getdate().
            pl.addParameter("@CreateUserID", SqlDbType.Int, 0, userID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 0, createDate);
            return ToResult(DataSource.Execute(strSql, pl));
        }

        /// <summary>
        /// 修改分类
        /// </summary>
        public Result edit(int id, string code, string name, string parentID, string orderID, string remark, string layerID, string ancestorID)
        {
            // Unlike Add, this writes AncestorID exactly as given, so the caller supplies the full
            // path including this class's own ID; the paths of child classes are not touched here.
            string strSql = @"update Wygl_Charge_ChargeItem_Class set ClassCode=@ClassCode,ClassName=@ClassName,ParentClassID=@ParentClassID,
                              OrderID=@OrderID,Remark=@Remark,LayerID=@LayerID,AncestorID=@AncestorID where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassCode", SqlDbType.VarChar, 50, code);
            pl.addParameter("@ClassName", SqlDbType.VarChar, 100, name);
            pl.addParameter("@ParentClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(parentID));
            pl.addParameter("@OrderID", SqlDbType.Int, 0, PublicFuction.CNullToInt(orderID));
            pl.addParameter("@Remark", SqlDbType.VarChar, 500, remark);
            pl.addParameter("@LayerID", SqlDbType.Int, 0, PublicFuction.CNullToInt(layerID));
            pl.addParameter("@AncestorID", SqlDbType.VarChar, 500, ancestorID);
            pl.addParameter("@ID", SqlDbType.Int, 0, id);
            return ToResult(DataSource.Execute(strSql, pl));
        }

        /// <summary>
        /// 分类代号是否已被其它分类使用
        /// </summary>
        public bool HasCode(string code, string id)
        {
            // ID<>@ID leaves out the class being edited, so keeping its own code is allowed; for a
            // new class, pass an ID that matches no row.
            string strSql = "select count(1) from Wygl_Charge_ChargeItem_Class with(nolock) where ClassCode=@ClassCode and ID<>@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassCode", SqlDbType.VarChar, 50, code);
            pl.addParameter("@ID", SqlDbType.Int, 0, PublicFuction.CNullToInt(id));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            // Returns true only when at least one other class already uses the code.
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 得到某分类的下级分类（树的子节点，按排序号）
        /// </summary>
        public DataTable GetByParentID(int parentID)
        {
            // Siblings are ordered by OrderID, with ID breaking ties, so their order is stable.
            string strSql = "select * from Wygl_Charge_ChargeItem_Class with(nolock) where ParentClassID=@ParentClassID order by OrderID,ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentClassID", SqlDbType.Int, 0, parentID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        private static Result ToResult(ReturnCode rc)
        {
            Result r = new Result();
            // A Code of 0 or more counts as success, and Message carries the Summary whether or
            // not the call succeeded.
            r.Res = rc.Code >= 0;
            r.Message = rc.Summary;
            return r;
        }
    }
}

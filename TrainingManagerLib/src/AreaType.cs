/*
 * Reads and changes rows of TR_Organization, the table that AreaTree loads into a hierarchy. Plain
 * listings are built as SQL text. Permission lookups go through the TR_Organization_Get stored
 * procedure with the current user's ID added. Add and edit run SQL batches inside a transaction,
 * and delete runs a procedure, each reporting its outcome as a ReturnCode.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using BelleRia.Base;

namespace TrainingManagerLib
{
    /// <summary>
    /// 地域维护
    /// </summary>
    public class AreaType
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AreaType()
        {
        }

        /// <summary>
        /// 获取全部地区信息
        /// </summary>
        /// <returns></returns>
        public DataTable FindAll()
        {
            // Unfiltered, and sorted by OrderStr, the same order Query uses.
            string strSql = " Select * From TR_Organization WITH(NOLOCK) Order By OrderStr";
            DataTable DTable = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DTable);
            return DTable;
        }

        /// <summary>
        /// 取得组织管理权限
        /// </summary>
        public DataTable GetManageArea(long ORGID)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@ORGID", ORGID);
            return GetManageArea(ht);
        }

        /// <summary>
        /// 取得组织管理权限
        /// </summary>
        public DataTable GetManageArea(Hashtable ht)
        {
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            // The signed-in user's ID is always added, so the rows returned depend on who is
            // calling.
            pl.addParameter("@UserID",SqlDbType.BigInt,0,BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.RunProc("TR_Organization_Get",pl,dt);
            return dt;
        }

        /// <summary>
        /// 根据组织ID获取拥有使用权限的组织
        /// </summary>
        public DataTable GetPowerArea(long ORGID)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@ORGID", ORGID);
            // Differs from GetManageArea(long) only by also passing @Power=1 to
            // TR_Organization_Get.
            ht.Add("@Power", 1);
            return GetManageArea(ht);
        }

        /// <summary>
        /// 核对是否具有当前组织的管理权限
        /// </summary>
        public ReturnCode CheckORG(long ORGID)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@ORGID", ORGID);
            ht.Add("@Power", 1);
            DataTable DTable = GetManageArea(ht);
            ReturnCode rc = new ReturnCode();
            // Starts at 100. An empty result turns it into -10 with a refusal message; otherwise
            // Data2Code fills rc from the returned table.
            rc.Code = 100;
            if (DTable.Rows.Count <= 0)
            {                
                rc.Code = -10;
                rc.Summary = "您没有当前组织的管理权限!";
            }
            else
            {
                PublicFunction.Data2Code(DTable, ref rc);
            }
            return rc;
        }

        /// <summary>
        /// 查询机构
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Condition is spliced in after Where 1=1, so it must begin with And or Or. Null and
            // an empty string both return every row.
            string strSql = " Select A.* From TR_Organization A WITH(NOLOCK)  Where 1=1";
            if (Condition != null)
            {
                strSql = strSql + Condition;
            }
            strSql = strSql + "Order By A.OrderStr";
            DataTable Dt = new DataTable();
            BelleRia.DataSource.Query(strSql,null,Dt);
            return Dt;
        }

        /// <summary>
        /// 增加机构
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {            
            // The new row's Layer is its parent's Layer plus one, so a parent at layer 2 gives 3.
            // When no row matches @ParentID, the Select assigns nothing, @Layer stays null and
            // IsNull makes the layer 1. ht must supply @ORGName, @ParentID and @OrderID.
            string strSql = "Begin Transaction \nDeclare @Layer int \nSelect @Layer=IsNull(Layer,0)+1 From TR_Organization WITH(NOLOCK) Where ID=@ParentID \nInsert Into TR_Organization(ORGName,ParentID,Layer,OrderID,CreateUserID) \nSelect @ORGName,@ParentID,IsNull(@Layer,1),@OrderID,@CreateUserID \n";            
            strSql = strSql + "Commit Transaction";
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            // The creator comes from the web session, so this needs a live HttpContext whose
            // session holds UserID. Del and GetManageArea use SystemUsers.UserID instead.
            pl.addParameter("@CreateUserID",SqlDbType.BigInt,0,HttpContext.Current.Session["UserID"].ToString());
            ReturnCode myCode = BelleRia.DataSource.Execute(strSql, pl);
            return myCode;
        }

        /// <summary>
        /// 修改机构
        /// </summary>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            string strSql = "Begin Transaction \nUpdate TR_Organization Set ORGName=@ORGName,OrderID=@OrderID,UpdateUserID=@UpdateUserID,UpdateTime=GetDate() \nWhere ID=@ID  \n";
            strSql = strSql + "Commit Transaction";           
            // Adds to the caller's Hashtable; Hashtable.Add throws ArgumentException if ht already
            // contains @ID.
            ht.Add("@ID", ID);
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UpdateUserID",SqlDbType.BigInt,0,HttpContext.Current.Session["UserID"].ToString());
            ReturnCode myCode = BelleRia.DataSource.Execute(strSql, pl);
            return myCode;
        }

        /// <summary>
        /// 删除机构
        /// </summary>
        public ReturnCode Del(string CID)
        {
            ReturnCode rCode = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht.Add("@CID", CID);
            ht.Add("@UserID",BelleRia.Ado.SystemUsers.UserID);
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dtReturn = new DataTable();
            // The procedure's result is then passed through Data2Code together with the rows it
            // returned.
            rCode = BelleRia.DataSource.RunProc("TR_Organization_Del",pl,dtReturn);
            PublicFunction.Data2Code(dtReturn, ref rCode);
            return rCode;
        }
    }
}

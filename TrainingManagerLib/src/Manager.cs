/*
 * Manages TR_Manager rows, each tying a user to an organization. Listing is done by a SQL query
 * that adds organization, department, user and creator names. Search, add and delete go through
 * stored procedures that also receive the current user's ID, and their results are read back into
 * a ReturnCode or DataTable.
 */
using System.Data;
using System.Collections;
using BelleRia.Base;
using BelleRia.Ado;

namespace TrainingManagerLib
{
    /// <summary>
    /// 负责人
    /// </summary>
    public class Manager: BelleRia.BusinessBase
    {
        public Manager():base("TR_Manager")        
	    {
        }

        /// <summary>
        /// 负责人查询
        /// </summary>
        /// <param name="Conditon"></param>
        public DataTable Query(string Conditon)
        {
            // ORGName reads '集团总部' when ORGID is null or 0, and otherwise the organization's
            // AncestorName. Left joins keep managers whose organization, user or department row is
            // missing. Conditon is appended after Where 1=1, so it must start with And or Or.
            string strSql = @" Select A.*,
Case When IsNull(A.ORGID,0)=0 Then '集团总部' Else O.AncestorName End As ORGName, 
D.AncestorName,U.UserName,U.Account,U1.UserName As CreateUserName 
From TR_Manager A WITH(NOLOCK) 
Left Join TR_Organization O WITH(NOLOCK) On A.ORGID=O.ID 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Left Join System_Department D WITH(NOLOCK) On U.DepartmentID=D.DepartmentID 
Left Join System_Users U1 WITH(NOLOCK) On A.CreateUserID=U1.UserID 
Where 1=1 
";
            if (Conditon != null)  strSql = strSql + Conditon;
            // Newest IDs first.
            strSql = strSql + "  Order by A.ID Desc  ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 负责人查询
        /// </summary>
        /// <param name="ht">查询参数</param>
        public DataTable QueryManage(Hashtable ht)
        {
            DataTable dtReturn = new DataTable();
            // Writes @UserID into the caller's Hashtable, so passing the same ht a second time
            // makes Hashtable.Add throw ArgumentException. The same applies in Add.
            ht.Add("@UserID",BelleRia.Ado.SystemUsers.UserID);
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            BelleRia.DataSource.RunProc("TR_Manager_Search",pl,dtReturn);
            return dtReturn;
        }

        /// <summary>
        /// 添加负责人
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rCode = new ReturnCode();
            ht.Add("@UserID",BelleRia.Ado.SystemUsers.UserID);
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dtReturn = new DataTable();
            rCode = BelleRia.DataSource.RunProc("TR_Manager_Add",pl,dtReturn);
            // Data2Code reads the procedure's returned rows into rCode after the call's own result
            // is stored.
            BelleRia.Base.PublicFunction.Data2Code(dtReturn, ref rCode);
            return rCode;
        }

        /// <summary>
        /// 删除负责人
        /// </summary>
        public ReturnCode Del(string CID)
        {
            ReturnCode rCode = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht.Add("@CID", CID);
            ht.Add("@UserID",BelleRia.Ado.SystemUsers.UserID);
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dtReturn = new DataTable();
            rCode = BelleRia.DataSource.RunProc("TR_Manager_Del",pl,dtReturn);
            PublicFunction.Data2Code(dtReturn, ref rCode);
            return rCode;
        }
    }
}

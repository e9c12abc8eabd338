/*
 * Wraps workflow business queries and one deletion behind the DataSource layer. Most methods fill
 * a ParameterList and run a stored procedure into a fresh DataTable inside a try with an empty
 * catch, so any failure returns the table as it stands, usually empty. QueryUserBPM instead runs
 * an inline parameterized query and lets exceptions reach the caller. The methods share no state
 * and need no call order.
 */
namespace PrideNex.BPMGlobal
{
    using BelleRia;
    using BelleRia.Base;
    using System.Collections;
    using System.Data;

    public class Business2BPM
    {
        public DataTable QueryBPM(Hashtable ht)//查询   
        {
            DataTable dar = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                // Missing keys become an empty string for BusinessCode and UserID but "0" for ID
                // and IsBack. Those two go through CNullToInt and back to text, so the procedure
                // receives digits in a varchar parameter.
                parameterList.addParameter("@BusinessCode", SqlDbType.VarChar, 0x7d0, ht["@BusinessCode"] != null ? ht["@BusinessCode"].ToString() : "");//业务代码
                parameterList.addParameter("@UserID", SqlDbType.VarChar, 0x7d0, ht["@UserID"] != null ? ht["@UserID"].ToString() : "");//操作员
                parameterList.addParameter("@ID", SqlDbType.VarChar, 0x7d0, ht["@ID"] != null ? BelleRia.Base.PublicFuction.CNullToInt(ht["@ID"]).ToString() : "0");//指定ID
                parameterList.addParameter("@IsBack", SqlDbType.VarChar, 0x7d0, ht["@IsBack"] != null ? BelleRia.Base.PublicFuction.CNullToInt(ht["@IsBack"]).ToString() : "0");

                DataSource.RunProc("HR_BPM_Query", parameterList, dar);
            }
            catch { }

            return dar;
        }

        /// <summary>
        /// 查询业务(用户BPM主表) 
        /// </summary>
        /// <returns></returns>
        public DataTable QueryUserBPM(int BusinessCode, int BusinessID)
        {
            // Both values are bound as Int parameters rather than concatenated into the text, and
            // rows come back newest ID first.
            string strSql = "" + "Select A.* From WF_BusinessUserBPM A \n Where A.BusinessCode=@BusinessCode And A.BusinessID=@BusinessID \n";
            strSql = strSql + " Order By A.ID Desc \n";

            ParameterList para = new ParameterList();

            para.addParameter("@BusinessCode", SqlDbType.Int, 0, BusinessCode);
            para.addParameter("@BusinessID", SqlDbType.Int, 0, BusinessID);
            DataTable dt = new DataTable();

            DataSource.Query(strSql, para, dt);
            return dt;

        }

        public DataTable QueryBPMForLmgl(Hashtable ht)//查询   
        {
            DataTable dar = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                // Every entry becomes a varchar parameter named by its key, so keys must carry the
                // @ prefix and match the procedure's parameters. A null value throws on ToString,
                // the catch absorbs it, and the procedure is not run.
                foreach (DictionaryEntry item in ht)
                {
                    parameterList.addParameter(item.Key.ToString(), SqlDbType.VarChar, 0x7d0, item.Value.ToString());
                }               
                
                DataSource.RunProc("HR_BPM_Query", parameterList, dar);
            }
            catch { }

            return dar;
        }

        public DataTable QueryBPMForSales(Hashtable ht)//查询   
        {
            DataTable dar = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                foreach (DictionaryEntry item in ht)
                {
                    parameterList.addParameter(item.Key.ToString(), SqlDbType.VarChar, 0x7d0, item.Value.ToString());
                }                
                // Same pattern as QueryBPMForLmgl, but against the sales procedure.
                DataSource.RunProc("Sales_BPM_Query", parameterList, dar);
            }
            catch { }

            return dar;
        }

        public DataTable DelBusiness(int TaskID)//删除实例   
        {
            DataTable dar = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
                // Requires a web request whose session holds UserID. Otherwise the lookup throws,
                // the catch absorbs it, and nothing is deleted.
                parameterList.addParameter("@UserID", SqlDbType.VarChar, 0x7d0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_BPM_BusinessDel", parameterList, dar);
            }
            catch { }

            return dar;
        }

    }
}

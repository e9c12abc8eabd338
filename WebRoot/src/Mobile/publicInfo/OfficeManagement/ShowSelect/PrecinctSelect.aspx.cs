/*
 * Loads the projects visible to the session user by calling the CRM_HouseInfo_GetProjByUserID
 * procedure and leaves the rows as JSON in resultJson. A DBAccessID query value above zero sends
 * the call through a decrypted per-database connection; otherwise it uses the default connection.
 * A session without a positive UserID gets an empty table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;
using Newtonsoft.Json;

namespace WebRoot.Mobile.publicInfo.OfficeManagement.ShowSelect
{
    /// <summary>
    /// 移动端-项目选择
    /// </summary>
    public partial class PrecinctSelect : System.Web.UI.Page
    {
        protected long DBAccessID = 0;
        protected int NoPower = 0;
        protected string resultJson = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            string PrecinctIDs = PublicFuction.CNullToStr(Request.QueryString["PrecinctIDs"]);
            DBAccessID = PublicFuction.CNullToInt64(Request.QueryString["DBAccessID"]);
            // The NoPower query value counts only for super operators; for everyone else it is
            // forced to 0.
            NoPower = new PublicFrame(Session).IsSuperOperator() ? PublicFuction.CNullToInt(Request.QueryString["NoPower"]) : 0;
            if (PublicFuction.CNullToInt64(Session["UserID"]) <= 0)
            {
                // The empty DataTable serializes to an empty JSON array, so the page still
                // receives valid JSON.
                resultJson = JsonConvert.SerializeObject(new DataTable());
                return;
            }

            DataTable _tb = new DataTable();
            ParameterList _params = new ParameterList();
            // When NoPower is 1, user ID 1 replaces the session user.
            _params.addParameter("@UserID",  SqlDbType.BigInt, 8, NoPower == 1 ? 1L : PublicFuction.CNullToInt64(Session["UserID"]));
            _params.addParameter("@PrecinctIDs", SqlDbType.VarChar, 0, PrecinctIDs);
            //项目调用
            if (PublicFuction.CNullToInt(DBAccessID) > 0)
            {
                DataSource.RunProc(DBConnection(PublicFuction.CNullToInt(DBAccessID)), "CRM_HouseInfo_GetProjByUserID", _params, _tb);
            }
            else 
            {
                DataSource.RunProc("CRM_HouseInfo_GetProjByUserID", _params, _tb);
            }
            
            resultJson = JsonConvert.SerializeObject(_tb);
        }


        /// <summary>
        /// 初始化项目DB连接
        /// </summary>
        public SqlConnection DBConnection(int dBAccessID)
        {
            //初始化各项目数据连接
            string myAdoRecord = new DBAccessPageUrl().GetServerConnStringByDBID(dBAccessID);
            // The stored connection string is decrypted before use, and the connection is returned
            // without being opened here.
            SqlConnection DbConnection = new SqlConnection(PublicFuction.Decrypt(myAdoRecord));
            return DbConnection;

        }

    }
}

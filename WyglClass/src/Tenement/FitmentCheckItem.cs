/*
 * Sets up, reads and deletes the inspection items attached to a house, optionally narrowed to one
 * fit-out stage, all through stored procedures run with DataSource.RunProc. Save and Save2 both
 * write through Wygl_Tenement_FitmentCheckItem_Insert. GetByHouseID and GetByStageID both read
 * through Wygl_Tenement_FitmentCheckItem_GetByHouseID_Setting. The save methods take the creating
 * user from the current web session.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Web;

namespace WyglClass.Tenement
{
    public class FitmentCheckItem
    {
        public ReturnCode Delete(long checkItemID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CheckItemID", System.Data.SqlDbType.BigInt, 8, checkItemID);
            ReturnCode r = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_Delete", p);
            // Maps the procedure's two known failure codes to readable summaries; any other code
            // keeps whatever summary came back.
            if (r.Code == -9010)
                r.Summary = "删除失败！巡检项目ID有误。";
            if (r.Code == -9020)
                r.Summary = "删除失败！当前巡检项目含有详细巡检数据。";
            return r;
        }


        /// <summary>
        /// 设置巡查项目
        /// </summary>
        public ReturnCode Save(long houseID, string attachStr)
        {
            // A houseID of 0 or less is refused with code -1 before any database call.
            // HttpContext.Current and Session["UserID"] must both be set, otherwise the ToString
            // call below throws NullReferenceException.
            ReturnCode r = new ReturnCode();
            if (houseID<=0)
            {
                r.Code = -1;
                r.Summary = "房产不能为空";
                return r;
            }
            ParameterList p = new ParameterList();
            p.addParameter("@houseID", System.Data.SqlDbType.BigInt, 8, houseID);
            p.addParameter("@AttachStr", System.Data.SqlDbType.NVarChar, -1, attachStr);
            p.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            r = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_Insert", p);
            return r;
        }
        /// <summary>
        /// 根据houseID获取设置的巡查项目
        /// </summary>
        public DataTable GetByHouseID(long houseID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseID);
            DataSet ds = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_GetByHouseID_Setting", p, ds);
            if (r.Code <= -9010)
            {
                r.Summary = p.getParameter(0).Value.ToString();
            }
            // Returns the first result table; ds.Tables[0] throws IndexOutOfRangeException if the
            // procedure returns no result set.
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据houseID和StageID获取设置的巡查项目
        /// </summary>
        public DataTable GetByStageID(long houseID, long StageID)
        {
            // Same procedure as GetByHouseID, with @StageID added to narrow the items to one
            // stage.
            ParameterList p = new ParameterList();
            p.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseID);
            p.addParameter("@StageID", System.Data.SqlDbType.BigInt, 8, StageID);
            DataSet ds = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_GetByHouseID_Setting", p, ds);
            if (r.Code <= -9010)
            {
                r.Summary = p.getParameter(0).Value.ToString();
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据阶段设置巡查项目
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="StageID"></param>
        /// <param name="attachStr"></param>
        /// <returns></returns>
        public ReturnCode Save2(long houseID,long StageID, string attachStr)
        {
            // Only StageID is checked here; houseID is passed on as given, and the same session
            // requirement as Save applies.
            ReturnCode r = new ReturnCode();
            if (StageID <= 0)
            {
                r.Code = -1;
                r.Summary = "装修阶段ID不存在,请重新保存！";
                return r;
            }
            ParameterList p = new ParameterList();
            p.addParameter("@houseID", System.Data.SqlDbType.BigInt, 8, houseID);
            p.addParameter("@StageID", System.Data.SqlDbType.BigInt, 8, StageID);
            p.addParameter("@AttachStr", System.Data.SqlDbType.NVarChar, -1, attachStr);
            p.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            r = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_Insert", p);
            return r;
        }
    }
}

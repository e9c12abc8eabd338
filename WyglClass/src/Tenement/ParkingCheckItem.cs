/*
 * Wraps four stored procedures for a park's inspection items: saving a batch passed as one string,
 * reading items by park or by plan, and deleting one item. Each method builds a ParameterList and
 * hands it to DataSource.RunProc. The read and delete methods put an @ErrMsg output slot first, so
 * when the returned code is -9010 or lower the text at index 0 becomes the ReturnCode summary.
 */
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 说明:巡检项的业务处理
    /// </summary>
    public class ParkingCheckItem
    {
        /// <summary>
        /// 保存巡检项
        /// </summary>
        public ReturnCode Save(long parkingID, string saveStr)
        {
            ReturnCode rc = new ReturnCode();
            // A park ID of zero or less returns code -1 with a message, before the session is read
            // or any procedure runs.
            if (parkingID <= 0)
            {
                rc.Code = -1;
                rc.Summary = "园区不能为空";
                return rc;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParkingID", System.Data.SqlDbType.BigInt, 8, parkingID);
            pl.addParameter("@SaveStr", System.Data.SqlDbType.VarChar, -1, saveStr);
            // The creating user is read from the current web session's "UserID" entry, so Save
            // needs an HTTP request whose session holds that value.
            pl.addParameter("@CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_Save", pl);
            return rc;
        }

        /// <summary>
        /// 根据园区查出来巡检项
        /// </summary>
        public DataTable GetByParkingID(long parkingID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ParkingID", System.Data.SqlDbType.Int, 4, parkingID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_GetByParkingID_Setting", pl, ds);
            // The summary is only set on this local ReturnCode; the method returns the first
            // result table either way.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            // Indexing table 0 relies on the procedure returning at least one result set.
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据计划获取对应园区巡检项信息
        /// </summary>
        public DataTable GetByPlanID(long planID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@PlanID", System.Data.SqlDbType.Int, 4, planID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_GetByPlanID", pl, ds);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            // With no result set, a negative code is raised as an exception carrying the summary;
            // otherwise an empty table is returned, so callers never receive null.
            if (ds.Tables.Count == 0)
            {
                if (rc.Code < 0)
                    throw new System.Exception(rc.Summary);
                return new DataTable();
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 删除巡检项
        /// </summary>
        public ReturnCode Delete(long checkItemID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@CheckItemID", System.Data.SqlDbType.BigInt, 8, checkItemID);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_Delete", pl);
            // Same rule as the reads, but @ErrMsg here holds up to 100 characters, and the
            // ReturnCode goes back to the caller.
            if (rc.Code <= -9010)
                rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }
    }
}

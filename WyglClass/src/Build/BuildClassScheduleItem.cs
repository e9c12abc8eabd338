/*
 * Wraps three stored procedures for the question items of a classification maintenance schedule.
 * Save sends one string of items for a schedule ID. GetByClassScheduleID reads the items back as a
 * table. Delete removes one item by its own ID. Each method builds a fresh ParameterList and calls
 * BelleRia.DataSource.RunProc. The read and delete calls add an error-message output parameter
 * first, so it sits at index 0 and can be read after the call.
 */
using BelleRia.Base;

namespace WyglClass.Build
{
    /// <summary>
    /// 建筑物问题单（绩效考核巡检问题项）
    /// </summary>
    public class BuildClassScheduleItem
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="classScheduleID"></param>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode Save(long classScheduleID, string saveStr)
        {
            ReturnCode ret = new ReturnCode();
            // Zero or negative IDs are rejected before any database call, returning Code -1 with
            // the message in Summary.
            if (classScheduleID <= 0)
            {
                ret.Code = -1;
                ret.Summary = "分类维保方案ID不能为空。";
                return ret;
            }
            ParameterList parms = new ParameterList();
            parms.addParameter("@ClassScheduleID", System.Data.SqlDbType.BigInt, 8, classScheduleID);
            parms.addParameter("@SaveStr", System.Data.SqlDbType.VarChar, -1, saveStr);
            // The creating user comes from the web session, so Save needs a current HTTP request
            // whose session holds UserID.
            parms.addParameter("@CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            ret = BelleRia.DataSource.RunProc("Wygl_Build_BuildClassScheduleItem_Save", parms);
            return ret;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="ClassScheduleID"></param>
        /// <returns></returns>
        public System.Data.DataTable GetByClassScheduleID(long ClassScheduleID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            para.addParameter("@ClassScheduleID", System.Data.SqlDbType.Int, 4, ClassScheduleID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode result = BelleRia.DataSource.RunProc("Wygl_Build_BuildClassScheduleItem_GetByClassScheduleID", para, ds);
            // When the procedure reports a code of -9010 or lower, an empty table is returned
            // instead of ds.Tables[0].
            if (result.Code <= -9010)
            {
                result.Summary = para.getParameter(0).Value.ToString();
                return new System.Data.DataTable();
            }
            else
                return ds.Tables[0];
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="classScheduleItemID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long classScheduleItemID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            para.addParameter("@ClassScheduleItemID", System.Data.SqlDbType.BigInt, 8, classScheduleItemID);
            ReturnCode result = BelleRia.DataSource.RunProc("Wygl_Build_BuildClassScheduleItem_Delete", para);
            // For codes of -9010 or lower, the @ErrMsg output replaces Summary, so the caller gets
            // the procedure's message; it is parameter 0 because it was added first.
            if (result.Code <= -9010)
                result.Summary = para.getParameter(0).Value.ToString();
            return result;
        }
    }
}

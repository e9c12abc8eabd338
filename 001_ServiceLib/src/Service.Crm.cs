using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务单：服务管理页面（收费修改、升级查询、来电报表、回访问卷）调用的成员
    /// </summary>
    public partial class Service
    {
        #region 服务收费
        /// <summary>
        /// 收费明细能否修改、删除的判定结果
        /// </summary>
        public class ChargeCode
        {
            /// <summary>
            /// true 允许
            /// </summary>
            public bool code = false;

            /// <summary>
            /// 不允许时的原因
            /// </summary>
            public string message = "";
        }

        /// <summary>
        /// 取一条服务收费明细（SR_Services_ChargeDetail）
        /// </summary>
        public DataTable GetServicesChargeDetailByid(string id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("SELECT *,ID AS ChargeDetailID FROM SR_Services_ChargeDetail WITH(NOLOCK) WHERE ID=@ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 判定收费明细能否修改或删除（已生成收费单据的不能动），由存储过程按返回值判定：大于 0 允许
        /// </summary>
        /// <param name="type">1 修改、0 删除</param>
        public ChargeCode GetChargeDelorEdit(string chargeDetailID, string precinctID, string serviceID, int type, string chargeID, string money)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargeDetailID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(chargeDetailID));
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(precinctID));
            paramList.addParameter("@ServiceID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(serviceID));
            paramList.addParameter("@Type", SqlDbType.Int, 4, type);
            paramList.addParameter("@ChargeID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(chargeID));
            paramList.addParameter("@Money", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(money));
            ReturnCode rc = DataSource.RunProc("SR_Services_ChargeDelorEdit", paramList);
            ChargeCode result = new ChargeCode();
            result.code = rc.Code > 0;
            result.message = rc.Code > 0 ? "" : (string.IsNullOrEmpty(rc.Summary) ? rc.Message : rc.Summary);
            return result;
        }
        #endregion

        #region 升级服务单查询
        /// <summary>
        /// 升级服务单分页查询；返回两张表：第一张为当前页数据，第二张的 num 列为总条数
        /// </summary>
        public DataSet GetServiceUpgrade(long precinctID, string customerRoomName, string contactNameOrTypeName, long userID, string beginTime, string serviceTypeName,
            string endTime, int typeID, int levelID, long serviceState, int currentPage, int pageSize)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            paramList.addParameter("@CustomerRoomName", SqlDbType.NVarChar, 200, customerRoomName ?? "");
            paramList.addParameter("@ContactNameOrTypeName", SqlDbType.NVarChar, 200, contactNameOrTypeName ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@BeginTime", SqlDbType.VarChar, 30, beginTime ?? "");
            paramList.addParameter("@ServiceTypeName", SqlDbType.NVarChar, 200, serviceTypeName ?? "");
            paramList.addParameter("@EndTime", SqlDbType.VarChar, 30, endTime ?? "");
            paramList.addParameter("@TypeID", SqlDbType.Int, 4, typeID);
            paramList.addParameter("@LevelID", SqlDbType.Int, 4, levelID);
            paramList.addParameter("@ServiceState", SqlDbType.BigInt, 8, serviceState);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@OperatorID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("SR_Services_GetUpgradeList", paramList, ds);
            return ds;
        }
        #endregion

        #region 来电报表
        /// <summary>
        /// 用户可管理的机构（FatherDepartmentID、DepartmentName）
        /// </summary>
        public DataTable GetDepartmentByUser(long userID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_GetDepartmentByUser", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 客户关系（RelationName、Value）
        /// </summary>
        public DataTable GetRelation()
        {
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_GetRelation", null, dt);
            return dt;
        }

        /// <summary>
        /// 机构下用户可管理的管理处
        /// </summary>
        public DataTable GetPrecinctByUserAndDepartment(long userID, long departmentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, departmentID);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_GetPrecinctByUserAndDepartment", paramList, dt);
            return dt;
        }
        #endregion

        #region 回访问卷
        /// <summary>
        /// 服务单的房屋、联系人（HouseName、precinctID、ContactName、ContactPhone、CustomerRoomID、CustomerRoomName）
        /// </summary>
        public DataTable GetServiceID(string businessID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(businessID));
            DataTable dt = new DataTable();
            DataSource.Query("SELECT a.ID,a.PrecinctID,h.HouseName,a.ContactName,a.ContactPhone,a.CustomerRoomID,a.CustomerRoomName FROM SR_Services a WITH(NOLOCK) LEFT JOIN House h WITH(NOLOCK) ON h.ID=a.PrecinctID WHERE a.ID=@ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 管理处进行中的问卷方案（SurveyPlanID、SurveyPlanName）
        /// </summary>
        public DataTable GetSurveyPlan(long precinctID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT DISTINCT a.ID AS SurveyPlanID,a.PlanName AS SurveyPlanName FROM Quality_SurveyPlan a WITH(NOLOCK) INNER JOIN Quality_SurveyPlan_Target b WITH(NOLOCK) ON a.ID=b.SurveyPlanID WHERE b.TargetID=@PrecinctID AND a.Status=1", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 登记服务单的回访问卷，返回新记录ID（失败为 0）
        /// </summary>
        public long InsetSurveyPlan(ServiceSurveyPlanE_SaveObject obj)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BusinessID", SqlDbType.BigInt, 8, obj.BusinessID);
            paramList.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, obj.SurveyPlanID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, obj.PrecinctID);
            paramList.addParameter("@CustomerRoomID", SqlDbType.BigInt, 8, obj.CustomerRoomID);
            paramList.addParameter("@CustomerRoomName", SqlDbType.NVarChar, 200, obj.CustomerRoomName ?? "");
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 100, obj.CustomerName ?? "");
            paramList.addParameter("@LinkPhone", SqlDbType.NVarChar, 100, obj.LinkPhone ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paramList.addParameter("@NewID", SqlDbType.BigInt, 8);
            ReturnCode rc = DataSource.RunProc("SR_ServiceSurveyPlan_Insert", paramList);
            return rc.Code > 0 ? PublicFuction.CNullToInt64(paramList.getParameter(paramList.ParametersCount - 1).Value) : 0;
        }
        #endregion
    }
}

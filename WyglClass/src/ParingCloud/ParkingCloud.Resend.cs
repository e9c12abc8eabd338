using BelleRia;
using BelleRia.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// 停车场系统车辆数据下发、车位延期，及下发失败记录的补发与错误信息配置
    /// 停车场系统地址取 web.config appSettings["ParkingSystemUrl"]
    /// 失败记录表 Wygl_Charge_ParkingCloudErrorRecord，错误信息配置表 Wygl_Charge_ParkingCloudErrorMsg，回执类型参数 30259501
    /// </summary>
    public partial class ParkingCloud
    {
        /// <summary>
        /// 租户数据库连接串（为空时用当前数据库）
        /// </summary>
        private string subConnStr = string.Empty;

        public ParkingCloud()
        {
        }

        /// <summary>
        /// 指定租户数据库（加密的连接串，同 DBAccess.ConnStr）
        /// </summary>
        public ParkingCloud(string connStr)
        {
            subConnStr = string.IsNullOrEmpty(connStr) ? string.Empty : PublicFuction.Decrypt(connStr);
        }

        #region 数据访问
        private ReturnCode QueryData(string sql, ParameterList plist, DataTable dt)
        {
            if (string.IsNullOrEmpty(subConnStr))
            {
                return DataSource.Query(sql, plist, dt);
            }
            using (SqlConnection conn = new SqlConnection(subConnStr))
            {
                return DataSource.Query(conn, sql, plist, dt);
            }
        }

        /// <summary>
        /// 分页查询：dataSql 的结果为 Tables[0]，countSql 的总数为 Tables[1]
        /// </summary>
        private DataSet QueryPage(string dataSql, string countSql, ParameterList plist)
        {
            DataTable dtData = new DataTable();
            DataTable dtCount = new DataTable();
            ReturnCode rc = QueryData(dataSql, plist, dtData);
            if (rc.Code >= 0)
            {
                rc = QueryData(countSql, null, dtCount);
            }
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dtData);
            ds.Tables.Add(dtCount);
            return ds;
        }

        private ReturnCode ExecuteSql(string sql, ParameterList plist)
        {
            if (string.IsNullOrEmpty(subConnStr))
            {
                return DataSource.Execute(sql, plist);
            }
            using (SqlConnection conn = new SqlConnection(subConnStr))
            {
                return DataSource.Execute(conn, sql, plist);
            }
        }
        #endregion

        #region 停车场系统下发
        /// <summary>
        /// 下发事件类型 → 回执类型(30259501)：0车牌变更→3，1车牌临时变更→4，2车辆资料下发→5，3车辆长租变更→1；车位延期为2
        /// </summary>
        public static string EventTypeToSyncType(int eventType)
        {
            switch (eventType)
            {
                case 0: return "3";
                case 1: return "4";
                case 2: return "5";
                case 3: return "1";
                default: return "2";
            }
        }

        private static string EventTypeToMethod(int eventType)
        {
            switch (eventType)
            {
                case 0: return "car.plate.change";
                case 1: return "car.plate.tempchange";
                case 2: return "car.info.issue";
                default: return "car.rent.change";
            }
        }

        /// <summary>
        /// 车位下的车辆（autoRecordID>0 时只取该车辆）
        /// </summary>
        private DataTable GetParkingCars(long autoRecordID, long houseID)
        {
            string sql = @" select a.ID,a.AutoID,a.CarOwnerCustomerName,a.CarOwnerPhone,
convert(varchar(10),a.ParkingExpiryBeginDate,120) as ParkingExpiryBeginDate,convert(varchar(10),a.ParkingExpiryEndDate,120) as ParkingExpiryEndDate,
b.ID as ParkingSpaceID,b.HouseName as ParkingSpaceName,b.PrecinctID
from CRM_HouseInfo b with(nolock)
left join Wygl_Tenement_AutoRecord a with(nolock) on a.ParkingSpaceID=b.ID and a.IsUsing=1 and (@AutoRecordID=0 or a.ID=@AutoRecordID)
where b.ID=@HouseID ";
            ParameterList plist = new ParameterList();
            plist.addParameter("@AutoRecordID", SqlDbType.BigInt, 0, autoRecordID);
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            DataTable dt = new DataTable();
            QueryData(sql, plist, dt);
            return dt;
        }

        /// <summary>
        /// 组织下发报文：{"method":..,"info":{precinctID,parkingSpaceID,parkingSpaceName,...,"cars":[...]}}
        /// </summary>
        public static string BuildCarDataJson(string method, DataTable dtCars, string calcStartDate, string calcEndDate)
        {
            List<object> cars = new List<object>();
            foreach (DataRow dr in dtCars.Rows)
            {
                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["AutoID"])))
                {
                    continue;
                }
                cars.Add(new
                {
                    carNum = PublicFuction.CNullToStr(dr["AutoID"]),
                    ownerName = PublicFuction.CNullToStr(dr["CarOwnerCustomerName"]),
                    phone = PublicFuction.CNullToStr(dr["CarOwnerPhone"]),
                    beginDate = string.IsNullOrEmpty(calcStartDate) ? PublicFuction.CNullToStr(dr["ParkingExpiryBeginDate"]) : calcStartDate,
                    endDate = string.IsNullOrEmpty(calcEndDate) ? PublicFuction.CNullToStr(dr["ParkingExpiryEndDate"]) : calcEndDate
                });
            }
            DataRow first = dtCars.Rows[0];
            return JsonConvert.SerializeObject(new
            {
                method = method,
                info = new
                {
                    precinctID = PublicFuction.CNullToStr(first["PrecinctID"]),
                    parkingSpaceID = PublicFuction.CNullToStr(first["ParkingSpaceID"]),
                    parkingSpaceName = PublicFuction.CNullToStr(first["ParkingSpaceName"]),
                    cars = cars
                }
            });
        }

        /// <summary>
        /// 发送到停车场系统并解析回执；不能解析的回执（如网络错误文本）作为失败返回
        /// </summary>
        private ParkingSystemResponse PostToParkingSystem(string json)
        {
            string url = System.Configuration.ConfigurationManager.AppSettings["ParkingSystemUrl"];
            if (string.IsNullOrEmpty(url))
            {
                return new ParkingSystemResponse() { resCode = "-1", resMsg = "未配置停车场系统地址" };
            }
            dbLog.LogMessage("停车场系统下发json:" + json);
            string result = DoHttpPost.DoPostJson(json, url);
            dbLog.LogMessage("停车场系统返回:" + result);
            return ParkingSystemResponse.Parse(result);
        }

        /// <summary>
        /// 下发失败时记录，供补发
        /// </summary>
        private void AddErrorRecord(string syncType, long precinctID, long parkingSpaceID, string autoID, string json, ParkingSystemResponse rsp, string calcStartDate, string calcEndDate, string delayType)
        {
            //错误信息取配置（回执类型+错误编码），未配置时用停车场系统的回执信息
            string errorMsg = PublicFuction.CNullToStr(rsp.resMsg);
            DataTable dtMsg = new DataTable();
            ParameterList msgList = new ParameterList();
            msgList.addParameter("@SyncType", SqlDbType.VarChar, 20, syncType);
            msgList.addParameter("@ErrorCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(rsp.resCode));
            QueryData(" select top 1 ErrorMsg from Wygl_Charge_ParkingCloudErrorMsg with(nolock) where SyncType=@SyncType and ErrorCode=@ErrorCode order by ID desc ", msgList, dtMsg);
            if (dtMsg.Rows.Count > 0)
            {
                errorMsg = PublicFuction.CNullToStr(dtMsg.Rows[0]["ErrorMsg"]);
            }
            string sql = @" insert into Wygl_Charge_ParkingCloudErrorRecord(PrecinctID,ParkingSpaceID,AutoID,SyncType,ErrorJson,ErrorCode,ErrorMsg,CalcStartDate,CalcEndDate,DelayType,Status,CreateUserID,CreateTime)
values(@PrecinctID,@ParkingSpaceID,@AutoID,@SyncType,@ErrorJson,@ErrorCode,@ErrorMsg,@CalcStartDate,@CalcEndDate,@DelayType,0,@UserID,getdate()) ";
            ParameterList plist = new ParameterList();
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            plist.addParameter("@ParkingSpaceID", SqlDbType.BigInt, 0, parkingSpaceID);
            plist.addParameter("@AutoID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(autoID));
            plist.addParameter("@SyncType", SqlDbType.VarChar, 20, syncType);
            plist.addParameter("@ErrorJson", SqlDbType.NVarChar, 0, json);
            plist.addParameter("@ErrorCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(rsp.resCode));
            plist.addParameter("@ErrorMsg", SqlDbType.NVarChar, 500, errorMsg);
            plist.addParameter("@CalcStartDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(calcStartDate));
            plist.addParameter("@CalcEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(calcEndDate));
            plist.addParameter("@DelayType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(delayType));
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = ExecuteSql(sql, plist);
            if (rc.Code < 0)
            {
                dbLog.LogMessage("停车场系统下发失败记录保存失败：" + rc.Summary);
            }
        }

        /// <summary>
        /// 车位延期（续费/退费后的有效期）下发停车场系统
        /// </summary>
        /// <param name="houseId">车位ID</param>
        /// <param name="carNo">车牌（空时为车位下在用车辆）</param>
        /// <param name="calcStartDate">计费开始日期</param>
        /// <param name="calcEndDate">计费结束日期</param>
        /// <param name="delayType">延期类型：1缴费延期，2退费</param>
        public ParkingSystemResponse PostCarDelaySystem(string houseId, string carNo, string calcStartDate, string calcEndDate, string delayType)
        {
            DataTable dtCars = GetParkingCars(0, PublicFuction.CNullToInt64(houseId));
            if (dtCars.Rows.Count == 0)
            {
                return new ParkingSystemResponse() { resCode = "-1", resMsg = "车位[" + houseId + "]不存在" };
            }
            DataRow first = dtCars.Rows[0];
            string carNum = string.IsNullOrEmpty(carNo) ? PublicFuction.CNullToStr(first["AutoID"]) : carNo;
            string json = JsonConvert.SerializeObject(new
            {
                method = "car.delay",
                info = new
                {
                    precinctID = PublicFuction.CNullToStr(first["PrecinctID"]),
                    parkingSpaceID = PublicFuction.CNullToStr(first["ParkingSpaceID"]),
                    parkingSpaceName = PublicFuction.CNullToStr(first["ParkingSpaceName"]),
                    carNum = carNum,
                    calcStartDate = calcStartDate,
                    calcEndDate = calcEndDate,
                    delayType = delayType
                }
            });
            ParkingSystemResponse rsp = PostToParkingSystem(json);
            if (rsp.resCode != "0")
            {
                AddErrorRecord("2", PublicFuction.CNullToInt64(first["PrecinctID"]), PublicFuction.CNullToInt64(first["ParkingSpaceID"]), carNum, json, rsp, calcStartDate, calcEndDate, delayType);
            }
            return rsp;
        }

        /// <summary>
        /// 车辆数据下发停车场系统，返回 “回执编码|回执信息”，编码0为成功
        /// </summary>
        /// <param name="autoRecordID">车辆记录ID，0为车位下全部在用车辆</param>
        /// <param name="houseID">车位ID</param>
        /// <param name="eventType">0车牌变更，1车牌临时变更，2车辆资料下发，3车辆长租变更</param>
        public string PostDataToParkingSystem(long autoRecordID, long houseID, int eventType)
        {
            return PostCarData(autoRecordID, houseID, eventType, "", "", "");
        }

        /// <summary>
        /// 开发商赠送车位费导入后下发停车场系统（有效期取费用明细的计费期间），成功后费用明细标记已抛送(IsCarPush=1)
        /// </summary>
        /// <param name="autoRecordID">车辆记录ID，0为车位下全部在用车辆</param>
        /// <param name="houseID">车位ID</param>
        /// <param name="eventType">同 PostDataToParkingSystem</param>
        /// <param name="delayType">延期类型</param>
        /// <param name="chargeDetailID">费用明细ID(Wygl_Charge_CustomerChargeDetail)</param>
        public string PostDataToParkingSystemDevelop(long autoRecordID, long houseID, int eventType, int delayType, long chargeDetailID)
        {
            DataTable dtDetail = new DataTable();
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.BigInt, 0, chargeDetailID);
            QueryData(" select convert(varchar(10),CalcStartDate,120) as CalcStartDate,convert(varchar(10),CalcEndDate,120) as CalcEndDate from Wygl_Charge_CustomerChargeDetail with(nolock) where ID=@ID ", plist, dtDetail);
            string calcStartDate = dtDetail.Rows.Count > 0 ? PublicFuction.CNullToStr(dtDetail.Rows[0]["CalcStartDate"]) : "";
            string calcEndDate = dtDetail.Rows.Count > 0 ? PublicFuction.CNullToStr(dtDetail.Rows[0]["CalcEndDate"]) : "";
            string result = PostCarData(autoRecordID, houseID, eventType, calcStartDate, calcEndDate, delayType.ToString());
            if (result.Split('|')[0] == "0" && dtDetail.Rows.Count > 0)
            {
                plist = new ParameterList();
                plist.addParameter("@ID", SqlDbType.BigInt, 0, chargeDetailID);
                ExecuteSql(" update Wygl_Charge_CustomerChargeDetail set IsCarPush=1 where ID=@ID ", plist);
            }
            return result;
        }

        private string PostCarData(long autoRecordID, long houseID, int eventType, string calcStartDate, string calcEndDate, string delayType)
        {
            DataTable dtCars = GetParkingCars(autoRecordID, houseID);
            if (dtCars.Rows.Count == 0)
            {
                return "-1|车位[" + houseID + "]不存在";
            }
            string json = BuildCarDataJson(EventTypeToMethod(eventType), dtCars, calcStartDate, calcEndDate);
            ParkingSystemResponse rsp = PostToParkingSystem(json);
            if (rsp.resCode != "0")
            {
                DataRow first = dtCars.Rows[0];
                AddErrorRecord(EventTypeToSyncType(eventType), PublicFuction.CNullToInt64(first["PrecinctID"]), houseID, PublicFuction.CNullToStr(first["AutoID"]), json, rsp, calcStartDate, calcEndDate, delayType);
            }
            return rsp.resCode + "|" + rsp.resMsg;
        }
        #endregion

        #region 下发失败记录
        /// <summary>
        /// 下发失败记录（未补发），按行号分页：Tables[0] 数据，Tables[1] 总数
        /// </summary>
        /// <param name="sqlWhere">页面组织的条件（以 AND 开头，别名 a）</param>
        public DataSet QueryErrorMsgList(string sqlWhere, int RowBegin, int RowEnd)
        {
            string sql = @" select * from (
select a.ID,a.PrecinctID,p.HouseName as PrecinctName,a.ParkingSpaceID,h.HouseName as ParkingSpaceName,a.AutoID,a.SyncType,s.ParamValueName as SyncTypeName,
a.ErrorJson,a.ErrorCode,a.ErrorMsg,u.UserName as CreateUser,convert(varchar(19),a.CreateTime,120) as CreateTime,
a.CalcStartDate,a.CalcEndDate,a.DelayType,ROW_NUMBER() over(order by a.ID desc) as RowNum
from Wygl_Charge_ParkingCloudErrorRecord a with(nolock)
left join CRM_HouseInfo p with(nolock) on p.ID=a.PrecinctID
left join CRM_HouseInfo h with(nolock) on h.ID=a.ParkingSpaceID
left join System_ParamValue s with(nolock) on s.ParamTypeID='30259501' and s.ParamValue=a.SyncType
left join System_Users u with(nolock) on u.UserID=a.CreateUserID
where a.Status=0 " + sqlWhere + @" ) t where t.RowNum between @RowBegin and @RowEnd order by t.RowNum ";
            string countSql = " select count(1) from Wygl_Charge_ParkingCloudErrorRecord a with(nolock) where a.Status=0 " + sqlWhere;
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowBegin", SqlDbType.Int, 0, RowBegin);
            plist.addParameter("@RowEnd", SqlDbType.Int, 0, RowEnd);
            return QueryPage(sql, countSql, plist);
        }

        /// <summary>
        /// 补发后标记失败记录已处理
        /// </summary>
        public void UpdateRecordStatus(int id)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.Int, 0, id);
            ExecuteSql(" update Wygl_Charge_ParkingCloudErrorRecord set Status=1,UpdateTime=getdate() where ID=@ID ", plist);
        }

        /// <summary>
        /// 重发本库中所有未补发的失败记录（同列表页补发）
        /// </summary>
        public void AutoPostFailedData()
        {
            DataTable dt = new DataTable();
            QueryData(" select ID,ParkingSpaceID,AutoID,SyncType,CalcStartDate,CalcEndDate,DelayType from Wygl_Charge_ParkingCloudErrorRecord with(nolock) where Status=0 order by ID ", null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    int eventType = SyncTypeToEventType(PublicFuction.CNullToStr(dr["SyncType"]));
                    if (eventType == -1)
                    {
                        PostCarDelaySystem(PublicFuction.CNullToStr(dr["ParkingSpaceID"]), PublicFuction.CNullToStr(dr["AutoID"]), PublicFuction.CNullToStr(dr["CalcStartDate"]), PublicFuction.CNullToStr(dr["CalcEndDate"]), PublicFuction.CNullToStr(dr["DelayType"]));
                    }
                    else
                    {
                        PostDataToParkingSystem(0, PublicFuction.CNullToInt64(dr["ParkingSpaceID"]), eventType);
                    }
                    UpdateRecordStatus(PublicFuction.CNullToInt(dr["ID"]));
                }
                catch (Exception ex)
                {
                    dbLog.LogException("停车场系统自动补发失败，记录ID：" + PublicFuction.CNullToStr(dr["ID"]), ex);
                }
            }
        }

        /// <summary>
        /// 回执类型 → 下发事件类型（-1 为车位延期）
        /// </summary>
        public static int SyncTypeToEventType(string syncType)
        {
            switch (syncType)
            {
                case "4": return 1;
                case "3": return 0;
                case "5": return 2;
                case "1": return 3;
                default: return -1;
            }
        }
        #endregion

        #region 错误信息配置
        /// <summary>
        /// 错误信息配置，按行号分页：Tables[0] 数据，Tables[1] 总数
        /// </summary>
        /// <param name="sqlWhere">页面组织的条件（以 AND 开头，别名 a）</param>
        public DataSet QueryErrorMsg(string sqlWhere, int RowBegin, int RowEnd)
        {
            string sql = @" select * from (
select a.ID,a.SyncType,s.ParamValueName as SyncTypeName,a.ErrorCode,a.ErrorMsg,ROW_NUMBER() over(order by a.ID desc) as RowNum
from Wygl_Charge_ParkingCloudErrorMsg a with(nolock)
left join System_ParamValue s with(nolock) on s.ParamTypeID='30259501' and s.ParamValue=a.SyncType
where 1=1 " + sqlWhere + @" ) t where t.RowNum between @RowBegin and @RowEnd order by t.RowNum ";
            string countSql = " select count(1) from Wygl_Charge_ParkingCloudErrorMsg a with(nolock) where 1=1 " + sqlWhere;
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowBegin", SqlDbType.Int, 0, RowBegin);
            plist.addParameter("@RowEnd", SqlDbType.Int, 0, RowEnd);
            return QueryPage(sql, countSql, plist);
        }

        /// <summary>
        /// 单条错误信息配置
        /// </summary>
        public DataTable QueryErrorMsg(int editId)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.Int, 0, editId);
            DataTable dt = new DataTable();
            QueryData(" select ID,SyncType,ErrorCode,ErrorMsg from Wygl_Charge_ParkingCloudErrorMsg with(nolock) where ID=@ID ", plist, dt);
            return dt;
        }

        /// <summary>
        /// 新增(editId=0)或修改错误信息配置，成功返回 1
        /// </summary>
        public string AddEditErrorMsg(int editId, string syncType, string errorCode, string errorMsg)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.Int, 0, editId);
            plist.addParameter("@SyncType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(syncType));
            plist.addParameter("@ErrorCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(errorCode));
            plist.addParameter("@ErrorMsg", SqlDbType.NVarChar, 500, PublicFuction.CNullToStr(errorMsg));
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            string sql = editId > 0
                ? " update Wygl_Charge_ParkingCloudErrorMsg set SyncType=@SyncType,ErrorCode=@ErrorCode,ErrorMsg=@ErrorMsg,UpdateUserID=@UserID,UpdateTime=getdate() where ID=@ID "
                : " insert into Wygl_Charge_ParkingCloudErrorMsg(SyncType,ErrorCode,ErrorMsg,CreateUserID,CreateTime) values(@SyncType,@ErrorCode,@ErrorMsg,@UserID,getdate()) ";
            ReturnCode rc = ExecuteSql(sql, plist);
            return rc.Code < 0 ? rc.Summary : "1";
        }

        /// <summary>
        /// 删除错误信息配置（逗号分隔的ID），成功返回 1
        /// </summary>
        public string DeleteRecord(string editIds)
        {
            List<string> ids = new List<string>();
            foreach (string id in (editIds ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long parsedId;
                if (long.TryParse(id.Trim(), out parsedId))
                {
                    ids.Add(parsedId.ToString());
                }
            }
            if (ids.Count == 0)
            {
                return "1";
            }
            ReturnCode rc = ExecuteSql(" delete from Wygl_Charge_ParkingCloudErrorMsg where ID in(" + string.Join(",", ids.ToArray()) + ") ", null);
            return rc.Code < 0 ? rc.Summary : "1";
        }
        #endregion
    }

    /// <summary>
    /// 停车场系统回执：resCode 0 为成功
    /// </summary>
    public class ParkingSystemResponse
    {
        public string resCode { get; set; }
        public string resMsg { get; set; }

        /// <summary>
        /// 解析回执 JSON；不是回执 JSON 时（如网络错误文本）为失败 -1，信息为原文
        /// </summary>
        public static ParkingSystemResponse Parse(string result)
        {
            ParkingSystemResponse rsp = null;
            try
            {
                rsp = JsonConvert.DeserializeObject<ParkingSystemResponse>(result);
            }
            catch (Exception)
            {
                rsp = null;
            }
            if (rsp == null || string.IsNullOrEmpty(rsp.resCode))
            {
                rsp = new ParkingSystemResponse() { resCode = "-1", resMsg = result };
            }
            return rsp;
        }
    }
}

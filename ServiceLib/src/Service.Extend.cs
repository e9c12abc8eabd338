/*
 * Creates, reads and synchronises service orders. add generates the order number and inserts the
 * row in one SQL batch, then returns the new identity. Get supplies the row that both LS push
 * methods map into SR_Service_SyncInfoToLS and post as JSON. The info push hands back LS's work
 * code, UpdateFServicecode stores it in FServicecode, and the state push later sends that column.
 * The close-request query and the BPM result logs pass their arguments to DataSource and return
 * its results unchanged.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务单：新建、读取、附件、结案与第三方（LS、BPM）对接
    /// </summary>
    public partial class Service : BusinessBase
    {
        #region 新建服务单
        /// <summary>
        /// 新建服务单，返回新服务单ID；服务单号由 Services_GetServiceID 按项目和流程生成，与已有单号重复时顺延
        /// </summary>
        /// <param name="ServiceState">流程启动时的状态</param>
        /// <param name="ReserveField1">预留（调用方均传空串，不写入）</param>
        /// <param name="ReserveField2">预留（调用方均传空串，不写入）</param>
        /// <returns>新服务单ID；执行无结果时为 -1</returns>
        public long add(long PrecinctID, string CustomerID, string CustomerTypeID, string CustomerName, string CustomerRoomID, string CustomerRoomName,
            string ContactName, string ContactPhone, string ContactAddress, string BuildServicesType, string ServiceKind, int ServiceTypeID, string ServiceLevel,
            string Sources, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate, DateTime ReceptionDate, int ReceptionUserID,
            long ReportPhoto, string ReportPhotoID, string PrecinctRoom, decimal IntegralNum, string IsRepeat, string Priority, DateTime CreateDate, int CreateUserID,
            string Remark, string ServiceState, string ReserveField1, string FlowID, string ReserveField2,
            string MultiServiceTypeID = "", int IsWarranty = 0, int IsTitle = 0)
        {
            // Services_GetServiceID fills a prefix in @ServiceID, a counter in @id and a digit
            // count in @ServiceIDLen. The number is the prefix plus the last @ServiceIDLen digits
            // of 1000000+@id. Example: prefix "SV", id 42, length 4 turns 1000042 into "0042",
            // giving "SV0042". If that number exists, the loop tries 43, 44 and so on until it
            // finds a free one. A length above 7 returns the whole 1000000+@id, leading 1
            // included.
            string sql = @" declare @ServiceID varchar(50),@id int,@ServiceIDLen int 
 Exec Services_GetServiceID @PrecinctID=@PrecinctID,@FlowID=@FlowID,@id=@id output,@ServiceID=@ServiceID output,@ServiceIDLen=@ServiceIDLen output 
 While Exists(Select 1 From SR_Services with(nolock) Where ServicesID=(@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen))) 
 Begin 
     Set @id=IsNull(@id,0)+1 
 End 
 Select @ServiceID=@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) 
 insert into SR_Services(ServicesID,PrecinctID,CustomerID,CustomerTypeID,CustomerName,CustomerRoomID,CustomerRoomName,ContactName,ContactPhone,ContactAddress,
 BuildServicesType,ServiceKind,ServiceTypeID,ServiceLevel,Sources,Title,Content,AppointDate,ExpectedDate,ReceptionDate,ReceptionUserID,
 ReportPhoto,ReportPhotoID,PrecinctRoom,IntegralNum,IsRepeat,Priority,CreateDate,CreateUserID,Remark,ServiceState,FlowID,MultiServiceTypeID,IsWarranty,IsTitle,LastTime) 
 values(@ServiceID,@PrecinctID,@CustomerID,@CustomerTypeID,@CustomerName,@CustomerRoomID,@CustomerRoomName,@ContactName,@ContactPhone,@ContactAddress,
 @BuildServicesType,@ServiceKind,@ServiceTypeID,@ServiceLevel,@Sources,@Title,@Content,@AppointDate,@ExpectedDate,@ReceptionDate,@ReceptionUserID,
 @ReportPhoto,@ReportPhotoID,@PrecinctRoom,@IntegralNum,@IsRepeat,@Priority,@CreateDate,@CreateUserID,@Remark,@ServiceState,@FlowID,@MultiServiceTypeID,@IsWarranty,@IsTitle,GetDate()) 
 Select SCOPE_IDENTITY() As ID ";
            ParameterList pars = new ParameterList();
            // PrecinctID and FlowID both drive number generation in the batch and are stored on
            // the row. String IDs are converted with CNullToInt64.
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pars.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(FlowID));
            pars.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
            pars.addParameter("@CustomerTypeID", SqlDbType.VarChar, 50, CustomerTypeID ?? "");
            pars.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName ?? "");
            pars.addParameter("@CustomerRoomID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerRoomID));
            pars.addParameter("@CustomerRoomName", SqlDbType.VarChar, 500, CustomerRoomName ?? "");
            pars.addParameter("@ContactName", SqlDbType.VarChar, 200, ContactName ?? "");
            pars.addParameter("@ContactPhone", SqlDbType.VarChar, 200, ContactPhone ?? "");
            pars.addParameter("@ContactAddress", SqlDbType.VarChar, 500, ContactAddress ?? "");
            pars.addParameter("@BuildServicesType", SqlDbType.VarChar, 50, BuildServicesType ?? "");
            pars.addParameter("@ServiceKind", SqlDbType.VarChar, 50, ServiceKind ?? "");
            pars.addParameter("@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);
            pars.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel ?? "");
            pars.addParameter("@Sources", SqlDbType.VarChar, 50, Sources ?? "");
            pars.addParameter("@Title", SqlDbType.VarChar, 8000, Title ?? "");
            pars.addParameter("@Content", SqlDbType.VarChar, 8000, Content ?? "");
            pars.addParameter("@AppointDate", SqlDbType.DateTime, 0, AppointDate);
            pars.addParameter("@ExpectedDate", SqlDbType.DateTime, 0, ExpectedDate);
            pars.addParameter("@ReceptionDate", SqlDbType.DateTime, 0, ReceptionDate);
            pars.addParameter("@ReceptionUserID", SqlDbType.BigInt, 0, ReceptionUserID);
            pars.addParameter("@ReportPhoto", SqlDbType.BigInt, 0, ReportPhoto);
            pars.addParameter("@ReportPhotoID", SqlDbType.VarChar, 500, ReportPhotoID ?? "");
            pars.addParameter("@PrecinctRoom", SqlDbType.VarChar, 500, PrecinctRoom ?? "");
            pars.addParameter("@IntegralNum", SqlDbType.Decimal, 0, IntegralNum);
            // IsRepeat and Priority fall back to "0" on null, while the other text fields fall
            // back to "".
            pars.addParameter("@IsRepeat", SqlDbType.VarChar, 10, IsRepeat ?? "0");
            pars.addParameter("@Priority", SqlDbType.VarChar, 10, Priority ?? "0");
            pars.addParameter("@CreateDate", SqlDbType.DateTime, 0, CreateDate);
            pars.addParameter("@CreateUserID", SqlDbType.BigInt, 0, CreateUserID);
            pars.addParameter("@Remark", SqlDbType.VarChar, 8000, Remark ?? "");
            pars.addParameter("@ServiceState", SqlDbType.VarChar, 10, ServiceState ?? "");
            pars.addParameter("@MultiServiceTypeID", SqlDbType.VarChar, 500, MultiServiceTypeID ?? "");
            pars.addParameter("@IsWarranty", SqlDbType.Int, 0, IsWarranty);
            pars.addParameter("@IsTitle", SqlDbType.Int, 0, IsTitle);

            DataTable dt = new DataTable();
            // Query runs the whole batch. A negative return code raises an Exception carrying
            // rtc.Summary, so callers see failure as an exception rather than a return value.
            ReturnCode rtc = DataSource.Query(sql, pars, dt);
            if (rtc.Code < 0)
            {
                throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", rtc.Summary));
            }
            // The first cell comes from the batch's final SELECT SCOPE_IDENTITY(), the identity of
            // this insert. With no row returned, the method gives -1.
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return -1;
        }
        #endregion

        #region 读取
        /// <summary>
        /// 按ID读取服务单
        /// </summary>
        public DataTable Get(long BusinessID)
        {
            ParameterList pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            // An unknown ID gives an empty table. Both LS push methods rely on Rows.Count to
            // detect that case.
            DataSource.Query("Select * From SR_Services WITH(NOLOCK) Where ID=@ID", pars, dt);
            return dt;
        }

        /// <summary>
        /// 获得工单状态（不取费用）
        /// </summary>
        public int GetServiceState(long ID)
        {
            // Delegates to the overload that also reports costs through a ref argument. The cost
            // is discarded and the state is cast to int.
            decimal costs = 0;
            return (int)GetServiceState(ID, ref costs);
        }

        /// <summary>
        /// 附件列表（System_File 中该附件ID的文件）
        /// </summary>
        public DataTable getfilename(long FileID)
        {
            return new SystemFile().QueryFile(FileID);
        }

        /// <summary>
        /// 结案申请（SR_ServiceClose）连同服务单信息；strWhere 为以 And 开头、以 A 为服务单别名的条件
        /// </summary>
        public DataTable findServiceClose(string strWhere)
        {
            // The inner join on SR_ServiceClose keeps only services that have a close request, and
            // a service appears once per close row. The other joins are left joins, so a missing
            // company, type, level, source or project leaves those columns null. The level must
            // also match the type's StyleID. strWhere is appended after "where 1=1", so it must
            // start with And; an empty string returns every close request.
            string sql = @"select A.*,cl.SubmitTitle,cl.SubmitReason,cl.TaskContent,cl.SubmitDetail,cl.SubmitDate,cl.SubmitUser,cl.FileID,
 pc.CompanyName PurveyCompanyName,P.LevelName LevelName,f.ServiceTypeName,h.ParamValueName SourcesName,
 convert(varchar(20),house.ID) ProjectCode,house.HouseName myProjectName
 from SR_Services A WITH(NOLOCK)
 inner join SR_ServiceClose cl WITH(NOLOCK) on cl.ServiceID=A.ID
 left join CRM_PurveyCompany pc WITH(NOLOCK) on cl.PurveyCompanyID=pc.ID
 left join SR_ServiceType f WITH(NOLOCK) on A.ServiceTypeID=f.ServiceTypeID
 left join SR_ServiceLevel P WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=f.StyleID
 left join System_ParamValue h WITH(NOLOCK) on A.Sources=h.ParamValueID and h.ParamTypeID='3015'
 left join CRM_HouseInfo house WITH(NOLOCK) on house.ID=A.PrecinctID
 where 1=1 " + strWhere;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        #region 第三方BPM审批结果
        /// <summary>
        /// 记录结案申请在第三方BPM的审批结果
        /// </summary>
        public ReturnCode AddServicesCloselog_Create(string BOID, bool Success, int ProcInstID, string Message)
        {
            ParameterList pars = new ParameterList();
            pars.addParameter("@BOID", SqlDbType.VarChar, 50, BOID ?? "");
            pars.addParameter("@Success", SqlDbType.Bit, 0, Success);
            pars.addParameter("@ProcInstID", SqlDbType.Int, 0, ProcInstID);
            pars.addParameter("@Message", SqlDbType.VarChar, 8000, Message ?? "");
            // The procedure's ReturnCode is returned unchanged. Success is bound as Bit, and null
            // text becomes "".
            return DataSource.RunProc("Services_CloseLog_Create", pars);
        }

        /// <summary>
        /// 记录业务单据（BSID 业务类型，BOID 单据ID）在第三方BPM的审批结果
        /// </summary>
        public ReturnCode AddServicesThirdBPMlog_Create(string BSID, string BOID, bool Success, int ProcInstID, string Message)
        {
            ParameterList pars = new ParameterList();
            pars.addParameter("@BSID", SqlDbType.VarChar, 50, BSID ?? "");
            pars.addParameter("@BOID", SqlDbType.VarChar, 50, BOID ?? "");
            pars.addParameter("@Success", SqlDbType.Bit, 0, Success);
            pars.addParameter("@ProcInstID", SqlDbType.Int, 0, ProcInstID);
            pars.addParameter("@Message", SqlDbType.VarChar, 8000, Message ?? "");
            return DataSource.RunProc("Services_ThirdBPMLog_Create", pars);
        }
        #endregion

        #region LS 同步
        /// <summary>
        /// 把服务单推送到 LS 系统（DoHttpPost.DoPostJsonForLS 签名发送，地址 appSettings["LSSyncInfoUrl"] 接在系统参数 60204041 第1项之后），sCode 返回 LS 的工单号（应答 JSON 的 WorkCode）
        /// </summary>
        public ReturnCode PostToLSForSyncInfo(Hashtable param, ref string sCode)
        {
            ReturnCode rc = new ReturnCode();
            // The URL comes from appSettings. A missing URL or an ID with no row returns Code -1
            // and a reason before any HTTP call. When both fail, the missing-URL reason is
            // reported.
            string url = ConfigurationManager.AppSettings["LSSyncInfoUrl"];
            DataTable dt = Get(PublicFuction.CNullToInt64(param["ID"]));
            if (string.IsNullOrEmpty(url) || dt.Rows.Count == 0)
            {
                rc.Code = -1;
                rc.Summary = string.IsNullOrEmpty(url) ? "未配置LS接口地址" : "服务单不存在";
                return rc;
            }
            DataRow dr = dt.Rows[0];
            SR_Service_SyncInfoToLS info = new SR_Service_SyncInfoToLS();
            info.outWorkId = PublicFuction.CNullToStr(dr["ID"]);
            info.WorkCode = PublicFuction.CNullToStr(dr["ServicesID"]);
            info.content = PublicFuction.CNullToStr(dr["Content"]);
            info.linkmanName = PublicFuction.CNullToStr(dr["ContactName"]);
            info.linkmanMobile = PublicFuction.CNullToStr(dr["ContactPhone"]);
            info.location = PublicFuction.CNullToStr(dr["CustomerRoomName"]);
            info.reportTime = PublicFuction.CNullToDate(dr["ReceptionDate"], "yyyy-MM-dd HH:mm:ss");
            info.recordState = PublicFuction.CNullToStr(dr["ServiceState"]);
            // The entity is serialised with Newtonsoft.Json and posted. ReceptionDate is formatted
            // by CNullToDate with the pattern "yyyy-MM-dd HH:mm:ss".
            string result = DoHttpPost.DoPostJsonForLS(JsonConvert.SerializeObject(info), url);
            // An empty response leaves sCode empty. A non-empty response must parse as a JSON
            // object, or JObject.Parse throws out of this method. The code is read from WorkCode
            // first, then from workCode.
            JObject json = string.IsNullOrEmpty(result) ? null : JObject.Parse(result);
            JToken code = json == null ? null : (json["WorkCode"] ?? json["workCode"]);
            sCode = code == null ? string.Empty : code.ToString();
            // Code is 100 whatever LS answered. Summary holds the raw response for the caller to
            // inspect.
            rc.Code = 100;
            rc.Summary = result;
            return rc;
        }

        /// <summary>
        /// 把服务单状态推送到 LS 系统（DoHttpPost.DoPostJsonForLS 签名发送，地址 appSettings["LSSyncStateUrl"] 接在系统参数 60204041 第1项之后）
        /// </summary>
        public ReturnCode PostToLSForSyncServiceState(Hashtable param)
        {
            ReturnCode rc = new ReturnCode();
            string url = ConfigurationManager.AppSettings["LSSyncStateUrl"];
            DataTable dt = Get(PublicFuction.CNullToInt64(param["ID"]));
            if (string.IsNullOrEmpty(url) || dt.Rows.Count == 0)
            {
                rc.Code = -1;
                rc.Summary = string.IsNullOrEmpty(url) ? "未配置LS接口地址" : "服务单不存在";
                return rc;
            }
            SR_Service_SyncInfoToLS info = new SR_Service_SyncInfoToLS();
            info.outWorkId = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
            // WorkCode here is FServicecode, the column UpdateFServicecode writes, not ServicesID
            // as in PostToLSForSyncInfo. Until that code is stored, the column's existing value is
            // sent.
            info.WorkCode = PublicFuction.CNullToStr(dt.Rows[0]["FServicecode"]);
            info.recordState = PublicFuction.CNullToStr(dt.Rows[0]["ServiceState"]);
            // The response is not parsed; Code 100 and the raw text are returned as they are.
            rc.Summary = DoHttpPost.DoPostJsonForLS(JsonConvert.SerializeObject(info), url);
            rc.Code = 100;
            return rc;
        }

        /// <summary>
        /// 保存 LS 返回的工单号
        /// </summary>
        public ReturnCode UpdateFServicecode(long ServiceID, string FServicecode)
        {
            ParameterList pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.BigInt, 0, ServiceID);
            pars.addParameter("@FServicecode", SqlDbType.VarChar, 100, FServicecode ?? "");
            // Returns the ReturnCode from DataSource.Execute. A null code is stored as "".
            return DataSource.Execute("Update SR_Services Set FServicecode=@FServicecode Where ID=@ID", pars);
        }
        #endregion
    }
}

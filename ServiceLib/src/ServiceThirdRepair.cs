using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using ServiceLib.Entity;
using BelleRia.Base;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Diagnostics;
namespace ServiceLib
{
   public  class ServiceThirdRepair:BelleRia.BusinessBase
    {
        public ServiceThirdRepair()
            : base("SR_Service_ThirdRepair")
        {

        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
       public BelleRia.Base.ReturnCode Save(ref ServiceLib.Entity.ServiceThirdRepair e)
       {
           //添加附件GUID
           if (e.FileID == 0)
           {
               e.FileID = new BelleRia.Ado.SystemFile().getFileId();
           }
           ServiceLib.Mobile.Service sv = new ServiceLib.Mobile.Service();
           sv.SetFileID(e.FileID, "ServiceThirdRepair");
           BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
           long tempID = 0;
           if (e.ID == 0)
           {
               rc = Add(e,ref tempID);
               e.ID = tempID;
           }
           else
           {
               string sql = @"
Declare @ParcelCode varchar(100)
Declare @ParcelName varchar(100)
Declare @ThirdPurveyMdmCode varchar(100)
Declare @JFPurveyMdmCode varchar(100)
Declare @YFPurveyMdmCode varchar(100)
select @ParcelCode = chr.MYProjectId,@ParcelName = chr.MYProjectName from crm_houseInfo_RelateToMY chr
left join CRM_HouseInfo hi on chr.ProjectId = hi.ResID
left join sr_services s on hi.ID = s.precinctID
left join sr_service_thirdrepair tr on s.ID = tr.BusinessID
where tr.ID = @ID
select @ThirdPurveyMdmCode = mdmcode from CRM_PurveyCompany where id = @ThirdPurveyID
select @JFPurveyMdmCode = mdmcode from CRM_PurveyCompany where id = @JFPurveyID
select @YFPurveyMdmCode = mdmcode from CRM_PurveyCompany where id = @YFPurveyID
Update SR_Service_ThirdRepair
Set 
ThirdContractID=@ThirdContractID
,JFContractID=@JFContractID
,YFContractID=@YFContractID
,ThirdPurveyID=@ThirdPurveyID
,JFPurveyID=@JFPurveyID
,YFPurveyID=@YFPurveyID
,ThirdApplyAmount=@ThirdApplyAmount
,JFDutyAmount=@JFDutyAmount
,YFDutyAmount=@YFDutyAmount
,YFBreakAmount=@YFBreakAmount
,rType=@rType
,dutyType=@dutyType
,IsWarranty=@IsWarranty
,FileID=@FileID
,ApplyUserID=@ApplyUserID
,ApplyUserName=@ApplyUserName
,ApplyDate=getdate()
,ParcelCode=@ParcelCode
,ParcelName=@ParcelName
,ThirdPurveyMdmCode=@ThirdPurveyMdmCode
,JFPurveyMdmCode=@JFPurveyMdmCode
,YFPurveyMdmCode=@YFPurveyMdmCode
,Remarks=@Remarks
Where ID=@ID;
";
               BelleRia.Base.ParameterList pl = new ParameterList();
               pl.addParameter("@ID", SqlDbType.BigInt, 0, e.ID);
               pl.addParameter("@ThirdContractID", SqlDbType.VarChar, 100, e.ThirdContractID);
               pl.addParameter("@JFContractID", SqlDbType.VarChar, 100, e.JFContractID);
               pl.addParameter("@YFContractID", SqlDbType.VarChar, 100, e.YFContractID);
               pl.addParameter("@ThirdPurveyID", SqlDbType.Int, 0, e.ThirdPurveyID);
               pl.addParameter("@JFPurveyID", SqlDbType.Int, 0, e.JFPurveyID);
               pl.addParameter("@YFPurveyID", SqlDbType.Int, 0, e.YFPurveyID);
               pl.addParameter("@ThirdApplyAmount", SqlDbType.Float, 0, e.ThirdApplyAmount);
               pl.addParameter("@JFDutyAmount", SqlDbType.Float, 0, e.JFDutyAmount);
               pl.addParameter("@YFDutyAmount", SqlDbType.Float, 0, e.YFDutyAmount);
               pl.addParameter("@YFBreakAmount", SqlDbType.Float, 0, e.YFBreakAmount);
               pl.addParameter("@rType", SqlDbType.Int, 0, e.rType);
               pl.addParameter("@dutyType", SqlDbType.Int, 0, e.dutyType);
               pl.addParameter("@IsWarranty", SqlDbType.Int, 0, e.IsWarranty);
               pl.addParameter("@FileID", SqlDbType.Int, 0, e.FileID);
               pl.addParameter("@ApplyUserID", SqlDbType.BigInt, 0, e.ApplyUserID);
               pl.addParameter("@ApplyUserName", SqlDbType.VarChar, 100, e.ApplyUserName);
               pl.addParameter("@Remarks", SqlDbType.VarChar, 2000, e.Remarks);
               rc = BelleRia.DataSource.Execute(sql, pl);
           }
           e.BPMKEY =  GetEnCodeStr(e.ID.ToString());
           return rc;
       }
       /// <summary>
       /// 添加
       /// </summary>
       /// <param name="e"></param>
       /// <param name="ID"></param>
       /// <returns></returns>
       public BelleRia.Base.ReturnCode Add(ServiceLib.Entity.ServiceThirdRepair e,ref long ID)
       {
           BelleRia.Base.ParameterList pl = new ParameterList();
           pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
           pl.addParameter("@ThirdContractID", SqlDbType.VarChar, 100, e.ThirdContractID);
           pl.addParameter("@JFContractID", SqlDbType.VarChar, 100, e.JFContractID);
           pl.addParameter("@YFContractID", SqlDbType.VarChar, 100, e.YFContractID);
           pl.addParameter("@ThirdPurveyID", SqlDbType.Int, 0, e.ThirdPurveyID);
           pl.addParameter("@JFPurveyID", SqlDbType.Int, 0, e.JFPurveyID);
           pl.addParameter("@YFPurveyID", SqlDbType.Int, 0, e.YFPurveyID);
           pl.addParameter("@ThirdApplyAmount", SqlDbType.Float, 0, e.ThirdApplyAmount);
           pl.addParameter("@JFDutyAmount", SqlDbType.Float, 0, e.JFDutyAmount);
           pl.addParameter("@YFDutyAmount", SqlDbType.Float, 0, e.YFDutyAmount);
           pl.addParameter("@YFBreakAmount", SqlDbType.Float, 0, e.YFBreakAmount);
           pl.addParameter("@rType", SqlDbType.Int, 0, e.rType);
           pl.addParameter("@dutyType", SqlDbType.Int, 0, e.dutyType);
           pl.addParameter("@IsWarranty", SqlDbType.Int, 0, e.IsWarranty);
           pl.addParameter("@FileID", SqlDbType.Int, 0, e.FileID);
           pl.addParameter("@ApplyUserID", SqlDbType.BigInt, 0, e.ApplyUserID);
           pl.addParameter("@ApplyUserName", SqlDbType.VarChar, 100, e.ApplyUserName);
           pl.addParameter("@Remarks", SqlDbType.VarChar, 2000, e.Remarks);

           string sql = @"
Declare @repairID bigint
Declare @ParcelCode varchar(100)
Declare @ParcelName varchar(100)
Declare @ThirdPurveyMdmCode varchar(100)
Declare @JFPurveyMdmCode varchar(100)
Declare @YFPurveyMdmCode varchar(100)
select @ParcelCode = chr.MYProjectId,@ParcelName = chr.MYProjectName from crm_houseInfo_RelateToMY chr
left join CRM_HouseInfo hi on chr.ProjectId = hi.ResID
left join sr_services s on hi.ID = s.precinctID
where s.ID=@BusinessID
select @ThirdPurveyMdmCode = mdmcode from CRM_PurveyCompany where id = @ThirdPurveyID
select @JFPurveyMdmCode = mdmcode from CRM_PurveyCompany where id = @JFPurveyID
select @YFPurveyMdmCode = mdmcode from CRM_PurveyCompany where id = @YFPurveyID

Insert Into SR_Service_ThirdRepair(
ApplyGUID,ParcelCode,ParcelName,BusinessID,ThirdContractID,JFContractID
,YFContractID,ThirdPurveyID,JFPurveyID,YFPurveyID,ThirdApplyAmount,JFDutyAmount
,YFDutyAmount,YFBreakAmount,rType,dutyType,IsWarranty,FileID
,ApplyUserID,ApplyUserName,ApplyDate,Remarks,ThirdPurveyMdmCode,JFPurveyMdmCode,YFPurveyMdmCode,ApplyStatus,BPMstatus
)
values
(
newid(),@ParcelCode,@ParcelName,@BusinessID,@ThirdContractID,@JFContractID
,@YFContractID,@ThirdPurveyID,@JFPurveyID,@YFPurveyID,@ThirdApplyAmount,@JFDutyAmount
,@YFDutyAmount,@YFBreakAmount,@rType,@dutyType,@IsWarranty,@FileID
,@ApplyUserID,@ApplyUserName,getdate(),@Remarks,@ThirdPurveyMdmCode,@JFPurveyMdmCode,@YFPurveyMdmCode,1,'Wait'
)
Select @repairID=SCOPE_IDENTITY()
Select @repairID As ID;
";
           DataTable dt = new DataTable();
           BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Query(sql, pl, dt);
           if (dt.Rows.Count > 0)
           {
               ID = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
           }
           return rc;
       }
       /// <summary>
       /// 根据业务ID获取索赔数据
       /// </summary>
       /// <param name="BusinessID"></param>
       /// <returns></returns>
       public DataTable Get(long BusinessID)
       {
           string sql = @"
Select 
tr.*,jfp.CompanyName JFPurveyName,yfp.CompanyName YFPurveyName,tp.CompanyName ThirdPurveyName
,jfc.ContractName JFContractName,yfc.ContractName YFContractName,tc.ContractName ThirdContractName
,jfc.ContractCode JFContractCode,yfc.ContractCode YFContractCode,tc.ContractCode ThirdContractCode
from SR_Service_ThirdRepair tr
left join CRM_PurveyCompany jfp on tr.JFPurveyID = jfp.ID
left join CRM_PurveyCompany yfp on tr.YFPurveyID = yfp.ID
left join CRM_PurveyCompany tp on tr.ThirdPurveyID = tp.ID
left join SR_Service_Contract jfc on tr.JFContractID = jfc.ContractID
left join SR_Service_Contract yfc on tr.YFContractID = yfc.ContractID
left join SR_Service_Contract tc on tr.ThirdContractID = tc.ContractID
 where tr.BusinessID = @BusinessID

";
           BelleRia.Base.ParameterList pl = new ParameterList();
           pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
           DataTable dt = new DataTable();
           BelleRia.DataSource.Query(sql, pl, dt);
           return dt;
       }
       /// <summary>
       /// 根据ID获取索赔数据
       /// </summary>
       /// <param name="ID"></param>
       /// <returns></returns>
       public DataTable GetByID(long ID)
       {
           string sql = @"
Select 
tr.*,jfp.CompanyName JFPurveyName,yfp.CompanyName YFPurveyName,tp.CompanyName ThirdPurveyName
,jfc.ContractName JFContractName,yfc.ContractName YFContractName,tc.ContractName ThirdContractName
,jfc.ContractCode JFContractCode,yfc.ContractCode YFContractCode,tc.ContractCode ThirdContractCode
from SR_Service_ThirdRepair tr
left join CRM_PurveyCompany jfp on tr.JFPurveyID = jfp.ID
left join CRM_PurveyCompany yfp on tr.YFPurveyID = yfp.ID
left join CRM_PurveyCompany tp on tr.ThirdPurveyID = tp.ID
left join SR_Service_Contract jfc on tr.JFContractID = jfc.ContractID
left join SR_Service_Contract yfc on tr.YFContractID = yfc.ContractID
left join SR_Service_Contract tc on tr.ThirdContractID = tc.ContractID
where tr.ID = @ID
";
           BelleRia.Base.ParameterList pl = new ParameterList();
           pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
           DataTable dt = new DataTable();
           BelleRia.DataSource.Query(sql, pl, dt);
           return dt;
       }
       /// <summary>
       /// 中标价解析
       /// </summary>
       /// <param name="ContractCode"></param>
       /// <returns></returns>
       public decimal GetZBJAmount(string ContractCode)
       {
           decimal Amount = 0;
           string url = new BelleRia.Ado.SystemParamValue().getParamValue("10000001", "7");//从参数中获取webserivce的url
           GetZbjAmount ws = new GetZbjAmount(url);
           string param = Newtonsoft.Json.JsonConvert.SerializeObject(new  // 定义请求体
           {
               ContractCode = ContractCode

           });
           string strResult = ws.Invoke(param);
           Newtonsoft.Json.Linq.JObject jOb = Newtonsoft.Json.Linq.JObject.Parse(strResult);   //转化成JObject
           Newtonsoft.Json.Linq.JObject jOb1 = Newtonsoft.Json.Linq.JObject.Parse(jOb["Result"].ToString());
           Amount =decimal.Parse(jOb1["KeyValue"].ToString());
           return Amount;
       }
       /// <summary>
       /// 获得其他金额
       /// </summary>
       /// <param name="ContractCode"></param>
       /// <returns></returns>
       public decimal GetOtherAmount(string ContractCode)
       {
           decimal Amount = 0;
           string sql = @"select isnull(sum(YFDutyAmount+YFBreakAmount),0) from sr_service_thirdrepair
                           tr left join SR_Service_Contract c on tr.YFContractID=c.ContractID
                           where c.ContractCode=@ContractCode and tr.BPMstatus in ('ToCheck','Rejected') ";
           BelleRia.Base.ParameterList pl = new ParameterList();
           pl.addParameter("@ContractCode", SqlDbType.VarChar, 100, ContractCode);
           DataTable dt = new DataTable();
           BelleRia.DataSource.Query(sql, pl, dt);
           if (dt.Rows.Count != 1)
           {
               throw new Exception("合同编码错误！");
           }
           string strAmount = dt.Rows[0][0].ToString();
              Amount = decimal.Parse(strAmount);
              return Amount;
           }
        
       #region 推送索赔数据/获得附件地址
       /// <summary>
       /// 推送索赔数据去ERP
       /// </summary>
       /// <param name="BusinessID"></param>
       /// <returns></returns>
       public bool PushApplyData(long BusinessID)
       {
           string url = new BelleRia.Ado.SystemParamValue().getParamValue("10000001", "8");//从参数中获取webserivce的url
           ApplyData apply = new ApplyData();
           DataTable dt = Get(BusinessID);
           NSList<ServiceLib.Entity.ServiceThirdRepair> sts = new NSList<ServiceLib.Entity.ServiceThirdRepair>(dt);
           ServiceLib.Entity.ServiceThirdRepair tr = sts[0];
           apply.ApplyAmount = tr.JFDutyAmount + tr.YFDutyAmount + tr.YFBreakAmount;
           apply.ApplyBy = tr.ApplyUserName;
           apply.ApplyDate=tr.ApplyDate.ToString();
           apply.ApplyGUID = tr.ApplyGUID;
           apply.ApplyTypeEnum =tr.rType;
           apply.ApplyType=Enum.GetName(typeof(ApplyTypeEnum),tr.rType);
           apply.DsfContractCode = tr.ThirdContractCode;
           apply.DsfContractName=tr.ThirdContractName;
           apply.DsfProviderCode = tr.ThirdPurveyMdmCode;
           apply.DsfProviderName=tr.ThirdPurveyName;
           apply.DutyType= Enum.GetName(typeof(DutyTypeEnum), tr.dutyType);
           apply.DutyTypeEnum = tr.dutyType;
           apply.IsMaintenanceRange = tr.IsWarranty;
           apply.JfContractCode = tr.JFContractCode;
           apply.JfContractName = tr.JFContractName;
           apply.JfDutyAmount = tr.JFDutyAmount;
           apply.JfProviderCode = tr.JFPurveyMdmCode;
           apply.JfProviderName = tr.JFPurveyName;
           apply.ParcelCode = tr.ParcelCode;
           apply.ParcelName =tr.ParcelName;
           apply.Remarks = tr.Remarks;
           apply.YfContractCode = tr.YFContractCode;
           apply.YfContractName = tr.YFContractName;
           apply.YfDutyAmount = tr.YFDutyAmount;
           apply.YfProviderCode = tr.YFPurveyMdmCode;
           apply.YfProviderName = tr.YFPurveyName;
           apply.YfPenaltyDeductMngFee = tr.YFBreakAmount;
           List<File> filelist=new List<File>();
           Service sv = new Service();
           if (tr.FileID > 0)
           {
               DataTable DT_File = sv.getfilename(tr.FileID);
               BelleRia.Ado.SystemFile.FileInfo fsize = new BelleRia.Ado.SystemFile.FileInfo();
               string s = HttpContext.Current.Request.Url.PathAndQuery;
               string curWwwPath = HttpContext.Current.Request.Url.AbsoluteUri.Replace(s, "/");
               if (DT_File.Rows.Count > 0)
               {
                   foreach (DataRow r in DT_File.Rows)
                   {
                       fsize = BelleRia.Ado.SystemFile.GetFileInfo(r);
                       string url1 = fsize.URL;
                       File file = new File();
                       file.Name = r["FileName"].ToString();
                       file.URL = (url1.Contains("http") == true ? url1 : curWwwPath + url1);
                       filelist.Add(file);
                   }
               }
               apply.Files = filelist;
           }
           GetApplyData ga = new GetApplyData(url);
          string json= JsonConvert.SerializeObject(apply);
          string result = ga.Invoke(json);
          Newtonsoft.Json.Linq.JObject jOb = Newtonsoft.Json.Linq.JObject.Parse(result);   //转化成JObject
          Newtonsoft.Json.Linq.JObject jOb1 = Newtonsoft.Json.Linq.JObject.Parse(jOb["Result"].ToString());
          return bool.Parse(jOb1["Result"].ToString());
       }
       public static string GetEnCodeStr(string strKey)
       {
           string vcode = string.Empty;
           if (!string.IsNullOrEmpty(strKey))
           {
               vcode = GetMD5Str(strKey + DateTime.Now.ToString("yyyy-MM-dd") + "K2", 32);    // 32位的加密
           }
           return vcode;
       }
       public static string GetMD5Str(string str, int code)
       {
           if (code == 16)
           {
               return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
           }
           else
           {
               return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
           }
       }
       #endregion
       #region Webservice引用类

       [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0"), 
        DesignerCategoryAttribute("code"), WebServiceBindingAttribute(Namespace = "http://tempuri.org/"), DebuggerStepThroughAttribute]
       public class GetZbjAmount : System.Web.Services.Protocols.SoapHttpClientProtocol {
           
           /// <remarks/>
           public GetZbjAmount(string url)
           {
               this.Url = url;
           }
           /// <remarks/>
           [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetZbjAmount/Invoke", 
               RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", 
               Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
           [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
           public string Invoke([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string param) {
               object[] results = this.Invoke("Invoke", new object[] {
                           param});
               return ((string)(results[0]));
           }
       }
       /// <remarks/>
       [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0"), 
        System.Web.Services.WebServiceBindingAttribute(Namespace="http://tempuri.org/"), 
        DesignerCategoryAttribute("code"), DebuggerStepThroughAttribute]
       public class GetApplyData : System.Web.Services.Protocols.SoapHttpClientProtocol {
           
           /// <remarks/>
           public GetApplyData(string url)
           {
               this.Url = url;
           }

           /// <remarks/>
           [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetApplyData/Invoke",
             RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", 
             Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
           [return: System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
           public string Invoke([System.Xml.Serialization.XmlElementAttribute(IsNullable = true)] string param)
           {
               object[] results = this.Invoke("Invoke", new object[] {
                           param});
               return ((string)(results[0]));
           }
       }
       /*
        * 推送索赔数据对象
        */
       public class ApplyData
       {
           #region Private 字段
           private string _parcelname;//	是	string	项目名称
           private string _parcelcode;//	是	string	项目编码（项目成本中心编码）
           private string _applyguid;//	是	string	申报单ID
           private int _applytypeenum;   //是	int	类型（1:第三方维修；2:业主赔付；3:违约扣款）
           private string _applytype;	//是	string	类型名称
           private int _dutytypeenum;//    是	int	承责方(1:甲方承责；2:乙方承责；3:甲乙方各承责)
           private string _dutytype;    //是	string	承责方名称
           private decimal _applyamount;//	是	decimal	申请金额
           private string _applyby;//	是	string	申请人
           private string _applydate;  //是	string	申请日期
           private int _ismaintenancerange;//是	int	是否在质保期内(1:是；0:否)
           private string _jfprovidername;//是	string	甲方成本单位名称
           private string _jfprovidercode;//是	string	甲方成本单位编码
           private string _jfcontractname;//是	string	甲方合同名称
           private string _jfcontractcode;//是	string	甲方合同编码
           private decimal _jfdutyamount;//	是	decimal	甲方承责金额（无则为0）
           private string _yfprovidername;//是	string	乙方成本单位名称
           private string _yfprovidercode;//是	string	乙方成本单位编码
           private string _yfcontractname;//是	string	乙方合同名称
           private string _yfcontractcode;//是	string	乙方合同编码
           private decimal _yfdutyamount;//	是	decimal	乙方承责金额（无则为0）
           private decimal _yfpenaltydeductmngfee;//	是	decimal	乙方承责-违约/赔付类金额（无则为0）
           private string _dsfprovidercode;//第三方单位编码（限第三方维修）
           private string _dsfprovidername;//第三方单位名称（限第三方维修）
           private string _dsfcontractname;//第三方合同名称（限第三方维修）
           private string _dsfcontractcode;//第三方合同编码（限第三方维修）
           private string _remarks;//备注
           private List<File> _files;//	附件列表
          
           #endregion
           #region Public 属性
           public string ParcelName { get { return _parcelname; } set { _parcelname = value; } }
           public string ParcelCode { get { return _parcelcode; } set { _parcelcode = value; } }
           public string ApplyGUID { get { return _applyguid; } set { _applyguid = value; } }
           public int ApplyTypeEnum { get { return _applytypeenum; } set { _applytypeenum = value; } }
           public string ApplyType { get { return _applytype; } set { _applytype = value; } }
           public int DutyTypeEnum { get { return _dutytypeenum; } set { _dutytypeenum = value; } }
           public string DutyType { get { return _dutytype; } set { _dutytype = value; } }
           public decimal ApplyAmount { get { return _applyamount; } set { _applyamount = value; } }
           public string ApplyBy { get { return _applyby; } set { _applyby = value; } }
           public string ApplyDate { get { return _applydate; } set { _applydate = value; } }
           public int IsMaintenanceRange { get { return _ismaintenancerange; } set { _ismaintenancerange = value; } }
           public string JfProviderName { get { return _jfprovidername; } set { _jfprovidername = value; } }
           public string JfProviderCode { get { return _jfprovidercode; } set { _jfprovidercode = value; } }
           public string JfContractName { get { return _jfcontractname; } set { _jfcontractname = value; } }
           public string JfContractCode { get { return _jfcontractcode; } set { _jfcontractcode = value; } }
           public decimal JfDutyAmount { get { return _jfdutyamount; } set { _jfdutyamount = value; } }
           public string YfProviderName { get { return _yfprovidername; } set { _yfprovidername = value; } }
           public string YfProviderCode { get { return _yfprovidercode; } set { _yfprovidercode = value; } }
           public string YfContractName { get { return _yfcontractname; } set { _yfcontractname = value; } }
           public string YfContractCode { get { return _yfcontractcode; } set { _yfcontractcode = value; } }
           public decimal YfDutyAmount { get { return _yfdutyamount; } set { _yfdutyamount = value; } }
           public decimal YfPenaltyDeductMngFee { get { return _yfpenaltydeductmngfee; } set { _yfpenaltydeductmngfee = value; } }
           public string DsfProviderCode { get { return _dsfprovidercode; } set { _dsfprovidercode = value; } }
           public string DsfProviderName { get { return _dsfprovidername; } set { _dsfprovidername = value; } }
           public string DsfContractName { get { return _dsfcontractname; } set { _dsfcontractname = value; } }
           public string DsfContractCode { get { return _dsfcontractcode; } set { _dsfcontractcode = value; } }
           public string Remarks { get { return _remarks; } set { _remarks = value; } }
           public List<File> Files { get { return _files; } set { _files = value; } }
           #endregion
           #region 构造
           public ApplyData()
           {
           }
           #endregion
       }
       public class File
       {
           #region Private 字段
           private string _name;
           private string _url;

           #endregion
           #region Public 属性
           public string Name { get { return _name; } set { _name = value; } }
           public string URL { get { return _url; } set { _url = value; } }
           #endregion
           #region 构造
           public File()
           {
           }
           #endregion
       }
       /// <summary>
       /// 申请类型
       /// </summary>
       public enum ApplyTypeEnum
       {
           第三方维修 = 1,
           业主赔付 = 2,
           违约扣款=3
       }
       /// <summary>
       /// 承责方
       /// </summary>
       public enum DutyTypeEnum
       {
           甲方承责 = 1,
           乙方承责 = 2,
           甲乙方共同承责=3
       }
       #endregion
   }
}

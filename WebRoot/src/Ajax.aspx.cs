/*
 * Serves AJAX requests from member and office pages. Page_Load reads the session ids, picks a
 * handler by the Code request value, and each handler reads request fields, calls a business-layer
 * class or the file system, and writes the reply. Most replies are JSON sent through
 * ResponseWrite, but the upload handlers build their reply strings by hand and the area and city
 * lookups return HTML option lists. Codes 1002, 1004 and 2004 are served without a login, while
 * any other code first needs a positive member id or user id in session. The upload handlers share
 * GetUploadFileName and IsSafeUploadFile to strip directory parts and reject server-executable
 * suffixes before saving under a timestamped name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace webroot .OfficeManagement.CreditManager
{

    public partial class Ajax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Filled from the "WEBUserID" session value in Page_Load before any handler runs; a value
        /// above 0 marks a logged-in member, and Recommen_Save and Recommen_Upload read it.
        /// </summary>
        long MEMBER_ID = 0L;
        /// <summary>
        /// Filled from the "UserID" session value. Either this or MEMBER_ID above 0 passes the
        /// login check, and Recommen_Save stores it as UpdateUserID.
        /// </summary>
        long USER_ID = 0L;
        RegisterManager.CompanyMember.CompanyMember bllCompanyMember = new RegisterManager.CompanyMember.CompanyMember();
        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Both ids must be read before the switch, because the login check and several
            // handlers depend on them.
            MEMBER_ID = BelleRia.Base.PublicFuction.CNullToInt64(HttpContext.Current.Session["WEBUserID"]);
            USER_ID = BelleRia.Base.PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            string str = Request["Code"];
            // Code 1002 (member upload), 1004 (password retrieval) and 2004 (city list) skip the
            // check so they can be called before logging in.
            if (Request["Code"] != "1002" && Request["Code"] != "1004" && Request["Code"] != "2004")
            {
                if (MEMBER_ID <= 0 && USER_ID <= 0)
                {
                    // The -9000 code lets the client tell an expired login from handler errors.
                    // ResponseWrite ends the response, and the return guards the rest of the
                    // method.
                    ResponseWrite(new ReturnCode { Code = -9000, Summary = "登录失效，请重新登录！" });
                    return;
                }
            }

            // Each case maps one numeric code to one handler.
            switch (Request["Code"])
            {
                case "1002":
                    Member_UploadFile();
                    break;
                case "1003":
                    break;
                case "1004":
                    Member_RetakePwd();
                    break;
                case "1006":
                    Contract_UploadFile();
                    break;
                case "1007":
                    Contract_DeleteFile();
                    break;
                case "2002":
                    MemberProj_Save();
                    break;
                case "2003":
                    MemberProj_Del();
                    break;
                case "2004":
                    MemberProj_GetCity();
                    break;
                case "2005":
                    GetArea();
                    break;
                case "3001":
                    Recommen_Save();
                    break;
                case "3002":
                    Recommen_Submit();
                    break;
                case "3003":
                    Recommen_Upload();
                    break;
                case "4001":
                    Bill_Save();
                    break;
                case "4002":
                    Bill_Del();
                    break;
                case "6001":
                    Material_UploadFile();
                    break;
                default:
                    // A missing or unknown Code gets ret -1 in the ret/msg shape rather than the
                    // shape of a serialized ReturnCode.
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { ret = -1, msg = "参数有错" })); Response.End();
                    break;
            }
        }
        //合作单位-----> Start

        /// <summary>
        /// 根据省获取市
        /// </summary>
        private void GetArea() {
            string PCode = Request.Form["PCode"];
            // Single quotes in PCode are doubled so the value stays inside the SQL string literal.
            // A null PCode becomes an empty string and matches only areas whose parent code is
            // empty.
            string sql = "select * from system_area where parentareacode='"+ (PCode ?? "").Replace("'", "''") + "' ";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            // Tables[0] assumes Query filled at least one table into the DataSet.
            DataTable dt = ds.Tables[0];
            StringBuilder sb = new StringBuilder("");
            // The placeholder option with value 0 always comes first, so even with no child areas
            // the reply holds one option.
            sb.AppendFormat("<option value='{0}'>{1}</option>", "0",  "请选择");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each child area becomes one option, with areacode as the value and areaname
                    // as the text.
                    sb.AppendFormat("<option value='{0}'>{1}</option>", dr["areacode"], dr["areaname"]);
                }
            }
            // The reply is an HTML fragment, not JSON, for the client to put into a select
            // element.
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        private void Bill_Save()
        {
            // Each tax field goes in as a Decimal parameter. Size 0 is passed for the numeric
            // types and 200 for the two VarChar fields.
            ParameterList ht = new ParameterList();

            string CompanyName = Request["CompanyName"];
            string pid = Request["pid"];
        
            // An empty pid is sent as "0"; any other value, including null when pid is absent, is
            // passed on unchanged.
            ht.addParameter("@id", System.Data.SqlDbType.BigInt, 0, Request["pid"] == "" ? "0" : Request["pid"]);
            // Creator takes the raw session value rather than the parsed MEMBER_ID field.
            ht.addParameter("@Creator", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["WEBUserID"]);
            ht.addParameter("@CompanyName", System.Data.SqlDbType.VarChar, 200,Request["CompanyName"]);
            ht.addParameter("@RegisterID", System.Data.SqlDbType.BigInt, 0, Request["RegisterID"]);
            ht.addParameter("@TaxID", System.Data.SqlDbType.VarChar, 200, Request["TaxID"]);
            ht.addParameter("@VAT", System.Data.SqlDbType.Decimal, 0, Request["VAT"]);
            ht.addParameter("@BIT", System.Data.SqlDbType.Decimal, 0, Request["BIT"]);
            ht.addParameter("@BT", System.Data.SqlDbType.Decimal, 0, Request["BT"]);
            ht.addParameter("@UMCT", System.Data.SqlDbType.Decimal, 0, Request["UMCT"]);
            ht.addParameter("@AEF", System.Data.SqlDbType.Decimal, 0, Request["AEF"]);
            ht.addParameter("@LES", System.Data.SqlDbType.Decimal, 0, Request["LES"]);
            ht.addParameter("@PT", System.Data.SqlDbType.Decimal, 0, Request["PT"]);
            ht.addParameter("@ULUT", System.Data.SqlDbType.Decimal, 0, Request["ULUT"]);
            ht.addParameter("@LVAT", System.Data.SqlDbType.Decimal, 0, Request["LVAT"]);
            ht.addParameter("@VVF", System.Data.SqlDbType.Decimal, 0, Request["VVF"]);
            ht.addParameter("@SD", System.Data.SqlDbType.Decimal, 0, Request["SD"]);
            ht.addParameter("@DT", System.Data.SqlDbType.Decimal, 0, Request["DT"]);
            ht.addParameter("@CUCF", System.Data.SqlDbType.Decimal, 0, Request["CUCF"]);
            ht.addParameter("@TotalTax", System.Data.SqlDbType.Decimal, 0, Request["TotalTax"]);
            
            DataSet dataoutput = new DataSet();
            ReturnCode objReturnCode = new RegisterManager.Activity.CompanyDeveloperInfo().SaveBill(ht, dataoutput);
            // Success is recognised by SaveBill filling exactly one table with one row; the first
            // cell of that row is returned as totalfee.
            if (dataoutput.Tables.Count == 1 && dataoutput.Tables[0].Rows.Count == 1)
            {
                ResponseWrite(new { ret = 1, totalfee = dataoutput.Tables[0].Rows[0][0] });
            }
            else
            {
                // The failure reply reads ReturnCode.Message, while the other handlers read
                // Summary.
                ResponseWrite(new { ret = -1, msg = objReturnCode.Message });
            }
        }

        private void Bill_Del()
        {
            string id = Request["pid"];
            // pid is passed as a string without conversion, and the serialized ReturnCode is the
            // whole reply.
            ReturnCode objReturnCode = new RegisterManager.Activity.CompanyDeveloperInfo().DelBill(id);
            ResponseWrite(objReturnCode);
        }

        // 合同类上传
        private void Contract_UploadFile()
        {
            HttpPostedFile fileContract = Request.Files["fileContract"];
            // The directory part is stripped from the client-sent fileName1 field, not from the
            // posted file's own name.
            string filename = GetUploadFileName(Request.Form["fileName1"]);
            // With no posted file, FileName is empty. That passes IsSafeUploadFile and skips the
            // save below.
            string FileName = fileContract != null ? filename : "";
            // A rejected suffix gets a strict-JSON error reply and nothing is written to disk.
            if (!IsSafeUploadFile(FileName))
            {
                Response.Clear();
                Response.Write("{\"code\":-1,\"message\":\"error\"}");
                Response.End();
                return;
            }

            bool bl = true;
            Response.Clear();
            try
            {
                if (bl)
                {
                    //返回保存到服务器上的文件名
                    string name = "";
                    // The timestamp has second precision.
                    string strDateTime = DateTime.Now.ToString("yyyyMMddHHmmssss");
                    if (FileName != "")
                    {
                        //文件重命名
                        name = strDateTime + "." + FileName;
                        //保存文件路径
                        string strPhysicalApplicationPath = HttpContext.Current.Request.PhysicalApplicationPath;
                        // The folder name in the physical path is replaced so the file lands in
                        // another site's tree. Contract_DeleteFile makes the same replacement, so
                        // both use the same upload folder.
                        strPhysicalApplicationPath = strPhysicalApplicationPath.Replace(
                                                                                     "WebRoot2.0", "MelbetroWeb");
                        fileContract.SaveAs(strPhysicalApplicationPath + "/NorsalixMember/upload/" + name);

                    }
                    // When no file was posted, ContractFilePath is empty but code is still 1.
                    Response.Write("{\"code\":1,\"message\":\"success\",\"ContractFilePath\":\"" + name + "\"}");
                }
            }
            catch (Exception)
            {
                // Any exception while saving turns the reply into code -1.
                Response.Write("{\"code\":-1,\"message\":\"error\"}");
            }
            Response.End();
        }

        // 合同类 删除文件
        private void Contract_DeleteFile()
        {
            string contractFileName = Request["contractFileName"];

            string PhysicalApplicationPath = Request.PhysicalApplicationPath;
            string strPhysicalApplicationPath = HttpContext.Current.Request.PhysicalApplicationPath;
            strPhysicalApplicationPath = strPhysicalApplicationPath.Replace(
                                                                         "WebRoot2.0", "MelbetroWeb");
            //文件路径
            string fileUrl = strPhysicalApplicationPath + "NorsalixMember\\upload\\" + GetUploadFileName(contractFileName);

            if (!string.IsNullOrEmpty(contractFileName))
            {
                // The file is deleted only if it exists. A missing file gets code -1 with a
                // not-found message.
                if (File.Exists(fileUrl))
                {
                    File.Delete(fileUrl);
                    Response.Write("{\"code\":1,\"message\":\"删除成功!\"}");
                }
                else
                {
                    Response.Write("{\"code\":-1,\"message\":\"文件不存在!\"}");
                }
            }
            else
            {
                Response.Write("{\"code\":-1,\"message\":\"文件名为空!\"}");
            }
        }

        //企业使用--选择附件后提交web服务器
        private void Member_UploadFile()
        {
            // Seven optional file inputs are read, and each is saved only if it was posted.
            HttpPostedFile fileCompanyInfo = Request.Files["fileCompanyInfo"];
            HttpPostedFile filePTBuildFile = Request.Files["filePTBuildFile"];
            HttpPostedFile fileAttach = Request.Files["fileAttach"];
            HttpPostedFile fileSatisfied = Request.Files["fileSatisfied"];
            HttpPostedFile fileBank = Request.Files["fileBank"];
            HttpPostedFile fileLogo = Request.Files["fileLogo"];
            HttpPostedFile fileRecommen = Request.Files["fileRecommen"]; 

            // All seven inputs share the one client-sent name from fileName1, with its directory
            // part stripped.
            string filename = GetUploadFileName(Request.Form["fileName1"]);
            string FileName = fileCompanyInfo != null ? filename : "";
            string FileName1 = filePTBuildFile != null ? filename : "";
            string FileName2 = fileSatisfied != null ? filename : "";
            string FileName3 = fileBank != null ? filename : "";
            string FileName4 = fileLogo != null ? filename : "";
            string FileName5 = fileRecommen != null ? filename : "";
            string FileName6 = fileAttach != null ? filename : "";
            // The check runs on the shared name even when no file was posted; an empty name
            // passes.
            if (!IsSafeUploadFile(filename))
            {
                Response.Clear();
                Response.Write("{code:-1,message:'error'}");
                Response.End();
                return;
            }

            bool bl = true;
            Response.Clear();
            try
            {
                if (bl)
                {
                    //返回保存到服务器上的文件名
                    string name = "";
                    // Every file saved by this request gets the same timestamp. The suffixes
                    // differ per input: company info, recommendation letter and building file use
                    // _1, the satisfaction form _2, the bank file _3, and the logo and attachment
                    // _4.
                    string strDateTime = DateTime.Now.ToString("yyyyMMddHHmmssss");
                    //企业信息
                    string name1 = ""; string name2 = ""; string name3 = ""; string name4 = ""; string name5 = ""; string name6 = ""; string name7="";
                    if (FileName != "")
                    {
                        //文件重命名
                        name1 = strDateTime + "_1." + FileName;
                        //保存文件路径
                        fileCompanyInfo.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                               "/NorsalixMember/upload/" + name1);
                    }
                    //服务满意度调查表

                    if (FileName2 != "")
                    {
                        //文件重命名
                        name2 = strDateTime + "_2." + FileName2;
                        //保存文件路径
                        fileSatisfied.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                             "/NorsalixMember/upload/" + name2);
                    }
                    //开户行许可证图片
                    if (FileName3 != "")
                    {
                        //文件重命名
                        name3 = strDateTime + "_3." + FileName3;
                        //保存文件路径
                        fileBank.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                        "/NorsalixMember/upload/" + name3);
                    }
                    //Logo文件
                    if (FileName4 != "")
                    {
                        //文件重命名
                        name4 = strDateTime + "_4." + FileName4;
                        //保存文件路径
                        fileLogo.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                        "/NorsalixMember/upload/" + name4);
                    }
                    //推荐函
                    if (FileName5 != "")
                    {
                        //文件重命名
                        name7 = strDateTime + "_1." + FileName5;
                        //保存文件路径
                        fileRecommen.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                        "/NorsalixMember/upload/" + name7);
                    }

                    //企业详情
                    if (FileName1 != "")
                    {
                        //文件重命名
                        name5 = strDateTime + "_1." + FileName1;
                        //保存文件路径
                        filePTBuildFile.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                               "/NorsalixMember/upload/" + name5);
                    }
                    if (FileName6 != "")
                    {
                        //文件重命名
                        name6 = strDateTime + "_4." + FileName6;
                        //保存文件路径
                        fileAttach.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath +
                                          "/NorsalixMember/upload/" + name6);
                    }
                    // The reply is a JavaScript object literal with unquoted keys and
                    // single-quoted values, so a strict JSON parser rejects it. Each key carries
                    // the saved name of its input or an empty string.
                    Response.Write("{code:1,message:'success',ContractFilePath:'" + name + "',RecommenPath:'" + name7 + "',CompanyInfoFile:'" + name1 + "',fileSatisfied:'" + name2 + "',BankFile:'" + name3 + "',PTBuildFile:'" + name5 + "',fileAttach:'" + name6 + "',LogoFile:'" + name4 + "' }");
                }
            }
            catch (Exception)
            {
                // Any exception while saving yields code -1, so the client has to go by code
                // rather than by message.
                Response.Write("{code:-1,message:'success'}");
            }
            Response.End();
        }
        private void MemberProj_Save()
        {
            // Form fields are copied into dictionary keys for SaveNewProjectItems. companyMemberId
            // is read through the Request indexer (query string, form, cookies or server
            // variables), while the other fields come only from the form.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("companyMemberId", Request["companyMemberId"]);
            dic.Add("id", Request.Form["pid"]);
            dic.Add("Province", Request.Form["Province"]);
            dic.Add("City", Request.Form["City"]);
            dic.Add("ProjectName", Request.Form["pname"]);
            dic.Add("PropertyType", Request.Form["ptype"]);
            dic.Add("buildArea", Request.Form["barea"]);
            dic.Add("CostStandard", Request.Form["pprice"]);
            dic.Add("CostPercent", Request.Form["percost"]);
            dic.Add("CostType", Request.Form["ctype"]);
            dic.Add("QwnersCommittee", Request.Form["committee"]);
            string id = "";
            // SaveNewProjectItems returns the project id through the ref argument, and the id is
            // echoed to the client.
            ReturnCode objReturnCode = new RegisterManager.CompanyMember.CompanyMember().SaveNewProjectItems(dic, ref id);
            Response.Write(JsonConvert.SerializeObject(new { code = objReturnCode.Code, msg = objReturnCode.Summary, id=id }));
            Response.End(); 
        }
        private void MemberProj_Del()
        {
            // pid is passed as the raw form string.
            ReturnCode objReturnCode = new RegisterManager.CompanyMember.CompanyMember().DelNewProject(Request.Form["pid"]);

            ResponseWrite(objReturnCode);
        }

        private void MemberProj_GetCity()
        {
            // Cities are looked up by province name, while GetArea looks up by area code.
            string pName =   Request.Form["pName"];
            DataTable dt = new RegisterManager.CompanyMember.CompanyMember().GetCitys(pName);
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The City value serves as both the option value and its text. No placeholder
                    // is added, so an empty table gives an empty reply.
                    sb.AppendFormat("<option value='{0}'>{0}</option>", dr["City"]);
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        //会员找回密码
        private void Member_RetakePwd()
        {
            string RegisterID = Request.Form["RegisterID"];
            string sendType = Request.Form["sendType"];
            string Corporation = Request.Form["Corporation"];
            string GeneralManager = Request.Form["GeneralManager"];
            ReturnCode objReturnCode = new ReturnCode();
            // sendType picks one of the three retrieval methods of the Member class.
            switch (sendType)
            {
                case "1":
                    objReturnCode = new RegisterManagerLib.Member().SendPass(RegisterID);
                    break;
                case "2":
                    objReturnCode = new RegisterManagerLib.Member().SendPassMobile(RegisterID);
                    break;
                case "3":
                    objReturnCode = new RegisterManagerLib.Member().SendPassQuestion(RegisterID, Corporation, GeneralManager);
                    break;
                // A missing or unknown sendType falls back to the same call as "1".
                default:
                    objReturnCode = new RegisterManagerLib.Member().SendPass(RegisterID); ;
                    break;
            }
            ResponseWrite(objReturnCode);
        }
        ///申请理事会员 保存申请
        private void Recommen_Save()
        {
            ReturnCode objReturnCode = new ReturnCode();
            // The status check applies only when a member is logged in; back-office users skip it.
            if (MEMBER_ID > 0)
            {
                RegisterManager.CompanyMember.CompanyMember bllCompanyMember = new RegisterManager.CompanyMember.CompanyMember();
                DataTable dt = bllCompanyMember.GetCompanyMember(MEMBER_ID.ToString());
                int Status = 0;
                // If no company member row is found, the check is skipped and saving continues.
                if (dt!=null&& dt.Rows!=null&&dt.Rows.Count>0) {
                    Status = BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["status"]);
                    // Only status 6 may apply; any other status is rejected with -1 before
                    // anything is saved.
                    if ( Status != 6)
                    {
                        objReturnCode.Code = -1;
                        objReturnCode.Summary = "您还不是协会会员，无法直接申请理事、常务理事会员！";
                        ResponseWrite(objReturnCode);
                        return;
                    }
                }
                
            }

            // The form fields are copied into fixed Hashtable keys for SaveRecommen. Each key is
            // added once, so Add cannot fail on a duplicate.
            Hashtable ht = new Hashtable();
            ht.Add("ID", Request.Form["hidId"]);
            ht.Add("CompanyName", Request.Form["txtCompanyName"]);
            ht.Add("ContactAddress", Request.Form["txtContactAddress"]);
            ht.Add("PostCode", Request.Form["txtPostCode"]);
            ht.Add("RecommendRemark", Request.Form["txtRecommendRemark"]);
            ht.Add("MemberType", Request.Form["hidType"]);
            ht.Add("ContactName", Request.Form["txtContactName"]);
            ht.Add("ContactMail", Request.Form["txtContactMail"]);
            ht.Add("ContactTelePhone", Request.Form["txtContactTelePhone"]);
            ht.Add("ContactMobile", Request.Form["txtContactMobile"]);
            ht.Add("DutyName", Request.Form["txtDutyName"]);
            ht.Add("DutyMail", Request.Form["txtDutyMail"]);
            ht.Add("DutyEducation", Request.Form["txtDutyEducation"]);
            ht.Add("DutyResume", Request.Form["txtDutyResume"]);
            ht.Add("Technical", Request.Form["txtTechnical"]);
            ht.Add("Phone", Request.Form["txtPhone"]);
            ht.Add("Mobile", Request.Form["txtMobile"]);
            ht.Add("JobTitle", Request.Form["selJobTitle"]);
            ht.Add("OtherJobTitle", Request.Form["txtOtherJob"]);
            ht.Add("Fax", Request.Form["txtFax"]);
            ht.Add("RecommenFile", Request.Form["hidRecommenFile"]);
            // UpdateUserID is USER_ID, which can be 0 when only a member is logged in.
            ht.Add("UpdateUserID", USER_ID);
            // MemberId is added only for a logged-in member, so a save by a back-office user
            // leaves it out.
            if (MEMBER_ID>0)
            {
                ht.Add("MemberId", MEMBER_ID);
            }
            objReturnCode = new  RegisterManager.CompanyMember.CompanyMemberRecommen().SaveRecommen(ht);
            ResponseWrite(objReturnCode);
        }
        ///申请理事会员 提交申请
        private void Recommen_Submit()
        {
            // RecommenID is converted to a long, and the second argument is passed as the constant
            // 1.
            ReturnCode objReturnCode = new RegisterManager.CompanyMember.CompanyMemberRecommen().Recommen_Submit(BelleRia.Base.PublicFuction.CNullToInt64(Request["RecommenID"]),1);
            ResponseWrite(objReturnCode);
        }
        ///申请理事会员 上传附件
        private void Recommen_Upload()
        {
            long RecommenID = BelleRia.Base.PublicFuction.CNullToInt64(Request.Form["hidId"]);
            // hidId must convert to a value above 0. This is checked before the file field, and
            // both failures share code -9010.
            if (BelleRia.Base.PublicFuction.CNullToInt64(Request.Form["hidId"]) <= 0) { ResponseWrite(new ReturnCode { Code = -9010, Summary = "参数有误" }); return; }
            if (string.IsNullOrEmpty(Request.Form["hidRecommenFile"])) { ResponseWrite(new ReturnCode { Code = -9010, Summary = "请上传附件" }); return; }
            // The stored file name and the current MEMBER_ID go to the business layer together
            // with the record id.
            ReturnCode objReturnCode = new RegisterManager.CompanyMember.CompanyMemberRecommen().Recommen_Upload(RecommenID, Request.Form["hidRecommenFile"],MEMBER_ID);
 
            ResponseWrite(objReturnCode);
        }


        //合作单位<-----End
        
        #region 材料采集接口
        //企业材料采集
        private void Material_UploadFile()
        {
            HttpPostedFile fileBank = Request.Files["fileBank"];//获取上传文件
            // num is echoed back as an integer so the client can match the reply to its material
            // row.
            string num = Request.Form["num"];//材料序号
            string putName = Request.Form["putName"];//材料名称
            string filename = Request.Form["Filename"];//获取文件名及后缀名
            // Only the text after the last dot is kept. For example, "scan.final.PDF" becomes
            // "PDF", and a name with no dot is kept whole.
            string FileName = fileBank != null ? filename.Substring(filename.LastIndexOf('.') + 1) : "";//获取文件后缀名  
            Response.Clear();
            // The check receives just the suffix. With no dot in it, IsSafeUploadFile takes the
            // whole string, so "PDF" becomes "pdf" and is allowed.
            if (!IsSafeUploadFile(FileName))
            {
                Response.Write("{code:-1,message:'error'}");
                Response.End();
                return;
            }
            try
            {   //返回保存到服务器上的文件名和唯一标识
                string name = "";
                string strDateTime = DateTime.Now.ToString("yyyyMMddHHmmssss");
                if (FileName != "")
                {
                    //文件重命名
                    name = strDateTime + "_1." + FileName;
                    //保存文件路径
                    fileBank.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/NorsalixMember/upload/" + name);
                }
                // putName goes through JavaScriptStringEncode so quotes in it cannot end the
                // literal, and num goes through CNullToInt64 so only a number is written.
                Response.Write("{code:1,message:'success',num:" + BelleRia.Base.PublicFuction.CNullToInt64(num) + ",name:'" + HttpUtility.JavaScriptStringEncode(putName) + "',path:'" + name + "'}");
            }
            catch (Exception)
            {
                // Any exception while saving yields code -1.
                Response.Write("{code:-1,message:'success'}");
            }
            Response.End();
        }
        #endregion
        /// 去掉文件名中的目录部分，只保留文件名本身
        private static string GetUploadFileName(string fileName)
        {
            // Null or empty input is returned unchanged, so callers can still test for emptiness
            // afterwards.
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            return fileName.Substring(fileName.LastIndexOfAny(new[] { '/', '\\', ':' }) + 1);
        }
        /// 判断上传文件的后缀名是否为服务器可执行类型
        private static bool IsSafeUploadFile(string fileName)
        {
            // An empty name counts as acceptable so that requests without a file can go on.
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            // Only the part before the first ':' is kept, and trailing dots and spaces are
            // trimmed. "a.aspx:s" and "a.aspx. " both become "a.aspx".
            string ext = fileName.Split(':')[0].TrimEnd('.', ' ');
            // The text after the last dot is lowercased. "Report.PDF" gives "pdf", and ".htaccess"
            // gives "htaccess".
            ext = ext.Substring(ext.LastIndexOf('.') + 1).Trim().ToLowerInvariant();
            string[] blocked = { "asp", "aspx", "asa", "asax", "ascx", "ashx", "asmx", "axd", "cdx", "cer", "config", "cs", "cshtml", "vb", "vbhtml", "master", "rem", "soap", "svc", "shtml", "shtm", "stm", "xamlx", "php", "jsp", "exe", "dll", "bat", "cmd", "htaccess" };
            // The comparison is an exact match of the lowercased suffix against the list, using
            // LINQ Contains.
            return !blocked.Contains(ext);
        }
        private void  ResponseWrite(object o)
        {
            // Clear drops any buffered page output so the JSON is the whole body. End stops
            // request processing (on .NET Framework by aborting the thread), so nothing after the
            // call runs.
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(o));
            Response.End();
        }
        /// 得到UTF8文件名字格式
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                // Encodes the name with the system default code page, converts those bytes as if
                // they were UTF-8 into the default code page, then decodes the result below with
                // the default code page.
                byte[] bufOfutf = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                Stream streamOfutf = new MemoryStream(bufOfutf);
                // Closing the reader also closes the underlying memory stream.
                StreamReader readOfutf = new StreamReader(streamOfutf, System.Text.Encoding.Default);
                fileName = readOfutf.ReadToEnd();
                readOfutf.Close();
                readOfutf.Dispose();
            }
            catch (Exception)
            {
                // On any exception the name is returned exactly as it was passed in.
                return fileName;
            }
            return fileName;
        }
    }
}

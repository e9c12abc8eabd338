/*
 * Loads one assessment record by the query-string id, copies its thirty-one attachment group IDs
 * into hidden fields and ViewState, and builds two tables of honor rows with their attachments. A
 * request with method=save skips all of that, passes the posted status to the business object's
 * Audit call and answers with a small JSON object. Page_Load sets row, isGet and the ViewState
 * entries, and GetValue, GetSelValue, GetFileStr and the GetFileListBy properties read them
 * afterwards, so they only return record data once Page_Load has run. The upload helpers sort
 * posted files by input name into per-group batches, check each batch's count, size and extension
 * before writing any of its files, then save them under a year-month folder and record each one
 * through AddFileToData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using global::RegisterManager.Activity;
using BelleRia.Tools;
using BelleRia.Base;
using BelleRia.Ado;

namespace WebRoot.OfficeManagement.StarRating
{
    public partial class SRLevelAssessmentAudit : BasePage
    {
        /// <summary>
        /// Record key taken from the query string on every request; the save branch passes it to
        /// Audit and the view branch uses it to load the record and its honor rows.
        /// </summary>
        protected string id = string.Empty;
        protected string type = string.Empty;
        /// <summary>
        /// Filled from the session in Page_Load; a local variable of the same name shadows it
        /// there, so only the explicit this.UserID assignment makes it visible to the page.
        /// </summary>
        protected string UserID = string.Empty;
        /// <summary>
        /// row holds the loaded record whenever isGet is true and a row was found; row2 is read by
        /// GetValue only when isGet is false and isGet2 is true.
        /// </summary>
        protected System.Data.DataRow row, row2, row3;
        protected string resourceid = string.Empty;
        /// <summary>
        /// Set to "view" in Page_Load when the loaded record's Status is neither "2" nor "3";
        /// otherwise it stays empty.
        /// </summary>
        protected string show = string.Empty;
        /// <summary>
        /// True once a non-empty id was received on a non-save request, even if no row came back;
        /// the value helpers then read row and fall back to empty text or their defaults when row
        /// is null.
        /// </summary>
        private bool isGet = false;
        /// <summary>
        /// Single business object used for the audit call and for both lookups, constructed once
        /// per page instance with the given name.
        /// </summary>
        private WebResourceStarRating bllStarRating = new WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
        /// <summary>
        /// 支持文件格式
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        private string[] ReportingStatusArr = new string[] { "2", "3", "5" };

        /// <summary>
        /// Second source switch for GetValue; when isGet is false, row2 is consulted only if this
        /// is true, and it starts out false.
        /// </summary>
        private bool isGet2 = false;


        /// <summary>
        /// Splits on the method query value: "save" performs the audit and ends the response with
        /// JSON, anything else loads the record for display when an id is present.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro so client script can call the [AjaxMethod]
            // uploadFile on every request, including the save branch.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SRLevelAssessmentAudit));
            // This local hides the UserID field for the rest of the method; the value read into it
            // is copied to the field further down.
            string UserID = string.Empty;
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            // The session must already hold UserID, because ToString is called on it directly
            // before either branch runs.
            UserID = Session["UserID"].ToString();

            this.UserID = UserID;


            // Save path: the outcome is reported only through the JSON body, and the page never
            // reaches its rendering stage because Response.End is called.
            if (method == "save")
            {

                ReturnE re = new ReturnE { code = 200, message = "成功" };
                // The posted status is converted to an int by the shared helper before being
                // handed to Audit.
                int status = PublicFuction.CNullToInt(Request.Form["status"]);
                // The audit is keyed by the query-string id, with an empty string as the third
                // argument and the session user as the fourth.
                ReturnCode result = bllStarRating.Audit(id, status, "", UserID);
                // A negative Code is treated as failure; its Code and Summary are returned to the
                // caller as code and message.
                if (result.Code < 0)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = result.Code, message = result.Summary }));
                    // Ending the response here keeps the success JSON below from being appended
                    // after the error JSON.
                    Response.End();
                }
                // Success is reported only as code 200, with no message field.
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 200 }));
                Response.End();

            }
            else
            {
                // Without an id nothing is loaded, so isGet stays false and the value helpers fall
                // back to their defaults.
                if (!string.IsNullOrEmpty(id))
                {
                    // Set before the lookup, so a missing row still switches GetValue and
                    // GetSelValue to the row branch, where a null row yields empty text or
                    // defaults.
                    isGet = true;

                    // Only the first returned row is used; further rows are ignored.
                    DataTable dt = bllStarRating.GetInfoByResourceActivityIDNew(id);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        row = dt.Rows[0];
                        // Only Status "2" and "3" leave show empty; every other value, including
                        // an empty one, sets it to "view".
                        if (row["Status"].ToString() != "2" && row["Status"].ToString() != "3")
                            show = "view";

                        // Each attachment column follows the same pattern: its raw text goes to a
                        // hidden field for the client, and its Int64 form goes to ViewState under
                        // the column name, where GetFileStr later reads it.
                        hidFile_FoundDate.Value = row["File_FoundDate"].ToString();
                        ViewState["File_FoundDate"] = PublicFuction.CNullToInt64(row["File_FoundDate"].ToString());
                        hidFile_HasBuiltParty.Value = row["File_HasBuiltParty"].ToString();
                        ViewState["File_HasBuiltParty"] = PublicFuction.CNullToInt64(row["File_HasBuiltParty"].ToString());
                        hidFile_BuiltPartyProjectLeaderRate.Value = row["File_BuiltPartyProjectLeaderRate"].ToString();
                        ViewState["File_BuiltPartyProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_BuiltPartyProjectLeaderRate"].ToString());
                        hidFile_IsDualEntryAndCrossAppointment.Value = row["File_IsDualEntryAndCrossAppointment"].ToString();
                        ViewState["File_IsDualEntryAndCrossAppointment"] = PublicFuction.CNullToInt64(row["File_IsDualEntryAndCrossAppointment"].ToString());
                        hidFile_IsSoundCorporateSystem.Value = row["File_IsSoundCorporateSystem"].ToString();
                        ViewState["File_IsSoundCorporateSystem"] = PublicFuction.CNullToInt64(row["File_IsSoundCorporateSystem"].ToString());
                        hidFile_IsEqIntermediateProfessional.Value = row["File_IsEqIntermediateProfessional"].ToString();
                        ViewState["File_IsEqIntermediateProfessional"] = PublicFuction.CNullToInt64(row["File_IsEqIntermediateProfessional"].ToString());
                        hidFile_IntermediateProfessionalNum.Value = row["File_IntermediateProfessionalNum"].ToString();
                        ViewState["File_IntermediateProfessionalNum"] = PublicFuction.CNullToInt64(row["File_IntermediateProfessionalNum"].ToString());
                        hidFile_CollegeDegreeOrAboveProjectLeaderRate.Value = row["File_CollegeDegreeOrAboveProjectLeaderRate"].ToString();
                        ViewState["File_CollegeDegreeOrAboveProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_CollegeDegreeOrAboveProjectLeaderRate"].ToString());
                        hidFile_IsJoiningTheAssociationOver2Year.Value = row["File_IsJoiningTheAssociationOver2Year"].ToString();
                        ViewState["File_IsJoiningTheAssociationOver2Year"] = PublicFuction.CNullToInt64(row["File_IsJoiningTheAssociationOver2Year"].ToString());
                        hidFile_IsSignSelfDisciplineAgreement.Value = row["File_IsSignSelfDisciplineAgreement"].ToString();
                        ViewState["File_IsSignSelfDisciplineAgreement"] = PublicFuction.CNullToInt64(row["File_IsSignSelfDisciplineAgreement"].ToString());
                        hidFile_ParticipateInIndustryActivitiesNum.Value = row["File_ParticipateInIndustryActivitiesNum"].ToString();
                        ViewState["File_ParticipateInIndustryActivitiesNum"] = PublicFuction.CNullToInt64(row["File_ParticipateInIndustryActivitiesNum"].ToString());
                        hidFile_CityProjectHonorNum.Value = row["File_CityProjectHonorNum"].ToString();
                        ViewState["File_CityProjectHonorNum"] = PublicFuction.CNullToInt64(row["File_CityProjectHonorNum"].ToString());
                        hidFile_IsParticipateInAssociationBrandBuilding.Value = row["File_IsParticipateInAssociationBrandBuilding"].ToString();
                        ViewState["File_IsParticipateInAssociationBrandBuilding"] = PublicFuction.CNullToInt64(row["File_IsParticipateInAssociationBrandBuilding"].ToString());
                        hidFile_ParticipateInResearchAndStudyActivitiesNum.Value = row["File_ParticipateInResearchAndStudyActivitiesNum"].ToString();
                        ViewState["File_ParticipateInResearchAndStudyActivitiesNum"] = PublicFuction.CNullToInt64(row["File_ParticipateInResearchAndStudyActivitiesNum"].ToString());
                        hidFile_ParticipateInVocationalEducationAndTrainingRate.Value = row["File_ParticipateInVocationalEducationAndTrainingRate"].ToString();
                        ViewState["File_ParticipateInVocationalEducationAndTrainingRate"] = PublicFuction.CNullToInt64(row["File_ParticipateInVocationalEducationAndTrainingRate"].ToString());
                        hidFile_PropertyProjectManagementProjectLeaderRate.Value = row["File_PropertyProjectManagementProjectLeaderRate"].ToString();
                        ViewState["File_PropertyProjectManagementProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_PropertyProjectManagementProjectLeaderRate"].ToString());
                        hidFile_NationalIndustryCompetitionNum.Value = row["File_NationalIndustryCompetitionNum"].ToString();
                        ViewState["File_NationalIndustryCompetitionNum"] = PublicFuction.CNullToInt64(row["File_NationalIndustryCompetitionNum"].ToString());
                        hidFile_ProvinceIndustryCompetitionNum.Value = row["File_ProvinceIndustryCompetitionNum"].ToString();
                        ViewState["File_ProvinceIndustryCompetitionNum"] = PublicFuction.CNullToInt64(row["File_ProvinceIndustryCompetitionNum"].ToString());
                        hidFile_CityIndustryCompetitionNum.Value = row["File_CityIndustryCompetitionNum"].ToString();
                        ViewState["File_CityIndustryCompetitionNum"] = PublicFuction.CNullToInt64(row["File_CityIndustryCompetitionNum"].ToString());
                        hidFile_ExcellentProjectNum.Value = row["File_ExcellentProjectNum"].ToString();
                        ViewState["File_ExcellentProjectNum"] = PublicFuction.CNullToInt64(row["File_ExcellentProjectNum"].ToString());
                        hidFile_IsProvideExpertsAndHireThem.Value = row["File_IsProvideExpertsAndHireThem"].ToString();
                        ViewState["File_IsProvideExpertsAndHireThem"] = PublicFuction.CNullToInt64(row["File_IsProvideExpertsAndHireThem"].ToString());
                        hidFile_YearCapital.Value = row["File_YearCapital"].ToString();
                        ViewState["File_YearCapital"] = PublicFuction.CNullToInt64(row["File_YearCapital"].ToString());
                        hidFile_TotalProfit.Value = row["File_TotalProfit"].ToString();
                        ViewState["File_TotalProfit"] = PublicFuction.CNullToInt64(row["File_TotalProfit"].ToString());
                        hidFile_ManageTotalArea.Value = row["File_ManageTotalArea"].ToString();
                        ViewState["File_ManageTotalArea"] = PublicFuction.CNullToInt64(row["File_ManageTotalArea"].ToString());
                        hidFile_ManageProjectNum.Value = row["File_ManageProjectNum"].ToString();
                        ViewState["File_ManageProjectNum"] = PublicFuction.CNullToInt64(row["File_ManageProjectNum"].ToString());
                        hidFile_ContractRenewalRate.Value = row["File_ContractRenewalRate"].ToString();
                        ViewState["File_ContractRenewalRate"] = PublicFuction.CNullToInt64(row["File_ContractRenewalRate"].ToString());
                        hidFile_IsOwnerSatisfactionRateAbove85.Value = row["File_IsOwnerSatisfactionRateAbove85"].ToString();
                        ViewState["File_IsOwnerSatisfactionRateAbove85"] = PublicFuction.CNullToInt64(row["File_IsOwnerSatisfactionRateAbove85"].ToString());
                        hidFile_Is24HourHotline.Value = row["File_Is24HourHotline"].ToString();
                        ViewState["File_Is24HourHotline"] = PublicFuction.CNullToInt64(row["File_Is24HourHotline"].ToString());
                        hidFile_IsEnergySavingAndLowCarbon.Value = row["File_IsEnergySavingAndLowCarbon"].ToString();
                        ViewState["File_IsEnergySavingAndLowCarbon"] = PublicFuction.CNullToInt64(row["File_IsEnergySavingAndLowCarbon"].ToString());
                        hidFile_AdministrativeSanctionNum.Value = row["File_AdministrativeSanctionNum"].ToString();
                        ViewState["File_AdministrativeSanctionNum"] = PublicFuction.CNullToInt64(row["File_AdministrativeSanctionNum"].ToString());
                        hidFile_ViolationOfBiddingRegulationsNum.Value = row["File_ViolationOfBiddingRegulationsNum"].ToString();
                        ViewState["File_ViolationOfBiddingRegulationsNum"] = PublicFuction.CNullToInt64(row["File_ViolationOfBiddingRegulationsNum"].ToString());
                        // The record's own ID is exposed to the client through a hidden field as
                        // well.
                        hidID.Value = row["ID"].ToString();
                    }
                    // Runs whenever an id was supplied, even if no record row was found; the honor
                    // lookups use the same id, and the resourceid field is passed still empty.
                    setData(resourceid, id);
                }
            }
        }

        #region 保存前上传文件

        /// <summary>
        /// 保存个文件信息
        /// </summary>
        /// <param name="files"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public ReturnE AddFileList(HttpFileCollection files, System.Collections.Specialized.NameValueCollection data)
        {
            // Starts as success and is replaced by each batch result; the first negative code
            // returned by a batch is handed straight back and stops the remaining batches.
            ReturnE result = new ReturnE { code = 200, message = "成功" };
            // One list per attachment category, filled in the fixed order of the thirty-one
            // comparisons below and saved in that same order.
            List<HttpPostedFile> list1 = new List<HttpPostedFile>();
            List<HttpPostedFile> list2 = new List<HttpPostedFile>();
            List<HttpPostedFile> list3 = new List<HttpPostedFile>();
            List<HttpPostedFile> list4 = new List<HttpPostedFile>();
            List<HttpPostedFile> list5 = new List<HttpPostedFile>();
            List<HttpPostedFile> list6 = new List<HttpPostedFile>();
            List<HttpPostedFile> list7 = new List<HttpPostedFile>();
            List<HttpPostedFile> list8 = new List<HttpPostedFile>();
            List<HttpPostedFile> list9 = new List<HttpPostedFile>();
            List<HttpPostedFile> list10 = new List<HttpPostedFile>();
            List<HttpPostedFile> list11 = new List<HttpPostedFile>();
            List<HttpPostedFile> list12 = new List<HttpPostedFile>();
            List<HttpPostedFile> list13 = new List<HttpPostedFile>();
            List<HttpPostedFile> list14 = new List<HttpPostedFile>();
            List<HttpPostedFile> list15 = new List<HttpPostedFile>();
            List<HttpPostedFile> list16 = new List<HttpPostedFile>();
            List<HttpPostedFile> list17 = new List<HttpPostedFile>();
            List<HttpPostedFile> list18 = new List<HttpPostedFile>();
            List<HttpPostedFile> list19 = new List<HttpPostedFile>();
            List<HttpPostedFile> list20 = new List<HttpPostedFile>();
            List<HttpPostedFile> list21 = new List<HttpPostedFile>();
            List<HttpPostedFile> list22 = new List<HttpPostedFile>();
            List<HttpPostedFile> list23 = new List<HttpPostedFile>();
            List<HttpPostedFile> list24 = new List<HttpPostedFile>();
            List<HttpPostedFile> list25 = new List<HttpPostedFile>();
            List<HttpPostedFile> list26 = new List<HttpPostedFile>();
            List<HttpPostedFile> list27 = new List<HttpPostedFile>();
            List<HttpPostedFile> list28 = new List<HttpPostedFile>();
            List<HttpPostedFile> list29 = new List<HttpPostedFile>();
            List<HttpPostedFile> list30 = new List<HttpPostedFile>();
            List<HttpPostedFile> list31 = new List<HttpPostedFile>();
            // Honor attachments are keyed by input name rather than by a fixed category: dict1
            // gathers names containing HonorFile_C and dict2 those containing HonorFile_P.
            Dictionary<string, HttpPostedFile> dict1 = new Dictionary<string, HttpPostedFile>();
            Dictionary<string, HttpPostedFile> dict2 = new Dictionary<string, HttpPostedFile>();
            if (files.Count > 0)
            {
                // Position counter kept in step with the key enumeration, so files[i] is the file
                // posted under key; this relies on Keys and the indexer using the same order.
                int i = 0;
                foreach (string key in files.Keys)
                {
                    // A file input submitted without a chosen file arrives with an empty FileName,
                    // so such entries are skipped and never count toward the five-file limit.
                    if (key == "File_FoundDate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list1.Add(files[i]);
                    }
                    if (key == "File_HasBuiltParty" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list2.Add(files[i]);
                    }
                    if (key == "File_BuiltPartyProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list3.Add(files[i]);
                    }
                    if (key == "File_IsDualEntryAndCrossAppointment" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list4.Add(files[i]);
                    }
                    if (key == "File_IsSoundCorporateSystem" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list5.Add(files[i]);
                    }
                    if (key == "File_IsEqIntermediateProfessional" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list6.Add(files[i]);
                    }
                    if (key == "File_IntermediateProfessionalNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list7.Add(files[i]);
                    }
                    if (key == "File_CollegeDegreeOrAboveProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list8.Add(files[i]);
                    }
                    if (key == "File_IsJoiningTheAssociationOver2Year" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list9.Add(files[i]);
                    }
                    if (key == "File_IsSignSelfDisciplineAgreement" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list10.Add(files[i]);
                    }
                    if (key == "File_ParticipateInIndustryActivitiesNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list11.Add(files[i]);
                    }
                    if (key == "File_CityProjectHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list12.Add(files[i]);
                    }
                    if (key == "File_IsParticipateInAssociationBrandBuilding" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list13.Add(files[i]);
                    }
                    if (key == "File_ParticipateInResearchAndStudyActivitiesNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list14.Add(files[i]);
                    }
                    if (key == "File_ParticipateInVocationalEducationAndTrainingRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list15.Add(files[i]);
                    }
                    if (key == "File_PropertyProjectManagementProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list16.Add(files[i]);
                    }
                    if (key == "File_NationalIndustryCompetitionNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list17.Add(files[i]);
                    }
                    if (key == "File_ProvinceIndustryCompetitionNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list18.Add(files[i]);
                    }
                    if (key == "File_CityIndustryCompetitionNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list19.Add(files[i]);
                    }
                    if (key == "File_ExcellentProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list20.Add(files[i]);
                    }
                    if (key == "File_IsProvideExpertsAndHireThem" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list21.Add(files[i]);
                    }
                    if (key == "File_YearCapital" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list22.Add(files[i]);
                    }
                    if (key == "File_TotalProfit" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list23.Add(files[i]);
                    }
                    if (key == "File_ManageTotalArea" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list24.Add(files[i]);
                    }
                    if (key == "File_ManageProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list25.Add(files[i]);
                    }
                    if (key == "File_ContractRenewalRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list26.Add(files[i]);
                    }
                    if (key == "File_IsOwnerSatisfactionRateAbove85" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list27.Add(files[i]);
                    }
                    if (key == "File_Is24HourHotline" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list28.Add(files[i]);
                    }
                    if (key == "File_IsEnergySavingAndLowCarbon" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list29.Add(files[i]);
                    }
                    if (key == "File_AdministrativeSanctionNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list30.Add(files[i]);
                    }
                    if (key == "File_ViolationOfBiddingRegulationsNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        list31.Add(files[i]);
                    }
                    // Substring match, because setData names honor file inputs as the attachment
                    // group ID followed by _HonorFile_C or _HonorFile_P.
                    if (key.Contains("HonorFile_C") && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        // Prefixing the position keeps dictionary keys unique when several files
                        // share one input name, since Dictionary.Add throws on a duplicate key;
                        // e.g. the third file posted under "12345_HonorFile_C" becomes
                        // "2_12345_HonorFile_C".
                        dict1.Add(i + "_" + key, files[i]);
                    }
                    if (key.Contains("HonorFile_P") && !string.IsNullOrWhiteSpace(files[i].FileName))
                    {
                        dict2.Add(i + "_" + key, files[i]);
                    }
                    // Incremented for every key, including skipped ones, so the index stays
                    // aligned with the collection.
                    i++;
                }

            }
            // Each category's files are attached to the group ID posted in the form field of the
            // same name. Batches run in sequence, so files from batches processed before a failing
            // one have already been written and recorded when the error comes back.
            result = AddFile(list1, Request.Form["File_FoundDate"]);
            if (result.code < 0) return result;
            result = AddFile(list2, Request.Form["File_HasBuiltParty"]);
            if (result.code < 0) return result;
            result = AddFile(list3, Request.Form["File_BuiltPartyProjectLeaderRate"]);
            if (result.code < 0) return result;
            result = AddFile(list4, Request.Form["File_IsDualEntryAndCrossAppointment"]);
            if (result.code < 0) return result;
            result = AddFile(list5, Request.Form["File_IsSoundCorporateSystem"]);
            if (result.code < 0) return result;
            result = AddFile(list6, Request.Form["File_IsEqIntermediateProfessional"]);
            if (result.code < 0) return result;
            result = AddFile(list7, Request.Form["File_IntermediateProfessionalNum"]);
            if (result.code < 0) return result;
            result = AddFile(list8, Request.Form["File_CollegeDegreeOrAboveProjectLeaderRate"]);
            if (result.code < 0) return result;
            result = AddFile(list9, Request.Form["File_IsJoiningTheAssociationOver2Year"]);
            if (result.code < 0) return result;
            result = AddFile(list10, Request.Form["File_IsSignSelfDisciplineAgreement"]);
            if (result.code < 0) return result;
            result = AddFile(list11, Request.Form["File_ParticipateInIndustryActivitiesNum"]);
            if (result.code < 0) return result;
            result = AddFile(list12, Request.Form["File_CityProjectHonorNum"]);
            if (result.code < 0) return result;
            result = AddFile(list13, Request.Form["File_IsParticipateInAssociationBrandBuilding"]);
            if (result.code < 0) return result;
            result = AddFile(list14, Request.Form["File_ParticipateInResearchAndStudyActivitiesNum"]);
            if (result.code < 0) return result;
            result = AddFile(list15, Request.Form["File_ParticipateInVocationalEducationAndTrainingRate"]);
            if (result.code < 0) return result;
            result = AddFile(list16, Request.Form["File_PropertyProjectManagementProjectLeaderRate"]);
            if (result.code < 0) return result;
            result = AddFile(list17, Request.Form["File_NationalIndustryCompetitionNum"]);
            if (result.code < 0) return result;
            result = AddFile(list18, Request.Form["File_ProvinceIndustryCompetitionNum"]);
            if (result.code < 0) return result;
            result = AddFile(list19, Request.Form["File_CityIndustryCompetitionNum"]);
            if (result.code < 0) return result;
            result = AddFile(list20, Request.Form["File_ExcellentProjectNum"]);
            if (result.code < 0) return result;
            result = AddFile(list21, Request.Form["File_IsProvideExpertsAndHireThem"]);
            if (result.code < 0) return result;
            result = AddFile(list22, Request.Form["File_YearCapital"]);
            if (result.code < 0) return result;
            result = AddFile(list23, Request.Form["File_TotalProfit"]);
            if (result.code < 0) return result;
            result = AddFile(list24, Request.Form["File_ManageTotalArea"]);
            if (result.code < 0) return result;
            result = AddFile(list25, Request.Form["File_ManageProjectNum"]);
            if (result.code < 0) return result;
            result = AddFile(list26, Request.Form["File_ContractRenewalRate"]);
            if (result.code < 0) return result;
            result = AddFile(list27, Request.Form["File_IsOwnerSatisfactionRateAbove85"]);
            if (result.code < 0) return result;
            result = AddFile(list28, Request.Form["File_Is24HourHotline"]);
            if (result.code < 0) return result;
            result = AddFile(list29, Request.Form["File_IsEnergySavingAndLowCarbon"]);
            if (result.code < 0) return result;
            result = AddFile(list30, Request.Form["File_AdministrativeSanctionNum"]);
            if (result.code < 0) return result;
            result = AddFile(list31, Request.Form["File_ViolationOfBiddingRegulationsNum"]);
            if (result.code < 0) return result;
            // All HonorFile_C files are validated and saved as one batch, so the five-file limit
            // applies to them together across every honor row, and the same holds for dict2.
            result = AddFileList(dict1);
            if (result.code < 0) return result;
            result = AddFileList(dict2);
            if (result.code < 0) return result;
            // Reaching here means every batch returned a non-negative code; the last batch's
            // result, normally code 200, is returned.
            return result;
        }
        /// <summary>
        /// Validates a batch in two passes and saves nothing unless every file passes. First the
        /// batch size and each file's size and extension are checked; then each file is written
        /// under a new GUID name and recorded against fileId. An empty list returns success without
        /// touching storage.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE result = new ReturnE { code = 200, message = "成功" };
            if (list.Count() > 0)
            {
                int Num = list.Count;
                // The limit is checked per call, so six files in one category fail even though
                // each is otherwise acceptable.
                if (Num > 5)
                    return new ReturnE { code = -1, message = "一次最多只能上传五个文件！" };
                int sizenum = 0;
                int typenum = 0;
                foreach (HttpPostedFile up in list)
                {
                    HttpPostedFile hpf = up;
                    // 104857600 bytes is 100 × 1024 × 1024, the 100M named in the error text; a
                    // file of exactly that size passes.
                    if (hpf.ContentLength > 104857600) sizenum = sizenum + 1;
                    // Extensions are compared with their leading dot and case-insensitively
                    // against the pipe-separated fileTypes list, so ".PDF" matches ".pdf", while a
                    // name without an extension yields "" and counts as a wrong type.
                    if (!fileTypes.Split('|').Contains(Path.GetExtension(hpf.FileName), StringComparer.OrdinalIgnoreCase)) typenum++;
                }
                // Both counts are reported in one message joined by a full stop; with two oversize
                // files and no bad types the message is the size part followed by the full stop
                // alone.
                string applyOnSize = sizenum > 0 ? "有" + sizenum + "个文件超出100M" : "";
                string applyOnType = typenum > 0 ? "有" + typenum + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                if (sizenum > 0 || typenum > 0)
                    return new ReturnE { code = -1, message = applyOnSize + "。" + applyOnType };



                // The storage root comes from the first column of the first row of this lookup, so
                // the lookup must return at least one row.
                DataTable dt = new SystemParamValue().SelectFilePath(2010);
                string strFilePath = PublicFuction.CNullToStr(dt.Rows[0][0]);
                // Files go into a folder named after the server's current year and month; only
                // this relative part, not the root, is stored with each file record.
                string path = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                // The folder is created on first use in a month; CreateDirectory also creates any
                // missing parent folders.
                if (!Directory.Exists(strFilePath + path))
                {
                    Directory.CreateDirectory(strFilePath + path);
                }
                foreach (HttpPostedFile up in list)
                {
                    HttpPostedFile hpf = up;
                    // Path.GetFileName strips any client-side directory part, so only the bare
                    // file name is kept as the display name.
                    string fileName = Path.GetFileName(hpf.FileName);
                    // A 32-hex-digit GUID (format "N") plus the original extension avoids
                    // collisions between uploads with the same name; the original name survives
                    // only in the database record.
                    string saveName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
                    hpf.SaveAs(strFilePath + path + saveName);
                    // Each saved file is recorded immediately after it is written, so a failure
                    // partway through leaves the earlier files of the batch both on disk and
                    // recorded.
                    AddFileToData(fileId, fileName, path + saveName, hpf.ContentLength.ToString());
                }

            }
            return result;
        }

        /// <summary>
        /// Same validate-then-save flow as AddFile, except that the attachment group ID is taken
        /// from each dictionary key instead of being passed in, so one batch can feed several honor
        /// rows.
        /// </summary>
        public ReturnE AddFileList(Dictionary<string, HttpPostedFile> list)
        {
            ReturnE result = new ReturnE { code = 200, message = "成功" };
            if (list.Count() > 0)
            {
                int Num = list.Count;
                // Counts all honor files of one kind together, so five is the combined maximum
                // across every row of that table.
                if (Num > 5)
                    return new ReturnE { code = -1, message = "一次最多只能上传五个文件！" };
                int sizenum = 0;
                int typenum = 0;
                foreach (KeyValuePair<string, HttpPostedFile> up in list)
                {
                    var hpf = up;
                    if (hpf.Value.ContentLength > 104857600) sizenum = sizenum + 1;
                    if (!fileTypes.Split('|').Contains(Path.GetExtension(hpf.Value.FileName), StringComparer.OrdinalIgnoreCase)) typenum++;
                }
                string applyOnSize = sizenum > 0 ? "有" + sizenum + "个文件超出100M" : "";
                string applyOnType = typenum > 0 ? "有" + typenum + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                if (sizenum > 0 || typenum > 0)
                    return new ReturnE { code = -1, message = applyOnSize + "。" + applyOnType };



                DataTable dt = new SystemParamValue().SelectFilePath(2010);
                string strFilePath = PublicFuction.CNullToStr(dt.Rows[0][0]);
                string path = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(strFilePath + path))
                {
                    Directory.CreateDirectory(strFilePath + path);
                }
                foreach (KeyValuePair<string, HttpPostedFile> up in list)
                {
                    var hpf = up;
                    string fileName = Path.GetFileName(hpf.Value.FileName);
                    string saveName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
                    hpf.Value.SaveAs(strFilePath + path + saveName);
                    // Keys have the form position_groupID_HonorFile_X, so element 1 after
                    // splitting on '_' is the group ID; e.g. "2_12345_HonorFile_C" yields "12345".
                    string fileId = up.Key.Split('_')[1];
                    AddFileToData(fileId, fileName, path + saveName, hpf.Value.ContentLength.ToString());
                }

            }
            return result;
        }

        #endregion

        /// <summary>
        /// Reads a column as text for the page markup: from row when isGet is true, otherwise from
        /// row2 when isGet2 is true. The row branch indexes the column directly, so the column must
        /// exist in the loaded record; the row2 branch checks first.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string value = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        // Missing columns in row2 produce an empty string instead of an exception.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return value;
            }
            return "";
        }
        /// <summary>
        /// Same source rules as GetValue but with a typed default: type 1 gives "0", type 2 gives
        /// "0.00", any other type gives "". With type 2 and an empty cell in row, the result is
        /// "0.00".
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string value = "";
            if (type == 1)
            {
                value = "0";
            }
            else if (type == 2)
            {
                value = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // In the row branch a stored value replaces the default only when it is
                    // non-empty.
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0) return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        // In the row2 branch the stored text replaces the default even when it is
                        // empty.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Produces the selected attribute for an option tag. With a loaded record, the option
        /// whose val equals the column text is selected; with no record, only the option whose val
        /// is empty is selected, so the placeholder option shows by default.
        /// </summary>
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string tmp = PublicFuction.CNullToStr(row[colName]);
                    if (tmp == val)
                        return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val))
                    return "selected=\"selected\"";
            }
            return "";
        }

        /// <summary>
        /// Looks up the attachment group ID stored in ViewState under FileID and renders its file
        /// list. When a record is loaded and its Status is neither "0" nor "1", the
        /// GetEditListNewView variant is used; otherwise, including when no record was loaded,
        /// GetEditListNew is used.
        /// </summary>
        public string GetFileStr(string FileID)
        {
            return isGet && row != null && row["Status"].ToString() != "0" && row["Status"].ToString() != "1" ? new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState[FileID])) : new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
        }

        #region ButtonFile


        /// <summary>
        /// Each GetFileListBy property hands one attachment column name to GetFileStr for binding
        /// in the page markup; the name must match the ViewState key set in Page_Load.
        /// </summary>
        public string GetFileListByFile_FoundDate
        { 
            get
            {
                return GetFileStr("File_FoundDate");
            }
        }
        public string GetFileListByFile_HasBuiltParty
        { 
            get
            {
                return GetFileStr("File_HasBuiltParty");
            }
        }
        public string GetFileListByFile_BuiltPartyProjectLeaderRate
        { 
            get
            {
                return GetFileStr("File_BuiltPartyProjectLeaderRate");
            }
        }
        public string GetFileListByFile_IsDualEntryAndCrossAppointment
        { 
            get
            {
                return GetFileStr("File_IsDualEntryAndCrossAppointment");
            }
        }
        public string GetFileListByFile_IsSoundCorporateSystem
        { 
            get
            {
                return GetFileStr("File_IsSoundCorporateSystem");
            }
        }
        public string GetFileListByFile_IsEqIntermediateProfessional
        { 
            get
            {
                return GetFileStr("File_IsEqIntermediateProfessional");
            }
        }
        public string GetFileListByFile_IntermediateProfessionalNum
        { 
            get
            {
                return GetFileStr("File_IntermediateProfessionalNum");
            }
        }
        public string GetFileListByFile_CollegeDegreeOrAboveProjectLeaderRate
        { 
            get
            {
                return GetFileStr("File_CollegeDegreeOrAboveProjectLeaderRate");
            }
        }
        public string GetFileListByFile_IsJoiningTheAssociationOver2Year
        { 
            get
            {
                return GetFileStr("File_IsJoiningTheAssociationOver2Year");
            }
        }
        public string GetFileListByFile_IsSignSelfDisciplineAgreement
        { 
            get
            {
                return GetFileStr("File_IsSignSelfDisciplineAgreement");
            }
        }
        public string GetFileListByFile_ParticipateInIndustryActivitiesNum
        { 
            get
            {
                return GetFileStr("File_ParticipateInIndustryActivitiesNum");
            }
        }
        public string GetFileListByFile_CityProjectHonorNum
        { 
            get
            {
                return GetFileStr("File_CityProjectHonorNum");
            }
        }
        public string GetFileListByFile_IsParticipateInAssociationBrandBuilding
        { 
            get
            {
                return GetFileStr("File_IsParticipateInAssociationBrandBuilding");
            }
        }
        public string GetFileListByFile_ParticipateInResearchAndStudyActivitiesNum
        { 
            get
            {
                return GetFileStr("File_ParticipateInResearchAndStudyActivitiesNum");
            }
        }
        public string GetFileListByFile_ParticipateInVocationalEducationAndTrainingRate
        { 
            get
            {
                return GetFileStr("File_ParticipateInVocationalEducationAndTrainingRate");
            }
        }
        public string GetFileListByFile_PropertyProjectManagementProjectLeaderRate
        { 
            get
            {
                return GetFileStr("File_PropertyProjectManagementProjectLeaderRate");
            }
        }
        public string GetFileListByFile_NationalIndustryCompetitionNum
        { 
            get
            {
                return GetFileStr("File_NationalIndustryCompetitionNum");
            }
        }
        public string GetFileListByFile_ProvinceIndustryCompetitionNum
        { 
            get
            {
                return GetFileStr("File_ProvinceIndustryCompetitionNum");
            }
        }
        public string GetFileListByFile_CityIndustryCompetitionNum
        { 
            get
            {
                return GetFileStr("File_CityIndustryCompetitionNum");
            }
        }
        public string GetFileListByFile_ExcellentProjectNum
        { 
            get
            {
                return GetFileStr("File_ExcellentProjectNum");
            }
        }
        public string GetFileListByFile_IsProvideExpertsAndHireThem
        { 
            get
            {
                return GetFileStr("File_IsProvideExpertsAndHireThem");
            }
        }
        public string GetFileListByFile_YearCapital
        { 
            get
            {
                return GetFileStr("File_YearCapital");
            }
        }
        public string GetFileListByFile_TotalProfit
        { 
            get
            {
                return GetFileStr("File_TotalProfit");
            }
        }
        public string GetFileListByFile_ManageTotalArea
        { 
            get
            {
                return GetFileStr("File_ManageTotalArea");
            }
        }
        public string GetFileListByFile_ManageProjectNum
        { 
            get
            {
                return GetFileStr("File_ManageProjectNum");
            }
        }
        public string GetFileListByFile_ContractRenewalRate
        { 
            get
            {
                return GetFileStr("File_ContractRenewalRate");
            }
        }
        public string GetFileListByFile_IsOwnerSatisfactionRateAbove85
        { 
            get
            {
                return GetFileStr("File_IsOwnerSatisfactionRateAbove85");
            }
        }
        public string GetFileListByFile_Is24HourHotline
        { 
            get
            {
                return GetFileStr("File_Is24HourHotline");
            }
        }
        public string GetFileListByFile_IsEnergySavingAndLowCarbon
        { 
            get
            {
                return GetFileStr("File_IsEnergySavingAndLowCarbon");
            }
        }
        public string GetFileListByFile_AdministrativeSanctionNum
        { 
            get
            {
                return GetFileStr("File_AdministrativeSanctionNum");
            }
        }
        public string GetFileListByFile_ViolationOfBiddingRegulationsNum
        { 
            get
            {
                return GetFileStr("File_ViolationOfBiddingRegulationsNum");
            }
        }
        /// <summary>
        /// Same Status rule as GetFileStr, but the honor attachment group ID comes straight from
        /// the honor row instead of from ViewState.
        /// </summary>
        public string GetEditHonorFileList(string HonorFileID)
        {
            return isGet && row != null && row["Status"].ToString() != "0" && row["Status"].ToString() != "1" ? new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(HonorFileID)) : new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(HonorFileID));
        }

        /// <summary>
        /// Uses the given file ID when it is positive and requests a new one from SystemFile
        /// otherwise, runs the upload component against the public upload folder with encryption
        /// turned off, and returns the ID that was used.
        /// </summary>
        private long uploadFile(long FileID)
        {
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            FileUoload fil = new FileUoload();
            fil.EncryptFlag = false;
            fil.SetSavePath = "\\upload\\file\\public\\";
            int fcount = fil.Uoload(FileID);
            return FileID;
        }
        /// <summary>
        /// Writes one file record through SystemFile: the group ID ties it to an attachment list,
        /// URL holds the path relative to the storage root, and FileSize is the byte count as text.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable ht = new Hashtable();
            // Records are created with user ID 0 rather than the session user.
            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            // Timestamp is written as text in sortable year-month-day hour:minute:second form from
            // the server clock.
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);
            new SystemFile().Add(ht);
        }
        #endregion

        /// <summary>
        /// 生成一个空文件夹，初始化附件ID
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {


            // Each call allocates a fresh attachment group ID from SystemFile; nothing is written
            // to disk here.
            long FileID = new SystemFile().getFileId();

            // The ID is converted to text and escaped before being returned to the AjaxPro caller.
            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }

        /// <summary>
        /// Result shape used by the upload helpers: code 200 with a message for success, code -1
        /// with a readable message when validation fails; callers check only whether code is
        /// negative.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }

        /// <summary>
        /// Rebuilds both honor tables as literal HTML on each non-save request with an id: table 1
        /// into HonorPH1 with _C names, table 2 into HonorPH2 with _P names. Form names use the
        /// zero-based row number as prefix, while the file input uses the honor's attachment group
        /// ID, which AddFileList later reads back.
        /// </summary>
        protected void setData(string resourceid, string id)
        {
            // The second argument selects the honor table; 1 feeds the first placeholder and its
            // _C inputs.
            DataTable dt1 = bllStarRating.GetStarRating_HonorByLevelAssessmentID(id, 1);
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                int n1 = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    HonorPH1.Controls.Add(new LiteralControl("<tr>"));
                    // n1 counts rows from 0 and equals i, so the checkbox value and every name
                    // prefix match the row's position in the result.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + n1 + "' value=" + n1 + ">"));
                    HonorPH1.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + n1 + "_Type'>"));
                    HonorPH1.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + n1 + "_DetailType'></div></td>"));
                    // Each radio is pre-checked when the stored HonorLevel equals its value
                    // exactly; a null or different value leaves all four unchecked.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div style='text-align:left;'><input id='" + n1 + "_HonorLevel_C1' name='" + n1 + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + n1 + ", 1)' value='国家级表彰' type='radio' class='chk' " + (dt1.Rows[i]["HonorLevel"].Equals("国家级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + n1 + "_HonorLevel_C1'>国家级表彰</label><br />"));
                    HonorPH1.Controls.Add(new LiteralControl("<input id='" + n1 + "_HonorLevel_C2' name='" + n1 + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + n1 + ",2)' value='省级表彰' type='radio' class='chk' " + (dt1.Rows[i]["HonorLevel"].Equals("省级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + n1 + "_HonorLevel_C2'>省级表彰</label><br />"));
                    HonorPH1.Controls.Add(new LiteralControl("<input id='" + n1 + "_HonorLevel_C3' name='" + n1 + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + n1 + ",3)' value='市级表彰' type='radio' class='chk' " + (dt1.Rows[i]["HonorLevel"].Equals("市级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + n1 + "_HonorLevel_C3'>市级表彰</label><br />"));
                    HonorPH1.Controls.Add(new LiteralControl("<input id='" + n1 + "_HonorLevel_C4' name='" + n1 + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + n1 + ",4)' value='区（县）级表彰' type='radio' class='chk' " + (dt1.Rows[i]["HonorLevel"].Equals("区（县）级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + n1 + "_HonorLevel_C4'>区（县）级表彰</label><br /></div></td>"));
                    // Name and awarding company are HTML-encoded before being placed inside the
                    // single-quoted value attribute, so quotes and angle brackets in stored text
                    // do not break the markup.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + n1 + "_HonorName_C' id='" + n1 + "_HonorName_C' value='" + HttpUtility.HtmlEncode(dt1.Rows[i]["HonorName"].ToString()) + "' /></div></td>"));
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + n1 + "_HonorAwardingCompany_C' id='" + n1 + "_HonorAwardingCompany_C' value='" + HttpUtility.HtmlEncode(dt1.Rows[i]["HonorAwardingCompany"].ToString()) + "'/></div></td>"));
                    // The score input is disabled, so browsers show it but do not submit it with
                    // the form.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + n1 + "_HonorScore_C' id='txtScore" + n1 + "_HonorScore_C' value='" + dt1.Rows[i]["HonorScore"] + "' class='LPTss' disabled /></div></td>"));
                    // The hidden field keeps the honor's attachment group ID on the client under
                    // an id built from the row number.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + n1 + "_hidHonorFile_C' value='" + dt1.Rows[i]["HonorFile"] + "' />"));
                    HonorPH1.Controls.Add(new LiteralControl(GetEditHonorFileList(dt1.Rows[i]["HonorFile"].ToString())));
                    // Naming the file input groupID_HonorFile_C is what lets AddFileList match it
                    // by substring and recover the group ID by splitting on '_'.
                    HonorPH1.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + dt1.Rows[i]["HonorFile"] + "_HonorFile_C' id='" + n1 + "_HonorFile_C' class='ifile'>"));
                    HonorPH1.Controls.Add(new LiteralControl("</div></td>"));
                    HonorPH1.Controls.Add(new LiteralControl("</tr>"));
                    // Advanced once per row so the next row's inputs get distinct names and ids.
                    n1 = n1 + 1;
                }
            }

            // Table 2 uses the same layout with two radio levels and _P names; its row numbering
            // restarts at 0 independently of table 1.
            DataTable dt2 = bllStarRating.GetStarRating_HonorByLevelAssessmentID(id, 2);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                int n1 = 0;
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    HonorPH2.Controls.Add(new LiteralControl("<tr>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2_" + n1 + "' value=" + n1 + ">"));
                    HonorPH2.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + n1 + "_Type'>"));
                    HonorPH2.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + n1 + "_DetailType'></div></td>"));
                    // Radios are again pre-checked by exact match against the stored HonorLevel
                    // text, with only two choices in this table.
                    HonorPH2.Controls.Add(new LiteralControl("<td><div style='text-align:left;'><input id='" + n1 + "_HonorLevel_P1' name='" + n1 + "_HonorLevel_P' onclick='ChangeHonorLevel2(" + n1 + ", 1)' value='市级荣誉' type='radio' class='chk' " + (dt2.Rows[i]["HonorLevel"].Equals("市级荣誉") ? "checked='checked'" : "") + " />"));
                    HonorPH2.Controls.Add(new LiteralControl("<label for='" + n1 + "_HonorLevel_P1'>市级荣誉</label><br />"));
                    HonorPH2.Controls.Add(new LiteralControl("<input id='" + n1 + "_HonorLevel_P2' name='" + n1 + "_HonorLevel_P' onclick='ChangeHonorLevel2(" + n1 + ",2)' value='区（县）级荣誉' type='radio' class='chk' " + (dt2.Rows[i]["HonorLevel"].Equals("区（县）级荣誉") ? "checked='checked'" : "") + " />"));
                    HonorPH2.Controls.Add(new LiteralControl("<label for='" + n1 + "_HonorLevel_P2'>区（县）级荣誉</label><br /></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + n1 + "_HonorName_P' id='" + n1 + "_HonorName_P' value='" + HttpUtility.HtmlEncode(dt2.Rows[i]["HonorName"].ToString()) + "'/></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + n1 + "_HonorAwardingCompany_P' id='" + n1 + "_HonorAwardingCompany_P' value='" + HttpUtility.HtmlEncode(dt2.Rows[i]["HonorAwardingCompany"].ToString()) + "'/></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + n1 + "_HonorScore_P' id='txtScore" + n1 + "_HonorScore_P' value='" + dt2.Rows[i]["HonorScore"] + "' class='LPTss' disabled/></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + n1 + "_hidHonorFile_P' value='" + dt2.Rows[i]["HonorFile"] + "' />"));
                    HonorPH2.Controls.Add(new LiteralControl(GetEditHonorFileList(dt2.Rows[i]["HonorFile"].ToString())));
                    // The _HonorFile_P suffix routes these files into the second honor dictionary
                    // in AddFileList.
                    HonorPH2.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + dt2.Rows[i]["HonorFile"] + "_HonorFile_P' id='" + n1 + "_HonorFile_P' class='ifile'>"));
                    HonorPH2.Controls.Add(new LiteralControl("</div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("</tr>"));
                    n1 = n1 + 1;
                }
            }
        }

    }
}

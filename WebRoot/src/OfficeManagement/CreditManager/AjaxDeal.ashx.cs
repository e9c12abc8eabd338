/*
 * Serves AJAX requests for credit and statistics pages: a request's "method" parameter picks one
 * public parameterless method of this page, which is run by reflection and writes its reply
 * straight to the response. The chart methods ask the shared developBll object for a DataSet,
 * filtered by the session user and the requested year, and turn fixed table and row positions into
 * JSON or pipe-separated text. The export methods turn a URL-encoded filter string into stored
 * procedure parameters through CreateParameter and fill a DataTable. When rows come back, they
 * build an Aspose.Cells workbook, save it under ~/upload/ZjCredit/ and reply with JSON that holds
 * the file's relative URL. The static ToHexString helpers percent-encode text as UTF-8.
 */
using BelleRia.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;

namespace WebRoot.OfficeManagement.CreditManager
{
    public class AjaxDeal : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Business object shared by the Get*Data methods; each of them reads only the result
        /// tables and columns named in its own code.
        /// </summary>
        global::RegisterManager.Activity.CompanyDeveloperInfo developBll = new global::RegisterManager.Activity.CompanyDeveloperInfo();

        /// <summary>
        /// Reflection dispatch. DeclaredOnly limits the lookup to members declared on AjaxDeal, so
        /// inherited Page methods are never found. Instance leaves out the static helpers, and the
        /// parameter check rejects ToExcelFast. Any other name ends in an exception instead of a
        /// reply.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string methodName = Request["method"];
            Type type = typeof(AjaxDeal);
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method != null && method.GetParameters().Length != 0)
                method = null;
            if (method == null)
                throw new Exception("The method \"" + methodName + "\" is not found.");

            method.Invoke(this, null);
        }

        /// <summary>
        /// Reads row 0, column 0 of each of the first eight tables and joins them into one flat
        /// JSON object. The values go in unquoted, so "5" is written as "writeCompanyNum":5, and
        /// the key order follows the table order.
        /// </summary>
        public void GetTotalsData()
        {
            string year = Request["year"];
            DataSet ds = developBll.GetTotalData(Session["UserId"].ToString(), year);
            string jsonTxt = "{\"writeCompanyNum\":" + ds.Tables[0].Rows[0][0].ToString() + ",\"finishCheckNum\":"
                             + ds.Tables[1].Rows[0][0].ToString() + ",\"notFinishCheckNum\":"
                             + ds.Tables[2].Rows[0][0].ToString() + ",\"sumProjectNum\":"
                             + ds.Tables[3].Rows[0][0].ToString() + ",\"sumArea\":"
                             + ds.Tables[4].Rows[0][0].ToString() + ",\"sumYearCapital\":"
                             + ds.Tables[5].Rows[0][0].ToString() + ",\"sumTotalProfit\":"
                             + ds.Tables[6].Rows[0][0].ToString() + ",\"sumYearTaxation\":"
                             + ds.Tables[7].Rows[0][0].ToString() + "}";
            Response.Write(jsonTxt);
        }

        /// <summary>
        /// The reply has three parts split by '|': a two-item JSON array built from the scalars of
        /// tables 0 and 1, then the AreaName values of table 2 joined by commas, then its
        /// areaWriteNum values in the same order. For rows (A,3) and (B,5) the tail is "|A,B|3,5";
        /// an empty table 2 leaves "||".
        /// </summary>
        public void GetWriteData()
        {
            string year = Request["year"];
            DataSet ds = developBll.GetWriteData(Session["UserId"].ToString(), year);
            StringBuilder name = new StringBuilder();
            StringBuilder value = new StringBuilder();
            for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
            {
                name.Append(ds.Tables[2].Rows[i]["AreaName"].ToString());
                // A comma goes only between items, never after the last one, so the client can
                // split the lists evenly.
                if (i != (ds.Tables[2].Rows.Count - 1))
                {
                    name.Append(",");
                }

                value.Append(ds.Tables[2].Rows[i]["areaWriteNum"].ToString());
                if (i != (ds.Tables[2].Rows.Count - 1))
                {
                    value.Append(",");
                }
            }

            string jsonTxt = "[{\"name\":\"省内填报\",\"value\":" + ds.Tables[0].Rows[0][0].ToString() + "},{\"name\":\"省外填报\",\"value\":"
                             + ds.Tables[1].Rows[0][0].ToString() + "}]|" + name.ToString() + "|" + value.ToString();
            Response.Write(jsonTxt);
        }

        /// <summary>
        /// Same reply layout as GetWriteData; the per-area counts come from the areaProjectNum
        /// column of table 2.
        /// </summary>
        public void GetProjectsData()
        {
            string year = Request["year"];
            DataSet ds = developBll.GetProjectsData(Session["UserId"].ToString(), year);
            StringBuilder name = new StringBuilder();
            StringBuilder value = new StringBuilder();
            for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
            {
                name.Append(ds.Tables[2].Rows[i]["AreaName"].ToString());
                if (i != (ds.Tables[2].Rows.Count - 1))
                {
                    name.Append(",");
                }

                value.Append(ds.Tables[2].Rows[i]["areaProjectNum"].ToString());
                if (i != (ds.Tables[2].Rows.Count - 1))
                {
                    value.Append(",");
                }
            }

            string jsonTxt = "[{\"name\":\"省内项目\",\"value\":" + ds.Tables[0].Rows[0][0].ToString() + "},{\"name\":\"省外项目\",\"value\":"
                             + ds.Tables[1].Rows[0][0].ToString() + "}]|" + name.ToString() + "|" + value.ToString();
            Response.Write(jsonTxt);
        }

        /// <summary>
        /// Serializes table 0 and reshapes it by plain text replacement, so any matching text
        /// inside the values is changed too. Trace for [{"CreRank":"A","rankNum":3}]: the renames
        /// give [{"departmentName":"A","actualTarget":3}]. The quote inserts turn the value into
        /// "3". Adding "[" at the start and "]" before the last character gives
        /// [[{"departmentName":"A","actualTarget":"3"}]].
        /// </summary>
        public void GetCreditRankData()
        {
            string year = Request["year"];
            DataSet ds = developBll.GetCreditRankData(Session["UserId"].ToString(), year);
            string jsonTxt = Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]);
            jsonTxt = jsonTxt.Replace("CreRank", "departmentName");
            jsonTxt = jsonTxt.Replace("rankNum", "actualTarget");
            jsonTxt = jsonTxt.Replace("\"actualTarget\":", "\"actualTarget\":\"");
            jsonTxt = jsonTxt.Replace("}", "\"}");
            jsonTxt = jsonTxt.Insert(0, "[");
            jsonTxt = jsonTxt.Insert(jsonTxt.Length - 1, "]");
            Response.Write(jsonTxt);
        }

        public void downMain()
        {
            string txtCondition = HttpUtility.UrlDecode(Request["condition"]);

            BelleRia.Base.ParameterList myParameter = CreateParameter(txtCondition);
            myParameter.addParameter("@userId", SqlDbType.VarChar, 20, Session["UserID"].ToString());
            var dt = new DataTable();
            BelleRia.DataSource.RunProc("Credit_ExportMainInfo", myParameter, dt);
            if (dt.Rows.Count > 0)
            {
                Aspose.Cells.Workbook wk = new Aspose.Cells.Workbook();
                Aspose.Cells.Worksheet sheet = wk.Worksheets[0];
                int nColInt = dt.Columns.Count;
                var cells = sheet.Cells;

                // 标题样式
                var styleTitle = cells["A1"].GetStyle();
                // 前景色
                styleTitle.Pattern = Aspose.Cells.BackgroundType.Solid;
                styleTitle.ForegroundColor = Color.Gray;
                styleTitle.BackgroundColor = Color.Gray;
                // 字体颜色 白色
                styleTitle.Font.Color = Color.White;

                // 给第1行设置样式
                for (int i = 0; i < nColInt; i++)
                {
                    // Styles row 0 for exactly as many columns as dt has. This row is where
                    // ImportDataTable writes the column names, because it starts at A1 with the
                    // header flag set.
                    cells[0, i].SetStyle(styleTitle);
                }
                sheet.Cells.ImportDataTable(dt, true, "A1");
                sheet.AutoFitColumns();
                // The date and a GUID in "N" form (32 hex digits, no dashes) keep saved file names
                // from colliding.
                string fileName = "申报主体信息表_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + Guid.NewGuid().ToString("N") + ".xls";
                var path = Server.MapPath("~/upload/ZjCredit/" + fileName);
                wk.Save(path);
                // Relative URL that points, from this handler's folder, to the same
                // ~/upload/ZjCredit folder the file was saved in.
                string fileUrl = "../../upload/ZjCredit/" + fileName;
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { result = "success", fileName = fileName, fileUrl = fileUrl }));
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
            }


        }
        /// <summary>
        /// Same flow as downMain, but with Credit_ExportProjectInfo and the fixed column layout
        /// written by ToExcelFast; this file name has no date part.
        /// </summary>
        public void downList()
        {
            string txtCondition = HttpUtility.UrlDecode(Request["condition"]);

            BelleRia.Base.ParameterList myParameter = CreateParameter(txtCondition);
            myParameter.addParameter("@userId", SqlDbType.VarChar, 20, Session["UserID"].ToString());
            var dt = new DataTable();
            BelleRia.DataSource.RunProc("Credit_ExportProjectInfo", myParameter, dt);
            if (dt.Rows.Count > 0)
            {
                string fileName = "申报项目明细表_" + Guid.NewGuid().ToString("N") + ".xls";
                ToExcelFast(dt, fileName);
                string fileUrl = "../../upload/ZjCredit/" + fileName;
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { result = "success", fileName = fileName, fileUrl = fileUrl }));
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
            }
        }

        /// <summary>
        /// Writes one workbook with a 27-column header. Each data row gives one sheet row per child
        /// element of its SonProperty XML, and shared columns are merged over those rows. The
        /// workbook is saved to disk, and the caller builds the URL itself.
        /// </summary>
        public void ToExcelFast(DataTable dt, string FileName)
        {
            // ".xls" is added unless it occurs after position 0: "report" becomes "report.xls",
            // while "a.xlsx" is left unchanged.
            if (FileName.ToLower().IndexOf(".xls") <= 0)
                FileName += ".xls";
            Aspose.Cells.Workbook wk = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet sheet = wk.Worksheets[0];
            sheet.Name = "sheet1";

            Aspose.Cells.Cells cells = sheet.Cells;
            //数据表中行的数目
            int nRowInt = dt.Rows.Count;

            // 标题样式
            var styleTitle = cells["A1"].GetStyle();
            // 前景色
            styleTitle.Pattern = Aspose.Cells.BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            // 字体颜色 白色
            styleTitle.Font.Color = Color.White;
            styleTitle.Font.Size = 13;

            // Header order fixes the column indexes written below. Array.IndexOf returns the first
            // match, which is correct here because every header text appears once.
            string[] strTmp = { "序号", "企业名称", "合同甲方名称", "项目名称", "合同起始日期", "合同截止日期", "项目所在省份", "项目所在城市", "项目所在区县", "项目所在街道"
            , "联系地址", "开发企业名称", "物业管理处主任（项目经理）", "项目经理手机", "当年物业费收缴率（%）", "年物业费收入（万元）", "收费方式（包干制、酬金制）"
            , "是否老旧小区", "是否保障性住房项目", "业主委员会情况（已成立、筹备中、未成立）", "项目编码", "物业类型", "建筑面积（万m2）", "物业费标准（元/m2/月）","户数", "审核状态（通过、未通过）"
             , "项目填报时间"};
            foreach (string myStr in strTmp)
            {
                cells[0, Array.IndexOf(strTmp, myStr)].PutValue(myStr);
                cells[0, Array.IndexOf(strTmp, myStr)].SetStyle(styleTitle);
            }
            cells.SetRowHeight(0, 15);

            // Sheet row pointer, kept apart from i because one data row can take several sheet
            // rows.
            int rowIndex = 1; //dt中，数据数据的指针。excel中，数据的指针
            // Coded database integers are used directly as indexes into these lookups, where 0 is
            // the blank entry, except in ifStatus. A code past the end throws, from the array or
            // from the List.
            string[] PropertyArr = { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
            var feeTypeList = new List<string>() { "", "包干制", "酬金制" };
            var committeeList = new List<string>() { "", "未成立", "已成立", "筹备中" };
            var ifList = new List<string>() { "", "否", "是" };
            var ifStatus = new List<string>() { "未审核", "审核通过", "审核未通过" };
            int indexNo = 1;

            for (int i = 0; i < nRowInt; i++)
            {
                DataRow dr = dt.Rows[i];
                // The CompanyName value is written to column 2, while FirmName goes to column 1.
                string currRemark = PublicFuction.CNullToStr(dr["CompanyName"]);

                // indexNo counts data rows, not sheet rows, so a merged group shows one serial
                // number.
                cells[rowIndex, 0].PutValue(indexNo);
                indexNo += 1;
                cells[rowIndex, 1].PutValue(PublicFuction.CNullToStr(dr["FirmName"]));
                cells[rowIndex, 2].PutValue(currRemark);
                cells[rowIndex, 3].PutValue(PublicFuction.CNullToStr(dr["ProjectName"]));
                cells[rowIndex, 4].PutValue(PublicFuction.CNullToStr(dr["ContractBeginDate"]));
                cells[rowIndex, 5].PutValue(PublicFuction.CNullToStr(dr["ContractCloseDate"]));
                cells[rowIndex, 6].PutValue(PublicFuction.CNullToStr(dr["Province"]));
                cells[rowIndex, 7].PutValue(PublicFuction.CNullToStr(dr["City"]));
                cells[rowIndex, 8].PutValue(PublicFuction.CNullToStr(dr["Area"]));
                cells[rowIndex, 9].PutValue(PublicFuction.CNullToStr(dr["Street"]));
                cells[rowIndex, 10].PutValue(PublicFuction.CNullToStr(dr["Address"]));
                cells[rowIndex, 11].PutValue(PublicFuction.CNullToStr(dr["DevelopName"]));
                cells[rowIndex, 12].PutValue(PublicFuction.CNullToStr(dr["ProjectPerson"]));
                cells[rowIndex, 13].PutValue(PublicFuction.CNullToStr(dr["ProjectManagePhone"]));
                cells[rowIndex, 14].PutValue(PublicFuction.CNullToStr(dr["CostPercent"]));
                cells[rowIndex, 15].PutValue(PublicFuction.CNullToStr(dr["YearCapital"]));
                // 0=未选择 1=包干制，2=酬金制
                cells[rowIndex, 16].PutValue(feeTypeList[PublicFuction.CNullToInt(dr["CostType"])]);
                // 0=未选择，1=否，2=是
                cells[rowIndex, 17].PutValue(ifList[PublicFuction.CNullToInt(dr["IsOld"])]);
                // 0=未选择，1=否，2=是
                cells[rowIndex, 18].PutValue(ifList[PublicFuction.CNullToInt(dr["IsSecurity"])]);

                // 业主委员会情况（0=未选择，1=未成立，2=已成立，3=筹备中）
                cells[rowIndex, 19].PutValue(committeeList[PublicFuction.CNullToInt(dr["QwnersCommittee"])]);
                cells[rowIndex, 20].PutValue(PublicFuction.CNullToStr(dr["ProjectCode"]));
                string sonProperty = PublicFuction.CNullToStr(dr["SonProperty"]);
                // An empty SonProperty is replaced with an empty root, which gives no child
                // elements. Any non-empty value must be well-formed XML, or XElement.Parse throws.
                XElement xmlProperty = XElement.Parse(string.IsNullOrEmpty(sonProperty) ? "<root/>" : sonProperty);
                // 获取物业类型的属性
                var items = xmlProperty.Elements();
                if (items != null)
                {
                    // Each child adds a sheet row with property type, area, fee standard and
                    // household count. The status and creation date are repeated on that row.
                    // Columns 0–20 are filled only on the group's first row. PropertyType,
                    // buildArea and CostStandard must be present, while ProjectHomeNum may be
                    // missing.
                    foreach (XElement xmlPro in items)
                    {
                        cells[rowIndex, 21].PutValue(PropertyArr[PublicFuction.CStrToInt(xmlPro.Attribute("PropertyType").Value)]);
                        cells[rowIndex, 22].PutValue(xmlPro.Attribute("buildArea").Value);
                        cells[rowIndex, 23].PutValue(xmlPro.Attribute("CostStandard").Value);
                        cells[rowIndex, 24].PutValue(xmlPro.Attribute("ProjectHomeNum") == null ? "" : xmlPro.Attribute("ProjectHomeNum").Value);
                        cells[rowIndex, 25].PutValue(ifStatus[PublicFuction.CNullToInt(dr["status"])]);
                        cells[rowIndex, 26].PutValue(PublicFuction.CNullToStr(dr["CreateDate"]));
                        rowIndex++;
                    }

                    var cnt = items.Count();

                    // With no children, the project columns still get their status and date on
                    // their own row, and the pointer moves on, so every data row takes at least
                    // one sheet row.
                    if (cnt == 0)
                    {
                        cells[rowIndex, 25].PutValue(ifStatus[PublicFuction.CNullToInt(dr["status"])]);
                        cells[rowIndex, 26].PutValue(PublicFuction.CNullToStr(dr["CreateDate"]));
                        rowIndex++;
                    }

                    // mergeRow is the group's first sheet row. Example: a project starting at row
                    // 4 with 3 children fills rows 4–6 and leaves rowIndex at 7. Merge then starts
                    // at 4 and spans 3 rows in columns 0–20, 25 and 26. Columns 21–24 stay one per
                    // child.
                    if (cnt > 1)
                    {
                        var mergeRow = rowIndex - cnt;

                        sheet.Cells.Merge(mergeRow, 0, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 1, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 2, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 3, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 4, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 5, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 6, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 7, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 8, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 9, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 10, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 11, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 12, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 13, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 14, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 15, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 16, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 17, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 18, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 19, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 20, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 25, cnt, 1);
                        sheet.Cells.Merge(mergeRow, 26, cnt, 1);
                    }
                }
            }

            sheet.AutoFitColumns();
            sheet.Name = "sheet1";


            // Saved into the folder that downList's fileUrl points to.
            var path = Server.MapPath("~/upload/ZjCredit/" + FileName);
            wk.Save(path);
        }

        /// <summary>
        /// 创建查询条件
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        private static BelleRia.Base.ParameterList CreateParameter(string condition)
        {
            // The filter format is "name_value" segments split by '§'. An empty condition becomes
            // a default in which each name has an empty value. Example:
            // "projectName_abc§companyName_" gives @projectName="abc" and @companyName=""
            // (NVarChar 50). Empty segments, such as the one after a trailing '§', are skipped.
            if (string.IsNullOrEmpty(condition))
            {
                condition = "declareTitle_§companyName_§totalStatus_§projectFirstStatus_§declareYear_§declareBeginTime_§declareEndTime_§publishState_§projectName_§";
            }
            BelleRia.Base.ParameterList myParameter = new BelleRia.Base.ParameterList();
            if (condition.Length <= 0)
            {
                return myParameter;
            }

            var arrCondition = condition.Split('§');
            for (int i = 0; i < arrCondition.Length; i++)
            {
                if (!string.IsNullOrEmpty(arrCondition[i]))
                {
                    // Only the text between the first and second '_' is used as the value. A
                    // segment with no '_' has no index 1 and throws.
                    string[] arrSql = arrCondition[i].ToString().Split('_');
                    myParameter.addParameter("@" + arrSql[0], System.Data.SqlDbType.NVarChar, 50, arrSql[1]);
                }
            }
            return myParameter;
        }

        /// <summary>
        /// Percent-encodes a string one char at a time, with the rules set by NeedToEncode.
        /// Example: "a b" becomes "a%20b" because a space is neither a letter, a digit nor a listed
        /// reserved char.
        /// </summary>
        public static string ToHexString(string s)
        {
            char[] chars = s.ToCharArray();
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < chars.Length; index++)
            {
                bool needToEncode = NeedToEncode(chars[index]);
                if (needToEncode)
                {
                    string encodedString = ToHexString(chars[index]);
                    builder.Append(encodedString);
                }
                else
                {
                    builder.Append(chars[index]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Any char above 127 is always encoded. Among the rest, ASCII letters, digits and the
        /// listed reserved chars are kept, and everything else is encoded, such as space, '/', '%'
        /// and '#'.
        /// </summary>
        private static bool NeedToEncode(char chr)
        {
            string reservedChars = "$-_.+!*'(),@=&";
            if (chr > 127)
                return true;
            if (char.IsLetterOrDigit(chr) || reservedChars.IndexOf(chr) >= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Encodes one char as UTF-8 and writes each byte as "%" plus lowercase hex without zero
        /// padding. For example, é (bytes C3 A9) becomes %c3%a9, and a newline (10) becomes %a.
        /// </summary>
        private static string ToHexString(char chr)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            Byte[] encodedBytes = utf8.GetBytes(chr.ToString());
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                builder.AppendFormat("%{0}", Convert.ToString(encodedBytes[i], 16));
            }
            return builder.ToString();
        }
    }

}

/*
 * Validates a discount spreadsheet held in session as "TargetResult" and converts its rows to JSON
 * for the client, after filling a charge-item drop-down on first load. PrepareImportData checks
 * the required columns and then, row by row, the date formats, a pipe-separated system number with
 * at least four parts, and that the house name still matches the house ID in CRM_HouseInfo through
 * GetIDByHouseName. It returns an escaped error message, or an empty string when every check
 * passes. ImportData reads the same session table, maps each row to a KzfDiscountResult and
 * serializes the list with Json.NET. ImportData indexes all four system-number parts without
 * checking them, so it relies on PrepareImportData having passed first.
 */
using System;
using System.Data;
using System.Configuration;
using BelleRia;
using BelleRia.Base;
using WebRoot;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    public class ShouldChargeImportForBPM : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Server-side select that BindControl fills with one option per active charge item, using
        /// the item name as text and its ID as value.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlSelect ChargeItemID;
        /// <summary>
        /// Stays 0 unless the UsingDBAccess app setting is "1", in which case IsMainServer copies
        /// the current DBAccessID into it.
        /// </summary>
        public long IsMain = 0;
        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers this page and three other page types with AjaxPro so the browser gets
            // proxies for their Ajax methods; this runs on every request, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ShouldChargeImportForBPM));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ShouldChargeDiscountForBPM));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.PropertyManagement.charge.ChargeCalc.ShouldChargeTemplate));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.SystemManager.system.DataImport));
            // The server lookup and the drop-down filling happen only on the first request, not on
            // postbacks.
            if (!IsPostBack)
            {
                IsMainServer();
                BindControl();
            }
        }
        #endregion
        #region 获取是否主服务器
        public void IsMainServer()
        {
            // Any other value, or no setting at all, leaves IsMain at 0.
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] != null && ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl DBAU = new DBAccessPageUrl();
                BelleRia.Base.DBAccess DB_Access = DBAU.GetDBAccess();
                IsMain = DB_Access.DBAccessID;
            }
        }
        #endregion
        #region 绑定控件
        private void BindControl()
        {
            // Rows whose iswork is NULL count as active because ISNULL turns them into 1; ordering
            // by item type groups the options by type.
            string sqlStr = @"select b.ID Value, b.ChargeItemName Label, b.ChargeItemTypeID
from Wygl_Charge_ChargeItem b  with (nolock) where isnull(b.iswork,1)=1 
order by b.ChargeItemTypeID";

            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                ChargeItemID.Items.Add(new System.Web.UI.WebControls.ListItem(dr["Label"].ToString(), dr["Value"].ToString()));
            }
        }
        #endregion

        #region Ajax方法准备导入数据    [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        /// <summary>
        /// Ajax方法准备导入数据
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string PrepareImportData()
        {
            string errMag = string.Empty;
            try
            {
                // When the session holds no table, nothing is checked and the empty message
                // returned reads as success.
                System.Data.DataTable targetDt = System.Web.HttpContext.Current.Session["TargetResult"] as DataTable;
                if (targetDt != null)
                {
                    // Each required column is matched by its exact header text; the first missing
                    // one aborts with its name in the message.
                    if (!targetDt.Columns.Contains("房产"))
                    {
                        throw new Exception("Excel列[房产]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("房间状态"))
                    {
                        throw new Exception("Excel列[房间状态]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("面积"))
                    {
                        throw new Exception("Excel列[面积]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("收费项目"))
                    {
                        throw new Exception("Excel列[收费项目]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("单价"))
                    {
                        throw new Exception("Excel列[单价]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("折扣比例"))
                    {
                        throw new Exception("Excel列[折扣比例]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("减免总金额"))
                    {
                        throw new Exception("Excel列[减免总金额]不存在，请检查导入文件！");
                    }
                    // Either application date column is enough; only when both are missing does
                    // this fail, and the message then names 小业主申请折扣时间.
                    if (!targetDt.Columns.Contains("小业主申请折扣时间") && !targetDt.Columns.Contains("大业主申请折扣时间"))
                    {
                        if (!targetDt.Columns.Contains("小业主申请折扣时间"))
                        {
                            throw new Exception("Excel列[小业主申请折扣时间]不存在，请检查导入文件！");
                        }
                        else
                        {
                            throw new Exception("Excel列[大业主申请折扣时间]不存在，请检查导入文件！");
                        }
                    }
                    if (!targetDt.Columns.Contains("折扣开始时间"))
                    {
                        throw new Exception("Excel列[折扣开始时间]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("折扣结束时间"))
                    {
                        throw new Exception("Excel列[折扣结束时间]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("累计折扣时间(月)"))
                    {
                        throw new Exception("Excel列[累计折扣时间(月)]不存在，请检查导入文件！");
                    }
                    if (!targetDt.Columns.Contains("系统编号"))
                    {
                        throw new Exception("Excel列[系统编号]不存在，请检查导入文件！");
                    }
                    // Row numbers in messages are i + 1, counted from the first row of the table,
                    // so the third row reports 行3.
                    for (int i = 0; i < targetDt.Rows.Count; i++)
                    {
                        var row = targetDt.Rows[i];
                        var dt = "";
                        // When both date columns exist, 小业主申请折扣时间 is used.
                        if (targetDt.Columns.Contains("小业主申请折扣时间"))
                        { //申请
                            dt = row["小业主申请折扣时间"].CNullToStr();
                        }
                        else
                        {
                            dt = row["大业主申请折扣时间"].CNullToStr();
                        }
                        var dateStart = row["折扣开始时间"].ToString();
                        var dateEnd = row["折扣结束时间"].ToString();
                        DateTime dateTemp;
                        // Each date must parse with DateTime.TryParse under the current culture;
                        // dateTemp only receives the discarded result.
                        if (!DateTime.TryParse(dt,out dateTemp))
                        {
                            if (targetDt.Columns.Contains("小业主申请折扣时间"))
                            {
                                throw new Exception("行" + (i + 1) + "[小业主申请折扣时间]格式有误，请检查导入文件！");
                            }
                            else
                            {
                                throw new Exception("行" + (i + 1) + "[大业主申请折扣时间]格式有误，请检查导入文件！");
                            }
                        }
                        if (!DateTime.TryParse(dateStart, out dateTemp))
                        {
                            throw new Exception("行" + (i + 1) + "[折扣开始时间]格式有误，请检查导入文件！");
                        }
                        if (!DateTime.TryParse(dateEnd, out dateTemp))
                        {
                            throw new Exception("行" + (i + 1) + "[折扣结束时间]格式有误，请检查导入文件！");
                        }
                        // The system number must look like "101|7|33|1": it needs at least one
                        // pipe and at least four parts, and any extra parts are ignored later.
                        var str = row["系统编号"].ToString();
                        if (!str.Contains("|"))
                        {
                            throw new Exception("行" + (i + 1) + "[系统编号]格式有误，请检查导入文件！");
                        }
                        string[] arry = str.Split('|');
                        if (arry.Length < 4)
                        {
                            throw new Exception("行" + (i + 1) + "[系统编号]格式有误，请检查导入文件！");
                        }
                        var house = row["房产"].CNullToStr();
                        // Only the first part, the house ID, is checked against the house name, so
                        // an edited 房产 cell or a changed ID fails here; the other three parts are
                        // not verified.
                        var HouseInfoID = str.Split('|')[0];
                        if (!GetIDByHouseName(house, HouseInfoID.CNullToStr()))
                        {
                            throw new Exception("行" + (i + 1) + "[房间号]模板中的房间号不能被修改，请核对正确后重新导入！");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the per-row ones, ends validation at once; the message
                // goes through GetReplacedMessage before it is returned.
                errMag = new MemberCS.MemberPublic().GetReplacedMessage(ex.Message);
            }
            // The message is escaped with JScript escape so the client can unescape it; an empty
            // string means all checks passed.
            return Microsoft.JScript.GlobalObject.escape(errMag);
        }
        #endregion

        #region Ajax方法导入    [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        /// <summary>
        /// Ajax方法导入
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string ImportData()
        {
            // Stays empty when the table has no rows or when any step throws, so the client sees
            // the same result in both cases.
            string result = string.Empty;
            List<KzfDiscountResult> list = new List<KzfDiscountResult>();
            try
            {
                // No column or format checks happen here; a null table, a missing column or a
                // system number with fewer than four parts throws and is caught below.
                System.Data.DataTable targetDt = System.Web.HttpContext.Current.Session["TargetResult"] as DataTable;
                for (int i = 0; i < targetDt.Rows.Count; i++)
                {
                    var row = targetDt.Rows[i];
                    KzfDiscountResult model = new KzfDiscountResult();
                    // Each row gets a fresh identifier from GuidTo16String.
                    model.guid = GuidTo16String();
                    model.HouseName = row["房产"].CNullToStr();
                    model.RoomStatusName = row["房间状态"].CNullToStr();
                    // Amount carries the 面积 column and ModifyAmount the 减免总金额 column, with every
                    // value kept as a string.
                    model.Amount = row["面积"].CNullToStr();
                    model.ChargeItemName = row["收费项目"].CNullToStr();
                    model.Price = row["单价"].CNullToStr();
                    model.Rate = row["折扣比例"].CNullToStr();
                    model.ModifyAmount = row["减免总金额"].CNullToStr();
                    var dt = "";
                    // Same column choice as in PrepareImportData: 小业主申请折扣时间 wins when it is
                    // present.
                    if (targetDt.Columns.Contains("小业主申请折扣时间"))
                    { //申请
                        // Dates are converted and then written as yyyy-MM-dd, whatever format the
                        // sheet used.
                        dt = row["小业主申请折扣时间"].CNullToDate().ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        dt = row["大业主申请折扣时间"].CNullToDate().ToString("yyyy-MM-dd");
                    }
                    model.ShouldChargeDate = dt;
                    model.CalcStartDate = row["折扣开始时间"].CNullToDate().ToString("yyyy-MM-dd");
                    model.CalcEndDate = row["折扣结束时间"].CNullToDate().ToString("yyyy-MM-dd");
                    model.CalcMonth = row["累计折扣时间(月)"].CNullToStr();
                    var str = row["系统编号"].ToString();
                    // Parts map by position: 0 is the house ID, 1 the customer ID, 2 the charge ID
                    // and 3 the DBAccessID, so for "101|7|33|1" DBAccessID becomes "1".
                    string[] arry = str.Split('|');
                    model.HouseID = arry[0];
                    model.CustomerID = arry[1];
                    model.ChargeID = arry[2];
                    model.DBAccessID = arry[3];
                    list.Add(model);
                }
                if (list.Count > 0)
                {
                    // Json.NET uses the property names of KzfDiscountResult as keys, and this JSON
                    // is returned unescaped, unlike the validation message.
                    result = JsonConvert.SerializeObject(list);
                }
            }
            catch (Exception)
            {
              
            }
            return result;
        }
        #endregion

        #region guid
        /// <summary>
        /// Multiplies together each byte of a new GUID plus one, so a zero byte does not zero the
        /// product, then subtracts DateTime.Now.Ticks and formats the difference as lowercase hex.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        #endregion

        #region 验证房间号是否被修改
        /// <summary>
        /// Returns true only when HouseID parses as a long and CRM_HouseInfo has a row with exactly
        /// that HouseName and ID; a non-numeric ID, an empty result or any exception gives false.
        /// </summary>
        private bool GetIDByHouseName(string HouseName, string HouseID)
        {
            bool result = false;
            try
            {
                long houseIDValue;
                // Parsing first means only a number is written into the SQL text for ID.
                if (!long.TryParse(HouseID, out houseIDValue))
                {
                    return false;
                }
                // Single quotes in the name are doubled so they stay inside the string literal,
                // and a null name is compared as an empty string.
                string sql = @"SELECT 1 FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE HouseName  = '" + (HouseName ?? string.Empty).Replace("'", "''") + "' and ID =" + houseIDValue + " ";
                System.Data.DataTable dt = new System.Data.DataTable();
                ReturnCode returnCode = DataSource.Query(sql, null, dt);
                if (returnCode.Code < 0)
                {
                    result = false;
                }
                if (dt.Rows.Count > 0)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        #endregion
    }
    /// <summary>
    /// Row shape that ImportData serializes; all values are strings, and Json.NET uses the property
    /// names, including the lowercase guid, as JSON keys, so renaming a property changes what the
    /// client receives.
    /// </summary>
    public class KzfDiscountResult
    {
        private string _guid;

        public string guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private string _HouseName;

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        private string _RoomStatusName;

        public string RoomStatusName
        {
            get { return _RoomStatusName; }
            set { _RoomStatusName = value; }
        }
        private string _Amount;

        public string Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        private string _ChargeItemName;

        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }
        private string _Price;

        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private string _CalcStartDate;

        public string CalcStartDate
        {
            get { return _CalcStartDate; }
            set { _CalcStartDate = value; }
        }
        private string _CalcEndDate;

        public string CalcEndDate
        {
            get { return _CalcEndDate; }
            set { _CalcEndDate = value; }
        }
        private string _ModifyAmount;

        public string ModifyAmount
        {
            get { return _ModifyAmount; }
            set { _ModifyAmount = value; }
        }
        private string _CalcMonth;

        public string CalcMonth
        {
            get { return _CalcMonth; }
            set { _CalcMonth = value; }
        }
        private string _Rate;

        public string Rate
        {
            get { return _Rate; }
            set { _Rate = value; }
        }
        private string _HouseID;

        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private string _CustomerID;

        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        private string _ChargeID;

        public string ChargeID
        {
            get { return _ChargeID; }
            set { _ChargeID = value; }
        }
        private string _DBAccessID;

        public string DBAccessID
        {
            get { return _DBAccessID; }
            set { _DBAccessID = value; }
        }
        /// <summary>
        /// ImportData fills this from whichever application date column the sheet has, formatted
        /// yyyy-MM-dd.
        /// </summary>
        private string _ShouldChargeDate;
        /// <summary>
        /// 应收日期
        /// </summary>
        public string ShouldChargeDate
        {
            get { return _ShouldChargeDate; }
            set { _ShouldChargeDate = value; }
        }
    }
}

/*
 * Drives the stamp import through AjaxPro methods that work on the DataTable the upload page left
 * in Session["TargetResult"]. BindData returns one page of preview rows as an HTML fragment, with
 * counts and column names, in a §-separated string. InitData reports whether that table exists.
 * ImportData sends every row through DoChangeSramp. For each row, DoChangeSramp resolves the stamp
 * type, department and two users by lookups. It then passes a Hashtable to StampManage.Add, marked
 * as a new record or as an update of the stamp found by the same name. Every AJAX result is passed
 * through JScript escape so the client can unescape it.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Collections;
using BelleRia.Tools;
using AdministrationLib.Stamp;
using BelleRia.Ado;
using ServiceLib;
using AjaxPro;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;


namespace WebRoot.OfficeManagement.Stamp
{
    public class StampImport : BasePage
    {
        protected HtmlInputButton btnImport;
        protected HtmlForm myForm;

        /// <summary>
        /// Fixed texts for the import page: the data name, the template file name and the template
        /// table name.
        /// </summary>
        protected string DataName = "印章信息导入";
        protected string FileName = "印章导入模板.xls";
        protected string TableName = "印章导入模板";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Makes the [AjaxMethod] members of this class callable from the page's script. Their
            // ReadWrite session setting lets them read Session["TargetResult"].
            Utility.RegisterTypeForAjax(typeof(StampImport));
        }

        /// <summary>
        /// AJAX绑定预览表格数据
        /// </summary>
        /// <param name="FreshData">是否重新绑定</param>
        /// <param name="CurrPage">当前页号</param>
        /// <param name="PageRows">页面条数</param>
        /// <param name="BindCondition">绑定条件</param>
        /// <returns>表格字符串</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string BindData(int FreshData, int CurrPage, int PageRows, string BindCondition)
        {
            string val = string.Empty;
            try
            {
                // 获取数据
                DataTable dt = Session["TargetResult"] as DataTable;

                // 获取总行数
                int TotalRows = dt.Rows.Count;
                string ColumnName = string.Empty;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Column names are joined with "￡", and the trailing separator is cut below.
                    // Columns A and B give "A￡B".
                    ColumnName = ColumnName + dt.Columns[i].ColumnName + "￡";
                }
                if (ColumnName.Length > 0)
                {
                    ColumnName = ColumnName.Substring(0, ColumnName.Length - 1);
                }
                StringBuilder sb = new StringBuilder();
                int PageCount = 0;
                // 循环输出
                for (int RowID = (CurrPage - 1) * PageRows; RowID < CurrPage * PageRows; RowID++)
                {
                    // 如果要显示的行存在则生成表格
                    if (RowID < dt.Rows.Count)
                    {
                        // 取出行
                        DataRow row = dt.Rows[RowID];

                        // 定义行尾
                        sb.Append("<tr height=20>");
                        // The first cell numbers rows across the whole table, so row 10 shows as
                        // 11.
                        sb.Append("<td>" + (RowID + 1).ToString() + "</td>");
                        // 定义内容列
                        foreach (DataColumn dc in dt.Columns)
                        {
                            string FieldName = dc.ColumnName;
                            string FieldValue = row[FieldName].ToString();

                            // An empty value is rendered as &nbsp; so the cell still draws. Other
                            // values are HTML-encoded before they go into the markup.
                            sb.Append("<td>" + (string.IsNullOrEmpty(FieldValue) ? "&nbsp;" : HttpUtility.HtmlEncode(FieldValue)) + "</td>");
                        }
                        // 定义行尾
                        sb.Append("</tr>");
                        sb.Append("\r\n");
                        PageCount++;
                    }
                }
                // 定义返回内容
                val = TotalRows + "§" + PageCount + "§" + sb.ToString() + "§" + ColumnName;
            }
            catch (Exception ex)
            {
                // The error path returns only message text with no § separators, which lets the
                // client tell it apart from table data.
                val = new MemberPublic().GetReplacedMessage(ex.Message);
            }
            return Microsoft.JScript.GlobalObject.escape(val);
        }

        /// <summary>
        /// 初始化页面数据
        /// </summary>
        /// <param name="TableName">模板类别</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string InitData(string TableName)
        {
            string val = string.Empty;
            // An empty escaped string means the session table is present. Otherwise the caller
            // gets the message asking the user to re-enter and import again.
            if (Session["TargetResult"] == null)
                return Microsoft.JScript.GlobalObject.escape("没有找到要导入的数据，请重新进入此功能后尝试再次导入！");
            return Microsoft.JScript.GlobalObject.escape(val);
        }

        /// <summary>
        /// 导入Excel到处理表
        /// </summary>
        /// <param name="PerSize">每次处理条数</param>
        /// <param name="DoIndex">处理序号</param>
        /// <param name="TableName">模板类别</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ImportData(string PerSize, string DoIndex, string TableName)
        {
            // 获取数据
            DataTable dt = Session["TargetResult"] as DataTable;

            // The whole session table is imported in one call.
            return Microsoft.JScript.GlobalObject.escape(CreateDataFromExcel(dt));
        }

        /// <summary>
        /// 生成表格数据
        /// </summary>
        /// <param name="dt">数据</param>
        /// <returns>操作结果</returns>
        private string CreateDataFromExcel(DataTable dt)
        {
            return DoChangeSramp(dt);
        }

        /// <summary>
        /// 印章资料导入
        /// </summary>
        /// <param name="dtExcel"></param>
        /// <returns></returns>
        public string DoChangeSramp(DataTable dtExcel)
        {
            string resultMessage = string.Empty;
            long staTypeID, stampId;
            // One Hashtable is reused for every row and cleared at the start of each pass, so no
            // key carries over between rows.
            Hashtable htData = new Hashtable();     // 设置预处理的数据参数【表格】

            if (dtExcel.Rows.Count > 0)
            {
                // 写入数据
                foreach (DataRow dr in dtExcel.Rows)
                {
                    // 清空表格数据
                    htData.Clear();
                    htData.Add("StampName", dr["印章名称"].ToString());
                    // An empty stamp name ends the loop, so every row after the first blank name
                    // is ignored.
                    if (string.IsNullOrEmpty(dr["印章名称"].ToString()))
                    {
                        break;
                    }
                    // A result of 0 means no stamp with this name exists, and it selects the
                    // create branch further down.
                    stampId = GetStampID(dr["印章名称"].ToString());

                    htData.Add("StampNameAbbr", dr["印章简称"].ToString());
                    // A row without an abbreviation is skipped. Its name is added to the failure
                    // list and the import goes on.
                    if (string.IsNullOrEmpty(dr["印章简称"].ToString()))
                    {
                        resultMessage = resultMessage + dr["印章名称"].ToString() + "\r\n";
                        continue;
                    }
                    // An unknown type name aborts the whole import at this row, unlike the
                    // abbreviation check above, which only skips the row.
                    string staTypeStr = GetStampTypeID(dr["印章类别"].ToString());
                    if (string.IsNullOrWhiteSpace(staTypeStr))
                    {
                        return "印章类别：" + dr["印章类别"].ToString() + "不存在";
                    }
                    htData.Add("StampTypeID", staTypeStr);


                    // A result of 0 means the department lookup found no row.
                    long deptID = GetManageDeptId(dr["印章管理部门"].ToString());
                    if (deptID == 0)
                    {
                        return "部门：" + dr["印章管理部门"].ToString() + "不存在";
                    }
                    htData.Add("ManageDeptId", deptID);

                    // staTypeID is reused to hold user IDs. The name and the employee code must
                    // both match the same user row, or the lookup returns 0.
                    staTypeID = GetUserIDByUserNameAndCode(dr["行政部门负责人"].ToString(), dr["行政部门负责人员工编号"].ToString());
                    if (staTypeID == 0)
                    {
                        return "行政部门负责人：" + dr["行政部门负责人"].ToString() + "与编号" + dr["行政部门负责人员工编号"].ToString() + " 不对应";
                    }
                    htData.Add("DeptManagerUserId", staTypeID);
                    staTypeID = GetUserIDByUserNameAndCode(dr["印章管理人"].ToString(), dr["印章管理人员工编号"].ToString());
                    if (staTypeID == 0)
                    {
                        return "印章管理人：" + dr["印章管理人"].ToString() + "与编号" + dr["印章管理人员工编号"].ToString() + " 不对应";
                    }
                    htData.Add("ManagerUserId", staTypeID);

                    htData.Add("Remark", dr["备注"].ToString());
                    htData.Add("State", "0");
                    // Both branches go through StampManage.Add. A new stamp gets create fields,
                    // and an existing one gets SourceID plus update fields with the reason "数据导入".
                    if (stampId == 0)
                    {
                        htData.Add("CreateUserId", SystemUsers.UserID);
                        htData.Add("CreateTime", DateTime.Now.ToString());
                    }
                    else
                    {
                        htData.Add("SourceID", stampId);
                        htData.Add("UpdateUserId", SystemUsers.UserID);
                        htData.Add("UpdateTime", DateTime.Now.ToString());
                        htData.Add("UpdateReason", "数据导入");
                    }

                    StampManage stampManage = new StampManage();
                    try
                    {
                        // Code 100 counts as success. Any other code adds its Summary to the
                        // failure list.
                        BelleRia.Base.ReturnCode rc = stampManage.Add(htData);
                        if (rc.Code == 100)
                        {
                            continue;
                        }
                        else
                        {
                            resultMessage = resultMessage + rc.Summary + "\r\n";
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception on one row records the stamp name and the full exception
                        // text, and the loop moves on to the next row.
                        resultMessage = resultMessage + htData["StampName"].ToString() + "\r\n" + ex.ToString() + "\r\n";
                    }
                }


                // "1" is returned only when no row added anything to resultMessage.
                if (string.IsNullOrEmpty(resultMessage))
                    return "1";
                else
                    return "部分导入失败，其中印章名称为:\r\n" + resultMessage;
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// 获取印章类别
        /// </summary>
        /// <param name="StampTypeName"></param>
        /// <returns></returns>
        private string GetStampTypeID(string StampTypeName)
        {
            DataTable dt;
            // Loads the parameter values for parameter type "10088005". The match below is on
            // ParamValueName, and the ParamValue of the first matching row is returned. With no
            // match the result is "", which the caller treats as an unknown type.
            new SystemParamValue().find("10088005", out dt);
            // Single quotes are doubled because the name is placed inside a quoted
            // DataTable.Select filter expression.
            var enumerable = dt.Select("ParamValueName = '" + (StampTypeName ?? string.Empty).Replace("'", "''") + "'");
            DataRow dataRow;
            if (enumerable != null)
                dataRow = enumerable.FirstOrDefault();
            else
                dataRow = null;
            DataRow dr = dataRow;
            if (dr == null)
            {
                return "";
            }
            else
            {
                return dr["ParamValue"].ToString();
            }
        }

        /// <summary>
        /// 获取印章ID
        /// </summary>
        /// <param name="StampName">印章名称</param>
        /// <returns></returns>
        private long GetStampID(string StampName)
        {
            StampManage stampManage = new StampManage();
            // The ID of the first row returned for this name is used. If no row comes back, 0 is
            // returned, meaning a new stamp.
            DataTable newDt = stampManage.QueryName(StampName);
            if (newDt != null && newDt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CStrToInt64(newDt.Rows[0]["ID"].ToString());
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取部门Id
        /// </summary>
        /// <param name="ManageDeptName"></param>
        /// <returns></returns>
        private long GetManageDeptId(string ManageDeptName)
        {
            SystemDepartment sd = new SystemDepartment();
            // Matches AncestorName exactly, and the first matching row's DepartmentID wins. Quotes
            // are doubled because the name is embedded in the quoted condition text passed to
            // Query.
            DataTable newDt = sd.Query(string.Format(" And A.AncestorName = '{0}'", (ManageDeptName ?? string.Empty).Replace("'", "''")));
            if (newDt != null && newDt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CStrToInt64(newDt.Rows[0]["DepartmentID"].ToString());
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 根据姓名和编码查询员工ID
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        private long GetUserIDByUserNameAndCode(string userName,string userCode)
        {
            SystemUsers su = new SystemUsers();
            // The employee code is compared with the CertificateName column, and both conditions
            // must hold. Quotes in both values are doubled before they are embedded.
            DataTable newDt = su.Query(string.Format(" And A.UserName='{0}' and A.CertificateName='{1}' ", (userName ?? string.Empty).Replace("'", "''"), (userCode ?? string.Empty).Replace("'", "''")));
            if (newDt != null && newDt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CStrToInt64(newDt.Rows[0]["UserID"].ToString());
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit. It wires no handlers, so Page_Load must be
        /// connected elsewhere for AjaxPro registration to happen.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
}

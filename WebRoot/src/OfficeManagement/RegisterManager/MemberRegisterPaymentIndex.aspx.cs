/*
 * Serves a page listing member registrations with their payment state and actions. Page_Load
 * resolves which menu ID governs authorization, registers this class and MemberRegisterIndex for
 * AjaxPro, and on first load fills the training class type checkboxes and the category dropdown.
 * The client then calls the Ajax methods: Grid returns a page of rows as escaped markup, SendMsg
 * runs the payment-message procedure for one registration, and GetMsgCount counts messages already
 * sent for it. The Grid, SendMsg and GetMsgCount methods read session state, so the session must
 * hold UserID and, where the department filter applies, DepartmentID.
 */
using System;
using System.Web;
using System.Web.UI;
using BelleRia;
using BelleRia.Base;
using System.Data;
using RegisterManagerLib;
using System.Text;
using System.Web.UI.WebControls;
using Microsoft.JScript;

using BelleRia.Ado;

namespace WebRoot.OfficeManagement.RegisterManager
{
    /// <summary>
    /// 报名明细
    /// </summary>
    public class MemberRegisterPaymentIndex : BelleRia.Base.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btn;
        protected System.Web.UI.WebControls.Literal litTrainingClassType;
        protected System.Web.UI.HtmlControls.HtmlSelect sltTrainingCate;

        #region 全局变量
        /// <summary>
        /// Default menu used for authorization when the query string supplies no usable MenuID.
        /// </summary>
        private string MenuID = "106020";
        #endregion

        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            //用Ajax注册Page类
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegisterPaymentIndex));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegisterIndex));
            // A MenuID from the query string is adopted only if System_Menu has that ID with a URL
            // pointing at this page; otherwise the default stays.
            if (!String.IsNullOrEmpty(Request.QueryString["MenuID"]))
            {
                //只取打开本页的菜单
                ParameterList menuParas = new ParameterList();
                menuParas.addParameter("@MenuID", SqlDbType.VarChar, 50, Request.QueryString["MenuID"]);
                DataTable dtMenu = new DataTable();
                BelleRia.DataSource.Query("select MenuID from System_Menu WITH(NOLOCK) where MenuID=@MenuID and URL like '%MemberRegisterPaymentIndex.aspx%'", menuParas, dtMenu);
                if (dtMenu.Rows.Count > 0)
                    MenuID = Request.QueryString["MenuID"];
            }
            // Runs on every request, postbacks included, after MenuID has been settled, so the
            // check uses the resolved menu.
            Authorization myAuth = new Authorization(this.MenuID);//权限判断设置                          
            if (!Page.IsPostBack)
            {
                // Passing "-1" leaves every box unchecked unless a parameter value ID equals "-1";
                // the empty string adds no disabled attribute.
                litTrainingClassType.Text = GetTrainingClassType("-1","");
                BindCate();
            }
        }
        #endregion

        /// <summary>
        /// Fills the category dropdown from all categories, showing TrainingName with ID as value,
        /// then inserts a placeholder item with value "0" at the top, after binding so DataBind
        /// does not drop it.
        /// </summary>
        private void BindCate()
        {
            global::RegisterManager.Training.Category cat = new global::RegisterManager.Training.Category();
            DataTable dt = cat.GetAllCategory();
            sltTrainingCate.DataSource = dt;
            sltTrainingCate.DataTextField = "TrainingName";
            sltTrainingCate.DataValueField = "ID";
            sltTrainingCate.DataBind();
            sltTrainingCate.Items.Insert(0,new ListItem("——请诜择班别——","0"));

        }       
        #region Method

        #region 绑定Grid的数据
         /// <summary>
         /// Called from the client with a one-based CurrentPage and a filter condition; returns
         /// grid head markup, one Item element per row and a closing TABLE tag.
         /// </summary>
         [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sTemp = new StringBuilder();
            int RecordCount = 0;
            // The condition is normalized before more clauses are appended to it and it is handed
            // to GetByQuery.
            Condition = PublicFrame.FormatCondition(Condition);
             //判断是否合作开班单位
            string strSql = "select count(1) from System_RoleUser a\r\n                        left join System_Roles b on a.roleid = b.id\r\n                        where b.rolename = '合作开班单位' and a.userid = " + Session["UserID"];
            DataTable dtCoOEU = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dtCoOEU);
            // Only a count of exactly 1 for the current user and the role named in the query adds
            // the ViewDept filter on the session's department.
            if (dtCoOEU.Rows[0][0].ToString() == "1")
            {
                Condition = Condition + "  and m.ViewDept=" + Session["DepartmentID"];
            }
            // CurrentPage - 1 is passed as the page index; rows come newest first by A.ID, and
            // RecordCount receives the total for the pager.
            DataTable dt = new RegisterManagerLib.MemberRegister().GetByQuery(CurrentPage - 1, PageSize, Condition, "A.ID desc", out RecordCount);
            Grid myGrid = new Grid(PageSize, CurrentPage, RecordCount);
            sTemp.Append(myGrid.GridHead);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sTemp.Append("<Item>");
                sTemp.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                // Running row number across pages: with PageSize 20 and CurrentPage 3, the first
                // row (i = 0) shows 41.
                sTemp.Append((i + 1 + PageSize * (CurrentPage - 1)).ToString());
                sTemp.Append("\n]]></ID>");
                sTemp.Append("<RegisterID ><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["RegisterID"].ToString());
                sTemp.Append("\n]]></RegisterID>");
                sTemp.Append("<MemberName><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["MemberName"].ToString());
                sTemp.Append("\n]]></MemberName>");
                sTemp.Append("<WorkCompany><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["WorkCompany"].ToString());
                sTemp.Append("\n]]></WorkCompany>");

                sTemp.Append("<Content><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["Content"].ToString());
                sTemp.Append("\n]]></Content>");
                
                sTemp.Append("<StatusName><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["StatusName"].ToString());
                sTemp.Append("\n]]></StatusName>");
                sTemp.Append("<RegisterDate><![CDATA[\n");
                // The registration date is formatted to minutes.
                sTemp.Append(PublicFuction.CNullToDate(dt.Rows[i]["RegisterDate"].ToString(), "yyyy-MM-dd HH:mm"));
                sTemp.Append("\n]]></RegisterDate>");
                sTemp.Append("<ShouldBalance CLASS=\"ColR\"><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["ShouldBalance"].ToString());
                sTemp.Append("\n]]></ShouldBalance>");

                sTemp.Append("<ActuralBalance CLASS=\"ColR\"><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["ActuralBalance"].ToString());
                sTemp.Append("\n]]></ActuralBalance>");

                sTemp.Append("<Remark><![CDATA[\n");
                sTemp.Append(dt.Rows[i]["Remark"].ToString());
                sTemp.Append("\n]]></Remark>");
                sTemp.Append("<Action CLASS=\"ColC\"><![CDATA[\n");
                // Status 2 or 5 shows the pay link; 2, 3 or 5 shows the payment detail link; the
                // registration detail link is always shown.
                if (dt.Rows[i]["Status"].ToString() == "2" || dt.Rows[i]["Status"].ToString() == "5")
                    sTemp.Append("<a href=\"javascript:Grid.Pay(" + dt.Rows[i]["ID"].ToString() + ");\" >缴款</a>");
                if (dt.Rows[i]["Status"].ToString() == "2" || dt.Rows[i]["Status"].ToString() == "3" || dt.Rows[i]["Status"].ToString() == "5")
                    sTemp.Append("<a href=\"javascript:Grid.PayDetail(" + dt.Rows[i]["ID"].ToString() + ");\" >缴款明细</a>");
                sTemp.Append("<a href=\"javascript:Grid.Detail(" + dt.Rows[i]["ID"].ToString() + ");\" >报名信息</a>");

                // A PayMsgCount of "0" shows the first-send label; any other value shows the
                // resend label, and both call Grid.SendMsg with the row ID.
                if (dt.Rows[i]["PayMsgCount"].ToString() == "0")
                {
                    sTemp.Append("<a href=\"javascript:Grid.SendMsg(" + dt.Rows[i]["ID"].ToString() + ");\" >发送短信</a>");
                }
                else
                {
                    sTemp.Append("<a href=\"javascript:Grid.SendMsg(" + dt.Rows[i]["ID"].ToString() + ");\" >再次发送</a>");
                }
                 
           
                sTemp.Append("\n]]></Action>");
                sTemp.Append("</Item>");
            }
            sTemp.Append("</TABLE>");
            // The whole markup goes through the JScript escape function, so the client has to
            // unescape it before use.
            return GlobalObject.escape(sTemp.ToString());
        }
        #endregion

        /// <summary>
        /// Builds one checkbox and label per value of system parameter 10604534; a box is checked
        /// when its ParamValueID equals checkValue.
        /// </summary>
        private string GetTrainingClassType(string checkValue, string disabled)
        {
            StringBuilder sTemp = new StringBuilder();

            DataTable dtType = new SystemParamValue().queryParam(10604534);
            string clickFunction = " onclick='Grid.SetTrainClass()' ";
            foreach (DataRow dr in dtType.Rows)
            {
                // At most the boxes whose ID matches checkValue are checked; values are compared
                // as strings.
                string checkState = dr["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                // All boxes share the name ckbTrainingClassType and call Grid.SetTrainClass on
                // click; the disabled argument is inserted as raw attribute text, and the id pairs
                // the box with its label.
                sTemp.AppendLine("<input type=\"checkbox\" id=\"ckbTrainingClassType_" + dr["ParamValueID"].ToString() + "\" value='" + dr["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + clickFunction + " name=\"ckbTrainingClassType\" " + checkState + " >");
                sTemp.AppendLine("<label for=\"ckbTrainingClassType_" + dr["ParamValueID"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");

            }
            return sTemp.ToString();
        }

         [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
         /// <summary>
         /// 发送短信
         /// </summary>
         /// <param name="memberRegisterID"></param>
         /// <returns></returns>
         public string SendMsg(long memberRegisterID)
         {
             ParameterList list = new ParameterList();
             list.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
             list.addParameter("@ID", SqlDbType.BigInt, 8, memberRegisterID);

             // The first parameter is an output parameter for the procedure's message; the
             // registration ID is the input.
             BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Register_MemberRegister_PaySendMsg", list);
             // For return codes up to 9010, the summary sent to the client is replaced with the
             // procedure's output message; otherwise the return code's own summary is kept.
             if (rc.Code<=9010)
             {
                 rc.Summary = list.getParameter(0).Value.ToString();//返回存储过程的返回信息到client
             }
             return BelleRia.Base.PublicFunction.Code2Json(rc);
         }

         [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
         public long GetMsgCount(long memberRegisterID)
         {
             int iCount = 0;
             // Counts the messages recorded for this registration's payment; the ID is a long, so
             // only digits reach the SQL text.
             string sql = "select Count(*) from CRM_MessageSend where MemberRegisterID_Pay=" + memberRegisterID;
             DataTable dt = new DataTable();
             BelleRia.DataSource.Query(sql, null, dt);
             // With no rows returned the count stays 0; the int result is widened to the long
             // return type.
             if (dt.Rows.Count > 0)
             {
                 iCount = PublicFuction.CNullToInt(dt.Rows[0][0]);
             }
             return iCount;
         }
        #endregion
    }
}

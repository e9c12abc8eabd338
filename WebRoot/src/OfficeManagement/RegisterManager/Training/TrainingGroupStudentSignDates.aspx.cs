/*
 * Shows and saves the seven sign-in dates of one training term. The first request reads TermID
 * from the query string and fills the seven text inputs from the term record; the client then
 * calls SaveSignDate through AjaxPro, which writes all seven values back in one UPDATE and returns
 * the escaped JSON result code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using BelleRia.Base;
using RegisterManager.Training;
using BelleRia;


namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class TrainingGroupStudentSignDates : BasePage
    {
        protected HtmlForm form1;
        protected HtmlInputButton btnSave;
        protected HtmlInputText txtSignDate1;
        protected HtmlInputText txtSignDate2;
        protected HtmlInputText txtSignDate3;
        protected HtmlInputText txtSignDate4;
        protected HtmlInputText txtSignDate5;
        protected HtmlInputText txtSignDate6;
        protected HtmlInputText txtSignDate7;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(TrainingGroupStudentSignDates));
            Int64 termID = 0;

            // Inputs are filled only on the first request; a missing or non-positive TermID leaves
            // them empty.
            if (!IsPostBack)
            {
                termID = PublicFuction.CNullToInt64(Request.QueryString["TermID"]);
                BindDate(termID);
            }
        }

        private void BindDate(Int64 termID)
        {
            if (termID > 0)
            {
                Term termBll = new Term();
                DataSet ds = termBll.GetTermByID(termID.ToString()); 
                // Guards against a missing table or an unknown term ID, in which case the inputs
                // stay empty.
                if (ds.Tables.Count >0 && ds.Tables[0].Rows.Count >0)
                {
                    txtSignDate1.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate1"]);
                    txtSignDate2.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate2"]);
                    txtSignDate3.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate3"]);
                    txtSignDate4.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate4"]);
                    txtSignDate5.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate5"]);
                    txtSignDate6.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate6"]);
                    txtSignDate7.Value = PublicFuction.CDateToStr(ds.Tables[0].Rows[0]["SignDate7"]);
                }
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SaveSignDate(Int64 termID, string signDate1, string signDate2, string signDate3, string signDate4, string signDate5, string signDate6, string signDate7)
        {
            // All seven dates are written on each save, as the text the client sent; each value
            // has its single quotes doubled by EscapeSql before being quoted, so O'x becomes
            // 'O''x'. termID is an Int64 and is inserted as a number.
            string updateSql = "Update Register_TrainingTerm set signDate1='" + EscapeSql(signDate1) + "',signDate2='" + EscapeSql(signDate2) + "',signDate3='" + EscapeSql(signDate3) + "',signDate4='" + EscapeSql(signDate4) + "',signDate5='" + EscapeSql(signDate5) + "',signDate6='" + EscapeSql(signDate6) + "',signDate7='" + EscapeSql(signDate7) + "'  where ID=" + termID;
            ReturnCode rc = BelleRia.DataSource.Execute(updateSql, null);
            return Microsoft.JScript.GlobalObject.escape(PublicFunction.Code2Json(rc));
        }

        private static string EscapeSql(string value)
        {
            // A null value stays null and, once concatenated, adds nothing between the surrounding
            // quotes.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

/*
 * Shows one certificate, chosen by the CertID query value, on the first request only. ImageShow
 * runs the Certificate_GetList stored procedure and copies the first row into the protected string
 * fields. It also writes a QR code image through CreateQRCode, whose link carries the ID encrypted
 * by SetEncrypt. It then fills the TdShow cell with either the stored certificate image, the
 * template area or a no-picture label. The nested DateTimeEx class turns the start date into
 * Chinese numerals.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.HumanResource.HumanInfo
{
    public partial class CertificateShow : BasePage
    {
        /// <summary>
        /// Cell that receives the certificate image or one of the no-picture labels that ImageShow
        /// adds at run time.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableCell TdShow;
        protected System.Web.UI.HtmlControls.HtmlForm myForm;

        protected System.Web.UI.HtmlControls.HtmlTable PicShow;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ProjectManagement;

        /// <summary>
        /// These values are set from the first result row in ImageShow. They stay empty when CertID
        /// is missing, no row is found, or an exception is thrown before they are assigned.
        /// </summary>
        protected string CertTemplateURL = string.Empty;
        protected string QRCode = string.Empty;
        protected string HeadPic = string.Empty;
        protected string Name = string.Empty;
        protected string Sex = string.Empty;
        protected string PostTitle = string.Empty;
        protected string CertType = string.Empty;
        protected string CertLevel= string.Empty;
        protected string CertNo= string.Empty;
        protected string CertValidDate= string.Empty;
        protected string CertCreateDate= string.Empty;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Data is loaded only on the first request; a postback renders without querying again.
            if (!IsPostBack)
            {
               
                // A missing or empty CertID skips the lookup, so every field keeps its empty
                // default.
                if (Request.QueryString["CertID"] != null && Request.QueryString["CertID"].ToString() != "")
                {
                    ImageShow();
                }
            }
        }


        private void ImageShow()
        {
            try
            {

                // The same converted number is passed to the procedure, encrypted into the QR link
                // and used in the QR file name.
                long CertId = PublicFuction.CNullToInt64(Request.QueryString["CertID"]);

                ParameterList parameters = new ParameterList();

                parameters.addParameter("@CetID", System.Data.SqlDbType.BigInt, 50, CertId);
               

                System.Data.DataTable dt = new System.Data.DataTable();

                global::BelleRia.DataSource.RunProc("Certificate_GetList", parameters, dt);
                 

                // Only the first row is used, even if the procedure returns more.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow roww = dt.Rows[0];
                    string filePath = roww["CertURL"].ToString();
                    CertTemplateURL = roww["CertTemplateURL"].ToString();

                    HeadPic = roww["HeadURL"].ToString();
                    Name = roww["OwnerName"].ToString();
                    Sex = GetGenderByIdNumber(roww["PostTitle"].ToString());
                    PostTitle = roww["PostTitle"].ToString();
                    CertType = roww["KindName"].ToString();
                    CertLevel = roww["CertificateLevel"].ToString();
                    CertNo = roww["CertificateNumber"].ToString();
                    // The validity text is the begin and end values joined by "至".
                    CertValidDate = roww["CertificateValidBeginDate"].ToString()+"至"+roww["CertificateValidEndDate"].ToString() ;

                    DateTimeEx dt2 = new DateTimeEx();
                    // The creation date shown is the validity begin date, formatted by
                    // DateTimeEx.Format into Chinese numerals.
                    CertCreateDate = dt2.Format(PublicFuction.CNullToDate(roww["CertificateValidBeginDate"].ToString()));


                    //生成二维码
                    QRCode = CreateQRCode("https://certificates.example/CertificateShow.asp?CertID=" + SetEncrypt(CertId), CertNo.ToString(), CertId.ToString());


                    // At this point QRCode already holds the bare file name from CreateQRCode, or
                    // an empty string if that failed. A non-empty CertURL takes priority over the
                    // template: the stored image is shown and the ProjectManagement element is
                    // hidden.
                    if (filePath.Length > 0)
                    {
                         //直接显示图片 
                        System.Web.UI.WebControls.Image i = new System.Web.UI.WebControls.Image();
                        // Both the image source and the zoom target are IPATH + "/" + CertURL, so
                        // a click passes the full-size path to the client-side ImgZoom.Show.
                        i.ImageUrl = IPATH + "/" + filePath;
                        i.Attributes.Add("alt", "点击图片可查看原图！");
                        string FilePath = IPATH + "/" + filePath;
                        i.Attributes.Add("onclick", "ImgZoom.Show('" + FilePath + "')");
                        // The cell is cleared first so that only this image remains in it.
                        TdShow.Controls.Clear();
                        TdShow.Controls.Add(i);

                        PicShow.Visible = true;
                        this.ProjectManagement.Visible = false;


                    }
                    else
                    {
                        // With no stored image but a template URL, the picture table is hidden.
                        // ProjectManagement is made visible only when the URL contains
                        // "ProjectManagement"; otherwise its visibility is left as the markup sets
                        // it.
                        if (CertTemplateURL.Length > 0)
                        {
                            this.PicShow.Visible = false;

                            if (CertTemplateURL.Contains("ProjectManagement"))
                                this.ProjectManagement.Visible = true;

                        }
                        else
                        {
                            // With neither an image nor a template, a label with one exclamation
                            // mark is appended to the cell.
                            System.Web.UI.WebControls.Label l = new System.Web.UI.WebControls.Label();
                            l.Text = "没有图片！";
                            TdShow.Controls.Add(l);
                        }

                    }
                }
                else
                {
                    // When no row is found, the label carries two exclamation marks, which tells
                    // it apart from the no-image case above.
                    System.Web.UI.WebControls.Label l = new System.Web.UI.WebControls.Label();
                    l.Text = "没有图片！！";
                    TdShow.Controls.Add(l);
                }
            }
            catch
            {
                // Any exception in the lookup or rendering ends here and writes an alert script
                // straight into the response. Fields assigned before the failure keep their
                // values.
                Response.Write("<script language=javascript>alert('系统提示：图片被意外删除!');</script>");

            }


        }

        /// <summary>
        /// Encrypts the string form of the ID with BelleRia.AES and a constant key; the caller
        /// appends the result to the QR link.
        /// </summary>
        public string SetEncrypt(object CerID)
        {
            return global::BelleRia.AES.Encrypt(CerID.ToString(), "AES_KEY_PLACEHOLDER_32_CHARACTER");
        }

        ///生成二维码 
        private string CreateQRCode(string url, string CertNo, string CertID)
        {
            try
            {

                // The folder is Upload/Certificate/CertQRCode under the mapped parent path, with
                // the slashes swapped to the platform separator.
                string savePath = Server.MapPath("..") + "/Upload/Certificate/CertQRCode/".Replace('/', Path.DirectorySeparatorChar);

                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(savePath);
                // The folder is created on first use so that the save below has somewhere to
                // write.
                if (!dir.Exists)
                {
                    dir.Create();//无此文件夹则创建
                }
                dir = null;

                string filePath = string.Empty;


                QRCodeLib.QRCodeEncoder tool = new QRCodeLib.QRCodeEncoder();

                // The file name is the ID followed by the certificate number. For example, ID 42
                // with number A7 gives "42A7.jpg".
                filePath = savePath + string.Format("{0}.jpg", CertID + CertNo);

                tool.EncodeAndSave(url, filePath);

                savePath = null;

                // Only the file name is returned, not the folder, so the page must build the
                // folder part itself.
                return string.Format("{0}.jpg", CertID + CertNo);

            }
            catch (Exception)
            {
                // Any failure, such as directory creation or encoding, yields an empty name so
                // that the page still renders.
                return "";
            }
        }


        /// <summary>
        /// Reads the 17th character (index 16) of an 18-character string: an even digit gives 女, an
        /// odd digit gives 男. Any other length or an empty value gives "", and a non-digit at that
        /// position makes int.Parse throw.
        /// </summary>
        public string GetGenderByIdNumber(string idNumber)
        {
            if (string.IsNullOrEmpty(idNumber) || idNumber.Length != 18)
                return "";

            int code = int.Parse(idNumber.Substring(16, 1));
            return code % 2 == 0 ? "女" : "男";
        }

        /// <summary>
        /// The empty InitializeComponent runs before the base page's OnInit.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        //第一部分用于生成最后显示的日期 
        public class DateTimeEx
        {
            //对应数字0-9的大写中文数字 
            private string[] chinese = new string[] {
     "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

            //十位分割符 
            private string seperator = "十";

            //年月日分割字符 
            private string[] ydm = new string[] { "年", "月", "日" };

            //返回格式化后的日期 
            public string Format(DateTime date)
            {
                // The year is always four digits, so it goes digit by digit through Num2Char, for
                // example 2 → 二 and 0 → 〇. The month and day use the two-digit tens rule.
                string result = string.Empty;

                string year, month, day;
                year = date.Year.ToString();
                month = date.Month.ToString();
                day = date.Day.ToString();

                result = Num2Chinese(year);
                result += "年" + Num2Chinese(month);
                result += "月" + Num2Chinese(day) + "日";

                return result;
            }

            //将两位的数字转换为中文的形式 
            private string Num2Chinese(string s)
            {
                // Two-digit values: "10" → 十, "15" → 十五, "20" → 二十, "31" → 三十一. Any other length,
                // such as the single digit "7" → 七 or a four-digit year, falls through to
                // Num2Char.
                if (s.Length == 2)
                {
                    if (s[0].Equals('1'))
                    {
                        if (s[1].Equals('0'))
                            return seperator;
                        else
                            return seperator + chinese[int.Parse(s[1].ToString())];
                    }
                    else
                    {
                        if (s[1].Equals('0'))
                            return chinese[int.Parse(s[0].ToString())] + seperator;
                        else
                            return chinese[int.Parse(s[0].ToString())] + seperator
                              + chinese[int.Parse(s[1].ToString())];
                    }
                }
                else
                    return Num2Char(s);
            }

            //将数字字符串转换为汉字字符串 
            private string Num2Char(string s)
            {
                // Each character is parsed as a digit and used to index the chinese array, so a
                // non-digit character throws.
                int length = s.Length;
                string result = string.Empty;

                for (int i = 0; i < length; i++)
                {
                    result += chinese[int.Parse(s[i].ToString())];
                }
                return result;
            }
        }


    }
}

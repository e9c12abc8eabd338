/*
 * Fetches one day's statement file from a remote bank service and inserts its records into
 * Wygl_Charge_BankAccount. ImportBankAccount stores the date, then getBankAccountDownloadUrl posts
 * a signed XML request and reads the file URL from the XML reply. downloadFile saves the file,
 * readFile splits the pipe-delimited text into positional columns, and importFile writes one row
 * per line. There is no extraction step: the downloaded file is read directly as UTF-8 text with
 * no header line.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;
using ICSharpCode.SharpZipLib.Zip;
using System.Data;
using System.IO;
using System.Net;

namespace WyglClass.Charge.ChargeVerify
{
    public class WenZouYinHang
    {
        /// <summary>
        /// 精简楼盘名称
        /// </summary>
        private string precinctShortName { get; set; }
        /// <summary>
        /// 交易日期
        /// </summary>
        private string transDate { get; set; }

        /// <summary>
        /// 导入对账单
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="transDate"></param>
        public void ImportBankAccount(string precinctShortName, string transDate, string cusid, string appid, string key)
        {
            // transDate must be set here because getBankAccountDownloadUrl reads it from the
            // property.
            this.precinctShortName = precinctShortName;
            this.transDate = transDate;
            try
            {
                string downloadUrl = getBankAccountDownloadUrl(cusid);
                // The saved file goes straight to readFile, so the URL must point to plain text
                // rather than an archive.
                string fileFullPath = downloadFile(downloadUrl);
                DataTable dtFileData = readFile(fileFullPath);
                importFile(dtFileData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取对账单下载地址
        /// </summary>
        /// <returns></returns>
        private string getBankAccountDownloadUrl(string cusid)
        {
            string appId = "YOUR_APP_ID";
            string apiId = "dlbill";
            // The nonce is a fresh GUID in "n" form: 32 hex digits with no hyphens.
            string nonceStr = Guid.NewGuid().ToString("n");
            // The timestamp has a space between date and time and is signed exactly as written.
            string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string date = transDate.Replace("-", "");
            // netflag and isall are fixed strings that are both signed and sent, so changing one
            // here keeps the request and signature consistent.
            string netflag = "1";
            string isall = "0";
            // Keys are joined in alphabetical order; this order matters only for the signature,
            // not for the XML body below.
            string reqDataStr = "api_id=" + apiId + "&app_id=" + appId + "&cusid=" + cusid + "&date=" + date + "&isall=" + isall + "&netflag=" + netflag + "&nonce_str=" + nonceStr + "&timestamp=" + timestamp;

            // The key is appended only to the hashed text and is never sent; the signature is the
            // upper-case hex MD5 of that text.
            string reqSignDataStr = Util.MD5_32(reqDataStr + "&key=YOUR_API_KEY").ToUpper();

            // The XML elements follow a different order from the signed string; sign is the only
            // element that is not part of that string.
            string requestStr = "<xml>";
            requestStr = requestStr + "<app_id>" + appId + "</app_id>";
            requestStr = requestStr + "<api_id>" + apiId + "</api_id>";
            requestStr = requestStr + "<nonce_str>" + nonceStr + "</nonce_str>";
            requestStr = requestStr + "<timestamp>" + timestamp + "</timestamp>";
            requestStr = requestStr + "<date>" + date + "</date>";
            requestStr = requestStr + "<cusid>" + cusid + "</cusid>";
            requestStr = requestStr + "<netflag>" + netflag + "</netflag>";
            requestStr = requestStr + "<isall>" + isall + "</isall>";
            requestStr = requestStr + "<sign>" + reqSignDataStr + "</sign>";
            requestStr = requestStr + "</xml>";

            string downloadUrl = string.Empty;
            try
            {
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("https://wzefre.dhcccloud.com.cn/icmp-ums/dhc/api/service.do");
                request.Method = "POST";
                request.ContentType = "application/xml";
                byte[] buffer = Encoding.UTF8.GetBytes(requestStr);
                var reqStream = request.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();
                var response = request.GetResponse();
                var sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var responseStr = sr.ReadToEnd();

                XmlDocument xml = new XmlDocument();
                // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
                // named in the reply.
                xml.XmlResolver = null;
                xml.LoadXml(responseStr);

                // A reply without ret_code, or a SUCCESS reply without url, makes SelectSingleNode
                // return null and InnerText throw, which lands in the catch below.
                string retCode = xml.SelectSingleNode("/xml/ret_code").InnerText;
                if ("SUCCESS".Equals(retCode))
                {
                    downloadUrl = xml.SelectSingleNode("/xml/url").InnerText;
                }
                else
                {
                    // On any other code, ret_msg becomes the exception text; downloadUrl is still
                    // empty then, so the wrapped message ends with an empty URL.
                    string retMsg = xml.SelectSingleNode("/xml/ret_msg").InnerText;
                    throw new Exception(retMsg);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("对账单下载失败：" + ex.Message + "，URL：" + downloadUrl);
            }
            return downloadUrl;
        }

        /// <summary>
        /// 下载对账单文件
        /// </summary>
        /// <param name="downloadUrl"></param>
        /// <returns></returns>
        private string downloadFile(string downloadUrl)
        {
            // The file name is the text after the last slash, and the whole URL when there is
            // none.
            string fileName = downloadUrl.Substring(downloadUrl.LastIndexOf("/") + 1);
            string saveDir = AppDomain.CurrentDomain.BaseDirectory + @"download\";
            if (!Directory.Exists(saveDir))//判断里面的参数是否是目录，不是目录则创建
            {
                Directory.CreateDirectory(saveDir);
            }
            string fileFullPath = saveDir + fileName;
            try
            {
                // The normalised target must stay inside the download folder; otherwise this
                // throws and the catch below rewraps it.
                if (!Path.GetFullPath(fileFullPath).StartsWith(Path.GetFullPath(saveDir), StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("文件名无效：" + fileName);
                }
                HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(downloadUrl);
                WebResponse res = req.GetResponse();
                Stream resStream = res.GetResponseStream();
                // FileMode.Create overwrites an earlier file of the same name; the response is
                // copied in 1 KB chunks.
                Stream fs = new FileStream(fileFullPath, FileMode.Create, FileAccess.ReadWrite);
                byte[] arr = new byte[1024];
                var res_length = resStream.Read(arr, 0, arr.Length);
                while (res_length > 0)
                {
                    fs.Write(arr, 0, res_length);
                    res_length = resStream.Read(arr, 0, arr.Length);
                }
                fs.Close();
                resStream.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("对账单文件下载失败：" + ex.Message + "，URL：" + downloadUrl);
            }
            return fileFullPath;
        }

        /// <summary>
        /// 读取账单文件
        /// </summary>
        /// <param name="fileFullPath"></param>
        /// <returns></returns>
        private DataTable readFile(string fileFullPath)
        {
            DataTable dt = new DataTable();
            FileStream fs = null;
            StreamReader sr = null;
            try
            {
                fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read);
                // The file is decoded as UTF-8.
                sr = new StreamReader(fs, Encoding.UTF8);
                string lineData = "";
                string[] columns = null;
                string[] rows = null;
                bool bFirstLine = true;
                int count = 0;
                while ((lineData = sr.ReadLine()) != null)
                {
                    // Each line is split on '|' before the first-line check, so the first line
                    // both sets the column count and is kept as data.
                    rows = lineData.Split(new char[] { '|' });
                    if (bFirstLine)
                    {
                        bFirstLine = false;
                        count = rows.Length;
                        for (int i = 0; i < count; i++)
                        {
                            // Columns are named 列0, 列1 and so on by position, and the first line's
                            // field count fixes how many there are.
                            DataColumn dc = new DataColumn("列" + i);
                            dt.Columns.Add(dc);
                        }
                    }
                    DataRow dr = dt.NewRow();
                    // A later line with fewer fields than the first throws and aborts the read;
                    // extra fields are dropped.
                    for (int i = 0; i < count; i++)
                    {
                        dr[i] = rows[i];
                    }
                    dt.Rows.Add(dr);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("对账单文件读取失败：" + ex.Message);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return dt;
        }

        /// <summary>
        /// 导入到数据库
        /// </summary>
        private void importFile(DataTable dt)
        {
            try
            {
                // Every line, the first included, becomes one insert; rows before a failing one
                // have already been executed.
                foreach (DataRow dr in dt.Rows)
                {
                    DataTable dtSingle = new DataTable();
                    ParameterList parameterList = new ParameterList();
                    // TransRemark is not stored as read: the subquery finds a CRM_HouseInfo row
                    // with ResKind = 1 whose PreSaleNo equals the value and stores its
                    // HouseShortName followed by "->". With no match the subquery yields NULL, and
                    // with several matches top 1 takes one of them.
                    string str = @" insert into Wygl_Charge_BankAccount (MerchantId, TransDate, TransTime, TransNo, OrderNo, TransType, TransAmount, MerchantFee, SettlementAmount, TransRemark) values (@MerchantId, @TransDate, @TransTime, @TransNo, @OrderNo, @TransType, @TransAmount, @MerchantFee, @SettlementAmount, (select top 1 HouseShortName + '->' from CRM_HouseInfo where ResKind = 1 and PreSaleNo = @TransRemark))";
                    // Fields are mapped by position (列2, 列5, 列10, 列14, 列15), so the first line
                    // needs at least 16 fields or a column lookup throws.
                    parameterList.addParameter("@MerchantId", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(dr["列2"]));
                    // 列0 holds date and time separated by a space; a value in "yyyy-MM-dd
                    // HH:mm:ss" form gives the date part here and the time part on the next line.
                    // A value with no space makes index 1 throw.
                    parameterList.addParameter("@TransDate", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["列0"]).Split(' ')[0]);
                    parameterList.addParameter("@TransTime", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["列0"]).Split(' ')[1]);
                    parameterList.addParameter("@TransNo", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(dr["列5"]));
                    // The file supplies no order number, transaction type or fee, so these are
                    // sent as empty strings and zero.
                    parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 50, "");
                    parameterList.addParameter("@TransType", SqlDbType.VarChar, 50, "");
                    parameterList.addParameter("@TransAmount", SqlDbType.Decimal, 10, PublicFuction.CNullToDec(dr["列10"]));
                    parameterList.addParameter("@MerchantFee", SqlDbType.Decimal, 10, 0);
                    parameterList.addParameter("@SettlementAmount", SqlDbType.Decimal, 10, PublicFuction.CNullToDec(dr["列14"]));
                    parameterList.addParameter("@TransRemark", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["列15"]));//这个要转成楼盘名称
                    DataSource.Query(str, parameterList, dtSingle);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("导入到数据库失败：" + ex.Message);
            }
        }
    }
}

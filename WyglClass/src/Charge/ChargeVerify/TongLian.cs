/*
 * Downloads one day's transaction statement from a remote payment service and inserts its records
 * into Wygl_Charge_BankAccount. ImportBankAccount stores the date, then runs a fixed chain.
 * getBankAccountDownloadUrl signs and posts a form request and returns the file URL. downloadFile
 * saves the file under the application's download folder, unZipFile extracts it there and returns
 * a CSV path, readFile turns that CSV into a DataTable named by its header line, and importFile
 * inserts one row per record. Each step wraps its own failure in an exception whose message names
 * that step.
 */
using System;
using System.Text;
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
    /// <summary>
    /// 通联银行文件接口类
    /// </summary>
    public class TongLian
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
        public void ImportBankAccount(string precinctShortName, string transDate, string cusid, string appid, string key, string orgid)
        {
            // transDate has to be stored before the chain runs, because getBankAccountDownloadUrl
            // reads it from this property instead of taking it as an argument.
            this.precinctShortName = precinctShortName;
            this.transDate = transDate;
            try
            {
                // The order is fixed: the URL feeds the download, the archive path feeds the
                // unzip, and the CSV path feeds the reader.
                string downloadUrl = getBankAccountDownloadUrl(cusid, appid, key, orgid);
                string fileFullPath = downloadFile(downloadUrl);
                // The archive path is replaced by the derived CSV path; the downloaded archive
                // stays in the download folder.
                fileFullPath = unZipFile(fileFullPath);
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
        private string getBankAccountDownloadUrl(string cusid, string appid, string key, string orgid)
        {
            string downloadUrl = "";
            string responseResult = "";
            // The date is sent without separators, so a yyyy-MM-dd value becomes yyyyMMdd.
            string date = transDate.Replace("-", "");
            // randomstr is local time to the second, so two calls in the same second send the same
            // value.
            string randomstr = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // Keys appear in alphabetical order and include the key itself; this exact string is
            // hashed, so adding or reordering a parameter changes the signature.
            string reqDataStr = "appid=" + appid + "&cusid=" + cusid + "&date=" + date + "&key=" + key + "&orgid=" + orgid + "&randomstr=" + randomstr;
            // The signature is the MD5 of the string above as upper-case hex, appended as the last
            // parameter; the key stays in the posted body as well.
            string reqSignDataStr = Util.MD5_32(reqDataStr).ToUpper();
            reqDataStr = reqDataStr + "&sign=" + reqSignDataStr;
            try
            {
                // Only the logged copy has the key value replaced with asterisks; the body sent
                // below is unchanged.
                new SystemOperationLog().add("获取对账单接口请求：" + reqDataStr.Replace("&key=" + key, "&key=******"));
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("https://vsp.allinpay.com/apiweb/trxfile/get");
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] buffer = Encoding.UTF8.GetBytes(reqDataStr);
                var reqStream = request.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();
                // A network error or an HTTP error status throws here and is rewrapped with the
                // request-failure prefix.
                var response = request.GetResponse();
                var sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                responseResult = sr.ReadToEnd();
                new SystemOperationLog().add("获取对账单接口返回：" + responseResult);
            }
            catch (Exception ex)
            {
                throw new Exception("获取对账单接口请求失败：" + ex.Message);
            }
            try
            {
                // The reply must be a JSON object with a url property; when url is absent
                // SelectToken gives null, ToString throws, and the raw reply text goes into the
                // message.
                JObject js = JObject.Parse(responseResult);
                downloadUrl = js.SelectToken("url").ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("对账单下载地址解析失败：" + responseResult);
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
            // The file name is everything after the last slash, so a URL ending in /abc_1.zip
            // gives abc_1.zip; a URL with no slash uses the whole string.
            string fileName = downloadUrl.Substring(downloadUrl.LastIndexOf("/") + 1);
            // The folder sits under the application base directory and is created outside the try,
            // so a failure here reaches the caller without the download prefix.
            string saveDir = AppDomain.CurrentDomain.BaseDirectory + @"download\";
            if (!Directory.Exists(saveDir))//判断里面的参数是否是目录，不是目录则创建
            {
                Directory.CreateDirectory(saveDir);
            }
            string fileFullPath = saveDir + fileName;
            try
            {
                // Both paths are normalised before comparing, so a name that resolves outside the
                // download folder (for example through ..\) is rejected, and the catch below
                // rewraps that rejection.
                if (!Path.GetFullPath(fileFullPath).StartsWith(Path.GetFullPath(saveDir), StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("文件名无效：" + fileName);
                }
                HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(downloadUrl);
                WebResponse res = req.GetResponse();
                Stream resStream = res.GetResponseStream();
                Stream fs = new FileStream(fileFullPath, FileMode.Create, FileAccess.ReadWrite);
                byte[] arr = new byte[1024];
                // Copies the response in 1 KB chunks until Read returns 0; FileMode.Create above
                // overwrites a file left by an earlier run.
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
        /// 解压对账单
        /// </summary>
        /// <param name="fileFullPath"></param>
        /// <returns></returns>
        private string unZipFile(string fileFullPath)
        {
            string csvFileFullPath = "";
            ZipFile zip = null;
            FileStream fs = null;
            Stream strm = null;
            try
            {
                zip = new ZipFile(fileFullPath);
                // The target folder is the archive path up to and including its last backslash,
                // which is the download folder.
                string directoryName = fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\") + 1);
                string directoryFullPath = Path.GetFullPath(directoryName);
                foreach (ZipEntry entry in zip)
                {
                    // Each entry name is resolved against that folder and must stay inside it; one
                    // bad entry stops the whole extraction.
                    string entryFullPath = Path.GetFullPath(Path.Combine(directoryName, entry.Name));
                    if (!entryFullPath.StartsWith(directoryFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Exception("压缩包条目路径无效：" + entry.Name);
                    }
                    fs = new FileStream(entryFullPath, FileMode.Create, FileAccess.ReadWrite);
                    strm = zip.GetInputStream(entry);
                    byte[] buffer = new byte[10240];
                    int t = 0;
                    while ((t = strm.Read(buffer, 0, 10240)) > 0)
                    {
                        fs.Write(buffer, 0, t);
                    }
                    fs.Close();
                    strm.Close();
                }
                // The CSV path comes from the archive name, not from the entries: it is cut at the
                // last underscore and .csv is added, so download\abc_123.zip maps to
                // download\abc.csv. The archive must therefore contain that file, and a path with
                // no underscore makes Substring throw, which is reported as an unzip failure.
                csvFileFullPath = fileFullPath.Substring(0, fileFullPath.LastIndexOf("_")) + ".csv";
            }
            catch (Exception ex)
            {
                throw new Exception("对账单文件解压失败：" + ex.Message + "，路径：" + fileFullPath);
            }
            finally
            {
                if (zip != null)
                {
                    zip.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
                if (strm != null)
                {
                    strm.Close();
                }
            }
            return csvFileFullPath;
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
                // Encoding.Default reads the file in the system's default code page.
                sr = new StreamReader(fs, Encoding.Default);
                string lineData = "";
                string[] columns = null;
                string[] rows = null;
                bool bFirstLine = true;
                int count = 0;
                while ((lineData = sr.ReadLine()) != null)
                {
                    if (bFirstLine)
                    {
                        bFirstLine = false;
                        // The header's comma-separated fields become the column names, and their
                        // count fixes how many fields are read from each later line.
                        columns = lineData.Split(',');
                        count = columns.Length;
                        for (int i = 0; i < count; i++)
                        {
                            DataColumn dc = new DataColumn(columns[i]);
                            dt.Columns.Add(dc);
                        }
                    }
                    else
                    {
                        // Fields come from a plain comma split; a line with fewer fields than the
                        // header throws and stops the read, while extra fields are dropped.
                        rows = lineData.Split(',');
                        DataRow dr = dt.NewRow();
                        for (int i = 0; i < count; i++)
                        {
                            dr[i] = rows[i];
                        }
                        dt.Rows.Add(dr);
                    }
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
            // An empty file yields a table with no columns and no rows, so importFile inserts
            // nothing.
            return dt;
        }

        /// <summary>
        /// 导入到数据库
        /// </summary>
        private void importFile(DataTable dt)
        {
            try
            {
                // Rows are inserted one at a time, so when one fails, the rows before it have
                // already been executed.
                foreach (DataRow dr in dt.Rows)
                {
                    DataTable dtSingle = new DataTable();
                    ParameterList parameterList = new ParameterList();
                    string str = @" insert into Wygl_Charge_BankAccount (MerchantId, TransDate, TransTime, TransNo, OrderNo, TransType, TransAmount, MerchantFee, SettlementAmount, TransRemark) values (@MerchantId, @TransDate, @TransTime, @TransNo, @OrderNo, @TransType, @TransAmount, @MerchantFee, @SettlementAmount, @TransRemark)";
                    // Values are looked up by the CSV's Chinese header names; a missing header
                    // makes the DataRow indexer throw, and the import stops with the
                    // database-failure message.
                    parameterList.addParameter("@MerchantId", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(dr["商户号"]));
                    parameterList.addParameter("@TransDate", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["交易日期"]));
                    parameterList.addParameter("@TransTime", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["交易时间"]));
                    parameterList.addParameter("@TransNo", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(dr["交易单号"]));
                    parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["订单号"]));
                    parameterList.addParameter("@TransType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["交易类型"]));
                    // Amounts pass through CNullToDec and are sent as decimal parameters of size
                    // 10.
                    parameterList.addParameter("@TransAmount", SqlDbType.Decimal, 10, PublicFuction.CNullToDec(dr["交易金额"]));
                    parameterList.addParameter("@MerchantFee", SqlDbType.Decimal, 10, PublicFuction.CNullToDec(dr["手续费"]));
                    parameterList.addParameter("@SettlementAmount", SqlDbType.Decimal, 10, PublicFuction.CNullToDec(dr["结算金额"]));
                    parameterList.addParameter("@TransRemark", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dr["商户备注"]));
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

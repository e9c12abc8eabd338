/*
 * Runs reconciliation against the payment files that Alipay publishes over SFTP. The constructor
 * loads the SFTP and file settings from system parameters into `config`, and every later step
 * reads that shared object. `DoCheck` drives the process: it decides which remote date folders to
 * visit, lists each one with `GetFileList`, and fetches a file with `DownloadFile`. It then reads
 * that file into a header total and detail rows with `ParseFile` and `ParseStringToEntity`, and
 * passes each row to `CheckPayResult` for matching in the data layer. Failures are caught and
 * written through `AddLog` to the database logger, so most methods return an empty or false result
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.Charge.Entity;
using BelleRia.Tools;
namespace WyglClass.Charge
{
    public sealed class ChargeAlipay
    {
        /// <summary>
        /// Backing field for `config`; it holds the settings that the SFTP calls, the local paths
        /// and the `IsOpen` switch in `DoCheck` all read.
        /// </summary>
        private AlipaySFTPConfig gz;
        public AlipaySFTPConfig config
        {
            get
            {
                return gz;
            }
            set
            {
                gz = value;
            }
        }
        private BelleRia.Log.ILogger dbLog = new BelleRia.Log.DBLogger();
        /// <summary>
        /// A new instance always has a null `config` here, so construction always queries the
        /// settings; `config` stays null when `GetConfig` finds no rows or fails, and the setter
        /// lets a caller replace it afterwards.
        /// </summary>
        public ChargeAlipay()
        {
            if (config == null)
            {
                config = this.GetConfig();
            }
        }
        /// <summary>
        ///  获取对账文件配置信息
        /// </summary>
        public AlipaySFTPConfig GetConfig()
        {
            AlipaySFTPConfig config = null;
            int paramValueID = 0;
            string paramValue = "";
            try
            {
                // Passes 10000010 to `queryParam`; in each returned row, `ParamValueID` picks the
                // setting and `ParamValue` supplies its text, so a row with ID 3 fills `Host` and
                // one with ID 10 fills `IsOpen`.
                DataTable dt = new SystemParamValue().queryParam(10000010L);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The settings object is created only when rows come back, so an empty or null
                    // result gives a null return.
                    config = new AlipaySFTPConfig();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        paramValueID = PublicFuction.CNullToInt(dt.Rows[i]["ParamValueID"]);
                        paramValue = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);
                        // IDs outside 1–10 are ignored, and when an ID repeats the later row
                        // overwrites the earlier value.
                        switch (paramValueID)
                        {
                            case 1:
                                config.Account = paramValue;
                                break;
                            case 2:
                                config.Password = paramValue;
                                break;
                            case 3:
                                config.Host = paramValue;
                                break;
                            case 4:
                                config.Port = paramValue;
                                break;
                            case 5:
                                config.LocalPath = paramValue;
                                break;
                            case 6:
                                config.GetFileTime = paramValue;
                                break;
                            case 7:
                                config.FileEncoding = paramValue;
                                break;
                            case 8:
                                config.GroupName = paramValue;
                                break;
                            case 9:
                                config.RemotePath = paramValue;
                                break;
                            case 10:
                                config.IsOpen = paramValue;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged rather than rethrown, and whatever was built so far is
                // returned: null, or an object with only some settings filled.
                string innerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " 方法：GetConfig（获取对账文件配置信息） 异常信息：" + ex.Message;
                this.AddLog(0, innerText, "");
            }
            return config;
        }
        /// <summary>
        /// 解析支付宝对账文件
        /// </summary>
        public AlipayFileEntity ParseFile(string filePath)
        {
            string str = string.Empty;
            int pdLine = 0;
            AlipayFileEntity entity = new AlipayFileEntity();
            entity.PayDetailLs = new List<PayDetailEntity>();
            // A missing file is not an error; the caller gets an entity with default totals and an
            // empty detail list.
            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath, Encoding.GetEncoding("GB2312")))
                {
                    while (reader.Peek() >= 0)
                    {
                        // The first line is the header; it is consumed even when it does not have
                        // exactly two fields, and in that case the totals stay at their defaults.
                        if (pdLine == 0)
                        {
                            str = reader.ReadLine();
                            if (str.Split('|').Length == 2)
                            {
                                // The first header field is divided by 100, so the header
                                // "12345|3" gives `TotalPayAmount` 123.45 and `TotalPayCount` 3; a
                                // non-numeric field throws out of this method.
                                entity.TotalPayAmount = decimal.Parse(str.Split('|')[0]) / 100;
                                entity.TotalPayCount = int.Parse(str.Split('|')[1]);
                            }
                        }
                        else
                        {
                            // Every later line becomes one detail entry, and a blank or malformed
                            // line still adds an entity whose fields were never set.
                            entity.PayDetailLs.Add(this.ParseStringToEntity(reader.ReadLine()));
                        }
                        pdLine = pdLine + 1;
                    }
                }
            }
            return entity;
        }
        /// <summary>
        /// 将字符串转换为支付实体
        /// </summary>
        public PayDetailEntity ParseStringToEntity(string str)
        {
            PayDetailEntity entity = new PayDetailEntity();
            if (!string.IsNullOrEmpty(str))
            {
                string[] data = str.Split('|');
                // Fields are copied only when the line splits into exactly ten parts on '|'; any
                // other count returns the unfilled entity.
                if (data.Length == 10)
                {
                    entity.HouseName = data[0];
                    entity.CustomerName = data[1];
                    entity.BillNo = data[2];
                    entity.BankBillNo = data[3];
                    entity.BillDate = data[4];
                    entity.PayDate = data[5];
                    entity.PayAmount = data[6];
                    entity.Currency = data[7];
                    entity.ContractNo = data[8];
                }
            }
            return entity;
        }
        /// <summary>
        /// 校验对账结果
        /// </summary>
        public void CheckPayResult(AlipayFileEntity entity)
        {
            // A null entity does nothing; otherwise each non-null detail row goes to
            // `CheckAlipayFileResult` one at a time, in file order.
            if (entity != null)
            {
                ChargeDao dao = new ChargeDao();
                List<PayDetailEntity> detailLs = entity.PayDetailLs;
                for (int i = 0; i < detailLs.Count; i++)
                {
                    if (detailLs[i] != null)
                    {
                        dao.CheckAlipayFileResult(detailLs[i]);
                    }
                }
            }
        }
        /// <summary>
        /// 获取文件列表
        /// </summary>
        public string GetFileList(string fileDate)
        {
            string fileName = string.Empty;
            try
            {
                SshConnectionInfo connInfo = new SshConnectionInfo();
                connInfo.User = config.Account;
                connInfo.Host = config.Host;
                connInfo.Pass = config.Password;
                SFTPHelper sftp = new SFTPHelper(connInfo);
                // The folder is plain concatenation, so `RemotePath` must already end with a
                // separator; an empty `fileDate` lists `RemotePath` itself.
                string path = config.RemotePath + fileDate;
                System.Collections.ArrayList files = sftp.GetFileList(path);
                if (files.Count > 0)
                {
                    for (int i = 0; i < files.Count; i++)
                    {
                        // Each entry is followed by '|', so entries "a" and "b" give "a|b|"; no
                        // entries or a failed call give an empty string.
                        fileName += files[i] + "|";
                    }
                }
            }
            catch (Exception ex)
            {
                string innerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " 方法：GetFileList（获取对账文件信息） 参数fileDate=" + fileDate + "  异常信息：" + ex.Message;
                this.AddLog(0, innerText, "");
            }
            return fileName;
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        public bool DownloadFile(string fileDate, string fileFullName)
        {
            bool flag = false;
            try
            {
                SshConnectionInfo connInfo = new SshConnectionInfo();
                connInfo.User = config.Account;
                connInfo.Host = config.Host;
                connInfo.Pass = config.Password;
                SFTPHelper sftp = new SFTPHelper(connInfo);
                // The remote file lives in the date folder under `RemotePath`, and the same name
                // is reused for the local copy.
                string serverFilePath = config.RemotePath + fileDate + "/" + fileFullName;
                // `MapPath` is called on `HttpContext.Current`, so this only works inside an HTTP
                // request; outside one, the resulting exception is logged and false is returned.
                string localFilePath = System.Web.HttpContext.Current.Server.MapPath(config.LocalPath + fileFullName);
                flag = sftp.Download(serverFilePath, localFilePath);
            }
            catch (Exception ex)
            {
                string innerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " 方法：DownloadFile（下载对账文件） 参数fileDate=" + fileDate + " fileFullName=" + fileFullName + "  异常信息：" + ex.Message;
                this.AddLog(0, innerText, "");
            }
            return flag;
        }

        /// <summary>
        /// 对账
        /// </summary>
        public void DoCheck()
        {
            // Reconciliation runs only when the `IsOpen` setting is exactly "1"; any other value
            // makes the call a no-op.
            if (config.IsOpen.Equals("1"))
            {
                try
                {
                    DateTime lastDate = new ChargeDao().GetLastCheckFileDate();
                    string fileList = string.Empty;
                    string[] fileArray = null;
                    string fileName = string.Empty;
                    string filenameList = string.Empty;
                    bool result = false;
                    // When the last-check date formats to the sentinel literal, no earlier check
                    // is assumed: the remote root is listed and every entry in it is treated as a
                    // date folder. Otherwise only that date's folder is visited.
                    if (lastDate.ToString("yyyy-MM-dd").Equals("1900-01-01"))
                    {
                        fileList = this.GetFileList("");
                        fileArray = fileList.Split('|');
                    }
                    else
                    {
                        // Folder names follow the `yyyyMMdd` pattern of the stored last-check
                        // date.
                        fileArray = new string[1] { lastDate.ToString("yyyyMMdd") };
                    }
                    for (int i = 0; i < fileArray.Length; i++)
                    {
                        // "." and ".." are directory self and parent entries, so they are not
                        // treated as date folders.
                        if (fileArray[i] == "." || fileArray[i] == "..")
                        {
                            continue;
                        }
                        filenameList = this.GetFileList(fileArray[i]);
                        if (!String.IsNullOrEmpty(filenameList))
                        {
                            // Only the third entry of the folder listing is downloaded and
                            // reconciled; the other entries in that folder are not processed.
                            fileName = filenameList.Split('|')[2];
                            result = this.DownloadFile(fileArray[i], fileName);
                            if (result)
                            {
                                // This rebuilds the same local path that `DownloadFile` wrote to,
                                // so the two must stay in step.
                                string filePath = System.Web.HttpContext.Current.Server.MapPath(config.LocalPath + fileName);
                                //解析支付宝文件
                                AlipayFileEntity entity = this.ParseFile(filePath);
                                //校验对账结果
                                this.CheckPayResult(entity);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A single try wraps the whole loop, so one exception stops the remaining
                    // folders; the log adds the stack trace, unlike the other methods.
                    string innerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " 方法：DoCheck（对账） 异常信息：" + ex.Message + " 堆栈信息：" + ex.StackTrace;
                    this.AddLog(0, innerText, "");
                }
            }
        }
        #region 内部方法
        //记录异常日志
        private void AddLog(int userId, string summary, string ip)
        {
            dbLog.LogMessage(summary);
        }
        #endregion
    }
}

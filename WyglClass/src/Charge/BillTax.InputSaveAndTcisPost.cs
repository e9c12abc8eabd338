/*
 * Requests an electronic invoice from one of several providers and records it in the database. A
 * system parameter picks the provider: each branch posts the request, checks that provider's
 * success marker, and on success runs the stored procedure Wygl_APP_Bill_InputSave, whose rows are
 * returned to the caller. A DBID above 1 sends database work to a decrypted per-database
 * connection; 0 and 1 use the default connection. The TCIS provider runs in three steps: open the
 * invoice, poll for the result, then fetch the link to the invoice file. Helper methods update a
 * stored bill's JPG column, delete staging rows for a session and write a QR code image.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.IO;
using Newtonsoft.Json;
using ThoughtWorks.QRCode.Codec;


namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// Each case posts the request, checks its provider's success marker and fills p before
        /// running the save procedure, which fills dt. A rejected reply throws with the provider's
        /// message. A parameter value that matches no case skips the switch, so an empty table
        /// comes back. DBID is passed to the provider in cases 3, 2 and 5, but it only changes the
        /// database connection in case 3.
        /// </summary>
        public DataTable DZFPBillInputSave(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID, int IsAlipayCharge, int DBID)
        {
            DataTable dt = new DataTable();
            try
            {

                SystemParamValue sysVal = new SystemParamValue();
                // The numeric value of parameter 8 in group 3035200605 picks the provider. For
                // example, 4 routes to the TCIS branch, and a value outside 1 to 5 runs no branch
                // at all.
                int intparamValue = PublicFuction.CNullToInt(sysVal.getParamValue("3035200605", "8"));

                // Cases 2, 5, 4 and 1 post through b, which holds the customer and operator
                // values. Case 3 calls on the current instance instead and passes only the name,
                // IDs, session and DBID.
                BillTax b = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                // Only one case runs, so each parameter name is added to this shared list once.
                ParameterList p = new ParameterList();
                switch (intparamValue)
                {
                    case 3:///畅信发票
                        {
                            QueryElectricKpResult rtnresulteli = this.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID);
                            // A reply counts as success only when result is "success" and the
                            // first entry's status is "2" or "21". Anything else falls to the
                            // throwing branch below.
                            if (rtnresulteli.result == "success" && (rtnresulteli.list[0].c_status == "2" || rtnresulteli.list[0].c_status == "21"))
                            {
                                ReturnCode rc = new ReturnCode();
                                p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.list[0].c_fphm));
                                p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.list[0].c_fpdm));
                                // This case passes DBID to GetDZBillType so the bill type matches
                                // the routed database. The other cases call the overload with no
                                // argument.
                                p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(DBID));
                                p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                                p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                                p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.list[0].c_jpg_url));//jpgUrl
                                p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.list[0].c_url));//pdfUrl
                                p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                                p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                                // Here Fpqqlsh comes from the provider reply while OrderNo keeps
                                // the caller's FPQQLSH. Cases 2, 5 and 1 send FPQQLSH for both.
                                p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.list[0].c_fpqqlsh));
                                p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                                // TaxNo and Identity are sent to the procedure only in this case.
                                p.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.taxNo));//纳税人识别号
                                p.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(rtnresulteli.identity));//商户机构代码
                                p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                                // The routing rule is the same one UpdateCodeJPG uses: DBID 0 or 1
                                // stays on the default connection, and 2 or more opens the
                                // decrypted connection string for that database.
                                if (DBID > 1)
                                {
                                    string constr = SubConnStringRouteByDBID(DBID);
                                    constr = PublicFuction.Decrypt(constr);
                                    SqlConnection conn = new SqlConnection(constr);
                                    rc = DataSource.RunProc(conn, "Wygl_APP_Bill_InputSave", p, dt);
                                }
                                else
                                {
                                    rc = DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                                }

                                if (rc.Code > 0)//新增成功才替换电子发票jpg(用户在相应端获取发票，图片才会替换)
                                {
                                    string fileToUpload = string.Empty;
                                    // fileToUpload is empty, so the update writes that empty value
                                    // into BillJPG for the bill just saved. Passing DBID makes the
                                    // update hit the same database as the save.
                                    UpdateCodeJPG(rtnresulteli.list[0].c_fphm, rtnresulteli.list[0].c_fpdm, GetDZBillType(DBID), fileToUpload, DBID);
                                }
                            }
                            else
                            {
                                // A "success" result whose status is not 2 or 21 reports the
                                // entry's own message. Any other result reports errorMsg with the
                                // result code in brackets.
                                if (rtnresulteli.result == "success")
                                    throw new Exception("获取电子发票失败：" + rtnresulteli.list[0].c_resultmsg);
                                else
                                    throw new Exception("获取电子发票失败：" + rtnresulteli.errorMsg + "[" + rtnresulteli.result + "]");
                            }
                        };
                        break;
                    case 2://获取电子发票post：A9   
                        {
                            // The A9 provider signals success with returnCode "0000".
                            WyglClass.evlaZa.ReturnElectronice retKP = b.PostDZFPBillInfA9(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID);
                            if (retKP.returnCode == "0000")
                            {
                                ReturnCode rc = new ReturnCode();
                                p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.FP_HM));
                                p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.FP_DM));
                                p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                                p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                                // This provider's reply supplies only PDF_URL, so the JPG and PDF
                                // columns get the same link.
                                p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.PDF_URL));//jpgUrl
                                p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.PDF_URL)); //pdfUrl
                                p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                                p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                                p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                                p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                                p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                                // In this case the save always uses the default connection, even
                                // though DBID was passed to the provider call.
                                rc = DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                            else
                            {
                                throw new Exception("获取电子发票失败：" + retKP.returnMsg + "[" + retKP.returnCode + "]");
                            }
                        };
                        break;
                    case 5://获取电子发票post：WH   
                        {
                            // This branch mirrors case 2, but the reply type uses upper-case field
                            // names and the request goes through WHPostDZFPBillInfA9.
                            WHHZMResponse retKP = b.WHPostDZFPBillInfA9(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID);
                            if (retKP.RETURNCODE == "0000")
                            {
                                ReturnCode rc = new ReturnCode();
                                p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.FP_HM));
                                p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.FP_DM));
                                p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                                p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                                p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.PDF_URL));//jpgUrl
                                p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(retKP.PDF_URL)); //pdfUrl
                                p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                                p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                                p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                                p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                                p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                                // As in case 2, the save uses the default connection whatever DBID
                                // is.
                                rc = DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                            else
                            {
                                throw new Exception("获取电子发票失败：" + retKP.RETURNMESSAGE + "[" + retKP.RETURNCODE + "]");
                            }
                        };
                        break;
                    case 4:
                        {
                            TCISDZFPResponse kpresult = b.PostDZFPBillInfoTCIS(CustomerName, ChargePaymentID, ChargePreID, SessionID);

                            // This branch succeeds only when code is "1". The save result is not
                            // read, and no Fpqqlsh, OrderNo, TaxNo or Identity is passed.
                            if (kpresult.code == "1")
                            {
                                // Number and code come from the nested object of the reply that
                                // PostDZFPBillInfoTCIS returns, which is the last poll reply when
                                // polling ran.
                                p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(kpresult.@object.fphm));
                                p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(kpresult.@object.fpdm));
                                p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                                p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                                // url holds the file link only when PostDZFPBillInfoTCIS's getfp
                                // call returned code 1; otherwise it keeps whatever the query
                                // reply carried. Both columns get the same value.
                                p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(kpresult.url));//jpgUrl
                                p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(kpresult.url)); //pdfUrl
                                p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                                p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                                p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                                DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                            else
                            {
                                throw new Exception("获取电子发票失败：" + kpresult.message);
                            }
                        }; break;
                    case 1://畅捷发票
                        {
                            ReturnCode rc = new ReturnCode();
                            // This provider reports success as an integer ReturnCode of 0 rather
                            // than a string code.
                            DZFPResponse kpresult = b.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID);
                            if (kpresult.ReturnCode == 0)
                            {
                                p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(kpresult.BillNum));
                                p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(kpresult.BillCode));
                                // Only this case takes BillType from the provider reply instead of
                                // from GetDZBillType.
                                p.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(kpresult.BillType));
                                p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                                p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                                p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(kpresult.BillJPGUrl));//jpgUrl
                                p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(kpresult.BillPDFUrl));//pdfUrl
                                p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                                p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                                p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                                p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                                p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                                rc = DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                            else
                            {
                                throw new Exception("获取电子发票失败：" + kpresult.ReturnMsg);
                            }
                        } break;
                }//switch
            }
            catch (Exception ex)
            {
                // Every exception from the branches, including provider rejections, HTTP and
                // database errors, is rethrown as a plain Exception with only the message text.
                // Callers can show the message but lose the original type and stack trace.
                throw new Exception(ex.Message);
            }
            // dt holds the rows the save procedure returned, and stays empty when no case ran.
            return dt;
        }

        //生成发票二维码jpg
        private string DoCodeJPG(string enCodeString)
        {
            // Encodes the text as a QR image and writes it under the site's ~/dzfp/ folder,
            // returning only the file name without the folder. It needs HttpContext.Current, so it
            // works only while handling a web request.
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            // Byte mode lets any UTF-8 text be encoded. Level H gives the highest error recovery
            // and takes the most space for it.
            qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE; //指定生成二维码的编码模式
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H; //指定生成二维码的纠错等级（错误代码校验码的等级)
            qrCodeEncoder.QRCodeScale = 3;
            // A fixed version 8 gives 49 by 49 modules, about 147 pixels across at scale 3. The
            // fixed size also caps how much text can fit.
            qrCodeEncoder.QRCodeVersion = 8; //设置生成二维码的版本
            Bitmap image = qrCodeEncoder.Encode(enCodeString, Encoding.UTF8);

            DateTime dtime = DateTime.Now;
            // The name is the 14-digit local timestamp, then "0000", then a number from 1 to 9999.
            // For example, a random 42 gives the timestamp followed by "000042.jpg". Two calls in
            // the same second differ only in that random part.
            string fileName = dtime.ToString("yyyyMMddHHmmss") + "0000" + new Random().Next(1, 10000).ToString() + ".jpg";
            string SaveDir = HttpContext.Current.Server.MapPath("~/dzfp/");
            // The folder is created the first time it is missing, so the save does not fail for a
            // missing directory.
            if (!Directory.Exists(SaveDir))
            {
                Directory.CreateDirectory(SaveDir);
            }
            image.Save(SaveDir + fileName);
            return fileName;
        }

        //对替换后的电子发票二维码进行更新
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG)
        {
            // DBID 0 is not above 1, so this overload always updates through the default
            // connection.
            UpdateCodeJPG(BillNum, BillCode, BillType, BillJPG, 0);
        }
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, int DBID)
        {
            DataTable ChargebilldtlDt = new DataTable();

            ParameterList parmBill = new ParameterList();
            parmBill.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            parmBill.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            parmBill.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));
            parmBill.addParameter("@BillJPG", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));

            // The row is matched on type, number and code together. If no row matches, the update
            // changes nothing and raises no error by itself.
            string serchSql = "update Bill_BillUsed set BillJPG=@BillJPG  where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            // The routing rule is the same as the save in DZFPBillInputSave, so a bill saved under
            // a DBID must be updated with that same DBID.
            if (DBID > 1)
            {
                string sqlStr = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(sqlStr));
                DataSource.Execute(conn, serchSql, parmBill);
            }
            else
            {
                DataSource.Execute(serchSql, parmBill);
            }
        }

        //删除缓存表数据
        public void DeleteSessionID(string SessionID)
        {
            // Deletes the staging rows in Wygl_Charge_PaymentHelp for one session. It always uses
            // the default connection, with no DBID routing.
            ParameterList p = new ParameterList();
            p.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string sql = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(sql, p);
        }

        //天城信息发票
        public TCISDZFPResponse PostDZFPBillInfoTCIS(string billTitle, string paymentIDs, string preIDs, string SessionID)
        {
            // Runs three steps: open the invoice, poll its result, then fetch the file link. It
            // returns the last reply received, with url filled from the fetch when that succeeded.
            // It throws when no base URL is configured.
            string sHTML = string.Empty;
            TCISDZFPResponse tresp = new TCISDZFPResponse();

            HouseTaxInfo tax = new HouseTaxInfo();
            // When paymentIDs is empty, the tax settings come from the pre-charge IDs; otherwise
            // they come from the payment IDs, and preIDs play no part in choosing them.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                tax = GetHouseTaxSetting2(preIDs);
            }
            else
            {
                tax = GetHouseTaxSetting(paymentIDs);
            }

            // The token reply supplies nsrsbh and pkey, which the query and file-fetch requests
            // below reuse.
            ObjectResponse objResp = GetTCISToken(tax);
            
            SystemParamValue sysVal = new SystemParamValue();
            string paramValue = sysVal.getParamValue("3035200605", "5");
            if (!string.IsNullOrEmpty(paramValue))
            {
                // All three endpoints are built by appending fixed paths to the value of parameter
                // 5 in the same group.
                string url = paramValue + "/advSer/inv/openfp";
                string url_query = paramValue + "/advSer/inv/queryKpResult";
                string url_getfp = paramValue + "/advSer/inv/getfp";

                // GetRequeset turns the tax settings, IDs, title, token and session into the form
                // fields for the open call.
                Dictionary<string, string> pList = GetRequeset(tax, paymentIDs, preIDs, billTitle, objResp, SessionID);

                sHTML = DoHttpPost.DoPost(pList, url);   //开具电子发票
                InsertSystemLog("url:" + url + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[开具电子发票]返回报文:" + sHTML);
                tresp = JsonConvert.DeserializeObject<TCISDZFPResponse>(sHTML);

                // Polling starts only when the open call returns code 1 together with an object.
                // Otherwise the first reply is returned unchanged, and the caller treats it as a
                // failure unless its code is "1".
                if (PublicFuction.CNullToInt(tresp.code) == 1 && tresp.@object != null)  // 开票成功尽心查询
                {
                    //查询开票结果
                    queryKpResult kpResult = new queryKpResult();
                    kpResult.id = PublicFuction.CNullToStr(tresp.@object.id);
                    kpResult.nsrsbh = objResp.nsrsbh;
                    // This object is serialized only for the log line, with pkey replaced by "***"
                    // to keep the key out of the log. The request actually posted is pList1, which
                    // carries the real objResp.pkey.
                    kpResult.pkey = "***";
                    string str = JsonConvert.SerializeObject(kpResult);


                    Dictionary<string, string> pList1 = new Dictionary<string, string>();
                    pList1.Add("id", PublicFuction.CNullToStr(tresp.@object.id));
                    pList1.Add("nsrsbh", objResp.nsrsbh);
                    pList1.Add("pkey", objResp.pkey);
                    // Each pass waits two seconds before posting the query, so the request thread
                    // blocks while the provider issues the invoice.
                    for (int i = 0; i < 20; i++)
                    {
                        System.Threading.Thread.Sleep(2000);
                        InsertSystemLog("url:" + url_query + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[查询开票结果]请求报文发票明细:" + str);
                        sHTML = DoHttpPost.DoPost(pList1, url_query); //查询开票结果
                        tresp = JsonConvert.DeserializeObject<TCISDZFPResponse>(sHTML); //1: 开票成功4: 正在开票2: 开票异常
                        // Only "4" keeps polling. Any other code, success or failure, ends the
                        // loop, and that reply becomes tresp.
                        if (tresp.code == "4")
                        {
                            i++;
                            continue;
                        }
                        else
                        {
                            i = 20;
                            break;
                        }
                    }

                    // Only the final poll reply is logged; the intermediate replies are not.
                    InsertSystemLog("url:" + url_query + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[查询开票结果]返回报文:" + sHTML);


                    // 获取电子版式文件链接
                    System.Collections.Generic.Dictionary<string, string> pList2 = new System.Collections.Generic.Dictionary<string, string>();
                    // The invoice code and number from the final poll reply pick which invoice's
                    // file link is fetched.
                    pList2.Add("fpdm", tresp.@object.fpdm); //	String(20)	是	发票代码
                    pList2.Add("fphm", tresp.@object.fphm); //	String(20)	是	发票号码
                    pList2.Add("nsrsbh", objResp.nsrsbh); //	String(20)	是	纳税人识别号
                    pList2.Add("pkey", objResp.pkey); //	String(20)	是	密钥
                    // As with the query, a copy with pkey masked is built for the log, while
                    // pList2 carries the real key.
                    string str1 = JsonConvert.SerializeObject(new GetfpRequest()
                    {
                        fpdm = tresp.@object.fpdm,
                        fphm = tresp.@object.fphm,
                        nsrsbh = objResp.nsrsbh,
                        pkey = "***"

                    });
                    TCISDZFPResponse fpresp = new TCISDZFPResponse();
                    InsertSystemLog("url:" + url_getfp + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[提取发票电子版式文件]请求报文发票明细:" + str1);
                    sHTML = DoHttpPost.DoPost(pList2, url_getfp); //查询开票结果
                    InsertSystemLog("url:" + url_getfp + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[提取发票电子版式文件]返回报文:" + sHTML);
                    fpresp = JsonConvert.DeserializeObject<TCISDZFPResponse>(sHTML);
                    // Only a getfp code of "1" copies the link into tresp. Otherwise tresp keeps
                    // the poll reply's code and url, so the caller may still save the invoice with
                    // whatever url that reply had.
                    if (fpresp.code == "1")
                    {
                        tresp.url = fpresp.@object.url;
                    }
                }
            }
            else
            {
                // With no base URL, nothing is posted, and the caller's catch passes this message
                // on.
                throw new Exception("获取电子发票失败：未设置税控电子开票服务器地址,参数[3035200605]");
            }
            // When the open call does not return code 1 with an object, this is that first reply
            // unchanged.
            return tresp;
        }
    }
}

/*
 * Issues a merged electronic invoice for one or more payments through the provider that a system
 * parameter selects, and records the result. The provider call returns a bill number, bill code
 * and document URLs. On success these go to the Wygl_APP_Bill_InputSave procedure together with
 * the caller's customer details and the comma-separated payment and prepayment ID lists.
 * UpdateCodeJPG and DeleteSessionID follow only when that save reports success. When the provider
 * reports failure and IsAlipayCharge is 0, every listed payment and prepayment is cancelled, the
 * session is deleted and an exception is thrown. Every exception reaches the outer catch, which
 * rethrows it with a fixed prefix.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using WyglClass.evlaZa;
using System.Net.Security;
namespace WyglClass.Charge
{
    /// <summary>
    /// 发票合并开具，电子发票类
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 电子票回传(收费)
        /// </summary>
        /// <param name="FPQQLSH">开票流水号(有交易时为交易流水,没交易时为缴费Id)</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="CustomerTaxCode">客户纳税人识别号</param>
        /// <param name="CustomerAddressPhone">客户地址及电话</param>
        /// <param name="CustomerBankAccount">客户银行及账号</param>
        /// <param name="Remark">备注</param>
        /// <param name="ChargePaymentID">缴费ID</param>
        /// <param name="ChargePreID">预缴费ID</param>
        /// <param name="kPRUserName">开票人(只有兴业传)</param>
        /// <param name="fHRUserName">复核人(只有兴业传)</param>
        /// <param name="sKRUserName">收款人(只有兴业传)</param>
        /// <param name="MobilePhone">手机号</param>
        /// <param name="SessionID">SessionID</param>
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID, string ChargePreID,string kPRUserName, string fHRUserName,string sKRUserName,string MobilePhone, string SessionID, int IsAlipayCharge)
        {
            // Every exception raised below ends in the catch at the bottom, including the ones
            // that the failure branches throw on purpose.
            try
            {
                BelleRia.Ado.SystemParamValue PID = new BelleRia.Ado.SystemParamValue();
                // The parameter value is converted to an int and compared with 1 through 5. Any
                // other result matches no branch, so the method returns without calling a
                // provider, saving anything or throwing.
                int DZFPID = BelleRia.Base.PublicFuction.CNullToInt(PID.getParamValue("3035200605", "8"));

                // F carries the tax code, address and phone, bank account, remark, the three names
                // and the phone number. Branches 2, 4, 1 and 5 call their provider through F.
                // Branch 3 calls PostDZFPBillInfoCxfServerKp on the current instance instead.
                BillTax F = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                // P and DT are shared by all branches. Only one branch runs, so P receives exactly
                // one set of parameters before the save procedure is called.
                BelleRia.Base.ParameterList P = new BelleRia.Base.ParameterList();
                DataTable DT = new DataTable();
                if (DZFPID == 3)
                {
                    // The final argument 0 is passed to PostDZFPBillInfoCxfServerKp as is. This
                    // call receives the caller's FPQQLSH and SessionID, and the customer name.
                    QueryElectricKpResult Q = PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0);

                    // Success needs two things: the overall result must be "success", and the
                    // first list entry must have status "2" or "21". A "success" result whose
                    // first entry has status "3" goes to the else branch.
                    if (Q.result == "success" &&
                        (Q.list[0].c_status == "2" || Q.list[0].c_status == "21"))
                    {
                        BelleRia.Base.ReturnCode r1 = new BelleRia.Base.ReturnCode();

                        /////////////////////////////////////
                        ///将电子发票保存到数据库
                        ////////////////////////////////////
                        P.addParameter("@BillNum", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.list[0].c_fphm));
                        // Bill number and bill code come from the first list entry. Bill type
                        // comes from GetDZBillType, not from the response.
                        P.addParameter("@BillCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.list[0].c_fpdm));
                        P.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        P.addParameter("@BillTitle", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerName));
                        // The whole comma-separated ID strings, for example "101,102", are handed
                        // to the procedure unchanged. They are not split here as they are in the
                        // cancel loops.
                        P.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        P.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        P.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // In this branch the JPG and PDF columns get separate URLs from the
                        // response. The other branches store one URL in both.
                        P.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.list[0].c_jpg_url));
                        P.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.list[0].c_url));
                        P.addParameter("@BillRemark", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Remark));
                        P.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                        P.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                        P.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                        // @Fpqqlsh takes the serial number the provider returned, while @OrderNo
                        // keeps the caller's FPQQLSH. In branches 2 and 1 both parameters hold the
                        // caller's value.
                        P.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.list[0].c_fpqqlsh));
                        P.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);   //5120发票合并开具，开票同意，对方反馈我们可以直接用传过来的流水号。
                        // TaxNo and Identity are sent only in this branch, taken from the top
                        // level of the response.
                        P.addParameter("@TaxNo", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.taxNo));
                        P.addParameter("@Identity", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Q.identity));
                        P.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

                        // A Code greater than 0 counts as saved. Any other code neither throws nor
                        // cancels, so the invoice stays issued at the provider while the session
                        // is kept.
                        r1 = BelleRia.DataSource.RunProc("Wygl_APP_Bill_InputSave", P, DT);
                        if (r1.Code > 0)
                        {
                            string aa = "";

                            // aa is always empty here, so UpdateCodeJPG receives an empty fourth
                            // argument. Only branch 1 passes a DoCodeJPG result in that position.
                            UpdateCodeJPG(Q.list[0].c_fphm, Q.list[0].c_fpdm, GetDZBillType(), aa);
                            // The session is deleted only after a successful save, so a failed
                            // save leaves it in place.
                            DeleteSessionID(SessionID);    //删除SessionID
                        }
                    }
                    else
                    {
                        // When IsAlipayCharge is not 0, a failed issue does nothing in this
                        // branch. The method then returns normally, having saved nothing and
                        // without throwing.
                        if (IsAlipayCharge == 0)
                        {
                            //快票失败情况,要取消缴费或退款
                            if (Q.result != "success")
                            {
                                //退款
                                foreach (string PaymentID in ChargePaymentID.Split(','))
                                {
                                    // Each comma-separated element is converted to Int64, so
                                    // "101,102" gives two PaymentCancel calls. An empty
                                    // ChargePaymentID still splits into one empty element, so
                                    // PaymentCancel is called once. The current user ID is turned
                                    // into a string and then back into an int.
                                    new PaymentInfo().PaymentCancel(BelleRia.Base.PublicFuction.CNullToInt64(PaymentID), "1", BelleRia.Base.PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID.ToString()));
                                }

                                //退预缴费
                                if (ChargePreID.Length > 0)
                                {
                                    // The Length check skips this loop when the prepayment list is
                                    // empty, unlike the payment loop above.
                                    foreach (string PreID in ChargePreID.Split(','))
                                    {
                                        // Each prepayment ID is passed to Cancel as a string, with
                                        // "1" and the current user ID as a string.
                                        new WyglClass.Charge.ChargePrePaymentSingle().Cancel(BelleRia.Base.PublicFuction.CNullToStr(PreID), "1", BelleRia.Ado.SystemUsers.UserID.ToString());
                                    }
                                }
                            }

                            // The session is deleted before throwing. In this branch that happens
                            // even when the cancel loops were skipped.
                            DeleteSessionID(SessionID);    //删除SessionID
                            // When result is "success", the message comes from the first entry.
                            // Otherwise it is errorMsg followed by the result in brackets:
                            // errorMsg "busy" with result "error" gives "busy[error]". In the
                            // "success" case the cancel loops above did not run, so the outer
                            // catch is what cancels the payments.
                            if (Q.result == "success")
                            {
                                throw new Exception(Q.list[0].c_resultmsg);
                            }
                            else
                            {
                                throw new Exception(Q.errorMsg + "[" + Q.result + "]");
                            }
                        }
                    }
                }
                //接口采用A9
                else if (DZFPID == 2)
                {
                    // Unlike branch 3, this call does not pass a final numeric argument, and it
                    // goes through F.
                    ReturnElectronice R = F.PostDZFPBillInfA9(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID,SessionID);

                    // Only return code "0000" counts as issued. Any other code goes to the failure
                    // handling.
                    if (R.returnCode == "0000")
                    {
                        BelleRia.Base.ReturnCode r1 = new BelleRia.Base.ReturnCode();

                        /////////////////////////////////////
                        ///将电子发票保存到数据库
                        ////////////////////////////////////
                        P.addParameter("@BillNum", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.FP_HM));
                        // Bill type again comes from GetDZBillType and not from the response.
                        P.addParameter("@BillCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.FP_DM));
                        P.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        P.addParameter("@BillTitle", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerName));
                        P.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        P.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        P.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // PDF_URL is stored in both the JPG and the PDF URL columns.
                        P.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.PDF_URL));
                        P.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.PDF_URL));
                        P.addParameter("@BillRemark", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Remark));
                        P.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                        P.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                        P.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                        // The response has no serial field used here, so @Fpqqlsh repeats the
                        // caller's FPQQLSH.
                        P.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        P.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);   //5120发票合并开具，开票同意，对方反馈我们可以直接用传过来的流水号。
                        P.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

                        // As in branch 3, a save Code of 0 or below is silently ignored.
                        r1 = BelleRia.DataSource.RunProc("Wygl_APP_Bill_InputSave", P, DT);
                        if (r1.Code > 0)
                        {
                            string aa = "";

                            // UpdateCodeJPG receives the number and code from the response and the
                            // empty aa string.
                            UpdateCodeJPG(R.FP_HM, R.FP_DM, GetDZBillType(), aa);
                            DeleteSessionID(SessionID);    //删除SessionID
                        }
                    }
                    else
                    {
                        // With IsAlipayCharge non-zero, a failed issue returns normally without
                        // cancelling or throwing.
                        if (IsAlipayCharge == 0)
                        {
                            //发票失败情况,要取消缴费或退款
                            //退款
                            foreach (string PaymentID in ChargePaymentID.Split(','))
                            {
                                // Cancellation is the same as in branch 3, but here it runs for
                                // every failure code, not only when the overall result differs
                                // from "success".
                                new PaymentInfo().PaymentCancel(BelleRia.Base.PublicFuction.CNullToInt64(PaymentID), "1", BelleRia.Base.PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID.ToString()));
                            }

                            //退预缴费
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string PreID in ChargePreID.Split(','))
                                {
                                    new WyglClass.Charge.ChargePrePaymentSingle().Cancel(BelleRia.Base.PublicFuction.CNullToStr(PreID), "1", BelleRia.Ado.SystemUsers.UserID.ToString());
                                }
                            }

                            DeleteSessionID(SessionID);    //删除SessionID
                            // The message is returnMsg followed by returnCode in brackets, for
                            // example "error[1001]".
                            throw new Exception(R.returnMsg+"[" + R.returnCode+"]");
                        }
                    }
                }
                //金财接口
                else if (DZFPID == 4)
                {
                    // The TCIS call is the only provider call that does not receive FPQQLSH.
                    TCISDZFPResponse TC = F.PostDZFPBillInfoTCIS(CustomerName, ChargePaymentID, ChargePreID, SessionID);
                    // Only code "1" counts as issued. Any other code is handled as a failure, and
                    // payments are cancelled.
                    if (TC.code == "1")
                    {
                        /////////////////////////////////////
                        ///将电子发票保存到数据库
                        ////////////////////////////////////
                        P.addParameter("@BillNum", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(TC.@object.fphm));
                        // Number and code are read from TC.@object. The @ lets the C# keyword
                        // object be used as the member name.
                        P.addParameter("@BillCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(TC.@object.fpdm));
                        P.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        P.addParameter("@BillTitle", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerName));
                        P.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        P.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        P.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // The single TC.url is written to both URL columns with size 0, where the
                        // other branches use 1000.
                        P.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, BelleRia.Base.PublicFuction.CNullToStr(TC.url));
                        P.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, BelleRia.Base.PublicFuction.CNullToStr(TC.url));
                        P.addParameter("@BillRemark", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Remark));
                        P.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                        P.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                        P.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                        // This branch sends neither @Fpqqlsh nor @OrderNo to the save procedure.
                        P.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

                        BelleRia.Base.ReturnCode r1 = BelleRia.DataSource.RunProc("Wygl_APP_Bill_InputSave", P, DT);
                        // The URL must also be non-empty. A saved bill with an empty URL skips
                        // UpdateCodeJPG and keeps its session.
                        if (r1.Code > 0&& BelleRia.Base.PublicFuction.CNullToStr(TC.url)!="")
                        {
                            string aa = "";

                            // The number and code are passed through CNullToStr here, while the
                            // other branches pass the raw response fields.
                            UpdateCodeJPG(BelleRia.Base.PublicFuction.CNullToStr(TC.@object.fphm), BelleRia.Base.PublicFuction.CNullToStr(TC.@object.fpdm), GetDZBillType(), aa);
                            DeleteSessionID(SessionID);    //删除SessionID
                        }
                    }
                    else
                    {
                        if (IsAlipayCharge == 0)
                        {
                            //发票失败情况,要取消缴费或退款
                            //退款
                            foreach (string PaymentID in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancel(BelleRia.Base.PublicFuction.CNullToInt64(PaymentID), "1", BelleRia.Base.PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID.ToString()));
                            }

                            //退预缴费
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string PreID in ChargePreID.Split(','))
                                {
                                    new WyglClass.Charge.ChargePrePaymentSingle().Cancel(BelleRia.Base.PublicFuction.CNullToStr(PreID), "1", BelleRia.Ado.SystemUsers.UserID.ToString());
                                }
                            }

                            DeleteSessionID(SessionID);    //删除SessionID
                            // The exception carries only TC.message, with no code appended.
                            throw new Exception(TC.message);
                        }
                    }
                }
                //接口采用老接口
                else if (DZFPID == 1)
                {
                    BelleRia.Base.ReturnCode r = new BelleRia.Base.ReturnCode();
                    // This provider reports success as an integer ReturnCode, not a string.
                    DZFPResponse R = F.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID,SessionID);

                    // ReturnCode 0 is the only success value. Any non-zero code goes to the
                    // failure handling.
                    if (R.ReturnCode == 0)
                    {
                        #region/////////////////////////////////////
                        ///将电子发票保存到数据库
                        ////////////////////////////////////
                        P.addParameter("@BillNum", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.BillNum));
                        P.addParameter("@BillCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.BillCode));
                        // Only this branch takes the bill type from the provider response instead
                        // of calling GetDZBillType.
                        P.addParameter("@BillType", SqlDbType.VarChar, 10, BelleRia.Base.PublicFuction.CNullToStr(R.BillType));
                        P.addParameter("@BillTitle", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerName));
                        P.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        P.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        P.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // The JPG and PDF URLs are stored separately, as the response supplies
                        // both.
                        P.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.BillJPGUrl));
                        P.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(R.BillPDFUrl));
                        P.addParameter("@BillRemark", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Remark));
                        P.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                        P.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                        P.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                        P.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        P.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);   //5120发票合并开具，开票同意，对方反馈我们可以直接用传过来的流水号。
                        P.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

                        r = BelleRia.DataSource.RunProc("Wygl_APP_Bill_InputSave", P, DT);
                        if (r.Code > 0)
                        {
                            // DoCodeJPG is run on the returned JPG URL. Its string result is the
                            // fourth argument to UpdateCodeJPG, where the other branches pass an
                            // empty string.
                            string returnjson = DoCodeJPG(R.BillJPGUrl);
                            // The bill type passed here is the one from the response, consistent
                            // with the value saved above.
                            UpdateCodeJPG(R.BillNum, R.BillCode, R.BillType, returnjson);
                            DeleteSessionID(SessionID);    //删除SessionID
                        }
                        #endregion
                    }
                    else
                    {
                        if (IsAlipayCharge == 0)
                        {
                            //发票失败情况,要取消缴费或退款
                            //退款
                            foreach (string PaymentID in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancel(BelleRia.Base.PublicFuction.CNullToInt64(PaymentID), "1", BelleRia.Base.PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID.ToString()));
                            }

                            //退预缴费
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string PreID in ChargePreID.Split(','))
                                {
                                    new WyglClass.Charge.ChargePrePaymentSingle().Cancel(BelleRia.Base.PublicFuction.CNullToStr(PreID), "1", BelleRia.Ado.SystemUsers.UserID.ToString());
                                }
                            }

                            DeleteSessionID(SessionID);    //删除SessionID
                            // The exception carries ReturnMsg alone.
                            throw new Exception(R.ReturnMsg);
                        }
                    }
                }
                else if (DZFPID ==5)
                {
                    // This provider gets a fresh serial from GuidTo16String instead of the
                    // caller's FPQQLSH. It also gets an empty string in place of SessionID and 0
                    // as the last argument.
                    WHHZMResponse W = F.WHPostDZFPBillInfA9(GuidTo16String(), CustomerName, ChargePaymentID, ChargePreID, "",0);

                    // "0000" is the success code for this provider too, read from the upper-case
                    // RETURNCODE field.
                    if (W.RETURNCODE == "0000")
                    {
                        BelleRia.Base.ReturnCode r1 = new BelleRia.Base.ReturnCode();

                        /////////////////////////////////////
                        ///将电子发票保存到数据库
                        ////////////////////////////////////
                        P.addParameter("@BillNum", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(W.FP_HM));
                        P.addParameter("@BillCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(W.FP_DM));
                        P.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        P.addParameter("@BillTitle", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerName));
                        P.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        P.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        P.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // W.PDF_URL is used for both URL columns. It is passed directly, without
                        // the CNullToStr wrapping used elsewhere.
                        P.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, W.PDF_URL);
                        P.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, W.PDF_URL);
                        P.addParameter("@BillRemark", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(Remark));
                        P.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                        P.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                        P.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, BelleRia.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                        // Like branch 4, this branch adds no @Fpqqlsh or @OrderNo, so the
                        // generated serial is not stored through this call.
                        P.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

                        r1 = BelleRia.DataSource.RunProc("Wygl_APP_Bill_InputSave", P, DT);
                        if (r1.Code > 0)
                        {
                            // This branch deletes the session after a successful save but does not
                            // call UpdateCodeJPG.
                            DeleteSessionID(SessionID);    //删除SessionID
                        }
                    }
                    else
                    {
                        if (IsAlipayCharge == 0)
                        {
                            //发票失败情况,要取消缴费或退款
                            //退款
                            foreach (string PaymentID in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancel(BelleRia.Base.PublicFuction.CNullToInt64(PaymentID), "1", BelleRia.Base.PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID.ToString()));
                            }

                            //退预缴费
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string PreID in ChargePreID.Split(','))
                                {
                                    new WyglClass.Charge.ChargePrePaymentSingle().Cancel(BelleRia.Base.PublicFuction.CNullToStr(PreID), "1", BelleRia.Ado.SystemUsers.UserID.ToString());
                                }
                            }

                            DeleteSessionID(SessionID);    //删除SessionID
                            // The exception carries RETURNMESSAGE only.
                            throw new Exception(W.RETURNMESSAGE);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions thrown on purpose by the failure branches also land here. With
                // IsAlipayCharge 0, those payment and prepayment IDs go through the cancel loops
                // and DeleteSessionID a second time. Errors from provider calls or the save
                // procedure get their only cancellation here.
                if (IsAlipayCharge == 0)
                {
                    //发票失败情况,要取消缴费或退款
                    //退款
                    foreach (string PaymentID in ChargePaymentID.Split(','))
                    {
                        // These are the same per-ID conversions as in the branches: Int64 for
                        // payments, with the user ID converted to an int.
                        new PaymentInfo().PaymentCancel(BelleRia.Base.PublicFuction.CNullToInt64(PaymentID), "1", BelleRia.Base.PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID.ToString()));
                    }

                    //退预缴费
                    if (ChargePreID.Length > 0)
                    {
                        foreach (string PreID in ChargePreID.Split(','))
                        {
                            new WyglClass.Charge.ChargePrePaymentSingle().Cancel(BelleRia.Base.PublicFuction.CNullToStr(PreID), "1", BelleRia.Ado.SystemUsers.UserID.ToString());
                        }
                    }

                    // After the session is deleted, the exception is rethrown whatever
                    // IsAlipayCharge is. Its message is prefixed with the Chinese text for "failed
                    // to get electronic invoice", followed by the original message.
                    DeleteSessionID(SessionID);    //删除SessionID
                }
                //得到错误信息
                throw new Exception("获取电子发票失败：" + e.Message);
            }
        }
    }
}

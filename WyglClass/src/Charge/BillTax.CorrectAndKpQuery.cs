/*
 * Records electronic invoice data, runs red-flush (红冲) stored procedures for payments and
 * prepayments, and re-queries an external invoicing service to finish invoices whose earlier issue
 * did not complete. BillInputAgain joins these together: it reads a Bill_DzBillInfo row through
 * QueryElectricKpInfo and queries the service through QueryElectricKp. When the first result has
 * status "2" or "21", it either red-flushes each listed payment and prepayment, updates
 * Bill_BillUsed and sets IsBill to 1, or saves the bill through Wygl_APP_Bill_InputSave. Methods
 * that take a DBID above 1 run against a sub-database whose connection string comes from
 * Wygl_System_SubConnConfig. The CA and Zip helpers sign and envelope, unpack, and gunzip byte
 * payloads using certificate files read from a given directory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using BelleRia;
using BelleRia.Base;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using BelleRia.Ado;
using com.aisino;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.GZip;
using System.IO;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 更新发票图片及开票信息
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="BillJPG"></param>
        /// <param name="BillJPGUrl"></param>
        /// <param name="BillPDFUrl"></param>
        /// <param name="BillTitle"></param>
        /// <param name="NewBillTitle"></param>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl
           , string BillPDFUrl, string BillTitle, string NewBillTitle, string Fpqqlsh, string OrderNo, string TaxNo, string Identity
           )
        {
            // Updates every Bill_BillUsed row that matches all three of BillType, BillNum and
            // BillCode, and inserts nothing when no row matches. Unlike the shorter overload, it
            // also writes Fpqqlsh, BillOrderNo, BillTaxNo and BillIdentity. BillInputAgain's
            // red-flush branch calls it with an empty BillJPG and passes the customer name as both
            // titles.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            pList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            // BillType is declared with size 10, while every other parameter here takes 1000.
            pList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));
            pList.addParameter("@BillJPG", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));
            pList.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPGUrl));
            pList.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillPDFUrl));
            pList.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillTitle));
            pList.addParameter("@NewBillTitle", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(NewBillTitle));
            pList.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
            pList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
            pList.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
            pList.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Identity));
            string sql = "update Bill_BillUsed set NewBillTitle=@NewBillTitle, BillTitle=@BillTitle, BillJPG=@BillJPG,BillJPGUrl=@BillJPGUrl,BillPDFUrl=@BillPDFUrl,Fpqqlsh=@Fpqqlsh,BillOrderNo=@OrderNo,BillTaxNo=@TaxNo,BillIdentity=@Identity where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            DataSource.Execute(sql, pList);
        }
        /// <summary>
        /// 更新发票图片信息
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="BillJPG"></param>
        /// <param name="BillJPGUrl"></param>
        /// <param name="BillPDFUrl"></param>
        /// <param name="BillTitle"></param>
        /// <param name="NewBillTitle"></param>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl
             , string BillPDFUrl, string BillTitle, string NewBillTitle
             )
        {
            // Uses the same three-column match as the twelve-argument overload, but leaves
            // Fpqqlsh, BillOrderNo, BillTaxNo and BillIdentity as they are.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            pList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            pList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));
            pList.addParameter("@BillJPG", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));
            pList.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPGUrl));
            pList.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillPDFUrl));
            pList.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillTitle));
            pList.addParameter("@NewBillTitle", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(NewBillTitle));
            string sql = "update Bill_BillUsed set NewBillTitle=@NewBillTitle, BillTitle=@BillTitle, BillJPG=@BillJPG,BillJPGUrl=@BillJPGUrl,BillPDFUrl=@BillPDFUrl where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            DataSource.Execute(sql, pList);
        }
        /// <summary>
        /// 电子发票红冲
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="Remark"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="IsRefunds"></param>
        public void PaymentCorrect(string RowID, string Remark, string BillNum, string BillCode, string BillType, int IsRefunds, string bankCardNumber)
        {
            // Red-flushes one payment row through Charge_Calc_PaymentCorrect and reports failure
            // only by throwing. ChargePaid is always sent as 0 and SquareTypeID as an empty
            // string.
            ParameterList pList = new ParameterList();
            pList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            pList.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            pList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            pList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            pList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            pList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            pList.addParameter("@IsRefunds", SqlDbType.Int, 0, IsRefunds);
            pList.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, "");
            pList.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, bankCardNumber);
            DataTable dt = new DataTable();
            ReturnCode rc;
            // The procedure can report failure in two ways, and both are checked: a negative
            // rc.Code, or a non-empty message in the first column of the first returned row.
            rc = DataSource.RunProc("Charge_Calc_PaymentCorrect", pList, dt);
            if (rc.Code < 0)
            {
                throw new Exception("电子发票红冲失败：" + rc.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Length > 0)
                {
                    // The message about an on-account item that already has a write-off is
                    // accepted, so the method returns normally on it. An empty cell also returns
                    // quietly, and any other text such as "xyz" throws "电子发票红冲失败：xyz".
                    if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票红冲失败：" + dr[0].ToString());
                }
            }
        }
        /// <summary>
        /// 电子发票红冲
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="Remark"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="IsRefunds"></param>
        public void PrePaymentCorrect(string RowID, string Remark, string BillType, string BillNum, string BillCode, int IsRefunds, string bankCardNumber)
        {
            // The parameter order is RowID, Remark, BillType, BillNum, BillCode, which differs
            // from PaymentCorrect where BillType comes last. Callers must follow this order.
            // SquareTypeID is not sent here, and UserID is typed BigInt rather than Int.
            ParameterList pList = new ParameterList();
            pList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            pList.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            pList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            pList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            pList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            pList.addParameter("@IsRefunds", SqlDbType.Int, 0, IsRefunds);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pList.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, bankCardNumber);
            DataTable dt = new DataTable();
            ReturnCode rc;
            rc = DataSource.RunProc("Charge_Calc_PrePaymentCorrect", pList, dt);
            if (rc.Code < 0)
            {
                throw new Exception("电子发票红冲失败：" + rc.Summary);
            }

            // Uses the same first-row message rule as PaymentCorrect, including the one accepted
            // write-off message.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Length > 0)
                {
                    if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票红冲失败：" + dr[0].ToString());
                }
            }
        }
        /// <summary>
        /// 检测红冲
        /// </summary>
        /// <param name="RowID"></param>
        public void CheckCorrect(string RowID)
        {
            // Calls the same procedure as PaymentCorrect but sets IsCheck to 1 and leaves out the
            // remark, bill and refund parameters. The two error checks and the accepted message
            // are the same; only the exception prefix differs (无法红冲).
            ParameterList pList = new ParameterList();
            pList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            pList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            pList.addParameter("@IsCheck", SqlDbType.Int, 0, 1);
            pList.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, "");
            DataTable dt = new DataTable();
            ReturnCode rc;
            rc = DataSource.RunProc("Charge_Calc_PaymentCorrect", pList, dt);
            if (rc.Code < 0)
            {
                throw new Exception("电子发票无法红冲：" + rc.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                
                if (dr[0].ToString().Length > 0)
                {
                    if ( dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票无法红冲：" + dr[0].ToString());
                }
            }
        }
        /// <summary>
        /// Returns the ConnString stored for DBID, or "" when no row exists. The callers in this
        /// file pass the value through PublicFuction.Decrypt before building a SqlConnection from
        /// it.
        /// </summary>
        private string SubConnStringRouteByDBID(int DBID)
        {
            string msg = "";
            string strSql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // If several rows share the same DBID, only the first one returned is used.
                msg = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }

            return msg;
        }
        /// <summary>
        /// 获取房间列表
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <param name="DBID"></param>
        /// <returns></returns>
        private string GetHouseList(string paymentIDs, int DBID)
        {
            // Builds a comma-joined list of distinct house names for a comma-separated string of
            // payment IDs, reading from the sub-database when DBID is above 1.
            string hosueList = "";
            List<string> idList = new List<string>();
            foreach (string id in PublicFuction.CNullToStr(paymentIDs).Split(','))
            {
                long idValue;
                // Each piece is trimmed and kept only if it parses as a long, then written back in
                // canonical form. For example, " 12, 007,abc" becomes "12,7". Only these digit
                // strings reach the IN list that is concatenated into the SQL.
                if (long.TryParse(id.Trim(), out idValue)) idList.Add(idValue.ToString());
            }
            string safeIDs = string.Join(",", idList.ToArray());
            // The LEFT JOIN keeps payments that have no matching house, which gives a null
            // HouseName row. DISTINCT collapses repeated houses into one.
            string sql = @"SELECT DISTINCT c.[HouseName] FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
WHERE a.[ID] IN (" + safeIDs + ")";
            DataTable dt = new DataTable();
            // A DBID of 1 or lower, including 0, queries the default data source. Higher values
            // use the routed sub-database connection.
            if (DBID > 1)
            {
                string connString = this.SubConnStringRouteByDBID(DBID);
                SqlConnection cnn = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(cnn, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    hosueList += PublicFuction.CNullToStr(dt.Rows[i][0]) + ",";
                }
            }
            // Removes the trailing comma added by the loop, so "A,B," becomes "A,B". When no rows
            // come back the result stays "".
            if (hosueList != "") { hosueList = hosueList.Substring(0, hosueList.Length - 1); }

            return hosueList;
        }

        /// <summary>
        /// Returns 1 when chargeitem appears as a whole entry in the comma-separated ParamValue of
        /// parameter type '303534050' with ParamValueID 1, and 0 otherwise.
        /// </summary>
        public int IsShowCalc(string chargeitem)
        {
            int flag = 0;
            // Both sides are wrapped in commas so that only whole entries match. With ParamValue
            // "10,12", the item "12" matches because ",12," occurs, but the item "1" does not,
            // because ",1," never occurs.
            string sql = " select 1 from System_ParamValue where ParamTypeID='303534050' and ParamValueID=1   and '%,'+ParamValue+',%' like '%,' + @ChargeItem + ',%'";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ChargeItem", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(chargeitem));

            DataTable tb = new DataTable();
            DataSource.Query(sql, pList, tb);

            if (tb.Rows.Count > 0)
            {
                flag=1;
            }

            return flag;

        }



        #region CA

        /// <summary>
        /// Signs and envelopes dataval in four checked steps: load the trust file, load the taxcode
        /// .pfx as both decrypt and signing key, validate the .cer, then envelope for that cert. A
        /// failure in a step throws with its numbered message (01 to 04). Every path is dir +
        /// "WHinterface\", so dir must end with a path separator.
        /// </summary>
        private static byte[] CAEnCode1(string dataval,string dir,string taxcode, string pfxPwd)
        {
            SOFAtl_proxy.SOFCtl ctl = new SOFAtl_proxy.SOFCtlClass();

            //Notice:在此添加解密补全过程需要的信任文件(Trusts)
            byte[] b_truts = szReadFile(dir + @"WHinterface\app.trust");
            // The trust file is decoded with Encoding.Default, which is the system ANSI code page,
            // while the cert below is decoded as UTF-8.
            if (!ctl.setTrusts(Encoding.Default.GetString(b_truts)))
                throw new Exception("TrustFile验证失败01");

            //Notice:在此添加用户随机密钥(RandomKey)
            byte[] b_pfx = szReadFile(dir + @"WHinterface\"+taxcode+".pfx");
            
            if (!ctl.setDecryptPfx(b_pfx, pfxPwd))
                throw new Exception("PfxFile验证失败02");
            if (!ctl.setSignedPfx(b_pfx, pfxPwd))
                throw new Exception("PfxFile验证失败03");

            //Notice:在此添加需要发送方的加密证书(Cert),用来验证pfx有效性。
            byte[] b_cer = szReadFile(dir + @"WHinterface\51fapiao.cer");
            // Only a return value of exactly 1 counts as valid; any other value throws.
            if (!(ctl.validateCert(Encoding.UTF8.GetString(b_cer)) == 1))
                throw new Exception("CerFile验证失败04");

            //Notice:将原始数据签名、加密
            byte[] b_data = Encoding.UTF8.GetBytes(dataval);
            string b_cer2 = Encoding.UTF8.GetString(b_cer);
            // The envelope is addressed to the same certificate that was just validated, and the
            // plain text is taken as UTF-8 bytes.
            byte[] b2 = (byte[])ctl.signedAndEnveloped(b_cer2, b_data);

            return b2;
        }
        /// <summary>
        /// Sets up trust and pfx keys the same way as CAEnCode1 but does no certificate validation.
        /// It returns the unpacked bytes.
        /// </summary>
        private static byte[] CADeCode1(byte[] val, string dir, string taxcode, string pfxPwd)
        {
            SOFAtl_proxy.SOFCtl ctl = new SOFAtl_proxy.SOFCtlClass();

            //Notice:在此添加解密补全过程需要的信任文件(Trusts)
            byte[] b_truts = szReadFile(dir + @"WHinterface\app.trust");
            if (!ctl.setTrusts(Encoding.Default.GetString(b_truts)))
                throw new Exception("TrustFile验证失败01");

            //Notice:在此添加用户随机密钥(RandomKey)
            byte[] b_pfx = szReadFile(dir + @"WHinterface\" + taxcode + ".pfx");
            if (!ctl.setDecryptPfx(b_pfx, pfxPwd))
                throw new Exception("PfxFile验证失败02");
            if (!ctl.setSignedPfx(b_pfx, pfxPwd))
                throw new Exception("PfxFile验证失败03");

            //解密补全
            string errCode, errMsg, errWarn;
            // errCode, errMsg and errWarn are filled by unpack but never read, so the caller only
            // sees the returned bytes.
            byte[] b = (byte[])ctl.unpack(val, out errCode, out errMsg, out errWarn);

            return b;
        }

        private static byte[] szReadFile(string filename)
        {
            byte[] bData;
            using (FileStream pFileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The buffer is sized from the file length. FileMode.Open throws
                // FileNotFoundException when the file is absent.
                bData = new byte[pFileStream.Length];
                // A single Read is relied on to fill the whole buffer, and the stream is closed
                // when the using block ends.
                pFileStream.Read(bData, 0, bData.Length);
            }

            return bData;
        }
        #endregion

        #region Zip

        /// <summary>
        /// Gunzips a byte array by copying 4096-byte blocks into a MemoryStream until Read returns
        /// 0, which marks the end of the decompressed data.
        /// </summary>
        private static byte[] ZipBytes2Bytes(byte[] val)
        {
            MemoryStream ms = new MemoryStream(val);
            GZipInputStream zipStream = new GZipInputStream(ms);
            MemoryStream outBuffer = new MemoryStream();
            try
            {
                byte[] block = new byte[4096];
                while (true)
                {
                    int bytesRead = zipStream.Read(block, 0, block.Length);
                    if (bytesRead > 0)
                    {
                        outBuffer.Write(block, 0, bytesRead);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            finally
            {
                zipStream.Close();
                ms.Close();
                outBuffer.Close();
            }
            // ToArray is called after outBuffer.Close in the finally block. A MemoryStream still
            // returns its contents after closing, so the output is not lost.
            return outBuffer.ToArray();
        }
        #endregion

      

        /// <summary>
        /// 保存电子发票信息
        /// </summary>
        public void SaveDzBillInfo(long PrecinctID, string ChargePaymentID, string ChargePreID, string SessionID, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Fpqqlsh, string OrderNo, string TaxNo, string BillIdentity, string Remark, int IsBill, int DBID)
        {
            // Saves one electronic invoice request through Wygl_APP_DzBillInfo_Save, including the
            // payment and prepayment ID lists and the IsBill state that the retry functions below
            // read. The ReturnCode and the result table are not inspected here.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
            pList.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePaymentID));
            pList.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePreID));
            pList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SessionID));
            pList.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
            pList.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
            pList.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
            pList.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
            pList.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
            pList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
            pList.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
            pList.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillIdentity));
            pList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
            pList.addParameter("@IsBill", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsBill));
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Uses the same routing rule as GetHouseList: DBID above 1 uses the decrypted
            // sub-database connection, and anything else uses the default source.
            if (DBID > 1)
            {
                string connString = this.SubConnStringRouteByDBID(DBID);
                SqlConnection cnn = new SqlConnection(PublicFuction.Decrypt(connString));

                DataTable dt = new DataTable();

                DataSource.RunProc(cnn, "Wygl_APP_DzBillInfo_Save", pList, dt);
            }
            else
            {
                DataTable dt = new DataTable();
                DataSource.RunProc("Wygl_APP_DzBillInfo_Save", pList, dt);
            }

        }

        /// <summary>
        /// 调用主机端接口进行电子发票开票查询
        /// </summary>
        /// <param name="identity">密钥</param>
        /// <param name="fpqqlsh">发票请求流水号</param>
        /// <param name="FPQQLSH">发票请求流水号(原始：只作为日志)</param>
        /// <returns></returns>
        public QueryElectricKpResult QueryElectricKp(string identity, string fpqqlsh, string FPQQLSH, long DzID)
        {
            // Queries the invoicing service for one request number and returns the deserialized
            // reply. It throws before sending anything if the server address parameter or the
            // identity is empty.
            QueryElectricKpResult queryElectricKpresult = new QueryElectricKpResult();
            string postJson = "";
            string resultJson = "";

            BelleRia.Ado.SystemParamValue sysv = new BelleRia.Ado.SystemParamValue();
            // Parameter "3035200605", value ID "5", holds the service base URL;
            // "/ecOd/queryElectricKp.action" is appended to it.
            string serviceUrl = sysv.getParamValue("3035200605", "5");
            string url = "";
            if (!string.IsNullOrEmpty(serviceUrl))
            {
                url = serviceUrl + "/ecOd/queryElectricKp.action";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(identity))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            com.aisino.DESDZFP dESDZFP = new com.aisino.DESDZFP();

            QueryElectricKp queryElectricKp = new QueryElectricKp();
            List<string> Items = new List<string>();
            queryElectricKp.identity = identity;
            Items.Add(fpqqlsh);
            // The service takes a list of request numbers, so the single fpqqlsh is wrapped in a
            // one-element list.
            queryElectricKp.fpqqlsh = Items;
            postJson = JsonConvert.SerializeObject(queryElectricKp);
            // logJson replaces every occurrence of identity with "***", so the logged request does
            // not carry it. The actual request uses the unmasked postJson.
            string logJson = postJson.Replace(identity, "***");

            // The whole JSON is encrypted with DESDZFP.Encrypt and sent as the order query-string
            // value.
            resultJson = DoHttpPost.DoPost("", url + "?order=" + dESDZFP.Encrypt(postJson));
            dbLog.LogMessage("电子发票开票返回:" + resultJson);
            InsertSystemLog("电子发票开票返回:" + resultJson);
            // If the reply is not valid JSON, JsonConvert throws here, and the request log below
            // is not written.
            queryElectricKpresult = JsonConvert.DeserializeObject<QueryElectricKpResult>(resultJson);
            dbLog.LogMessage("电子发票查询请求:" + (url + "?order=" + logJson));
            // FPQQLSH is used only in this log line. BillInputAgain passes OrderNo into it.
            InsertSystemLog("电子发票查询请求:" + url + "?order=" + logJson+",流水号:"+FPQQLSH+ ",DzID:" + DzID + ",电子发票请求返回:" + queryElectricKpresult.errorMsg + ",发票请求流水号" + fpqqlsh);
            return queryElectricKpresult;
        }



        /// <summary>
        /// 获取电子发票信息
        /// </summary>
        /// <param name="DzID"></param>
        /// <returns></returns>
        public DataTable QueryElectricKpInfo(long DzID)
        {
            DataTable dt = new DataTable();
            // DzID is a long, so the concatenated SQL can only contain digits. The query always
            // runs on the default data source and returns an empty table when the ID does not
            // exist.
            string strSql = @" select * from Bill_DzBillInfo where ID=" + DzID;
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取电子发票开票失败列表
        /// </summary>
        /// <returns></returns>
        public DataTable QueryElectricKpFailInfo(SqlConnection cnn)
        {
            DataTable dt = new DataTable();
            // Runs on the caller's connection so that a sub-database can be scanned. Rows with
            // IsBill = 0 are the ones BillInputAgain is meant to retry.
            string strSql = @" select * from Bill_DzBillInfo where IsBill=0";
            DataSource.Query(cnn,strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 修改电子发票开票失败状态
        /// </summary>
        /// <param name="DzID"></param>
        /// <returns></returns>
        public void DoCancelFailInfo(long DzID)
        {
            // Setting IsBill to 1 removes the row from QueryElectricKpFailInfo's list.
            string strSql = @" update Bill_DzBillInfo set IsBill=1 where ID=" + DzID;
            DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 电子发票再次录入
        /// </summary>
        /// <param name="DzID"></param>
        /// <returns></returns>
        public ReturnCode BillInputAgain(long DzID)
        {
            // Retries one saved invoice request. Any exception thrown inside the try is caught and
            // its message stored in rc.Summary, so the caller reads the outcome from the returned
            // ReturnCode.
            ReturnCode rc = new ReturnCode();
            try
            {
                DataTable dt = QueryElectricKpInfo(DzID);
                // When no Bill_DzBillInfo row exists for DzID, rc is returned as constructed, with
                // nothing set.
                if (dt.Rows.Count > 0)
                {
                    string CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                    string CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                    string CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                    string CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
                    string Fpqqlsh = PublicFuction.CNullToStr(dt.Rows[0]["Fpqqlsh"]);
                    string OrderNo = PublicFuction.CNullToStr(dt.Rows[0]["OrderNo"]);
                    string TaxNo = PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                    string BillIdentity = PublicFuction.CNullToStr(dt.Rows[0]["BillIdentity"]);
                    string Remark = PublicFuction.CNullToStr(dt.Rows[0]["Remark"]);
                    // A CreateUserID of 0 falls back to the current SystemUsers.UserID.
                    long UserID = PublicFuction.CNullToInt64(dt.Rows[0]["CreateUserID"]) == 0 ? SystemUsers.UserID : PublicFuction.CNullToInt64(dt.Rows[0]["CreateUserID"]);
                    string paymentIDs = PublicFuction.CNullToStr(dt.Rows[0]["ChargePaymentID"]);
                    string preIDs = PublicFuction.CNullToStr(dt.Rows[0]["ChargePreID"]);
                    //1. 查询开票
                    QueryElectricKpResult queryElectricKpresult = QueryElectricKp(BillIdentity, Fpqqlsh, OrderNo, DzID);
                    //2. 查询出来发票,表示开票成功，录入发票信息
                    if (queryElectricKpresult.result == "success" && (queryElectricKpresult.list[0].c_status == "2" || queryElectricKpresult.list[0].c_status == "21"))
                    {
                        // This branch is reached only when the query result is "success" and the
                        // first list entry has c_status "2" or "21"; only list[0] is ever read. A
                        // remark containing "对应正数发票代码" selects the red-invoice path, where c_fphm
                        // is passed as BillNum and c_fpdm as BillCode.
                        if (Remark.Contains("对应正数发票代码"))
                        {
                            //红冲 charge_calc_paymentcorrect
                            //开红票
                            if (paymentIDs.Length > 0)
                            {
                                // Split does not trim, so each ID goes to the BigInt RowID
                                // parameter exactly as stored. If one PaymentCorrect call throws,
                                // the remaining IDs are skipped.
                                string[] ids = paymentIDs.Split(',');
                                for (int i = 0; i < ids.Length; i++)
                                {
                                    this.PaymentCorrect(ids[i], Remark, PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_fphm), PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_fpdm), this.GetDZBillType(), 0,"");
                                }
                            }
                            if (preIDs.Length > 0)
                            {
                                string[] ids = preIDs.Split(',');
                                for (int i = 0; i < ids.Length; i++)
                                {
                                    // The argument order here follows PrePaymentCorrect's own
                                    // signature, with BillType before BillNum and BillCode.
                                    this.PrePaymentCorrect(ids[i], Remark, this.GetDZBillType(), PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_fphm), PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_fpdm), 0,"");
                                }
                            }
                            //修改发票信息
                            this.UpdateCodeJPG(queryElectricKpresult.list[0].c_fphm, queryElectricKpresult.list[0].c_fpdm, this.GetDZBillType(), "", PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_jpg_url), PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_url), CustomerName, CustomerName, Fpqqlsh, OrderNo, TaxNo, BillIdentity);
                            // Runs last, after all corrections and the Bill_BillUsed update. If
                            // any earlier step throws, the row keeps IsBill = 0 and is offered
                            // again on the next retry.
                            DoCancelFailInfo(DzID);
                        }
                        else
                        {
                            //录入发票信息
                            ParameterList pList = new ParameterList();
                            // The non-red path saves the bill through Wygl_APP_Bill_InputSave
                            // together with DzID. DoCancelFailInfo is not called on this path.
                            DataTable dt1 = new DataTable();
                            pList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_fphm));
                            pList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_fpdm));
                            pList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, this.GetDZBillType());
                            pList.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, CustomerName);
                            pList.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                            pList.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_jpg_url));
                            pList.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryElectricKpresult.list[0].c_url));
                            pList.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                            pList.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                            pList.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                            pList.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                            pList.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
                            pList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
                            pList.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
                            pList.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillIdentity));
                            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                            rc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pList, dt1);
                            // When the procedure returns a negative code and at least one row, the
                            // first cell of that row replaces rc.Summary.
                            if (rc.Code < 0 && dt1.Rows.Count > 0)
                            {
                                rc.Summary = PublicFuction.CNullToStr(dt1.Rows[0][0]);
                            }
                        }
                    }
                    else
                    {
                        // A "success" result whose status is neither "2" nor "21" reports
                        // list[0].c_resultmsg. Any other result reports errorMsg followed by the
                        // result in brackets, so errorMsg "x" with result "fail" gives "x[fail]".
                        if (queryElectricKpresult.result == "success")
                            rc.Summary = queryElectricKpresult.list[0].c_resultmsg;
                        else
                            rc.Summary = queryElectricKpresult.errorMsg + "[" + queryElectricKpresult.result + "]";
                    }
                }
            }
            catch (Exception err)
            {
                // Exceptions from the query, the corrections or the saves all end up here as
                // rc.Summary.
                rc.Summary = err.Message;
            }
            return rc;
        }
    }
}

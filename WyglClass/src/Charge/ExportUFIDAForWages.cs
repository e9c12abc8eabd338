/*
 * Writes a general-ledger voucher as an indented XML file in gb2312. The file has a ufinterface
 * root holding one voucher, whose voucher_head is built from the first main-table row and whose
 * voucher_body holds one entry per detail row. Export drives the sequence: CreateFile, the voucher
 * and head writers, WriteFile for each detail row, then CloseFile. A single XmlTextWriter is
 * passed through every step, so elements must be opened and closed in exactly that order. Two
 * settings tables supply the receiver attribute and the preparer code, and the ID given to the
 * constructor is padded into voucher_id.
 */
using System;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using System.Data;
using System.Xml;
using BelleRia.Base;

namespace WyglClass.Charge
{
    public   class ExportUFIDAForWages
    {
        /// <summary>
        /// This identifier is zero-padded to seven characters and forms the tail of voucher_id.
        /// </summary>
        private string CAID = string.Empty;
        private string IsDelete = "0";
        public ExportUFIDAForWages(string CAID)
        {
         this.CAID=CAID;
        }
          /// <summary>
          /// This overload also sets IsDelete; the one-argument constructor leaves it at "0".
          /// </summary>
          public ExportUFIDAForWages(string CAID, string IsDelete)
        {
            this.CAID = CAID;
            this.IsDelete = IsDelete;
        }
        /// <summary>
        /// 生成U8凭证文件
        /// </summary>
        /// <param name="dtMain"></param>
        /// <param name="dtDetail"></param>
        /// <param name="FileFullName"></param>
        public void Export(DataTable dtMain, DataTable dtDetail, string FileFullName)
        {
            // A null detail table writes no file at all. An empty one still writes a voucher with
            // an empty voucher_body. dtMain must have at least one row or Rows[0] throws.
            if (dtDetail != null)
            {
                XmlTextWriter xmlWriter = null;
                // entry_id starts at 1 and goes up by one per detail row, so three rows produce
                // entries 1, 2 and 3.
                int entry_id = 1;
                xmlWriter = CreateFile(FileFullName);
                // This leaves voucher open. The second WriteEndElement after the loop closes it,
                // and CloseFile closes ufinterface.
                WriteFile_voucher(xmlWriter, dtMain.Rows[0]);
                WriteFile_voucher_head(xmlWriter, dtMain.Rows[0]);
                //说明：文件的表体部分“voucher_body”元素下可能包含多个“entry”元素，
                //它是单据的录入项分录行，在没有“entry”元素时代表整个单据是空的。
                //每个“entry”元素对应一条分录，可以记录科目、币种、金额、数量等冗余信息。
                xmlWriter.WriteStartElement("voucher_body");

                // Detail rows are written in table order, so their entry numbers follow the row
                // order.
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    WriteFile(xmlWriter, dtDetail.Rows[i], entry_id);
                    entry_id++;
                }
                //结束voucher_body
                xmlWriter.WriteEndElement();
                //结束voucher
                xmlWriter.WriteEndElement();
                // An exception in any earlier step skips this call, so the writer and its file
                // stay open.
                CloseFile(xmlWriter);
            }
        }
        /// <summary>
        /// 判断项目用户是否设置过了,并返回设置值
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string GetSetInfoForPrecinct(string PrecinctID, string Key)
        {
            //说明：
            //目前设计原则是，首先从项目接口表中取值，如果不存在则从公司接口表中取值。


            string value = "";
            // Matches both the project's own row and the PrecinctID 0 row. Ordering by PrecinctID
            // descending puts the project row first when it exists.
            string strSql = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct(nolock)
where AttributeKey = @Key and (PrecinctID = @PrecinctID or PrecinctID = 0)
order by PrecinctID desc";

            ParameterList pl = new ParameterList();
            pl.addParameter("@Key", SqlDbType.VarChar, 1000, Key);
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, 1000, PrecinctID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);

            if (dt.Rows.Count > 0)
            {
                #region 获取值
                // An empty first value falls back to the second row, which is the PrecinctID 0 row
                // when the project has its own row. For example, rows (12, '') and (0, 'X') give
                // 'X'. With no rows, the result is an empty string.
                value = dt.Rows[0][0].ToString();
                if (value.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        value = dt.Rows[1][0].ToString();
                    }
                }
                #endregion
            }

            return value;
        }
        /// <summary>
        /// 获取用户配置项
        /// </summary>
        /// <param name="Scope">类型,Scope=7为项目设置,Scope=8为成本中心设置,Scope=6为单据设置</param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string GetUserInfoForK3Interface(string Scope, string Key)
        {
            string value = "";
            // There is no ORDER BY, so when several rows share a key and scope, the database's
            // return order decides which value comes first and which one serves as the fallback
            // for an empty first value.
            string strSql = @"select AttributeValue from Wygl_Charge_K3Interface(nolock)
where AttributeKey = @Key and AttributeScope = @Scope 
";

            ParameterList pl = new ParameterList();
            pl.addParameter("@Key", SqlDbType.VarChar, 1000, Key);
            pl.addParameter("@Scope", SqlDbType.VarChar, 1000, Scope);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);

            if (dt.Rows.Count > 0)
            {
                #region 获取值
                // The same first-then-second fallback as GetSetInfoForPrecinct applies, and a
                // missing key gives an empty string.
                value = dt.Rows[0][0].ToString();
                if (value.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        value = dt.Rows[1][0].ToString();
                    }
                }
                #endregion
            }

            return value;
        }


        /// <summary>
        /// 获取voucherId
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetVoucherId(DataRow row)
        {
            //返回：工资月份(yyyyMMdd)+生成日期(yyyyMMdd)+帐套编号(7位)

            string CADddress = CAID;        //帐套编号

            // Left-pads with zeros to seven characters, so CAID "25" becomes "0000025". A CAID of
            // seven or more characters is used unchanged.
            while (CADddress.Length<7)
            {
                CADddress = "0" + CADddress;
            }

            // PayMonth and CreateTime must parse as dates or DateTime.Parse throws. The result is
            // PayMonth as yyyyMMdd, then CreateTime as yyyyMMdd, then the padded ID, which makes
            // 23 characters when CAID has at most seven.
            return (DateTime.Parse(row["PayMonth"].ToString()).ToString("yyyyMMdd")) + (DateTime.Parse(row["CreateTime"].ToString()).ToString("yyyyMMdd")) + CADddress;
        }

        /// <summary>
        /// 向XML文件写数据-整个file
        /// </summary>
        /// <param name="FileFullName"></param>
        /// <returns></returns>
        public System.Xml.XmlTextWriter WriteFile_ufinterface(string FileFullName)
        {
            // Encoding.GetEncoding throws if the gb2312 code page is not available on the
            // platform.
            string charset = "gb2312";
            XmlTextWriter xmlWriter = new XmlTextWriter(FileFullName, Encoding.GetEncoding(charset));
            xmlWriter.Formatting = Formatting.Indented;
            //开始一个xml文档
            xmlWriter.WriteStartDocument();

            //开始xml的节点
            xmlWriter.WriteStartElement("ufinterface");
            //这是第一个元素的属性
            xmlWriter.WriteAttributeString("roottag", "voucher");
            // The remaining attributes are fixed literals; only docid, receiver and timestamp vary
            // between files.
            xmlWriter.WriteAttributeString("billtype", "gl"); 

            // docid is the current tick count, so files written at different instants get
            // different values.
            xmlWriter.WriteAttributeString("docid", DateTime.Now.Ticks.ToString());
            // The receiver comes from the shared setting row, since PrecinctID "0" matches only
            // PrecinctID 0 rows. It is empty when that setting is missing.
            xmlWriter.WriteAttributeString("receiver", GetSetInfoForPrecinct("0", "receiver"));
            xmlWriter.WriteAttributeString("sender", "003");
            xmlWriter.WriteAttributeString("codeexchanged", "N");
            xmlWriter.WriteAttributeString("exportneedexch", "N");
            xmlWriter.WriteAttributeString("renewproofno", "Y");
            xmlWriter.WriteAttributeString("proc", "add");
            // Divides the tick difference by 10,000,000 ticks per second to get whole seconds
            // since the epoch. Both times are on the local clock, so the result is a UTC Unix time
            // plus the local UTC offset.
            xmlWriter.WriteAttributeString("timestamp", ((DateTime.Now.Ticks - DateTime.Parse("1970-01-01 00:00:00").Ticks) / 10000000).ToString());

            // The writer is returned with ufinterface still open; CloseFile ends it.
            return xmlWriter;
        }

        /// <summary>
        ///WriteFile_voucher
        ///正常：<voucher id="">
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public System.Xml.XmlTextWriter WriteFile_voucher(XmlTextWriter tw, DataRow row)
        {
            // Opens voucher and leaves it open for the head and body that follow.
            tw.WriteStartElement("voucher");
            tw.WriteAttributeString("id", "");

            return tw;
        }


        /// <summary>
        /// voucher must already be open from WriteFile_voucher. This method writes the whole head
        /// and closes only voucher_head.
        /// </summary>
        public System.Xml.XmlTextWriter WriteFile_voucher_head(XmlTextWriter tw, DataRow row)
        {
            //代表文件头部，该元素下包含了定义支付单据头部基本属性的子元素。
            tw.WriteStartElement("voucher_head");
            //各子节点与界面显示的位置及错误提示信息看下表
            //voucher_head	单据抬头
            //company	账套编码	
            tw.WriteElementString("company", "003");
            //voucher_type	凭证类别字
            tw.WriteElementString("voucher_type", "付");
            //-----------------------------------------------
            string Year = string.Empty;
            string Month = string.Empty;
            // The date is formatted as yyyy-MM-dd, so characters 0–3 give fiscal_year and
            // characters 5–6 give a two-digit accounting_period, such as "05" for May.
            DateTime temp = PublicFuction.CNullToDate(row["CreateTime"].ToString());
            Year = temp.ToString("yyyy-MM-dd").Substring(0, 4);
            Month = temp.ToString("yyyy-MM-dd").Substring(5, 2);
            tw.WriteElementString("fiscal_year", Year);                         //fiscal_year	会计年度	
            tw.WriteElementString("accounting_period", Month);                  //accounting_period	会计月份	
            tw.WriteElementString("voucher_id", GetVoucherId(row));         //voucher_id	凭证号
            //-----------------------------------------------
            tw.WriteElementString("attachment_number", "0");            //attachment_number	附件张数
            // The document date comes from the current clock, unlike fiscal_year and
            // accounting_period, which come from CreateTime.
            tw.WriteElementString("date", DateTime.Now.ToDateString());     //date	制单日期
            tw.WriteElementString("auditdate", "");                //auditdate	审核日期	yyyy-MM-dd格式，例如：2006-01-01
            // The preparer code is looked up in scope "6" using the current user's ID as the key,
            // so a user with no mapping produces an empty enter element.
            tw.WriteElementString("enter", GetUserInfoForK3Interface("6", SystemUsers.UserID.ToString()));      //enter	制单人	对应到操作员所对应的代码，提示：该字段内容必须是ERP系统内已经存在的编码，否则会出错。
            tw.WriteElementString("cashier", "");            //cashier	出纳	对应到操作员所对应的代码，提示：该字段内容必须是ERP系统内已经存在的编码，否则会出错。
            tw.WriteElementString("signature", "N");            //signature	签字标志	“N”或“Y”
            tw.WriteElementString("checker", "");            //checker	审核人	对应到操作员所对应的代码，提示：该字段内容必须是ERP系统内已经存在的编码，否则会出错。
            tw.WriteElementString("posting_date", "");      //posting_date	记账日期	yyyy-MM-dd格式，例如：2006-01-01
            tw.WriteElementString("posting_person", "");    //posting_person	记账人	对应到操作员所对应的代码，提示：该字段内容必须是ERP系统内已经存在的编码，否则会出错。
            tw.WriteElementString("voucher_making_system", "GL");  //voucher_making_system	凭证来源系统	填入GL
            tw.WriteElementString("memo1", "");              //memo1	备注1	备注1级
            tw.WriteElementString("memo2", "");              //memo2	备注2	备注2级
            tw.WriteElementString("reserve1", "");           //reserve1	预留1	暂不选用
            tw.WriteElementString("reserve2", "");           //reserve2	预留2	暂不选用
            tw.WriteElementString("revokeflag", "");           //revokeflag	红字凭证冲销标志	暂不选用
            tw.WriteEndElement();  //voucher_head
            
            return tw;
        }
        /// <summary>
        /// Writes a fixed list of named item elements inside auxiliary_accounting. Only item_id and
        /// item_class carry text, taken from CW_Code and CW_Name. The detail row must have both
        /// columns, or the DataRow indexer throws ArgumentException.
        /// </summary>
        public System.Xml.XmlTextWriter WriteFile_auxiliary_accounting(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("auxiliary_accounting");

            //部门和职员默认为空
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "dept_id");
            tw.WriteEndElement();

            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "personnel_id");
            tw.WriteEndElement();

            //科目辅助核算项目
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "item_id");
                tw.WriteString(row["CW_Code"].ToString());
            tw.WriteEndElement();

            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "item_class");
                tw.WriteString(row["CW_Name"].ToString());
            tw.WriteEndElement();



            // These items have no text, so each is written as a self-closing element that carries
            // only its name attribute.
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "operator");
            tw.WriteEndElement();

            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define1");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define2");
            tw.WriteEndElement();
              tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define3");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define4");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define5");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define6");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define7");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define8");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define9");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define10");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define11");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define12");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define13");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define14");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define15");
            tw.WriteEndElement();
            tw.WriteStartElement("item");
                tw.WriteAttributeString("name", "self_define16");
            tw.WriteEndElement();

            // Closes auxiliary_accounting and leaves the enclosing entry open for
            // WriteFile_detail.
            tw.WriteEndElement();
            return tw;
        }


        public System.Xml.XmlTextWriter WriteFile_detail(XmlTextWriter tw, DataRow row)
        {
            //代表文件头部中的部分信息，该元素下包含了定义单据中部分属性的子元素。

            tw.WriteStartElement("detail");
            tw.WriteElementString("cash_flow_statement", "");        //cash_flow_statement	现金流量大类	暂时不用
            tw.WriteElementString("code_remark_statement", "");        //code_remark_statement	编码摘要标志	暂时不用
            tw.WriteEndElement();  //detail

            return tw;
        }

        /// <summary>
        /// Only delegates to WriteFile_ufinterface, so the writer it returns already has the root
        /// element open.
        /// </summary>
        public XmlTextWriter CreateFile(string FileFullName)
        {
            XmlTextWriter xmlWriter = WriteFile_ufinterface(FileFullName);
            return xmlWriter;
        }

        /// <summary>
        /// 写入明细数据
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <param name="EntryID"></param>
        private void WriteFile(System.Xml.XmlTextWriter tw,DataRow row,int EntryID)
        {
            // Each call writes one complete entry element, using the EntryID that Export supplies.
            tw.WriteStartElement("entry");
            tw.WriteElementString("entry_id", EntryID.ToString());            //entry_id		同一单据内不重复的整数型，客户端可以用它来判别单据是否发生变化。
            // SalaryAttributeName must contain a space. The text after the first space, up to any
            // second space, becomes the account code, so "Wages 6601" gives "6601". With no space,
            // [1] throws IndexOutOfRangeException.
            tw.WriteElementString("account_code", row["SalaryAttributeName"].ToString().Split(' ')[1]);                //account_code	科目编码	提供编码，不支持科目名称，科目必须是ERP内已存在的科目编码，否则会出错。
            tw.WriteElementString("abstract", row["SalaryName"].ToString());        //abstract		摘要提示：数据库存储该字段时，按GBK字符集进行，一个汉字当作2个字符。
            tw.WriteElementString("settlement", "");            //settlement	结算方式	暂不强约束校验。
            tw.WriteElementString("document_id", "");          //document_id	原始单据编号	暂不强约束校验。
            tw.WriteElementString("document_date", DateTime.Now.ToString("yyyy-MM-dd"));        //document_date	原始单据日期	暂不强约束校验。日期按“yyyy-MM-dd”格式。
            tw.WriteElementString("currency", "人民币");               //currency	币种	暂不强约束校验，缺省值“人民币”
            tw.WriteElementString("unit_price", "");             //unit_price	单价
            tw.WriteElementString("exchange_rate1", "");            //exchange_rate1	汇率1
            tw.WriteElementString("exchange_rate2", "0");            //exchange_rate2	汇率2
            tw.WriteElementString("debit_quantity", "0");           //debit_quantity	借方数量
            // Amounts are copied as the values' ToString text, so their format follows the current
            // culture. The primary and natural amounts both read the same column.
            tw.WriteElementString("primary_debit_amount", row["DebitSide"].ToString());     //primary_debit_amount	原币借方金额
            tw.WriteElementString("secondary_debit_amount", "");      //secondary_debit_amount	折本借方金额
            tw.WriteElementString("natural_debit_currency", row["DebitSide"].ToString());     //natural_debit_currency	本币借方金额
            tw.WriteElementString("credit_quantity", "0");          //credit_quantity	贷方数量
            tw.WriteElementString("primary_credit_amount", row["CreditSide"].ToString());    //primary_credit_amount	原币贷方金额
            tw.WriteElementString("secondary_credit_amount", "");     //secondary_credit_amount	折本贷方金额
            tw.WriteElementString("natural_credit_currency", row["CreditSide"].ToString());    //natural_credit_currency	本币贷方金额
            tw.WriteElementString("bill_type", "");   //bill_type	票据类型
            tw.WriteElementString("bill_id", "");     //bill_id	票据号
            tw.WriteElementString("bill_date", "");   //bill_date	票据日期

            //辅助核算项目
            WriteFile_auxiliary_accounting(tw, row);
            //明细
            WriteFile_detail(tw, row);

            // Closes entry once auxiliary_accounting and detail have been nested inside it.
            tw.WriteEndElement();            
        }

        private void CloseFile(XmlTextWriter tw)
        {
            //结束ufinterface并结束xml文档
            tw.WriteEndElement();
            // WriteEndDocument closes any elements still open, and Close releases the file, so
            // this writer cannot be used again.
            tw.WriteEndDocument();
            tw.Flush();
            tw.Close();
        }
    }
}

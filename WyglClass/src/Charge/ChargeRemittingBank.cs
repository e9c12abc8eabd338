/*
 * Reads bank-collection (托收) records for display and bank export, creates them in batch through a
 * stored procedure, and writes the export files. BindData and BindDataGroupByBankCardID both turn
 * a condition string into SQL through GetWhereAddSql. When a house is given, GetCteSql first
 * copies that house and every house below it into #TempHouse, which both queries join and then
 * drop. Export looks up the house and bank file settings and sends the grouped rows from
 * BindDataGroupByBankCardID to either the text writer or the DBF writer. IsInsideFolder checks
 * every export folder and file name before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 物业管理—银行托收-银行设置管理
    /// </summary>
    public partial class ChargeRemittingBank : BelleRia.PaginationQuery
    {
        /// <summary>
        /// 查询使用
        /// </summary>
        private System.Collections.Hashtable KeyValuePair = new System.Collections.Hashtable();

        #region ChargeRemittingBank 构造函数
        public ChargeRemittingBank()
        {
        }
        #endregion

        #region 数据查询
        /// <summary>
        /// 根据查询条件绑定托收明细表信息
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable BindData(string BindCondition)
        {
            long houseID = 0;
            string tableSql = string.Empty;
            // GetWhereAddSql returns only the extra AND clauses; the HouseID condition comes back
            // separately through houseID because it is applied as a join, not a where clause.
            string whereSql = this.GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                // The join uses alias a, so it works both in the outer query and inside the a0
                // subquery below, which also names the view a.
                tableSql = "inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
            }
            // Must start the batch: when houseID > 0 it creates #TempHouse, which the joins below
            // read and the final drop removes. With houseID 0 it is an empty string.
            string cteSql = GetCteSql(houseID) + "\r\n";
            string sqlStr = cteSql + " Select a.*,a0.ActualChargeSum ActualChargeSum, \r\n";
            sqlStr += "isnull(b.WithholdingUnitID,0) as WithholdingUnitID,isnull(p1.ParamValueName,'') as WithholdingUnitName,\r\n";
            sqlStr += "isnull(b.CardTypeID,0) as CardTypeID ,isnull(p2.ParamValueName,'') as CardTypeName, \r\n";
            sqlStr += "convert(varchar(10),a.CalcStartDate,120)+'至'+convert(varchar(10),a.CalcEndDate,120) as  CalcDate, \r\n";
            // Chooses the remark by what is still unpaid. If IsManualPaid=1 and 30.00 is unpaid,
            // the remark gives 30.00 and asks for a new collection slip. If IsManualPaid=1 and 0
            // is unpaid, it gives the amount with no request. In every other case, a negative
            // balance included, the stored RemittingRemark is used.
            sqlStr += " case when a.IsManualPaid=1 and a0.ActualChargeSum>0 then '手动缴款，尚余'+convert(varchar,ActualChargeSum)+'未缴，请重新产生托收单。' \r\n";
            sqlStr += " when  a.IsManualPaid=1 and a0.ActualChargeSum=0 then '手动缴款，尚余'+convert(varchar,ActualChargeSum)+'未缴。'  \r\n";
            sqlStr += " else a.RemittingRemark  end as RemittingRemark2 ,\r\n";
            sqlStr += " Round(convert(decimal(18,2),a.ShouldPaidBalance),2) as  ShouldPaidBalance2 ,Round(convert(decimal(18,2),a.PaidBalance),2) as  PaidBalance2  \r\n";
            sqlStr += "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) \r\n";
            sqlStr += tableSql;
            // For each collection record, adds up ActualChargeSum minus PaidChargeSum over the
            // charge detail rows linked through the detail table. A record with no detail rows
            // gets no a0 row, so its ActualChargeSum is NULL and the remark falls through to the
            // else branch.
            sqlStr += "left join (select a.ID,Sum(c.ActualChargeSum-c.PaidChargeSum) ActualChargeSum from Wygl_Charge_ChargeRemittingBank_View a  with (nolock) \r\n";
            sqlStr += tableSql;
            sqlStr += "inner join Wygl_Charge_ChargeRemittingBankDetail b  with (nolock) on a.Id = b.RemittingID \r\n";
            sqlStr += "inner join Wygl_Charge_CustomerChargeDetail c  with (nolock) on b.ChargeDetailId = c.ID \r\n";
            sqlStr += "group by a.ID \r\n";
            sqlStr += ") a0 on a.ID = a0.ID \r\n";
            // Alias b must be the customer's individual info here, because the WithholdingUnitID
            // condition from GetWhereAddSql refers to b.WithholdingUnitID.
            sqlStr += "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID \r\n";
            sqlStr += "left join System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30250021' and p1.ParamValue = convert(varchar,isnull(b.WithholdingUnitID,0)) \r\n";
            sqlStr += "left join System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30250020' and p2.ParamValue = convert(varchar,isnull(b.CardTypeID,0)) \r\n";
            // where 1 = 1 lets each clause from GetWhereAddSql start with "and" whether or not any
            // came before it.
            sqlStr += "where 1 = 1 " + whereSql + " \r\n";
            sqlStr += "order by a.ID desc \r\n";

            // The temp table is dropped in the same batch, after the select, so the next call can
            // create it again without a name clash.
            if (houseID > 0)
            {
                sqlStr += "drop table #TempHouse \r\n";
            }

            System.Data.DataTable dtResust = new System.Data.DataTable();
            ReturnCode iReturnCode = BelleRia.DataSource.Query(sqlStr, null, dtResust);
            // A positive Code means success. Any other value is raised as an exception carrying
            // the data layer's Summary text.
            if (iReturnCode.Code > 0)
            {
                return dtResust;
            }
            else
            {
                throw new Exception(iReturnCode.Summary);
            }
        }

        //按银行卡号分组查询托收银行明细
        public System.Data.DataTable BindDataGroupByBankCardID(string BindCondition)
        {
            long houseID = 0;
            string tableSql = string.Empty;
            string whereSql = this.GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                tableSql = "inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
            }
            string cteSql = GetCteSql(houseID) + "\r\n";
            // One row per bank card and collection date. ShouldPaidBalance is the sum over the
            // group, with NULLs counted as 0. Each other column takes max() across the group, so
            // it shows one value from the group rather than a combined one. BankDate is today's
            // date as yyyy-mm-dd.
            string sqlStr = cteSql + " Select max(a.HouseName) as HouseName,max(a.CustomerName) as CustomerName ,a.BankCardID,max(b.BankCardName) as BankCardName,isnull(sum(isnull(a.ShouldPaidBalance,0)),0) ShouldPaidBalance,MAX(a.ChargeItemName) as ChargeItemName,\r\nmax(isnull(c.ParamValueName,'')) as BankName,max(isnull(b.BankAddress,'')) as BankAddress, max(isnull(b.AgreementNo,'')) as AgreementNo,max(isnull(b.BankAccountKind,'')) as BankAccountKind ,\r\nmax(isnull(p1.ParamValueName,'')) as WithholdingUnitName,max(isnull(b.BankCode,'')) as BankCode,max(isnull(b.CardTypeID,0)) as CardTypeID, \r\nmax(isnull(p2.ParamValueName,'')) as IDTypeName,max(isnull(b.IDNumber,'')) as IDNubmer,convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate, \r\n max(isnull(b.CollectionNo,'')) as CollectionNo, convert(varchar(10),getdate(),120) as BankDate \r\n";
            sqlStr += "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) \r\n";
            sqlStr += tableSql;
            sqlStr += "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID \r\n";
            sqlStr += "left join system_paramvalue c  with (nolock) on c.ParamValue = convert(varchar,a.BankID) and c.paramtypeid='30250025' \r\n";
            sqlStr += "left join System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30250021' and p1.ParamValue = convert(varchar,isnull(b.WithholdingUnitID,0))  \r\n";
            sqlStr += "left join System_ParamValue p2  with (nolock) on p2.ParamTypeID='1003' and p2.ParamValue = b.IDType \r\n";
            // Records marked as manually paid are left out, so these rows, which feed both export
            // formats, hold only amounts still to be collected by the bank.
            sqlStr += "where 1 = 1 and a.IsManualPaid = 0 " + whereSql + " \r\n";
            // A card with records on two collection dates gives two rows, one per date.
            sqlStr += " Group By a.BankCardID,a.RemittingBankDate \r\n";
            if (houseID > 0)
            {
                sqlStr += "drop table #TempHouse \r\n";
            }

            System.Data.DataTable dtResust = new System.Data.DataTable();
            ReturnCode iReturnCode = BelleRia.DataSource.Query(sqlStr, null, dtResust);
            if (iReturnCode.Code > 0)
            {
                return dtResust;
            }
            else
            {
                throw new Exception(iReturnCode.Summary);
            }
        }

        /// <summary>
        /// Returns an empty string when houseID is 0 or less. Otherwise it returns a recursive CTE
        /// that starts at the given house and repeatedly adds the rows whose ParentID points at a
        /// row already found, storing every ID in #TempHouse.
        /// </summary>
        private string GetCteSql(long houseID)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            if (houseID > 0)
            {
                // The leading semicolon keeps WITH from being read as part of any statement before
                // it in the batch.
                sql.AppendLine(";WITH cte AS ( ");
                sql.AppendLine("SELECT ID FROM CRM_HouseInfo  with (nolock) WHERE ID = " + houseID);
                sql.AppendLine("UNION ALL");
                sql.AppendLine("SELECT b.ID\tFROM CRM_HouseInfo b with (nolock) ");
                sql.AppendLine("INNER JOIN cte c ON b.ParentID = c.ID");
                sql.AppendLine(") select ID into #TempHouse from cte");
            }
            return sql.ToString();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(object value)
        {
            // Doubles each single quote so the value stays inside its SQL literal: O'Neil becomes
            // O''Neil. A null value throws at ToString.
            return value.ToString().Replace("'", "''");
        }

        private string GetWhereAddSql(string BindCondition, out long houseID)
        {
            string whereSql = string.Empty;
            houseID = 0;
            // Refills the shared KeyValuePair field. Every later check reads keys from it.
            GetStandardWhereSql(BindCondition, out KeyValuePair);
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // The house is returned as a number for GetCteSql and adds nothing to whereSql.
                houseID = BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["HouseID"]);
            }
            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                // Dates are compared as yyyy-mm-dd text from style 120, which sorts the same way
                // as the dates themselves, so the condition values must use that same format.
                whereSql += "and convert(varchar(10),a.CalcStartDate,120) >= '" + SqlEscape(KeyValuePair["CalcStartDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                whereSql += "and convert(varchar(10),a.CalcEndDate,120) <= '" + SqlEscape(KeyValuePair["CalcEndDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("RemittingBankBeginDate"))
            {
                // The begin date matches the collection date exactly; only the end date is used as
                // an upper bound.
                whereSql += "and convert(varchar(10),a.RemittingBankDate,120) = '" + SqlEscape(KeyValuePair["RemittingBankBeginDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("RemittingBankEndDate"))
            {
                whereSql += "and convert(varchar(10),a.RemittingBankDate,120) <= '" + SqlEscape(KeyValuePair["RemittingBankEndDate"]) + "'\r\n";
            }
            // For ID filters, a value of "0" means no filter. Other values pass through
            // CNullToInt64, so the SQL receives a number and no quoted text.
            if (KeyValuePair.ContainsKey("ChargeItemID") && KeyValuePair["ChargeItemID"].ToString() != "0")
            {
                whereSql += "and a.ChargeItemID =" + BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["ChargeItemID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("BankID") && KeyValuePair["BankID"].ToString() != "0")
            {
                whereSql += "and a.BankID =" + BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["BankID"]) + "\r\n";
            }
            // For text filters, an empty string means no filter. The value is quoted and escaped
            // with SqlEscape.
            if (KeyValuePair.ContainsKey("IsPaidName") && KeyValuePair["IsPaidName"].ToString() != "")
            {
                whereSql += "and a.IsPaidName ='" + SqlEscape(KeyValuePair["IsPaidName"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("IsManualPaid") && KeyValuePair["IsManualPaid"].ToString() != "")
            {
                whereSql += "and a.IsManualPaid ='" + SqlEscape(KeyValuePair["IsManualPaid"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("WithholdingUnitID") && KeyValuePair["WithholdingUnitID"].ToString() != "0")
            {
                whereSql += "and b.WithholdingUnitID =" + BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["WithholdingUnitID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("CustomerName") && KeyValuePair["CustomerName"].ToString() != "")
            {
                // Customer name and card number match anywhere inside the column ('%value%'), not
                // only at the start.
                whereSql += "and a.CustomerName like '%" + SqlEscape(KeyValuePair["CustomerName"]) + "%' \r\n";
            }
            if (KeyValuePair.ContainsKey("BankCardID") && KeyValuePair["BankCardID"].ToString() != "")
            {
                whereSql += "and a.BankCardID like '%" + SqlEscape(KeyValuePair["BankCardID"]) + "%' \r\n";
            }
            if (KeyValuePair.ContainsKey("CreateUserID") && KeyValuePair["CreateUserID"].ToString() != "0")
            {
                whereSql += "and a.CreateUserID =" + BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["CreateUserID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("RemittingUserID") && KeyValuePair["RemittingUserID"].ToString() != "0")
            {
                whereSql += "and a.RemittingUserID =" + BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["RemittingUserID"]) + "\r\n";
            }
            // Each clause begins with "and" and ends with a line break, ready to follow "where 1 =
            // 1".
            return whereSql;
        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 生成批量托收单
        /// </summary>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode BatchAdd(string HouseID, string ChargeItemID, string CalcStartDate, string CalcEndDate, string RemittingBankDate, int isDelaySum)
        {
            // All work happens in the stored procedure. Any exception, including a missing UserID
            // in the session, becomes Code -999 and is not thrown.
            BelleRia.Base.ReturnCode iReturnCode = new BelleRia.Base.ReturnCode();
            try
            {
                BelleRia.Base.ParameterList iParameterList = new BelleRia.Base.ParameterList();
                iParameterList.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 20, HouseID);
                iParameterList.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 20, ChargeItemID);
                iParameterList.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                iParameterList.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                iParameterList.addParameter("@RemittingBankDate", System.Data.SqlDbType.VarChar, 10, RemittingBankDate);
                // isDelaySum is an int but is sent typed as VarChar.
                iParameterList.addParameter("@IsDelaySum", System.Data.SqlDbType.VarChar, 10, isDelaySum);
                //获取Session值
                iParameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                // The parameter list is cleared only after a successful call; if RunProc throws,
                // the catch skips the clear.
                iReturnCode = BelleRia.DataSource.RunProc("Charge_RemittingBankBatchAdd", iParameterList);
                iParameterList.clareParameters();
            }
            catch (Exception e)
            {
                // The message goes through GetReplacedMessage before it is stored in Summary.
                iReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(e.Message);
                iReturnCode.Code = -999;
            }
            return iReturnCode;
        }
        #endregion
        /// <summary>
        /// 导出银行托收文件
        /// </summary>
        /// <param name="HouseID">小区</param>
        /// <param name="BankID">银行</param>
        /// <param name="RemittingBankDate">托收日期</param>
        /// <param name="Condition">导出条件</param>
        public void Export(int HouseID, int BankID, string RemittingBankDate, string Condition)
        {

            //取得托收设置项
            ChargeRemittingBankFileSetItem remittingItem = new ChargeRemittingBankFileSetItem(HouseID, BankID);

            //存放路径
            string SaveUrl = "RemittingBank\\" + RemittingBankDate + "_" + HouseID.ToString() + "\\";


            //文件路径
            string sBasePath = System.Web.HttpContext.Current.Server.MapPath("~") + "\\upload\\file\\";
            // Output folder is upload\file\RemittingBank\{RemittingBankDate}_{HouseID}\ under the
            // site root. For example, 2023-05-01 and house 12 give RemittingBank\2023-05-01_12\.
            string sPath = sBasePath + SaveUrl;
            // RemittingBankDate becomes part of the path, so a value containing "..\" could
            // resolve outside upload\file. That case is rejected here.
            if (!IsInsideFolder(sBasePath, sPath))
            {
                throw new Exception("托收文件路径无效！");
            }

            // Only "txt" and "dbf" are handled, and the match is case-sensitive. Any other
            // FileType returns without writing anything and without an error.
            if (remittingItem.FileType == "txt")
            {
                //导出为文本格式
                ExportToTxt(remittingItem, sPath, Condition);
            }
            else if (remittingItem.FileType == "dbf")
            {
                //导出为dbf格式
                ExportToDbf(remittingItem, sPath, Condition);
            }

        }

        /// <summary>
        /// 导出银行托收文件,格式设置文本格式
        /// </summary>
        /// <param name="remittingItem">.文件设置Item</param>
        /// <param name="sPath">..存放路径</param>
        /// <param name="Condition">.导出条件</param>
        public void ExportToTxt(ChargeRemittingBankFileSetItem remittingItem, string sPath, string Condition)
        {
            StringBuilder fileContent = new StringBuilder();

            decimal totalmount = Convert.ToDecimal("0.00");
            try
            {
                //取得数据
                System.Data.DataTable dt = new System.Data.DataTable();

                // Condition is the same condition string BindData takes. Only rows not marked
                // manually paid come back.
                dt = BindDataGroupByBankCardID(Condition);

                //生成文件
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int row = 0; dt != null && row < dt.Rows.Count; row++)
                    {
                        // Each row gets a fresh copy of the detail template. The placeholders for
                        // house, customer, account name, card number and amount are replaced with
                        // that row's values.
                        string detailStyle = remittingItem.DetailFileStyle;
                        detailStyle = detailStyle.Replace("{客户房号}", dt.Rows[row]["HouseName"].ToString());
                        detailStyle = detailStyle.Replace("{客户名称}", dt.Rows[row]["CustomerName"].ToString());
                        detailStyle = detailStyle.Replace("{开户姓名}", dt.Rows[row]["BankCardName"].ToString());
                        detailStyle = detailStyle.Replace("{银行卡号}", dt.Rows[row]["BankCardID"].ToString());
                        // The amount is rounded to 2 places and right-aligned to 10 characters, so
                        // 123.45 becomes four spaces followed by 123.45. Longer values are not
                        // cut.
                        detailStyle = detailStyle.Replace("{应收金额}", Math.Round(BelleRia.Base.PublicFuction.CNullToDec(dt.Rows[row]["ShouldPaidBalance"]), 2).ToString().PadLeft(10));

                        fileContent.Append(detailStyle);
                        fileContent.Append("\r\n");

                        // The total adds the same rounded amounts that were printed, so the
                        // summary matches the sum of the detail lines.
                        totalmount = totalmount + Math.Round(BelleRia.Base.PublicFuction.CNullToDec(dt.Rows[row]["ShouldPaidBalance"]), 2);
                    }

                    //写明细文件，无数据时，不生成文件
                    WriteFile(sPath, remittingItem.DetailFileName, fileContent);

                    //写汇总文件
                    fileContent.Length = 0;
                    // The summary template receives the total and the row count. Because the
                    // builder was emptied just before, the summary file holds only this text.
                    fileContent.Append(remittingItem.TotalFileStyle.Replace("{汇总金额}", totalmount.ToString()).Replace("{汇总记录}", dt.Rows.Count.ToString()).ToString());
                    WriteFile(sPath, remittingItem.TotalFileName, fileContent);

                }
                else
                {
                    // An empty result is an error, so no file is written. This exception is caught
                    // below and raised again.
                    throw new Exception("没有银行托收单无法产生托收文件，请先产生银行托收单！");
                }



            }
            catch (Exception ex)
            {
                // Re-raised as a plain Exception with only the message, so the original exception
                // type and stack trace are lost to callers.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 导出银行托收文件,格式设置Dbf格式
        /// </summary>
        /// <param name="remittingItem">.文件设置Item</param>
        /// <param name="sPath">..存放路径</param>
        /// <param name="Condition">.导出条件</param>
        public void ExportToDbf(ChargeRemittingBankFileSetItem remittingItem, string sPath, string Condition)
        {
            StringBuilder fileContent = new StringBuilder();

            // The folder is created and any old file is deleted before the DBF handle is opened,
            // because the DBF file is created directly at its final path.
            if (!System.IO.Directory.Exists(sPath))
            {
                System.IO.Directory.CreateDirectory(sPath);
            }

            // DetailFileName comes from the saved settings. IsInsideFolder rejects a name such as
            // "..\x.dbf" that would resolve outside sPath.
            string DbfDetailFileName = sPath + remittingItem.DetailFileName;
            if (!IsInsideFolder(sPath, DbfDetailFileName))
            {
                throw new Exception("托收文件名称无效，请检查文件设置！");
            }
            if (System.IO.File.Exists(DbfDetailFileName))
            {
                System.IO.File.SetAttributes(DbfDetailFileName, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(DbfDetailFileName);
            }
            // This handle is used by every later Dbf_ call. Both the success path and the catch
            // block close it and delete it.
            int tempDbf_id = BelleRia.Tools.Dbf.Dbf_CreateMe();

            try
            {
                //取得设置信息（设置存储格式：竖线隔开多字段）
                string[] fieldNameRec = remittingItem.FieldNameList.Split('|');
                // The five lists are matched by position: entry i of each describes field i. Their
                // counts must equal the count of names, or indexing below throws.
                string[] filedTypeRec = remittingItem.FieldTypeList.Split('|');
                string[] filedLengthRec = remittingItem.FieldLengthList.Split('|');
                string[] filedDecimalRec = remittingItem.FieldDecimalList.Split('|');
                string[] filedValueRec = remittingItem.FieldValueList.Split('|');

                // The last split element is not read as a field; its slot is used for the
                // terminator record. A names list like "NAME|AMT|" therefore gives 3 elements: two
                // fields and the terminator.
                int rec_cnt = fieldNameRec.Length;
                BelleRia.Tools.Dbf.Field_REC[] fieldLR = new BelleRia.Tools.Dbf.Field_REC[rec_cnt];
                // One element means the names list contained no '|' and so defines no field.
                if (rec_cnt == 1)
                {
                    throw new Exception("dbf文件设置有问题，请检查文件设置！");
                }
                for (int i = 0; i < rec_cnt - 1; i++) //创建字段
                {
                    char fld_type = Convert.ToChar(filedTypeRec[i]);
                    BelleRia.Tools.Dbf.Field_REC fldRecord = new BelleRia.Tools.Dbf.Field_REC();
                    fldRecord.field_name = fieldNameRec[i];
                    fldRecord.field_type = fld_type;
                    fldRecord.field_offset = 0;
                    fldRecord.dummy = "";
                    if (fld_type == 'N')
                    {
                        // For numeric fields the decimal count is packed above the length.
                        // Decimals 2 and length 12 give 2*256+12 = 524. Other types store the
                        // length alone.
                        fldRecord.len_info = Convert.ToInt16(Convert.ToInt16(filedDecimalRec[i]) * 256 + Convert.ToInt16(filedLengthRec[i]));
                    }
                    else
                    {
                        fldRecord.len_info = Convert.ToInt16(filedLengthRec[i]);
                    }
                    fldRecord.filler = "";
                    fieldLR[i] = fldRecord;
                }
                //字段结尾符
                BelleRia.Tools.Dbf.Field_REC fldRecordEnd = new BelleRia.Tools.Dbf.Field_REC();
                // This empty record fills the last array slot, after every real field.
                fldRecordEnd.field_name = "";
                fldRecordEnd.field_type = 'C';
                fldRecordEnd.field_offset = 0;
                fldRecordEnd.dummy = "";
                fldRecordEnd.len_info = 0;
                fldRecordEnd.filler = "";
                fieldLR[rec_cnt - 1] = fldRecordEnd;

                // If the file cannot be created, the error is raised before any data is fetched.
                // The catch then closes and deletes the handle.
                bool dbfIsTrue = BelleRia.Tools.Dbf.Dbf_CreateFile(tempDbf_id, DbfDetailFileName, (fieldLR));
                if (dbfIsTrue == false)
                {
                    throw new Exception("产生托收文件失败，请重试！");
                }

                //取得数据
                System.Data.DataTable dt = new System.Data.DataTable();
                // The data query runs only after the file exists. If there are no rows, the
                // exception is raised while the created file is still on disk.
                dt = BindDataGroupByBankCardID(Condition);

                //dbf文件赋值
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int row = 0; dt != null && row < dt.Rows.Count; row++)
                    {
                        string HouseName = dt.Rows[row]["HouseName"].ToString();
                        string CustomerName = dt.Rows[row]["CustomerName"].ToString();
                        string BankCardID = dt.Rows[row]["BankCardID"].ToString();
                        string ShouldPaidBalance = dt.Rows[row]["ShouldPaidBalance"].ToString();
                        string BankCardName = dt.Rows[row]["BankCardName"].ToString();

                        // Clears the record buffer so no value from the previous row carries over
                        // into a field this row does not set.
                        BelleRia.Tools.Dbf.Dbf_ClearRecBuf(tempDbf_id);

                        int pv;
                        for (pv = 0; pv < rec_cnt - 1; pv++)
                        {
                            string FiledValue = filedValueRec[pv];
                            // A field is filled only when its configured value is one of these
                            // five placeholders. Other values leave the field as cleared. Unlike
                            // the text export, the amount is written unrounded, as returned by the
                            // query.
                            switch (FiledValue)
                            {
                                case "{客户房号}":
                                    BelleRia.Tools.Dbf.Dbf_ReplRecField(tempDbf_id, HouseName, fieldNameRec[pv]);
                                    break;
                                case "{客户名称}":
                                    BelleRia.Tools.Dbf.Dbf_ReplRecField(tempDbf_id, CustomerName, fieldNameRec[pv]);
                                    break;
                                case "{银行卡号}":
                                    BelleRia.Tools.Dbf.Dbf_ReplRecField(tempDbf_id, BankCardID, fieldNameRec[pv]);
                                    break;
                                case "{应收金额}":
                                    BelleRia.Tools.Dbf.Dbf_ReplRecField(tempDbf_id, ShouldPaidBalance, fieldNameRec[pv]);
                                    break;
                                case "{开户姓名}":
                                    BelleRia.Tools.Dbf.Dbf_ReplRecField(tempDbf_id, BankCardName, fieldNameRec[pv]);
                                    break;
                            }
                        }
                        // Writes the filled buffer as one new record.
                        BelleRia.Tools.Dbf.Dbf_AppendRec(tempDbf_id);       //向当前文件加入记录
                    }
                    // On success the handle is closed here, inside the rows branch, because the
                    // empty branch throws and relies on the catch to close it.
                    BelleRia.Tools.Dbf.Dbf_Close(tempDbf_id);
                    BelleRia.Tools.Dbf.Dbf_DeleteMe(tempDbf_id);
                }
                else
                {
                    throw new Exception("没有银行托收单无法产生托收文件，请先产生银行托收单！");
                }


            }
            catch (Exception ex)
            {
                // Closes and releases the handle on every error, then re-raises with only the
                // message.
                BelleRia.Tools.Dbf.Dbf_Close(tempDbf_id);
                BelleRia.Tools.Dbf.Dbf_DeleteMe(tempDbf_id);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="FileName"></param>
        /// <param name="FileContent"></param>
        /// <returns></returns>
        public void WriteFile(string Path, string FileName, System.Text.StringBuilder FileContent)
        {

            // Path must end with a separator, because the file name is joined to it with no
            // separator added.
            try
            {
                //if not exist path ,then create it.
                if (!System.IO.Directory.Exists(Path))
                    System.IO.Directory.CreateDirectory(Path);

                FileName = Path + FileName;
                // Rejects a FileName that would resolve outside Path, such as one containing
                // "..\".
                if (!IsInsideFolder(Path, FileName))
                {
                    throw new Exception("托收文件名称无效，请检查文件设置！");
                }

                //if exist ,then delete it.
                if (System.IO.File.Exists(FileName))
                {
                    System.IO.File.SetAttributes(FileName, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(FileName);
                }

                // CreateNew fails if the file exists, so the delete above must run first. The
                // StreamWriter uses its default encoding.
                System.IO.FileStream objFileStream = new System.IO.FileStream(FileName, System.IO.FileMode.CreateNew);
                System.IO.StreamWriter objStreamWriter = new System.IO.StreamWriter(objFileStream);
                objStreamWriter.Write(FileContent.ToString());
                objStreamWriter.Flush();
                objStreamWriter.Close();
                objFileStream.Close();

            }
            catch (System.Exception ex)
            {
                // Errors are reported through PopMsg and not thrown. ExportToTxt therefore
                // continues after a failed write and cannot see that it failed.
                BelleRia.Base.PublicFuction.PopMsg(ex.Message.ToString());
            }

        }

        /// <summary>
        /// 判断路径是否位于指定目录之下
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fullPath)
        {
            // Resolves both paths to full form, which removes "..". The base always gets a
            // trailing separator, so a folder such as "file2" is not taken as inside "file".
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            string target = System.IO.Path.GetFullPath(fullPath);
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取Excel批量导入格式设置表
        /// </summary>
        /// <param name="WithholdingUnitID">代扣类型</param>
        /// <returns></returns>
        public System.Data.DataTable GetExcelSet(int WithholdingUnitID)
        {
            // WithholdingUnitID is an int, so it can only add a number to the SQL. Rows come back
            // in cellsorder order.
            string sql = "SELECT * from [Wygl_Charge_ChargeRemittingBankExcelSet]  with (nolock)  where WithholdingUnitID=" + WithholdingUnitID + " order by cellsorder";
            System.Data.DataTable dataTable = new System.Data.DataTable();
            ReturnCode iReturnCode = BelleRia.DataSource.Query(sql, null, dataTable);
            if (iReturnCode.Code > 0)
            {
                return dataTable;
            }
            else
            {
                throw new Exception(iReturnCode.Summary);
            }
        }

    }
}

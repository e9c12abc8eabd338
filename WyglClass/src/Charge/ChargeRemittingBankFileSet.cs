/*
 * Stores and reads the per-precinct, per-bank file format settings that
 * ChargeRemittingBank.ExportToDbf and ExportToTxt rely on. It also offers a batch collection call
 * to the same stored procedure that ChargeRemittingBank.BatchAdd uses. BindData and QueryFileSet
 * first turn a house ID into a precinct ID inside the SQL, then return the settings stored for
 * that precinct. The add and edit methods pass templates and '|'-separated field lists straight to
 * stored procedures and report any failure as Code -999. FileSetDel removes settings rows by a
 * comma-separated list of IDs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 物业管理—银行托收-批量导入设置管理
    /// </summary>
    public class ChargeRemittingBankFileSet : BelleRia.PaginationQuery
    {
        /// <summary>
        /// 查询使用
        /// </summary>
        private System.Collections.Hashtable KeyValuePair = new System.Collections.Hashtable();

        #region ChargeRemittingBankFileSet 构造函数
        public ChargeRemittingBankFileSet()
        {
        }
        #endregion

        #region 数据查询
        /// <summary>
        /// 批量导入设置信息
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable BindData(string BindCondition)
        {
            // Among the parsed conditions, only HouseID is used; all other conditions in
            // BindCondition are ignored.
            GetStandardWhereSql(BindCondition, out KeyValuePair);
            string HouseID = "0";
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // Passing through CNullToInt64 means only a number reaches the SQL text.
                HouseID = BelleRia.Base.PublicFuction.CNullToInt64(KeyValuePair["HouseID"]).ToString();
            }
            // @PrecinctID comes from the house's ancestorid through dbo.Get_StrArrayStrOfIndex. If
            // that yields 0, the house ID itself is used as the precinct. If the house is not
            // found and the variable stays NULL, 0 is used and normally matches no settings.
            string sqlStr = " declare @PrecinctID bigint \r\n select @PrecinctID = dbo.Get_StrArrayStrOfIndex(ancestorid,'|',3) \r\n from CRM_HouseInfo  \r\n where ID = " + HouseID + " \r\n if ( @PrecinctID = 0 ) \r\n   select @PrecinctID = " + HouseID + "\r\n if ( @PrecinctID is null ) \r\n   select @PrecinctID = 0 \r\n Select  a.*,b.ResName PrecinctName,d.ParamValueName BankName \r\n FROM Wygl_Charge_ChargeRemittingBankFileSet a   with (nolock) \r\n left join CRM_HouseInfo b   with (nolock) on a.PrecinctID = b.ID \r\n left join System_ParamValue d   with (nolock) on a.BankID = d.ParamValueID and d.ParamTypeID='30250025' \r\n where a.PrecinctID = @PrecinctID ";
            System.Data.DataTable dtResust = new System.Data.DataTable();
            ReturnCode iReturnCode = BelleRia.DataSource.Query(sqlStr, null, dtResust);
            // A positive Code means success; otherwise the Summary text is raised as an exception.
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
        /// 根据小区和银行类型查找小区银行文件设置
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable QueryFileSet(int HouseID, int BankID)
        {
            // Same precinct lookup as BindData, limited to one bank. Both values are ints, so only
            // numbers are added to the SQL.
            string sqlStr = " declare @PrecinctID bigint \r\n select @PrecinctID = dbo.Get_StrArrayStrOfIndex(ancestorid,'|',3) \r\n from CRM_HouseInfo  \r\n where ID = " + HouseID + " \r\n if ( @PrecinctID = 0 ) \r\n   select @PrecinctID = " + HouseID + "\r\n if ( @PrecinctID is null ) \r\n   select @PrecinctID = 0 \r\n Select  a.*,b.ResName PrecinctName,d.ParamValueName BankName \r\n FROM Wygl_Charge_ChargeRemittingBankFileSet a   with (nolock) \r\n left join CRM_HouseInfo b   with (nolock) on a.PrecinctID = b.ID \r\n left join System_ParamValue d   with (nolock) on a.BankID = d.ParamValueID and d.ParamTypeID='30250025' \r\n where a.PrecinctID = @PrecinctID " + " and BankID = " + BankID.ToString();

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
        /// 查找小区银行格式
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public System.Data.DataTable GetFileSetInfo(string ID)
        {
            // Looks up one settings row by ID, with the precinct name joined in. The ID is
            // converted with CNullToInt64 before it is added to the SQL.
            string sqlStr = "Select  a.*,b.ResName PrecinctName \r\n FROM Wygl_Charge_ChargeRemittingBankFileSet a   with (nolock) \r\n left join CRM_HouseInfo b   with (nolock) on a.PrecinctID = b.ID \r\n where a.ID =" + BelleRia.Base.PublicFuction.CNullToInt64(ID);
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

        #endregion

        #region 数据处理
        /// <summary>
        /// 生成批量托收单
        /// </summary>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Add(string HouseID, string ChargeItemID, string CalcStartDate, string CalcEndDate, string RemittingBankDate)
        {
            // Calls Charge_RemittingBankBatchAdd, the same procedure as
            // ChargeRemittingBank.BatchAdd, but sends no @IsDelaySum. Exceptions become Code -999.
            BelleRia.Base.ReturnCode iReturnCode = new BelleRia.Base.ReturnCode();
            try
            {
                BelleRia.Base.ParameterList iParameterList = new BelleRia.Base.ParameterList();
                iParameterList.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 20, HouseID);
                iParameterList.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 20, ChargeItemID);
                iParameterList.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                iParameterList.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                iParameterList.addParameter("@RemittingBankDate", System.Data.SqlDbType.VarChar, 10, RemittingBankDate);
                //获取Session值
                iParameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                iReturnCode = BelleRia.DataSource.RunProc("Charge_RemittingBankBatchAdd", iParameterList);
                iParameterList.clareParameters();
            }
            catch (Exception e)
            {
                iReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(e.Message);
                iReturnCode.Code = -999;
            }
            return iReturnCode;
        }

        /// <summary>
        /// 添加格式设置
        /// </summary>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode FileSetAdd(
            string HouseID,            //小区
            string BankID,             //银行

            string DetailFileName,     //明细文件名称
            string DetailFileStyle,    //明细格式

            string TotalFileName,      //汇总文件名称
            string TotalFileStyle,     //汇总格式

            string FileType,           //文件格式

            string FieldNameList,      //字段名称
            string FieldValueList,     //字段赋值
            string FieldTypeList,      //字段类型
            string FieldLengthList,    //字段长度
            string FieldDecimalList    //字段小数位数
            )
        {
            // The value passed as HouseID is stored as @PrecinctID. Convert.ToInt32 throws on
            // non-numeric text, and that is caught below as Code -999.
            BelleRia.Base.ReturnCode iReturnCode = new BelleRia.Base.ReturnCode();
            try
            {
                BelleRia.Base.ParameterList iParameterList = new BelleRia.Base.ParameterList();
                iParameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, Convert.ToInt32(HouseID));
                iParameterList.addParameter("@BankID", System.Data.SqlDbType.Int, 4, Convert.ToInt32(BankID));

                iParameterList.addParameter("@DetailFileName", System.Data.SqlDbType.NVarChar, 100, DetailFileName);
                iParameterList.addParameter("@DetailFileStyle", System.Data.SqlDbType.NVarChar, 200, DetailFileStyle);

                iParameterList.addParameter("@TotalFileName", System.Data.SqlDbType.NVarChar, 100, TotalFileName);
                iParameterList.addParameter("@TotalFileStyle", System.Data.SqlDbType.NVarChar, 200, TotalFileStyle);

                iParameterList.addParameter("@FileType", System.Data.SqlDbType.NVarChar, 10, FileType);

                // The field lists are '|'-separated and are read by position in ExportToDbf. Each
                // list needs one entry per field plus the trailing element that becomes the
                // terminator record.
                iParameterList.addParameter("@FieldNameList", System.Data.SqlDbType.VarChar, 1000, FieldNameList);
                iParameterList.addParameter("@FieldValueList", System.Data.SqlDbType.VarChar, 1000, FieldValueList);
                iParameterList.addParameter("@FieldTypeList", System.Data.SqlDbType.VarChar, 1000, FieldTypeList);
                iParameterList.addParameter("@FieldLengthList", System.Data.SqlDbType.VarChar, 1000, FieldLengthList);
                iParameterList.addParameter("@FieldDecimalList", System.Data.SqlDbType.VarChar, 1000, FieldDecimalList);

                //获取Session值
                iParameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                // The procedure's ReturnCode is returned unchanged. Parameters are cleared only
                // when the call does not throw.
                iReturnCode = BelleRia.DataSource.RunProc("Charge_RemittingBankFileSetAdd", iParameterList);
                iParameterList.clareParameters();
            }
            catch (Exception e)
            {
                iReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(e.Message);
                iReturnCode.Code = -999;
            }
            return iReturnCode;
        }

        /// <summary>
        /// 添加格式修改
        /// </summary>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode FileSetEdit(
           string ID,
            string PrecinctID,            //小区
            string BankID,             //银行

            string DetailFileName,     //明细文件名称
            string DetailFileStyle,    //明细格式

            string TotalFileName,      //汇总文件名称
            string TotalFileStyle,     //汇总格式

            string FileType,           //文件格式

            string FieldNameList,      //字段名称
            string FieldValueList,     //字段赋值
            string FieldTypeList,      //字段类型
            string FieldLengthList,    //字段长度
            string FieldDecimalList    //字段小数位数
            )
        {
            // Same flow as FileSetAdd, plus the ID of the row to update. A non-numeric ID or
            // PrecinctID throws in Convert.ToInt32 and is returned as Code -999.
            BelleRia.Base.ReturnCode iReturnCode = new BelleRia.Base.ReturnCode();
            try
            {
                BelleRia.Base.ParameterList iParameterList = new BelleRia.Base.ParameterList();
                iParameterList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Convert.ToInt32(ID));
                iParameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, Convert.ToInt32(PrecinctID));
                iParameterList.addParameter("@BankID", System.Data.SqlDbType.Int, 4, Convert.ToInt32(BankID));

                iParameterList.addParameter("@DetailFileName", System.Data.SqlDbType.NVarChar, 100, DetailFileName);
                iParameterList.addParameter("@DetailFileStyle", System.Data.SqlDbType.NVarChar, 200, DetailFileStyle);

                iParameterList.addParameter("@TotalFileName", System.Data.SqlDbType.NVarChar, 100, TotalFileName);
                iParameterList.addParameter("@TotalFileStyle", System.Data.SqlDbType.NVarChar, 200, TotalFileStyle);

                iParameterList.addParameter("@FileType", System.Data.SqlDbType.NVarChar, 10, FileType);

                iParameterList.addParameter("@FieldNameList", System.Data.SqlDbType.VarChar, 1000, FieldNameList);
                iParameterList.addParameter("@FieldValueList", System.Data.SqlDbType.VarChar, 1000, FieldValueList);
                iParameterList.addParameter("@FieldTypeList", System.Data.SqlDbType.VarChar, 1000, FieldTypeList);
                iParameterList.addParameter("@FieldLengthList", System.Data.SqlDbType.VarChar, 1000, FieldLengthList);
                iParameterList.addParameter("@FieldDecimalList", System.Data.SqlDbType.VarChar, 1000, FieldDecimalList);

                //获取Session值
                iParameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                iReturnCode = BelleRia.DataSource.RunProc("Charge_RemittingBankFileSetEdit", iParameterList);
                iParameterList.clareParameters();
            }
            catch (Exception e)
            {
                iReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(e.Message);
                iReturnCode.Code = -999;
            }
            return iReturnCode;
        }

        /// <summary>
        /// 删除格式设置
        /// </summary>
        /// <returns></returns>
        public int FileSetDel(string ID)
        {
            // There is no try/catch here, so a failure inside Execute propagates to the caller.
            // The method returns only the numeric Code.
            BelleRia.Base.ReturnCode iReturnCode = new BelleRia.Base.ReturnCode();
            // A null ID is treated as an empty string, which gives one empty element.
            string[] idList = (ID ?? string.Empty).Split(',');
            for (int i = 0; i < idList.Length; i++)
            {
                // Each piece is trimmed and converted to a number before it is put back, so only
                // numbers reach the IN list. For example, "3, 5" becomes 3,5.
                idList[i] = BelleRia.Base.PublicFuction.CNullToInt64(idList[i].Trim()).ToString();
            }
            // Deletes every listed settings row in a single statement.
            string SqlStr = " delete Wygl_Charge_ChargeRemittingBankFileSet where ID in (" + string.Join(",", idList) + ")";
            iReturnCode = BelleRia.DataSource.Execute(SqlStr, null);
            return iReturnCode.Code;
        }
        #endregion
    }
}

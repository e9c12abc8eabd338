/*
 * Holds one bank's remittance-file settings for a precinct: the detail and total file names, their
 * line templates, a file type, and pipe-delimited field lists. The constructor that takes IDs
 * loads these from the first row that ChargeRemittingBankFileSet.QueryFileSet returns. When no row
 * comes back, it falls back to a built-in default set, and the parameterless constructor always
 * uses those defaults. GetRemittingFile then appends the chosen file name to a per-date, per-house
 * upload folder under the web application root.
 */
using System.Data;
using System.Web;

namespace WyglClass.Charge
{
    public class ChargeRemittingBankFileSetItem
    {
        private string _DetailFileName;
        private string _TotalFileName;
        private string _DetailFileStyle;
        private string _TotalFileStyle;
        private int _BankID;
        private int _PrecinctID;
        private string _FileType;
        /// <summary>
        /// The five Field*List strings are read by position: entry n of each list describes the
        /// same field. Each entry ends with a pipe, so the default "C|C|C|N|" holds four entries
        /// that match the four default names.
        /// </summary>
        private string _FieldNameList;
        private string _FieldTypeList;
        private string _FieldLengthList;
        private string _FieldDecimalList;
        private string _FieldValueList;

        public string DetailFileName
        {
            get
            {
                return this._DetailFileName;
            }
            set
            {
                this._DetailFileName = value;
            }
        }
        public string DetailFileStyle
        {
            get
            {
                return this._DetailFileStyle;
            }
            set
            {
                this._DetailFileStyle = value;
            }
        }
        public string TotalFileName
        {
            get
            {
                return this._TotalFileName;
            }
            set
            {
                this._TotalFileName = value;
            }
        }

        public string TotalFileStyle
        {
            get
            {
                return this._TotalFileStyle;
            }
            set
            {
                this._TotalFileStyle = value;
            }
        }

        public string FieldNameList
        {
            get
            {
                return this._FieldNameList;
            }
            set
            {
                this._FieldNameList = value;
            }
        }

        public string FieldTypeList
        {
            get
            {
                return this._FieldTypeList;
            }
            set
            {
                this._FieldTypeList = value;
            }
        }

        public string FieldLengthList
        {
            get
            {
                return this._FieldLengthList;
            }
            set
            {
                this._FieldLengthList = value;
            }
        }

        public string FieldDecimalList
        {
            get
            {
                return this._FieldDecimalList;
            }
            set
            {
                this._FieldDecimalList = value;
            }
        }

        public string FieldValueList
        {
            get
            {
                return this._FieldValueList;
            }
            set
            {
                this._FieldValueList = value;
            }
        }

        public string FileType
        {
            get
            {
                return this._FileType;
            }
            set
            {
                this._FileType = value;
            }
        }
        public ChargeRemittingBankFileSetItem()
        {
            SetDefaultBankFile();
        }
        /// <summary>
        /// Only row 0 is read, even if the query returns more rows, and a DBNull column becomes an
        /// empty string through ToString. The IDs are stored only when a row is found, so on
        /// fallback _PrecinctID and _BankID stay 0, as with the parameterless constructor.
        /// </summary>
        public ChargeRemittingBankFileSetItem(int PrecinctID,int BankID)
        {
           DataTable dt =new DataTable();
           dt = (new ChargeRemittingBankFileSet()).QueryFileSet(PrecinctID, BankID);
           if (dt != null && dt.Rows.Count > 0)
           {
               this._DetailFileName = dt.Rows[0]["DetailFileName"].ToString();
               this._DetailFileStyle = dt.Rows[0]["DetailFileStyle"].ToString();
               this._TotalFileName = dt.Rows[0]["TotalFileName"].ToString();
               this._TotalFileStyle = dt.Rows[0]["TotalFileStyle"].ToString();
               this._FileType = dt.Rows[0]["FileType"].ToString();
               this._FieldNameList = dt.Rows[0]["FieldNameList"].ToString();
               this._FieldTypeList = dt.Rows[0]["FieldTypeList"].ToString();
               this._FieldLengthList = dt.Rows[0]["FieldLengthList"].ToString();
               this._FieldDecimalList = dt.Rows[0]["FieldDecimalList"].ToString();
               this._FieldValueList = dt.Rows[0]["FieldValueList"].ToString();
               this._PrecinctID = PrecinctID;
               this._BankID = BankID;
           }
           else
           {
               SetDefaultBankFile();
           }
        }
        /// <summary>
        /// Fills every setting with one fixed layout. In it the fourth field is the only one with
        /// type N, length 20 and 4 decimals, and the detail and total templates wrap placeholder
        /// names in braces.
        /// </summary>
        private void SetDefaultBankFile()
        {
            this._DetailFileName = "15010047.dat";
            this._DetailFileStyle = "{银行卡号}|{应收金额}|";
            this._TotalFileName = "15010047.tot";
            this._TotalFileStyle = "15010033 |{汇总记录}|{汇总金额}|";
            this._FileType = "txt";
            this._FieldNameList = "单元编号|开户名称|银行账号|划账金额|";
            this._FieldTypeList = "C|C|C|N|";
            this._FieldLengthList = "100|30|19|20|";
            this._FieldDecimalList = "0|0|0|4|";
            this._FieldValueList = "{客户房号}|{开户姓名}|{银行卡号}|{应收金额}|";
        }

        /// <summary>
        /// 返回文件的物理路径
        /// </summary>
        /// <param name="FileStyle">文件类型 0：明细文件 1：汇总文件</param>
        /// <param name="BankID">银行ID</param>
        /// <param name="HouseID">收费小区ID</param>
        /// <param name="RemittingBankBeginDate">划账开始日期</param>
        public string GetRemittingFile(int FileStyle,int BankID, int HouseID, string RemittingBankBeginDate)
        {
            string FilePath = HttpContext.Current.Server.MapPath("~") + "\\upload\\file\\RemittingBank\\" + RemittingBankBeginDate + "_" + HouseID.ToString() + "\\";
            string ReBankFile = "";
            // Only 0 selects the detail file name; 1 and any other value, such as 5, fall through
            // to the total file name.
            if (FileStyle == (int)RemittingFileStyle.Detail)
            {
                ReBankFile = FilePath + this.DetailFileName;
            }
            else
            {
                ReBankFile = FilePath + this.TotalFileName;
            }
            return ReBankFile;
        }

        /// <summary>
        /// Gives the numeric FileStyle argument of GetRemittingFile its meaning: 0 for the detail
        /// file and 1 for the total file.
        /// </summary>
        public enum RemittingFileStyle
        {
            Detail = 0,
            Total = 1
        }
    }
}

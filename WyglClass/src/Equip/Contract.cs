/*
 * ContractE carries one row of the Wygl_Equip_Contract table as nullable fields, plus five display
 * names that only reads fill. Contract turns that object into SQL text and back. Add and Update
 * turn each property into a column: numbers and dates are written into the statement text, and
 * strings are sent as NVarChar parameters. Delete and DeleteList remove rows by ID. Reads go
 * through GetList, which joins five lookup tables, or through GetByQuery, which calls a stored
 * procedure for one page and a total count. Both pass each row to DataRowToModel, so every row
 * must carry the columns that method reads.
 */
using System;
using System.Data;
using System.Text;
using BelleRia.Base;
using BelleRia;
using System.Collections.Generic;

namespace WyglClass.Equip
{
    /// <summary>
    /// Each database column maps to one nullable field. A null means "leave out" to Add and "set
    /// the column to null" to Update.
    /// </summary>
    [Serializable]
    public class ContractE
    {
        #region Model
        /// <summary>
        /// ID is the only non-nullable column field and defaults to 0. Add never writes it because
        /// the database assigns it, and Update uses it only in the where clause.
        /// </summary>
        private long _id;
        private DateTime? _createdate;
        private long? _createuser;
        private long? _precinctid;
        private int? _projectkind;
        private int? _contracttype;
        /// <summary>
        /// Kept as text. GetList matches it against a city ID cast to varchar(20).
        /// </summary>
        private string _servercity;
        private string _contractname;
        private long? _providerid;
        private DateTime? _begindate;
        private DateTime? _enddate;
        private decimal? _quantity;
        private string _unit;
        /// <summary>
        /// UnitPrice, TotalAmount, MonthlyTotal and AnnuaTotal are stored as given; nothing in this
        /// file derives one from another or from Quantity.
        /// </summary>
        private decimal? _unitprice;
        private decimal? _totalamount;
        private decimal? _monthlytotal;
        private decimal? _annuatotal;
        private int? _iscontinue;
        private string _remarks;
        private long? _fileid;
        private string _contractcontent;
        private string _contractcode;
        private DateTime? _updatedate;
        private long? _updateuser;
        public ContractE()
        { }

        #region 非数据库字段属性
        /// <summary>
        /// These display names are filled only by DataRowToModel from GetList's joined columns. Add
        /// and Update never write them.
        /// </summary>
        private string _housename;
        public string HouseName
        {
            get { return _housename; }
            set { _housename = value; }
        }
        private string _projectkindname;
        public string ProjectKindName
        {
            get { return _projectkindname; }
            set { _projectkindname = value; }
        }
        private string _cityname;
        public string CityName
        {
            get { return _cityname; }
            set { _cityname = value; }
        }
        private string _contracttypename;
        public string ContractTypeName
        {
            get { return _contracttypename; }
            set { _contracttypename = value; }
        }
        private string _companyname;
        public string CompanyName
        {
            get { return _companyname; }
            set { _companyname = value; }
        }
        #endregion
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public long? CreateUser
        {
            set { _createuser = value; }
            get { return _createuser; }
        }
        /// <summary>
        /// 楼盘ID
        /// </summary>
        public long? PrecinctID
        {
            set { _precinctid = value; }
            get { return _precinctid; }
        }
        /// <summary>
        /// 项目类型?
        /// </summary>
        public int? ProjectKind
        {
            set { _projectkind = value; }
            get { return _projectkind; }
        }
        /// <summary>
        /// 合同类别
        /// </summary>
        public int? ContractType
        {
            set { _contracttype = value; }
            get { return _contracttype; }
        }
        /// <summary>
        /// 服务城市
        /// </summary>
        public string ServerCity
        {
            set { _servercity = value; }
            get { return _servercity; }
        }
        /// <summary>
        /// 合同名称?
        /// </summary>
        public string ContractName
        {
            set { _contractname = value; }
            get { return _contractname; }
        }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long? ProviderID
        {
            set { _providerid = value; }
            get { return _providerid; }
        }
        /// <summary>
        /// 合同开始日期
        /// </summary>
        public DateTime? BeginDate
        {
            set { _begindate = value; }
            get { return _begindate; }
        }
        /// <summary>
        /// 合同截止日期
        /// </summary>
        public DateTime? EndDate
        {
            set { _enddate = value; }
            get { return _enddate; }
        }
        /// <summary>
        /// 数量/面积
        /// </summary>
        public decimal? Quantity
        {
            set { _quantity = value; }
            get { return _quantity; }
        }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string Unit
        {
            set { _unit = value; }
            get { return _unit; }
        }
        /// <summary>
        /// 单价（元）
        /// </summary>
        public decimal? UnitPrice
        {
            set { _unitprice = value; }
            get { return _unitprice; }
        }
        /// <summary>
        /// 合同总金额
        /// </summary>
        public decimal? TotalAmount
        {
            set { _totalamount = value; }
            get { return _totalamount; }
        }
        /// <summary>
        /// 月总额
        /// </summary>
        public decimal? MonthlyTotal
        {
            set { _monthlytotal = value; }
            get { return _monthlytotal; }
        }
        /// <summary>
        /// 年度总额
        /// </summary>
        public decimal? AnnuaTotal
        {
            set { _annuatotal = value; }
            get { return _annuatotal; }
        }
        /// <summary>
        /// 是否续签1是2否
        /// </summary>
        public int? IsContinue
        {
            set { _iscontinue = value; }
            get { return _iscontinue; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            set { _remarks = value; }
            get { return _remarks; }
        }
        /// <summary>
        /// 附件路径
        /// </summary>
        public long? FileID
        {
            set { _fileid = value; }
            get { return _fileid; }
        }
        public string ContractContent
        {
            set { _contractcontent = value; }
            get { return _contractcontent; }
        }
        public string ContractCode
        {
            set { _contractcode = value; }
            get { return _contractcode; }
        }
        public DateTime? UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        public long? UpdateUser
        {
            set { _updateuser = value; }
            get { return _updateuser; }
        }
        #endregion Model

    }
    /// <summary>
    /// 设备合同
    /// </summary>
    public class Contract
    {

        #region  BasicMethod

        /// <summary>
        /// Builds an insert that names only the non-null properties, so unset columns take the
        /// table's defaults, and returns the new identity through id. If every property is null,
        /// both lists stay empty and Remove(-1) throws ArgumentOutOfRangeException before any SQL
        /// runs.
        /// </summary>
        public ReturnCode Add(ContractE model, out long id)
        {
            StringBuilder strSql = new StringBuilder();
            // strSql1 collects column names and strSql2 the matching values in the same order, so
            // the nth column always pairs with the nth value.
            StringBuilder strSql1 = new StringBuilder();
            StringBuilder strSql2 = new StringBuilder();
            ParameterList paramList = new ParameterList();
            // Dates are quoted and written with DateTime's default text for the current culture,
            // so the database must be able to read that format.
            if (model.CreateDate != null)
            {
                strSql1.Append("CreateDate,");
                strSql2.Append("'" + model.CreateDate + "',");
            }
            if (model.CreateUser != null)
            {
                strSql1.Append("CreateUser,");
                // Numeric fields become bare literals, e.g. CreateUser 15 appends "15," with no
                // quotes.
                strSql2.Append("" + model.CreateUser + ",");
            }
            if (model.PrecinctID != null)
            {
                strSql1.Append("PrecinctID,");
                strSql2.Append("" + model.PrecinctID + ",");
            }
            if (model.ProjectKind != null)
            {
                strSql1.Append("ProjectKind,");
                strSql2.Append("" + model.ProjectKind + ",");
            }
            if (model.ContractType != null)
            {
                strSql1.Append("ContractType,");
                strSql2.Append("" + model.ContractType + ",");
            }
            if (model.ServerCity != null)
            {
                strSql1.Append("ServerCity,");
                // Strings go through named parameters of size -1 instead of the text. Each name is
                // added at most once because each property is checked once.
                strSql2.Append("@ServerCity,");
                paramList.addParameter("@ServerCity", SqlDbType.NVarChar, -1, model.ServerCity);
            }
            if (model.ContractName != null)
            {
                strSql1.Append("ContractName,");
                strSql2.Append("@ContractName,");
                paramList.addParameter("@ContractName", SqlDbType.NVarChar, -1, model.ContractName);
            }
            if (model.ProviderID != null)
            {
                strSql1.Append("ProviderID,");
                strSql2.Append("" + model.ProviderID + ",");
            }
            if (model.BeginDate != null)
            {
                strSql1.Append("BeginDate,");
                strSql2.Append("'" + model.BeginDate + "',");
            }
            if (model.EndDate != null)
            {
                strSql1.Append("EndDate,");
                strSql2.Append("'" + model.EndDate + "',");
            }
            if (model.Quantity != null)
            {
                strSql1.Append("Quantity,");
                strSql2.Append("" + model.Quantity + ",");
            }
            if (model.Unit != null)
            {
                strSql1.Append("Unit,");
                strSql2.Append("@Unit,");
                paramList.addParameter("@Unit", SqlDbType.NVarChar, -1, model.Unit);
            }
            if (model.UnitPrice != null)
            {
                strSql1.Append("UnitPrice,");
                strSql2.Append("" + model.UnitPrice + ",");
            }
            if (model.TotalAmount != null)
            {
                strSql1.Append("TotalAmount,");
                strSql2.Append("" + model.TotalAmount + ",");
            }
            if (model.MonthlyTotal != null)
            {
                strSql1.Append("MonthlyTotal,");
                strSql2.Append("" + model.MonthlyTotal + ",");
            }
            if (model.AnnuaTotal != null)
            {
                strSql1.Append("AnnuaTotal,");
                strSql2.Append("" + model.AnnuaTotal + ",");
            }
            if (model.IsContinue != null)
            {
                strSql1.Append("IsContinue,");
                strSql2.Append("" + model.IsContinue + ",");
            }
            if (model.Remarks != null)
            {
                strSql1.Append("Remarks,");
                strSql2.Append("@Remarks,");
                paramList.addParameter("@Remarks", SqlDbType.NVarChar, -1, model.Remarks);
            }
            if (model.FileID != null)
            {
                strSql1.Append("FileID,");
                strSql2.Append("" + model.FileID + ",");
            }
            if (model.ContractContent != null)
            {
                strSql1.Append("ContractContent,");
                strSql2.Append("@ContractContent,");
                paramList.addParameter("@ContractContent", SqlDbType.NVarChar, -1, model.ContractContent);
            }
            if (model.ContractCode != null)
            {
                strSql1.Append("ContractCode,");
                strSql2.Append("@ContractCode,");
                paramList.addParameter("@ContractCode", SqlDbType.NVarChar, -1, model.ContractCode);
            }
            if (model.UpdateDate != null)
            {
                strSql1.Append("UpdateDate,");
                strSql2.Append("'" + model.UpdateDate + "',");
            }
            if (model.UpdateUser != null)
            {
                strSql1.Append("UpdateUser,");
                strSql2.Append("" + model.UpdateUser + ",");
            }
            strSql.Append("insert into Wygl_Equip_Contract(");
            // Remove drops the trailing comma, e.g. "CreateDate,ContractName," becomes
            // "CreateDate,ContractName".
            strSql.Append(strSql1.ToString().Remove((strSql1.Length - 1)));
            strSql.Append(")");
            strSql.Append(" values (");
            strSql.Append(strSql2.ToString().Remove(strSql2.Length - 1));
            strSql.Append(")");
            // Appending select @@IDENTITY makes the batch return one row whose first cell is the
            // new row's ID.
            strSql.Append(";select @@IDENTITY");
            DataTable dt = new DataTable();
            // The whole batch runs as one query with paramList, which holds only the string
            // parameters.
            ReturnCode rtn = DataSource.Query(strSql.ToString(), paramList, dt);
            // The first cell of the first row is converted with CNullToInt64 before the query's
            // ReturnCode is passed back to the caller.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rtn;
        }

        /// <summary>
        /// Rewrites every column except ID, CreateDate and CreateUser. A null property sets its
        /// column to null rather than leaving it unchanged, so callers should load the full record
        /// (e.g. with GetModel) and change fields on it.
        /// </summary>
        public ReturnCode Update(ContractE model)
        {
            StringBuilder strSql = new StringBuilder();
            ParameterList paramList = new ParameterList();
            strSql.Append("update Wygl_Equip_Contract set ");

            // Each property appends either "Col=value," or "Col= null ,". For example, PrecinctID
            // 12 gives "PrecinctID=12,", and a null gives "PrecinctID= null ,".
            if (model.PrecinctID != null)
            {
                strSql.Append("PrecinctID=" + model.PrecinctID + ",");
            }
            else
            {
                strSql.Append("PrecinctID= null ,");
            }
            if (model.ProjectKind != null)
            {
                strSql.Append("ProjectKind=" + model.ProjectKind + ",");
            }
            else
            {
                strSql.Append("ProjectKind= null ,");
            }
            if (model.ContractType != null)
            {
                strSql.Append("ContractType=" + model.ContractType + ",");
            }
            else
            {
                strSql.Append("ContractType= null ,");
            }
            if (model.ServerCity != null)
            {
                strSql.Append("ServerCity=@ServerCity,");
                paramList.addParameter("@ServerCity", SqlDbType.NVarChar, -1, model.ServerCity);
            }
            else
            {
                strSql.Append("ServerCity= null ,");
            }
            if (model.ContractName != null)
            {
                strSql.Append("ContractName=@ContractName,");
                paramList.addParameter("@ContractName", SqlDbType.NVarChar, -1, model.ContractName);
            }
            else
            {
                strSql.Append("ContractName= null ,");
            }
            if (model.ProviderID != null)
            {
                strSql.Append("ProviderID=" + model.ProviderID + ",");
            }
            else
            {
                strSql.Append("ProviderID= null ,");
            }
            if (model.BeginDate != null)
            {
                // As in Add, the date is quoted in its current-culture default text.
                strSql.Append("BeginDate='" + model.BeginDate + "',");
            }
            else
            {
                strSql.Append("BeginDate= null ,");
            }
            if (model.EndDate != null)
            {
                strSql.Append("EndDate='" + model.EndDate + "',");
            }
            else
            {
                strSql.Append("EndDate= null ,");
            }
            if (model.Quantity != null)
            {
                strSql.Append("Quantity=" + model.Quantity + ",");
            }
            else
            {
                strSql.Append("Quantity= null ,");
            }
            if (model.Unit != null)
            {
                strSql.Append("Unit=@Unit,");
                paramList.addParameter("@Unit", SqlDbType.NVarChar, -1, model.Unit);
            }
            else
            {
                strSql.Append("Unit= null ,");
            }
            if (model.UnitPrice != null)
            {
                strSql.Append("UnitPrice=" + model.UnitPrice + ",");
            }
            else
            {
                strSql.Append("UnitPrice= null ,");
            }
            if (model.TotalAmount != null)
            {
                strSql.Append("TotalAmount=" + model.TotalAmount + ",");
            }
            else
            {
                strSql.Append("TotalAmount= null ,");
            }
            if (model.MonthlyTotal != null)
            {
                strSql.Append("MonthlyTotal=" + model.MonthlyTotal + ",");
            }
            else
            {
                strSql.Append("MonthlyTotal= null ,");
            }
            if (model.AnnuaTotal != null)
            {
                strSql.Append("AnnuaTotal=" + model.AnnuaTotal + ",");
            }
            else
            {
                strSql.Append("AnnuaTotal= null ,");
            }
            if (model.IsContinue != null)
            {
                strSql.Append("IsContinue=" + model.IsContinue + ",");
            }
            else
            {
                strSql.Append("IsContinue= null ,");
            }
            if (model.Remarks != null)
            {
                strSql.Append("Remarks=@Remarks,");
                paramList.addParameter("@Remarks", SqlDbType.NVarChar, -1, model.Remarks);
            }
            else
            {
                strSql.Append("Remarks= null ,");
            }
            if (model.FileID != null)
            {
                strSql.Append("FileID=" + model.FileID + ",");
            }
            else
            {
                strSql.Append("FileID= null ,");
            }
            if (model.ContractContent != null)
            {
                strSql.Append("ContractContent=@ContractContent,");
                paramList.addParameter("@ContractContent", SqlDbType.NVarChar, -1, model.ContractContent);
            }
            else
            {
                strSql.Append("ContractContent= null ,");
            }
            if (model.ContractCode != null)
            {
                strSql.Append("ContractCode=@ContractCode,");
                paramList.addParameter("@ContractCode", SqlDbType.NVarChar, -1, model.ContractCode);
            }
            else
            {
                strSql.Append("ContractCode= null ,");
            }
            if (model.UpdateDate != null)
            {
                strSql.Append("UpdateDate='" + model.UpdateDate + "',");
            }
            else
            {
                strSql.Append("UpdateDate= null ,");
            }
            if (model.UpdateUser != null)
            {
                strSql.Append("UpdateUser=" + model.UpdateUser + ",");
            }
            else
            {
                strSql.Append("UpdateUser= null ,");
            }
            // Every property appends a fragment ending in a comma, so the last comma in the text
            // is always the one after UpdateUser. It is removed so the where clause can follow.
            int n = strSql.ToString().LastIndexOf(",");
            strSql.Remove(n, 1);
            // Only the row whose ID equals model.ID changes. A model left at the default ID 0
            // updates only a row with ID 0, if one exists.
            strSql.Append(" where ID=" + model.ID + "");
            return DataSource.Execute(strSql.ToString(), paramList);
        }


        /// <summary>
        /// Removes one row by its numeric ID, written straight into the text. No parameters are
        /// sent, hence the null list.
        /// </summary>
        public ReturnCode Delete(long ID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Wygl_Equip_Contract ");
            strSql.Append(" where ID=" + ID + "");
            return DataSource.Execute(strSql.ToString(), null);
        }
        public ReturnCode DeleteList(string IDlist)
        {
            StringBuilder strSql = new StringBuilder();
            ParameterList paramList = new ParameterList();
            StringBuilder inList = new StringBuilder();
            string[] ids = IDlist.Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                string name = "@ID" + i;
                // A comma is placed before every name except the first, so the list never starts
                // or ends with one.
                if (i > 0)
                {
                    inList.Append(",");
                }
                inList.Append(name);
                // The outer Trim removes spaces, Trim('\'') strips quotes around an item, and the
                // last Trim removes spaces that were inside the quotes. The values go as NVarChar,
                // so the database converts them when comparing with ID.
                paramList.addParameter(name, SqlDbType.NVarChar, -1, ids[i].Trim().Trim('\'').Trim());
            }
            strSql.Append("delete from Wygl_Equip_Contract ");
            strSql.Append(" where ID in (" + inList.ToString() + ")  ");
            return DataSource.Execute(strSql.ToString(), paramList);
        }

        public ContractE GetModel(long ID)
        {

            // Reuses GetList so that the joined display names are filled too. The condition names
            // the column through alias a because the joined tables also have ID columns.
            DataTable dt = GetList(" a.ID=" + ID);
            // Rows[0] is read directly, so an ID with no row throws IndexOutOfRangeException
            // instead of returning null.
            return DataRowToModel(dt.Rows[0]);
        }

        /// <summary>
        /// 获取泛型列表
        /// </summary>
        /// <param name="pageSize">带分页的大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">返回总数 </param>
        /// <returns>返回泛型</returns>
        public List<ContractE> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes straight from GetByQuery and counts all matching rows. The returned
            // list holds only the current page, in the order the procedure returned it.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ContractE> entitys = new List<ContractE>();
            ContractE model;
            foreach (DataRow row in dt.Rows)
            {
                model = DataRowToModel(row);
                entitys.Add(model);
            }

            return entitys;

        }

        /// <summary>
        /// Parses each column's ToString text. A DBNull gives empty text, so numeric and date
        /// properties stay null, while string properties become "" rather than null. A string read
        /// back this way and passed to Update is therefore written as "" and not as null.
        /// </summary>
        public ContractE DataRowToModel(DataRow row)
        {
            ContractE model = new ContractE();
            // A null row yields an empty ContractE with ID 0 instead of throwing.
            if (row != null)
            {
                if (row["ID"] != null && row["ID"].ToString() != "")
                {
                    model.ID = long.Parse(row["ID"].ToString());
                }
                if (row["CreateDate"] != null && row["CreateDate"].ToString() != "")
                {
                    // Dates go back through text in the current culture, so the culture that
                    // formats a value must also be able to parse it.
                    model.CreateDate = DateTime.Parse(row["CreateDate"].ToString());
                }
                if (row["CreateUser"] != null && row["CreateUser"].ToString() != "")
                {
                    model.CreateUser = long.Parse(row["CreateUser"].ToString());
                }
                if (row["PrecinctID"] != null && row["PrecinctID"].ToString() != "")
                {
                    model.PrecinctID = long.Parse(row["PrecinctID"].ToString());
                }
                if (row["ProjectKind"] != null && row["ProjectKind"].ToString() != "")
                {
                    model.ProjectKind = int.Parse(row["ProjectKind"].ToString());
                }
                if (row["ContractType"] != null && row["ContractType"].ToString() != "")
                {
                    model.ContractType = int.Parse(row["ContractType"].ToString());
                }
                if (row["ServerCity"] != null)
                {
                    model.ServerCity = row["ServerCity"].ToString();
                }
                if (row["ContractName"] != null)
                {
                    model.ContractName = row["ContractName"].ToString();
                }
                if (row["ProviderID"] != null && row["ProviderID"].ToString() != "")
                {
                    model.ProviderID = long.Parse(row["ProviderID"].ToString());
                }
                if (row["BeginDate"] != null && row["BeginDate"].ToString() != "")
                {
                    model.BeginDate = DateTime.Parse(row["BeginDate"].ToString());
                }
                if (row["EndDate"] != null && row["EndDate"].ToString() != "")
                {
                    model.EndDate = DateTime.Parse(row["EndDate"].ToString());
                }
                if (row["Quantity"] != null && row["Quantity"].ToString() != "")
                {
                    model.Quantity = decimal.Parse(row["Quantity"].ToString());
                }
                if (row["Unit"] != null)
                {
                    model.Unit = row["Unit"].ToString();
                }
                if (row["UnitPrice"] != null && row["UnitPrice"].ToString() != "")
                {
                    model.UnitPrice = decimal.Parse(row["UnitPrice"].ToString());
                }
                if (row["TotalAmount"] != null && row["TotalAmount"].ToString() != "")
                {
                    model.TotalAmount = decimal.Parse(row["TotalAmount"].ToString());
                }
                if (row["MonthlyTotal"] != null && row["MonthlyTotal"].ToString() != "")
                {
                    model.MonthlyTotal = decimal.Parse(row["MonthlyTotal"].ToString());
                }
                if (row["AnnuaTotal"] != null && row["AnnuaTotal"].ToString() != "")
                {
                    model.AnnuaTotal = decimal.Parse(row["AnnuaTotal"].ToString());
                }
                if (row["IsContinue"] != null && row["IsContinue"].ToString() != "")
                {
                    model.IsContinue = int.Parse(row["IsContinue"].ToString());
                }
                if (row["Remarks"] != null)
                {
                    model.Remarks = row["Remarks"].ToString();
                }
                if (row["FileID"] != null && row["FileID"].ToString() != "")
                {
                    model.FileID = long.Parse(row["FileID"].ToString());
                }
                if (row["ContractContent"] != null)
                {
                    model.ContractContent = row["ContractContent"].ToString();
                }
                if (row["ContractCode"] != null)
                {
                    model.ContractCode = row["ContractCode"].ToString();
                }
                if (row["UpdateDate"] != null && row["UpdateDate"].ToString() != "")
                {
                    model.UpdateDate = DateTime.Parse(row["UpdateDate"].ToString());
                }
                if (row["UpdateUser"] != null && row["UpdateUser"].ToString() != "")
                {
                    model.UpdateUser = long.Parse(row["UpdateUser"].ToString());
                }

                #region 非数据库字段
                // These columns exist only because of GetList's joins. A row from a table without
                // them makes the DataRow indexer throw ArgumentException.
                if (row["HouseName"] != null)
                {
                    model.HouseName = row["HouseName"].ToString();
                }

                if (row["ProjectKindName"] != null)
                {
                    model.ProjectKindName = row["ProjectKindName"].ToString();
                }
                if (row["ContractTypeName"] != null)
                {
                    model.ContractTypeName = row["ContractTypeName"].ToString();
                }

                if (row["CityName"] != null)
                {
                    model.CityName = row["CityName"].ToString();
                }
                if (row["CompanyName"] != null)
                {
                    model.CompanyName = row["CompanyName"].ToString();
                }
                #endregion
            }
            return model;

        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string strWhere)
        {
            // strWhere is appended raw after "where", so its columns must use the aliases a, h, p,
            // c, s or b. An empty or blank string returns every contract, and a null one throws
            // when Trim is called.
            StringBuilder strSql = new StringBuilder();
            // Left joins add display names: house by PrecinctID, parameter value name by
            // ProjectKind, catalog name by ContractType, city by ServerCity and company by
            // ProviderID. A contract without a match is still returned, with DBNull in that name.
            strSql.Append(" select a.*,h.HouseName,p.ParamValueName ProjectKindName ,c.Name ContractTypeName ,s.AncestorName CityName,b.CompanyName ");
            strSql.Append(" FROM Wygl_Equip_Contract a ");
            strSql.Append(" left join CRM_HouseInfo h on a.PrecinctID=h.ID	");
            strSql.Append(" left join System_ParamValue p on a.ProjectKind=p.ParamValue and p.ParamTypeID='30150555' ");
            strSql.Append(" left join Contract_ContractCatalog c on c.ID=a.ContractType ");
            // ServerCity is text, so the city ID is cast to varchar(20) for the comparison. A
            // ServerCity holding anything but that exact ID text finds no city.
            strSql.Append(" left join Sales_ProjectCity s on cast(s.ID as varchar(20)) =a.ServerCity ");
            strSql.Append(" left join CRM_PurveyCompany b on b.ID=a.ProviderID  ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            DataTable dt = new DataTable();
            // Only the table is handed back; the ReturnCode from Query is not passed on to
            // callers.
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Filtering, ordering and paging all happen inside the stored procedure. condition and
            // orderby are passed as text parameters declared with sizes 1000 and 250.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // The procedure is expected to return two result sets: the page rows in Tables[0] and
            // a one-row count in Tables[1].
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Contract_GetByQuery", paramList, ds);
            // The count is read from the first cell of the second set. For example, with pageSize
            // 20, a total of 45 means three pages.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion  BasicMethod
    }
}

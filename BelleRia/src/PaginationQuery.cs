/*
 * Builds and runs paged SQL Server queries from SQL fragments that callers set beforehand through
 * the Define methods: key select, data select, from/join, where, order, CTE, temp table and a
 * union where clause. Each binding call first appends a where clause parsed from a condition
 * string to WhereSql, then either hands one query and the page numbers to DataSource.Query, or
 * first fetches the page's IDs and then selects rows with "where a.ID in (...)". WhereSql and
 * OrderSql are shared state that several methods append to or overwrite. Because of that, reusing
 * one instance for a second query keeps the earlier conditions.
 */
using BelleRia.Base;
using BelleRia.Ado;
using log4net;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;

namespace BelleRia
{
	/// <summary>
	/// 分页查询所有语句
	/// 1、输入部分
	/// 2、输出数据和关键代码
	/// 3、其他
	/// </summary>
	public class PaginationQuery
	{
		/// <summary>
		/// 定义查询第一句SQL
		/// </summary>
		protected string SelectKeySql = "";

		/// <summary>
		/// 定义查询第三句SQL
		/// </summary>
		protected string SelectDataSql = "";

        /// <summary>
        /// 新的查询语句 改为一次只捞200条数据汇总
        /// </summary>
        protected string NewSelectDataSql = "";

        /// <summary>
        /// 新的查询语句 改为一次只捞200条数据汇总
        /// </summary>
        protected string NewSelectDataSql2 = "";

        /// <summary>
        /// 和select WhereSql合在一起才是完整的查询keys语句
        /// </summary>
		protected string FromAndJoinSql = "";

        /// <summary>
        /// 新的select 语句
        /// </summary>
        protected string FromAndJoinSql2 = "";

        /// <summary>
        ///  和select key和select FromSql合在一起才是完整的查询keys语句
        /// </summary>
        protected string WhereSql = "";

        /// <summary>
        /// Order By
        /// </summary>
        protected string OrderSql = "";

        /// <summary>
        /// 联合查询的附加语句
        /// </summary>
        protected string UnionWhereSql = "";

        /// <summary>
        /// 公用表达式
        /// </summary>
        protected string CteSql = "";

        /// <summary>
        /// 临时表
        /// </summary>
        protected string TempTableSql = "";

        /// <summary>
        /// 存储数组的缓存Key
        /// </summary>
        protected string BusinessKey = "TmpKey";

        /// <summary>
        /// Only stored and returned through SetUserID and GetUserID; ChargeItemWhereSql reads
        /// SystemUsers.UserID instead.
        /// </summary>
        protected string UserID = string.Empty;
		#region 获取 UserID
		public void SetUserID(string UserID)
		{
			this.UserID = UserID;
		}
		public string GetUserID()
		{
			return UserID;
		}
		#endregion

		public PaginationQuery()
		{
		}

		#region 定义SQL语句
		/// <summary>
		/// 增加公共表达式
		/// </summary>
		/// <param name="CteSql"></param>
		public void DefineCteSql(string CteSql)
		{
			this.CteSql = CteSql;
		}
		/// <summary>
		/// 定义查询第一句SQL
		/// </summary>
		/// <param name="SelectKeySql"></param>
		public void DefineSelectKeySql(string SelectKeySql)
		{
			// The fragments are joined with no separator, for example SelectKeySql +
			// FromAndJoinSql + WhereSql + OrderSql, so each fragment must carry its own leading or
			// trailing whitespace.
			this.SelectKeySql = SelectKeySql;
		}

		/// <summary>
		/// 定义查询第三句SQL
		/// </summary>
		/// <param name="SelectDataSql"></param>
		public void DefineSelectDataSql(string SelectDataSql)
		{
			this.SelectDataSql = SelectDataSql;
		}

        /// <summary>
        /// 新的查询语句
        /// </summary>
        /// <param name="NewSelectDataSql"></param>
        public void DefineNewSelectDataSql(string NewSelectDataSql)
        {
            // Read only by BindDataNewForBill, which pairs it with FromAndJoinSql.
            this.NewSelectDataSql = NewSelectDataSql;
        }

        /// <summary>
        /// 新的查询语句
        /// </summary>
        /// <param name="NewSelectDataSql2"></param>
        public void DefineNewSelectDataSql2(string NewSelectDataSql2)
        {
            // Read only by BindDataNew, which pairs it with FromAndJoinSql2 and expects it to
            // begin with the exact lowercase text "select distinct".
            this.NewSelectDataSql2 = NewSelectDataSql2;
        }

		/// <summary>
		/// 和select WhereSql合在一起才是完整的查询keys语句
		/// </summary>
		/// <param name="FromAndJoinSql"></param>
		public void DefineFromAndJoinSql(string FromAndJoinSql)
		{
			this.FromAndJoinSql = FromAndJoinSql;
		}

		/// <summary>
		/// 新的select 语句
		/// </summary>
		/// <param name="FromAndJoinSql"></param>
		public void DefineFromAndJoinSql2(string FromAndJoinSql)
		{
			// Used only for the data select in BindDataNew; the key and count queries there still
			// use FromAndJoinSql.
			this.FromAndJoinSql2 = FromAndJoinSql;
		}
        
        /// <summary>
        /// 和select key和select FromSql合在一起才是完整的查询keys语句
        /// </summary>
        /// <param name="WhereSql"></param>
        public void DefineWhereSql(string WhereSql)
        {
            // Replaces the whole clause, whereas SetWhereSql, SetWhereSqlPJ and AddWhereSql append
            // to it. Generated conditions start with " and ", so a defined clause should already
            // open with a where.
            this.WhereSql = WhereSql;
        }

		/// <summary>
		/// 联合查询的附加语句
		/// </summary>
		/// <param name="UnionWhereSql"></param>
		public void DefineUnionWhereSql(string UnionWhereSql)
		{
			// A non-empty value sends BindData to the key-first path and makes GetBufferKey build
			// a UNION of two key selects.
			this.UnionWhereSql = UnionWhereSql;
		}
        
        /// <summary>
        /// Order By
        /// </summary>
        /// <param name="OrderSql">排序格式:"order by c.GroupNum,a.userid"</param>
        public void DefineOrderSql(string OrderSql)
        {
            this.OrderSql = OrderSql;
        }

        /// <summary>
        /// 管理部门ID
        /// </summary>
        private string sManageDepartmentsID = string.Empty;
        /// <summary>
        /// Plain stored value; no method in this class reads it.
        /// </summary>
        public string ManageDepartmentsID
        {
            get { return sManageDepartmentsID; }
            set { sManageDepartmentsID = value; }
        }

        /// <summary>
        /// 存储数组的缓存Key
        /// </summary>
        /// <param name="BusinessKey">存储数据的KEY</param>
        public void DefineBusinessKey(string BusinessKey)
        {
            // Prefix of the DataBuffer entry "<BusinessKey>_CONDITION" that GetBufferKey writes.
            this.BusinessKey = BusinessKey;
        }

        /// <summary>
        /// 临时表
        /// </summary>
        /// <param name="TempTableSql"></param>
        public void DefineTempTableSql(string TempTableSql)
        {
            // Prepended to every query this class runs, ahead of any CTE.
            this.TempTableSql = TempTableSql;
        }

		#endregion

		#region SetWhereSql
		/// <summary>
		/// Accepts only letters, digits, '_' and '.', so "a.Name" passes while "a Name" or "a;b"
		/// fail; null or empty gives false. char.IsLetterOrDigit also admits non-ASCII letters.
		/// </summary>
		private static bool IsSqlIdentifier(string s)
		{
			if (string.IsNullOrEmpty(s)) return false;
			foreach (char c in s)
			{
				if (!char.IsLetterOrDigit(c) && c != '_' && c != '.') return false;
			}
			return true;
		}

		private static bool IsSqlNumber(string s)
		{
			decimal d;
			// Invariant culture with sign, decimal point and surrounding spaces allowed: "-12.5"
			// and " 3 " pass, while "1,000", "1e3" and "" fail.
			return decimal.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint
				| NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out d);
		}

		/// <summary>
		/// Checks that s is a comma-separated list whose items are either quoted strings or
		/// numbers. A quoted string may carry an N prefix and uses '' for an embedded quote.
		/// Example: "N'a''b', 3" is scanned as one quoted item, a comma, then "3", which parses as
		/// a number, so the result is true. An empty string or a trailing comma leaves an empty
		/// number segment, so the result is false.
		/// </summary>
		private static bool IsSqlLiteralList(string s)
		{
			int i = 0;
			while (true)
			{
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				// The N is skipped only when a quote follows it, so a bare N falls through to the
				// number branch and fails there.
				if (i + 1 < s.Length && (s[i] == 'N' || s[i] == 'n') && s[i + 1] == '\'') i++;
				if (i < s.Length && s[i] == '\'')
				{
					i++;
					while (true)
					{
						// A quote that is never closed makes the list invalid.
						if (i >= s.Length) return false;
						if (s[i] == '\'')
						{
							// A doubled quote is an escaped quote inside the literal, not its end.
							if (i + 1 < s.Length && s[i + 1] == '\'') { i += 2; continue; }
							i++;
							break;
						}
						i++;
					}
				}
				else
				{
					int start = i;
					while (i < s.Length && s[i] != ',') i++;
					// The number segment runs up to the next comma, so spaces before the comma are
					// included; IsSqlNumber allows them.
					if (!IsSqlNumber(s.Substring(start, i - start))) return false;
				}
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				if (i >= s.Length) return true;
				// Anything other than a comma after an item, as in "'a'b", rejects the whole list.
				if (s[i] != ',') return false;
				i++;
			}
		}

		/// <summary>
		/// Parses "key￡value" pairs separated by '§'. Each key has the form
		/// Table_&lt;t&gt;Field_Sign, where &lt;t&gt; is a one-letter type prefix ('s' string, 'i'
		/// numeric). Example: "a_sName_l￡abc" produces " and a.Name like '%abc%'". Every pair is
		/// also returned through KeyValuePair, including keys that produce no SQL. An empty
		/// BindCondition returns "", and a null one throws on .Length.
		/// </summary>
		public static string GetStandardWhereSql(string BindCondition, out Hashtable KeyValuePair)
		{
			KeyValuePair = new Hashtable();
			string WhereSql = string.Empty;

			if(BindCondition.Length > 0)
			{
				foreach(string conn in BindCondition.Split('§'))
				{
					// Each segment must contain '￡'; otherwise k[1] throws
					// IndexOutOfRangeException.
					string[] k = conn.Split('￡');
					// A repeated key keeps its last value. Conditions come out in Hashtable
					// enumeration order, not input order.
					KeyValuePair[k[0]] = k[1];
				}

				// Table_Field_Sign Condition
				foreach (DictionaryEntry de in KeyValuePair)
				{
					string keyp = de.Key.ToString();
					string valu = de.Value.ToString();
					// String comparisons embed this value with single quotes doubled. Numeric and
					// "in" comparisons embed valu unchanged, after the validation below.
					string quoted = valu.Replace("'", "''");
					// Only keys that split into exactly three parts produce SQL. A table or field
					// name containing '_' yields more parts, so the key is skipped.
					string[] keys = keyp.Split('_');

					if (keys.Length == 3)
					{
						string Table = keys[0];
						// Drops the type prefix, for example "sName" becomes "Name"; an empty part
						// leaves Field empty, which the identifier check then rejects.
						string Field = keys[1].Length > 0 ? keys[1].Substring(1) : "";
						string Sign = keys[2];

						if (!IsSqlIdentifier(Table) || !IsSqlIdentifier(Field))
						{
							throw new ArgumentException("BindCondition");
						}
						// "in" values go straight inside the parentheses, so they must be a
						// literal list such as "1,2" or "'x','y'".
						if (Sign.Equals("i") && !IsSqlLiteralList(valu))
						{
							throw new ArgumentException("BindCondition");
						}
						// Numeric comparisons place the value unquoted, so with an 'i' prefix the
						// value must parse as a number.
						if ((Sign.Equals("e") || Sign.Equals("more") || Sign.Equals("less"))
							&& keys[1].StartsWith("i") && !IsSqlNumber(valu))
						{
							throw new ArgumentException("BindCondition");
						}
						
						// Signs: l is like, i is in, e is =, more is >=, less is <=, and e, more
						// and less need an 's' or 'i' prefix or nothing is added. d, dless and
						// dmore compare convert(varchar(10),field,120), a yyyy-mm-dd string, so
						// the value must use that text format for the string ordering to hold. An
						// unknown sign adds nothing.
						if (Sign.Equals("l"))
						{
							WhereSql += " and " + Table + "." + Field + " like '%"+quoted.Trim()+"%'";
						}
						else if (Sign.Equals("i"))
						{
							WhereSql += " and " + Table + "." + Field + " in (" + valu + ")";
						}
						else if (Sign.Equals("e"))
						{
							if(keys[1].StartsWith("s"))
							{
								WhereSql += " and " + Table + "." + Field + " = '" + quoted + "'";
							}
							else if(keys[1].StartsWith("i"))
							{
								WhereSql += " and " + Table + "." + Field + " = " + valu + "";
							}
						}
						else if (Sign.Equals("more"))
						{
							if(keys[1].StartsWith("s"))
							{
								WhereSql += " and " + Table + "." + Field + " >= '" + quoted + "'";
							}
							else if(keys[1].StartsWith("i"))
							{
								WhereSql += " and " + Table + "." + Field + " >= " + valu + "";
							}
						}
						else if (Sign.Equals("less"))
						{
							if(keys[1].StartsWith("s"))
							{
								WhereSql += " and " + Table + "." + Field + " <= '" + quoted + "'";
							}
							else if(keys[1].StartsWith("i"))
							{
								WhereSql += " and " + Table + "." + Field + " <= " + valu + "";
							}
						}
						else if (Sign.Equals("d"))
						{
							//only for datettime type;
							WhereSql += " and convert(varchar(10)," + Table + "." + Field + ",120) = '" + quoted + "'";	
						}
                        else if (Sign.Equals("dless"))
                        {
                            //only for datettime type;
                            WhereSql += " and convert(varchar(10)," + Table + "." + Field + ",120) <= '" + quoted + "'";
                        }
                        else if (Sign.Equals("dmore"))
                        {
                            //only for datettime type;
                            WhereSql += " and convert(varchar(10)," + Table + "." + Field + ",120) >= '" + quoted + "'";
                        }
					}
				}
			}

			return WhereSql;
		}

		/// <summary>
		/// 根据 BindCondition字符串产生对应的Where字符串
		/// </summary>
		/// <param name="BindCondition">查询条件</param>
		public virtual void SetWhereSql(string BindCondition)
		{
			// Appends rather than replaces, so calling it twice with the same condition repeats
			// every clause. The parsed pairs are discarded.
			Hashtable KeyValuePair = new Hashtable();
			WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
		}

        /// <summary>
        /// 根据 BindCondition字符串产生对应的Where字符串
        /// </summary>
        /// <param name="BindCondition">查询条件</param>
        public virtual void SetWhereSqlPJ(string BindCondition)
        {
            // Same behaviour as SetWhereSql but overridable on its own; only
            // GetBufferKeyNewForBill calls it.
            Hashtable KeyValuePair = new Hashtable();
            WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
        }

		public virtual void SetUnionWhereSql(string BindCondition)
		{
			Hashtable KeyValuePair = new Hashtable();
			// Builds the second half of the UNION in GetBufferKey from the same condition string.
			UnionWhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
		}
		public void AddWhereSql(string Sql)
		{
			// Raw SQL is appended as is, so the caller supplies the leading " and ".
			WhereSql += Sql;
		}
		#endregion

		#region GetStringArray 获取当前页的Key集合
		/// <summary>
		/// 获取当前页的Key集合
		/// </summary>
		/// <param name="BufferKey"></param>
		/// <param name="CurrPage"></param>
		/// <param name="PageRows"></param>
		/// <returns></returns>
		public string GetStringArray(DataTable BufferKey, int CurrPage, int PageRows)
		{
			// Uses the first column of BufferKey as the key.
			return GetStringArray(BufferKey, CurrPage, PageRows, "");
		}
		/// <summary>
		/// 获取当前页的Key集合
		/// </summary>
		/// <param name="BufferKey"></param>
		/// <param name="CurrPage"></param>
		/// <param name="PageRows"></param>
		/// <returns></returns>
		public string GetStringArray(DataTable BufferKey, int CurrPage, int PageRows, string ColumnName)
		{
			// "0" keeps "in (0)" valid when the page holds no keys.
			string ArrayIn = "0";

            // 分页器页码从1开始
			int StartIndex = (CurrPage - 1) * PageRows ;
			int EndIndex = 0;
			if (PageRows < 0)
            {
                // 不分页情况，导出Excel时用的
				EndIndex = BufferKey.Rows.Count;
                StartIndex = 0;
			}
			else
			{
				// Pages start at 1: CurrPage 3 with PageRows 20 covers rows 40 to 59. A negative
				// PageRows takes every row, and zero yields "0".
				EndIndex = CurrPage*PageRows;
			}

			string Keys = string.Empty;
			for (int i = StartIndex; i < EndIndex; i++)
			{
				// Clips the last partial page: with 45 rows, page 3 of 20 reads only rows 40 to
				// 44.
				if (i < BufferKey.Rows.Count)
                {
					if (!string.IsNullOrEmpty(ColumnName))
                    {
                        // Keys are joined without quotes, so they must be numeric to work inside
                        // "in (...)".
                        Keys += BufferKey.Rows[i][ColumnName].ToString() + ",";
					}
                    else
                    {
                        Keys += BufferKey.Rows[i][0].ToString() + ",";
                    }
				}
			}

			if (Keys.Length > 0)
			{
                ArrayIn = Keys.Substring(0, Keys.Length - 1);
			}

			return ArrayIn;
		}
		#endregion

        #region 获取需要查询的数据key(Id集合) Restart:更改了查询条件，是否需要从新查询
        /// <summary>
        /// 获取需要查询的数据key(Id集合)
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="curPage">当前页码</param>
        /// <param name="total">返回总记录数</param>
        public string GetBufferKeyNew(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Appends the condition first, so both the count and the page query below use the full
            // WhereSql.
            SetWhereSql(BindCondition);
            // Counts every row the key query returns; the page query below is built separately
            // from the same fragments.
            string SelectSql = TempTableSql + CteSql + " select COUNT(1) from( " + SelectKeySql + FromAndJoinSql + WhereSql + OrderSql + " ) t";

            DataTable result1 = new DataTable();
            ReturnCode ret = DataSource.Query(SelectSql, null, result1);
            // A code of zero or below is treated as failure here and in the other DataSource calls
            // except GetData.
            if (ret.Code <= 0)
            {
                throw new Exception(ret.Summary);
            }

            total = 0;
            if (result1 != null && result1.Rows.Count > 0)
            {
                total = PublicFuction.CNullToInt(result1.Rows[0][0]);
            }



            // ROW_NUMBER is 1-based and BETWEEN is inclusive: curPage 2 with pageSize 10 gives
            // rows 11 to 20.
            int startrow = (curPage - 1) * pageSize + 1;
            int endrow = (curPage) * pageSize;

            //获取系统参数:收费管理-页面-缴费历史记录详情排序(0 使用日期降序,1 账单编号升序，2 账单编号降序)
            int sysValue = PublicFuction.CNullToInt(
                            new BelleRia.Ado.SystemParamValue().getParamValue("30350358", "1"));
            // A system parameter picks the order: 1 gives BillNum ascending, 2 gives BillNum
            // descending, and any other value falls back to UsedDate descending. The key select
            // must therefore expose ID, UsedDate and BillNum.
            string orderSql = "order by t.UsedDate desc";
            if (sysValue == 1)
            {
                orderSql = "order by t.BillNum";
            }
            else if (sysValue == 2)
            {
                orderSql = "order by t.BillNum desc";
            }
            // The key query becomes a derived table t, numbered in the chosen order and cut to the
            // page's rows, so only this page's IDs come back.
            string SelectSql2 = TempTableSql + CteSql + "select t.ID from(select t.ID" +
                ",ROW_NUMBER() over(" + orderSql + ") as Num from( "
                   + SelectKeySql + FromAndJoinSql + WhereSql + OrderSql + " ) t ) t " +
                " where t.Num between " + startrow + " and " + endrow;

            DataTable result2 = new DataTable();
            ret = DataSource.Query(SelectSql2, null, result2);
            if (ret.Code <= 0)
            {
                throw new Exception(ret.Summary);
            }

            string ArrayIn = "";
            if (result2 != null && result2.Rows.Count > 0)
            {
                for (int i = 0; i < result2.Rows.Count; i++)
                {
                    // Returns a comma-separated ID list, or "" for an empty page; callers replace
                    // "" with "0".
                    ArrayIn += PublicFuction.CNullToStr(result2.Rows[i]["ID"]) + ",";
                }

                if (ArrayIn.Length > 0)
                {
                    ArrayIn = ArrayIn.Substring(0, ArrayIn.Length - 1);
                }
            }

            return ArrayIn;
        }
        /// <summary>
        /// 获取需要查询的数据key(Id集合) 根据账单交易金额明细表分页
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="curPage">当前页码</param>
        /// <param name="total">返回总记录数</param>
        public string GetBufferKeyNewForBill(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Uses SetWhereSqlPJ so a subclass can give the bill variant its own condition
            // parsing.
            SetWhereSqlPJ(BindCondition);
            string SelectSql = TempTableSql + CteSql + " select COUNT(1) from( " + SelectKeySql + FromAndJoinSql + WhereSql + OrderSql + " ) t";

            DataTable result1 = new DataTable();
            ReturnCode ret = DataSource.Query(SelectSql, null, result1);
            if (ret.Code <= 0)
            {
                throw new Exception(ret.Summary);
            }

            total = 0;
            if (result1 != null && result1.Rows.Count > 0)
            {
                total = PublicFuction.CNullToInt(result1.Rows[0][0]);
            }

            int startrow = (curPage - 1) * pageSize + 1;
            int endrow = (curPage) * pageSize;

            // Added after WhereSql in the page query only, so SelectKeySql must select only these
            // grouped columns or aggregates and alias its source as a.
            string groupSql = " group by a.BillDetailID,a.ID,a.UsedDate,a.BillNum ";

            // Numbered by BillDetailID rather than by the system parameter, so the key select must
            // also output BillDetailID.
            string SelectSql2 = TempTableSql + CteSql + "select t.ID from(select t.ID" +
                        ",ROW_NUMBER() over(order by t.BillDetailID) as Num from( "
                   + SelectKeySql + FromAndJoinSql + WhereSql + groupSql + OrderSql + " ) t ) t " +
                " where t.Num between " + startrow + " and " + endrow;

            DataTable result2 = new DataTable();
            ret = DataSource.Query(SelectSql2, null, result2);
            if (ret.Code <= 0)
            {
                throw new Exception(ret.Summary);
            }

            string ArrayIn = "";
            if (result2 != null && result2.Rows.Count > 0)
            {
                for (int i = 0; i < result2.Rows.Count; i++)
                {
                    ArrayIn += PublicFuction.CNullToStr(result2.Rows[i]["ID"]) + ",";
                }

                if (ArrayIn.Length > 0)
                {
                    ArrayIn = ArrayIn.Substring(0, ArrayIn.Length - 1);
                }
            }

            return ArrayIn;
        }
        #endregion

        #region 获取需要查询的数据key(Id集合) Restart:更改了查询条件，是否需要从新查询
        public DataTable GetBufferKey(bool Restart, string BindCondition)
		{
			DataTable result = new DataTable();

			#region 带缓冲区
			string strSql = "";
			// An empty UnionWhereSql means a single key select; otherwise the result is a UNION,
			// which also drops duplicate keys across both halves.
			if (UnionWhereSql == "")
			{
                SetWhereSql(BindCondition);
                strSql = SelectKeySql + FromAndJoinSql + WhereSql + OrderSql;
				//
				// 保存查询语句
				//
				DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
			}
			else
			{
                SetWhereSql(BindCondition);
                // The same condition is appended to both clauses, so the two halves differ only in
                // the base text of WhereSql and UnionWhereSql.
                SetUnionWhereSql(BindCondition);
				// OrderSql follows the second select and orders the whole UNION.
				strSql =	SelectKeySql + FromAndJoinSql + WhereSql + " \n Union \n " 
						+ SelectKeySql + FromAndJoinSql + UnionWhereSql + OrderSql;

				//
				// 保存查询语句
				//
				DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql
												+ " \n Union \n " 
                                                + SelectKeySql + FromAndJoinSql + UnionWhereSql);
			}

			ReturnCode ret = DataSource.Query(strSql,null, result);
			if(ret.Code <= 0)
			{
				throw new Exception(ret.Summary);
			}
			#endregion
			return result;
		}
		#endregion

		#region 对外接口
		public DataTable GetData(string BindCondition, int CurrentPage, int PageSize, out int TotalCount)
		{
			DataTable result = new DataTable();
            SetWhereSql(BindCondition);
			string SelectSql = "";
			// SqlTextPart is given the key select and from text; its SelecColumn supplies the key
			// column list used for paging.
			SqlTextPart ParseSelectSql = new SqlTextPart(SelectKeySql + FromAndJoinSql);

			// For example "distinct a.ID" becomes "a.ID". All spaces are removed, so a
			// multi-column list stays comma-separated.
			string DistinctKeys = ParseSelectSql.SelecColumn.Replace("distinct", "").Replace(" ", "");

			int isDistinct = 0;
			// This test is case-sensitive, so only lowercase "distinct " sets the flag for
			// DataSource.Query.
			if(ParseSelectSql.SelecColumn.ToString().IndexOf("distinct ") != -1)
			{
				isDistinct = 1;
			}

			#region 无Join的解析方式，mysql方式
			// These defaults overwrite the fields themselves, so later calls on the same instance
			// see them.
			if(WhereSql.Length == 0)
			{
				WhereSql = "where 1 = 1 ";
			}
			
			if(OrderSql.Length == 0)
			{
				OrderSql = "order by " + DistinctKeys;
			}

			// CteSql is not included in this direct query.
			SelectSql = TempTableSql + " " + SelectDataSql + " " + FromAndJoinSql + " "
						+ WhereSql + " " + OrderSql;
			#endregion

			// This DataSource.Query overload does the paging itself and returns TotalCount. Here
			// only a negative code throws.
			ReturnCode ret = DataSource.Query(SelectSql, isDistinct, DistinctKeys, CurrentPage, PageSize, out result, out TotalCount);
			if(ret.Code < 0)
			{
				throw new Exception(ret.Summary);
			}
            return result;
		}
        /// <summary>
        /// 不用Key绑定数据(正常绑定)
        /// </summary>
        /// <param name="CurrPage">当前页码</param>
        /// <param name="PageRows">每页记录条数</param>
        /// <param name="BindCondition">查询条件</param>
        /// <returns></returns>
        public DataTable BindData(int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            DataTable result = new DataTable();
            result = GetData(BindCondition, CurrPage, PageRows, out TotalCount);
            return result;
        }

		/// <summary>
		/// 绑定数据
		///		1、直接读取基表数据（最快）
		///		2、Union方式绑定基表数据（慢）
		///		3、通过获取当前业务流程的Ids获取基表 （最慢）
		/// </summary>
		/// <param name="Restart"></param>
		/// <param name="CurrPage"></param>
		/// <param name="PageRows"></param>
		/// <param name="BindCondition"></param>
		/// <returns></returns>
		public DataTable BindData(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
		{
		// The direct path is used only when there is no union clause, no "distinct " in the key
		// select (case-insensitive) and WhereSql is under 6000 characters. The length is checked
		// before BindCondition is appended.
		if(UnionWhereSql == "" && SelectKeySql.ToLower().IndexOf("distinct ") == -1 && WhereSql.Length < 6000)
		{
            return BindData(CurrPage, PageRows, BindCondition, out TotalCount);
		}
        else
		{
			// 获取当前页的数据（已建立相应索引）

			//1、获取当前业务的总数据Key
			DataTable BufferKey = GetBufferKey(Restart, BindCondition);
			// Every key for all pages is fetched, so TotalCount is the row count and
			// GetStringArray slices the current page out of it.
			TotalCount = BufferKey.Rows.Count;

			//2、拆分当前页码从属数据keyIndex
			string CurPageKeyIndex = "where a.ID in (" + GetStringArray(BufferKey, CurrPage, PageRows) + ") \r\n";				

			//3、获取分页数据
			string SubSelSql = TempTableSql + " " + SelectDataSql + FromAndJoinSql + CurPageKeyIndex + OrderSql;

			// When the from clause mentions bill_billdetailbusiness (case-insensitive), the
			// charge-item permission filter is added. That filter refers to aliases i and e.
			if (FromAndJoinSql.ToLower().Contains("bill_billdetailbusiness"))
			{
				SubSelSql = TempTableSql + " " + SelectDataSql + FromAndJoinSql + CurPageKeyIndex + ChargeItemWhereSql() + OrderSql;
			}


			DataTable result = new DataTable();
			ReturnCode ret = DataSource.Query(SubSelSql,null, result);

			// On failure the query is rebuilt without the charge-item filter and run once more; a
			// second failure throws.
			if (ret.Code <= 0)
			{
                SubSelSql = TempTableSql + " " + SelectDataSql + FromAndJoinSql + CurPageKeyIndex + OrderSql;
				ret = DataSource.Query(SubSelSql,null, result);
				if (ret.Code <= 0)
				{
					throw new Exception(ret.Summary);
				}
			}
				
			return result;
		}
		}

        /// <summary>
        /// 获取当前页查询数据，相同的账单则会被合并在一起。
        /// </summary>
        /// <param name="Restart"></param>
        /// <param name="CurrPage"></param>
        /// <param name="PageRows"></param>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // Same gate as BindData. Otherwise only the current page's IDs are queried, and
            // TotalCount comes from the separate count query.
            if (UnionWhereSql == "" && SelectKeySql.ToLower().IndexOf("distinct ") == -1 && WhereSql.Length < 6000)
            {
                return BindData(CurrPage, PageRows, BindCondition, out TotalCount);
            }
            else
            {
                // 获取当前页的数据（已建立相应索引）

                //1、获取当前业务的总数据Key
                string BufferKeyNew = GetBufferKeyNew(BindCondition, PageRows, CurrPage, out TotalCount);

                //20141212,不知道为什么，BufferKeyNew会没有值的情况
                if (string.IsNullOrEmpty(BufferKeyNew))
                {
                    // "0" keeps the IN list syntactically valid when the page is empty.
                    BufferKeyNew = "0";
                }

                //2、拆分当前页码从属数据keyIndex
                string CurPageKeyIndex = "where a.ID in (" + BufferKeyNew + ") \r\n";

                // The remark batch declares and fills @TempRemark and is prepended, so the data
                // select that follows can read @TempRemark in the same batch.
                string RemarkSql = GetRemarks(BufferKeyNew);

                // Runs before the select so the rows read below reflect the procedure's changes.
                // Its errors are swallowed inside.
                UpdateBillTaxInfo(BufferKeyNew);

                //3、获取分页数据
                string SubSelSql = RemarkSql + TempTableSql + CteSql + NewSelectDataSql2 + FromAndJoinSql2 + CurPageKeyIndex + OrderSql;
                // Wraps the distinct select as a derived table so the outer ORDER BY below can
                // sort it. Every "select distinct" in the text is replaced, and the ")a" appended
                // below closes the opening parenthesis.
                SubSelSql = SubSelSql.Replace("select distinct", " select * from (select distinct");
                //获取系统参数:收费管理-页面-缴费历史记录详情排序(0 使用日期降序,1 账单编号升序，2 账单编号降序)
                int sysValue = PublicFuction.CNullToInt(
                                new BelleRia.Ado.SystemParamValue().getParamValue("30350358", "1"));
                // Parameter values 0, 1 and 2 map to UsedDate descending, BillNum ascending and
                // BillNum descending, matching the ordering GetBufferKeyNew used to pick these
                // IDs.
                if (sysValue == 0)
                {
                    SubSelSql += ")a order by a.UsedDate desc";
                }
                else if (sysValue == 1)
                {
                    SubSelSql += ")a order by a.BillNum";
                }
                else if (sysValue == 2)
                {
                    SubSelSql += ")a order by a.BillNum desc";
                }

                DataTable result = new DataTable();
                ReturnCode ret = DataSource.Query(SubSelSql, null, result);

                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }

                return result;
            }
        }
        /// <summary>
        /// 获取当前页查询数据 对账单状况需求的
        /// </summary>
        /// <param name="Restart"></param>
        /// <param name="CurrPage"></param>
        /// <param name="PageRows"></param>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNewForBill(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            if (UnionWhereSql == "" && SelectKeySql.ToLower().IndexOf("distinct ") == -1 && WhereSql.Length < 6000)
            {
                return BindData(CurrPage, PageRows, BindCondition, out TotalCount);
            }
            else
            {
                // 获取当前页的数据（已建立相应索引）

                //1、获取当前业务的总数据Key
                string BufferKeyNew = GetBufferKeyNewForBill(BindCondition, PageRows, CurrPage,out TotalCount);

                //20141212,不知道为什么，BufferKeyNew会没有值的情况
                if (string.IsNullOrEmpty(BufferKeyNew))
                {
                    BufferKeyNew = "0";
                }

                //2、拆分当前页码从属数据keyIndex
                string CurPageKeyIndex = "where a.ID in (" + BufferKeyNew + ") \r\n";

                //3、获取分页数据

                if (OrderSql.Length == 0)
                {
                    // Writes back to the OrderSql field, so another call on the same instance
                    // appends these columns again.
                    OrderSql = " order by a.BillDetailID,a.BillNum";
                }
                else
                {
                    OrderSql += ",a.BillDetailID,a.BillNum";
                }
                // Supplies an empty @Remarks, so NewSelectDataSql can reference that parameter.
                ParameterList para = new ParameterList();
                para.addParameter("@Remarks", System.Data.SqlDbType.VarChar, 0, "");
                // Uses NewSelectDataSql with FromAndJoinSql, not the FromAndJoinSql2 that
                // BindDataNew uses.
                string SubSelSql = TempTableSql + CteSql + NewSelectDataSql + FromAndJoinSql + CurPageKeyIndex + OrderSql;

                DataTable result = new DataTable();
                ReturnCode ret = DataSource.Query(SubSelSql, para, result);

                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }

                return result;
            }
        }


        /// <summary>
        /// Runs without paging and returns every row matching the accumulated WhereSql.
        /// </summary>
        public DataTable BindAllData(string BindCondition)
        {
            DataTable result = new DataTable();
            SetWhereSql(BindCondition);
            string SubSelSql = TempTableSql + SelectDataSql + FromAndJoinSql + WhereSql + OrderSql;

            ReturnCode ret = DataSource.Query(SubSelSql, null, result);

            if (ret.Code <= 0)
            {
                throw new Exception(ret.Summary);
            }

            return result;
        }

        #region 获取账单的备注
        /// <summary>
        /// 获取账单的备注
        /// </summary>
        /// <returns></returns>
        public string GetRemarks(string ids)
        {
            // Only builds T-SQL text and does not run it. It fills table variable @TempRemark with
            // the non-empty remarks of the given IDs.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendLine(" DECLARE @TempRemark TABLE(BillUsedID bigint,Remark varchar(1000)) ");
            builder.AppendLine(" INSERT INTO @TempRemark(BillUsedID,Remark) ");
            builder.AppendLine(" SELECT BillUsedID,Remark FROM Bill_BillUsedDetail WITH(NOLOCK) WHERE ISNULL(Remark,'') != '' ");
            // ids must be a non-empty comma list, otherwise "IN()" is invalid; BindDataNew passes
            // at least "0".
            builder.AppendLine(" AND BillUsedID IN(" + ids + ") ");
            builder.AppendLine("");

            return builder.ToString();
        }
        #endregion

        #region 获取SQL语句

        /// <summary>
        /// 账单收费项目权限
        /// </summary>
        /// <returns></returns>
        public string ChargeItemWhereSql()
        {
            string ChargeItemWhereSql = "";
            // NeedRoleCheck comes back 0 when any role of the user has rows in
            // System_RoleChargeItem, and 1 otherwise. The query always returns one row, so Rows[0]
            // exists.
            string userIdSql = " declare @count int " +
                                "\r\nset @count=1"+
                                "\r\nif exists(select 1 from System_RoleChargeItem WITH(NOLOCK) where roleid in (select roleid from system_roleuser WITH(NOLOCK) where userid = @UserID))" +
                                "\r\nbegin" +
                                "\r\nselect @count=0" +
                                "\r\nend\t" +
                                "\r\nselect @count as NeedRoleCheck";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable ChargeItemTable = new DataTable();
            ReturnCode rth = DataSource.Query(userIdSql, parameterList, ChargeItemTable);
            //根据ChargeItemTable中的ChargeItemID进行过滤掉不能操作的数据
            if (PublicFuction.CNullToInt(ChargeItemTable.Rows[0][0]) == 0)
            {
                // With role limits in place, rows pass only if they come from the deposit-detail
                // table, have no charge item, or carry an item granted to one of the user's roles.
                // Users whose roles have no configured items get no filter.
                ChargeItemWhereSql = ChargeItemWhereSql + " and (i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' or isnull(e.ChargeItemID,0)=0 or e.ChargeItemID in (select ChargeItemID from System_RoleChargeItem WITH(NOLOCK) where roleid in (select roleid from system_roleuser WITH(NOLOCK) where userid = " + SystemUsers.UserID +"))) \n";
            }

            return ChargeItemWhereSql;
        }

        /// <summary>
        /// 更新账单税务信息
        /// </summary>
        /// <param name="ids">账单使用ID 逗号分割</param>
        public void UpdateBillTaxInfo(string ids)
        {
            // Any failure is swallowed, so a failing tax update never stops the page query that
            // follows.
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@BillUserIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ids));
                // The IDs are passed as one comma-separated varchar for the stored procedure to
                // split.
                DataSource.RunProc("Charge_Bill_UpdateBillTaxInfo", parameterList);
            }
            catch (Exception)
            {
            }
        }
        #endregion

		#endregion
	}
}

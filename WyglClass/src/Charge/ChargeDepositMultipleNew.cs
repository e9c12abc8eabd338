/*
 * Reads charge deposits for a paged list, a full list or an export. A key query in GetBufferKeyNew
 * finds matching deposit IDs and caches the table in DataBuffer under BusinessKey. BindDataNew
 * then loads full rows for the IDs the base picks for one page, while BindAllDataNew loads every
 * match in a single statement. House scope comes from a recursive CTE over CRM_HouseInfo.ParentID,
 * seeded by the HouseID condition or by the current user's operator houses. When NeedRoleRight
 * returns true, the queries also limit ChargeID to items granted to the user's roles.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;

namespace WyglClass.Charge
{
	public class ChargeDepositMultipleNew : BelleRia.PaginationQuery
	{
		private bool IsHasHouse;

		/// <summary>
		/// When true, GetSelectDataSql returns the export column list, and both BindDataNew
		/// overloads reload SelectDataSql from it.
		/// </summary>
		public bool IsToExcel
		{
			get;
			set;
		}

		public ChargeDepositMultipleNew()
		{
			this.IsHasHouse = false;
		}

		/// <summary>
		/// The select registered here is the list form, because IsToExcel can only be set after
		/// construction and is still false. This is why BindDataNew re-reads the select when
		/// exporting.
		/// </summary>
		public ChargeDepositMultipleNew(string SessionID, string UserID)
		{
			this.IsHasHouse = false;
			this.UserID = UserID;
			this.DefineBusinessKey(string.Concat(SessionID, "_PRIMARYBUFFERKEY"));
			this.DefineSelectKeySql(this.GetSelectKeySql());
			this.DefineSelectDataSql(this.GetSelectDataSql());
			this.DefineFromAndJoinSql(this.GetFromAndJoinSql());
			this.DefineWhereSql(this.GetWhereSql());
			this.DefineOrderSql(this.GetOrderSql());
		}

		/// <summary>
		/// Keeps only digits, commas, spaces and hyphens, so the HouseID value can be placed in an
		/// IN list. For example, "12, 3a4" becomes "12, 34". If every character is removed, the
		/// result is "" and the CTE gets "in ()".
		/// </summary>
		private static string FilterIdList(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in value)
			{
				if (char.IsDigit(ch) || ch == ',' || ch == ' ' || ch == '-')
				{
					sb.Append(ch);
				}
			}
			return sb.ToString();
		}

		public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
		{
			// With Restart false the cached key table is reused; with true it is rebuilt from
			// BindCondition. TotalCount is the number of all matching keys, not only those on the
			// page.
			DataTable resultDT = this.GetBufferKeyNew(Restart, BindCondition);
			TotalCount = resultDT.Rows.Count;
			// The text that base.GetStringArray returns for this page and row count fills the IN
			// list, so the data query reads only the IDs it names.
			string RestrictSql = string.Concat("where a.ID in (", base.GetStringArray(resultDT, CurrPage, PageRows), ")\r\n");
			if (this.IsToExcel)
			{
				this.SelectDataSql = this.GetSelectDataSql();
			}
			DataTable dt;
			// NeedRoleRight runs a query of its own on each call.
			if (this.NeedRoleRight())
			{
				RestrictSql = string.Concat(new object[] { RestrictSql, " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = ", SystemUsers.UserID, ")) \n" });
			}
			string Sql = string.Concat(new object[] { this.SelectDataSql, this.FromAndJoinSql, RestrictSql, this.OrderSql });
			dt = new DataTable();
			ReturnCode sRet = DataSource.Query(Sql, null, dt);
			// A Code of zero or less from DataSource.Query is turned into an exception carrying
			// its Summary.
			if (sRet.Code <= 0)
			{
				throw new Exception(sRet.Summary);
			}
			return dt;
		}

		public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, string ConditionSql, out int TotalCount)
		{
			// Differs from the other overload in two ways. ConditionSql reaches only the key
			// query, and the role filter is kept in its own string placed after the ID
			// restriction.
			DataTable resultDT = this.GetBufferKeyNew(Restart, BindCondition, ConditionSql);
			TotalCount = resultDT.Rows.Count;
			string RestrictSql = string.Concat("where a.ID in (", base.GetStringArray(resultDT, CurrPage, PageRows), ")\r\n");
			if (this.IsToExcel)
			{
				this.SelectDataSql = this.GetSelectDataSql();
			}
			string RestrictSql2 = string.Empty;
			if (this.NeedRoleRight())
			{
				RestrictSql2 = string.Concat(new object[] { RestrictSql2, " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = ", SystemUsers.UserID, ")) \n" });
			}
			string Sql = string.Concat(new string[] { this.SelectDataSql, this.FromAndJoinSql, RestrictSql, RestrictSql2, this.OrderSql });
			DataTable dt = new DataTable();
			ReturnCode sRet = DataSource.Query(Sql, null, dt);
			if (sRet.Code <= 0)
			{
				throw new Exception(sRet.Summary);
			}
			return dt;
		}

		public DataTable BindAllDataNew(string BindCondition)
		{
			string Sql;
			DataTable dt = new DataTable();
			// The CTE text must lead the statement, because the IN subquery from GetBindAllSql
			// joins "cte". Its leading semicolon ends any earlier statement before WITH.
			Sql = string.Concat(new string[] { this.GetHouseCteSql(BindCondition), this.SelectDataSql, this.FromAndJoinSql, "where a.ID in (\r\n", this.GetBindAllSql(BindCondition), ")\r\n", this.OrderSql });
			ReturnCode sRet = DataSource.Query(Sql, null, dt);
			if (sRet.Code <= 0)
			{
				throw new Exception(sRet.Summary);
			}
			return dt;
		}

		public DataTable BindAllDataNew(string BindCondition, string ConditionSql)
		{
			DataTable dt = new DataTable();
			string HouseRestrict = "";
			Hashtable ht = new Hashtable();
			// Only the parsed condition table is used here; the returned where text is dropped.
			PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
			if (ht.ContainsKey("HouseID"))
			{
				HouseRestrict = string.Concat(HouseRestrict, ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (", FilterIdList(PublicFuction.CNullToStr(ht["HouseID"])), ") union all \t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ");
			}
			else
			{
				object str = HouseRestrict;
				HouseRestrict = string.Concat(new object[] { str, " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =", SystemUsers.UserID, "\tUNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    " });
			}
			// ConditionSql goes inside the IN subquery, after the where text and any role filter
			// that GetBindAllSql added.
			string Sql = string.Concat(new object[] { HouseRestrict, this.SelectDataSql, this.FromAndJoinSql, "where a.ID in (\r\n", this.GetBindAllSql(BindCondition), ConditionSql, ")\r\n", this.OrderSql });
			ReturnCode sRet = DataSource.Query(Sql, null, dt);
			if (sRet.Code <= 0)
			{
				throw new Exception(sRet.Summary);
			}
			return dt;
		}

		/// <summary>
		/// Seeds a recursive CTE with the filtered HouseID list, or with every house linked to the
		/// current user in CRM_OperatorHouse. It then repeatedly adds child houses through
		/// ParentID, so a seed ID brings in every house below it.
		/// </summary>
		private string GetHouseCteSql(string BindCondition)
		{
			Hashtable ht;
			PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
			if (ht.ContainsKey("HouseID"))
			{
				return string.Concat(";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (", FilterIdList(PublicFuction.CNullToStr(ht["HouseID"])), ") union all \t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ");
			}
			return string.Concat(new object[] { " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =", SystemUsers.UserID, "\tUNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    " });
		}

		private string GetBindAllSql(string BindCondition)
		{
			// SetWhereSql appends to WhereSql, so the text used here holds whatever WhereSql had
			// before this call plus the new bind filters.
			this.SetWhereSql(BindCondition);
			// The inner join on cte drops deposits whose house lies outside the CTE's house set.
			string Sql = string.Concat(new string[] { "select distinct a.ID\r\nfrom Wygl_Charge_ChargeDeposit a with (nolock) \r\ninner JOIN cte on cte.ID = a.HouseID\r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n", this.WhereSql, "\r\n" });
			if (this.NeedRoleRight())
			{
				Sql = string.Concat(new object[] { Sql, " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = ", SystemUsers.UserID, ")) \n" });
			}
			return Sql;
		}

		private string GetFromAndJoinSql()
		{
			// Subquery t picks, for each deposit, the highest ID among non-canceled detail rows
			// with the fixed SubjectCode. f is that detail row, and l, m and n follow its bill
			// link to BillNum. Deposits with no such detail still appear, with null detail and
			// bill columns.
			return "from Wygl_Charge_ChargeDeposit a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\nleft join Wygl_Rent_RentContract e  with (nolock) on a.ContractID = e.ID\r\nleft join CRM_HouseInfo d  with (nolock) on d.ID = a.HouseID\r\nLEFT JOIN ( \r\nSELECT MAX(ID) AS ID, MainID FROM dbo.Wygl_Charge_ChargeDepositDetail  with (nolock) \r\nWHERE ISNULL(IsCanceled,0) = 0 and SubjectCode='302000'  GROUP BY MainID ) t  ON a.ID=t.MainID LEFT JOIN Wygl_Charge_ChargeDepositDetail f  with (nolock) ON f.ID = t.ID \r\n left join Bill_BillDetailBusiness l   with (nolock) on l.TableName = 'Wygl_Charge_ChargeDepositDetail' and l.BusinessID = f.ID \r\n left join Bill_BillUsedDetail m   with (nolock) on m.ID = l.BillDetailID  \r\n left join Bill_BillUsed n   with (nolock) on n.ID = m.BillUsedID \r\n";
		}

		private string GetOrderSql()
		{
			return " order by a.CustomerID, a.ChargeID";
		}

		private string GetSelectDataSql()
		{
			if (this.IsToExcel)
			{
				// The export form uses Chinese column aliases as headings and leaves out the ID
				// columns.
				return "select b.CustomerName as 客户名称,d.HouseName as 房产,c.ParamValueName as 押金类型,Convert(varchar(19),a.AddDate,120) as 押金收取时间,isnull(a.AddSum,0) as 收取金额,Convert(varchar(19),a.SubtractDate,120) as 押金退还时间,isnull(a.SubtractSum,0) as 退还金额,a.Balance as 押金余额,n.BillNum as 票据号码, f.Remark as 备注 \r\n";
			}
			return "select distinct a.ID,a.HouseID,a.CustomerID,b.CustomerName,d.HouseName,a.ChargeID,c.ParamValueName ChargeName,isnull(a.AddSum,0) AddSum, a.Balance, isnull(a.SubtractSum,0) SubtractSum , Convert(varchar(19),a.AddDate,120) AddDate, Convert(varchar(19),a.SubtractDate,120) SubtractDate ,e.ContractID,f.OperatorDate,a.FrozenHangSum,n.BillNum ,f.Remark \r\n";
		}

		private string GetSelectKeySql()
		{
			return "select distinct a.ID, a.CustomerID, a.ChargeID\r\n";
		}

		private string GetWhereSql()
		{
			// Leaves out deposits whose AddSum plus FrozenHangSum is zero, with nulls read as 0.
			// For example, AddSum null and FrozenHangSum 0 sum to 0, so the row is dropped.
			return "where 1 = 1  and ( isnull(a.AddSum,0)+isnull(a.FrozenHangSum,0)<>0 ) ";
		}

		public override void SetWhereSql(string BindCondition)
		{
			Hashtable hashtables;
			this.WhereSql = string.Concat(this.WhereSql, PaginationQuery.GetStandardWhereSql(BindCondition, out hashtables));
			if (hashtables.ContainsKey("OperatorDate"))
			{
				// Compares the yyyy-mm-dd text of AddDate with the given value as strings, so the
				// value must use the same format for the test to follow date order. Quotes are
				// doubled first.
				this.WhereSql = string.Concat(this.WhereSql, " and  convert(varchar(10),a.AddDate,120)<= '", PublicFuction.CNullToStr(hashtables["OperatorDate"]).Replace("'", "''"), "'");
			}
			if (hashtables.ContainsKey("SubtractType"))
			{
				string str = hashtables["SubtractType"].ToString();
				if (str.Length > 0)
				{
					switch (int.Parse(str))
					{
						case 0:
							this.WhereSql = string.Concat(this.WhereSql, " and isnull(a.SubtractSum,0) = 0\r\n");
							break;
						case 1:
							this.WhereSql = string.Concat(this.WhereSql, " and a.Balance > 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n");
							break;
						case 2:
							this.WhereSql = string.Concat(this.WhereSql, " and a.Balance = 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n");
							break;
					}
				}
			}
			this.DefineWhereSql(this.WhereSql);
		}

		public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
		{
			DataTable dt = new DataTable();
			if (!Restart)
			{
				// "as" yields null when the stored value is not a DataTable, and that null is
				// returned.
				dt = DataBuffer.Instance.GetData(this.BusinessKey) as DataTable;
			}
			else
			{
				string RestrictSql = "";
				string HouseSql = "";
				if (this.NeedRoleRight())
				{
					RestrictSql = string.Concat(RestrictSql, " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = ", SystemUsers.UserID, ")) \n");
				}
				// SetWhereSql must run before the key text is assembled, since WhereSql is
				// embedded in it. GetStandardWhereSql is called again only to get the parsed field
				// table.
				this.SetWhereSql(BindCondition);
				Hashtable ht = new Hashtable();
				PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
				if (ht.ContainsKey("HouseID"))
				{
					HouseSql = string.Concat(HouseSql, ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID  in (", FilterIdList(PublicFuction.CNullToStr(ht["HouseID"])), ") union all \t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ");
				}
				else
				{
					string str = HouseSql;
					HouseSql = string.Concat(new object[] { str, " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =", SystemUsers.UserID, "\tUNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    " });
				}
				// Subquery t takes the highest-ID non-canceled detail for each house, customer and
				// charge, and c ties it back to this deposit so its Remark becomes a key column.
				// The bill joins f, g and h add no selected column.
				HouseSql = string.Concat(HouseSql, "select distinct a.ID, a.CustomerID, a.ChargeID,c.Remark \r\nfrom Wygl_Charge_ChargeDeposit a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\nLEFT JOIN ( \r\nSELECT MAX(ID) AS ID, PrecinctID,HouseID,CustomerID,ChargeID FROM dbo.Wygl_Charge_ChargeDepositDetail  with (nolock) \r\nWHERE ISNULL(IsCanceled,0) = 0 \r\nGROUP BY PrecinctID,HouseID,CustomerID,ChargeID \r\n) t ON a.HouseID = t.HouseID AND a.CustomerID = t.CustomerID AND a.ChargeID = t.ChargeID \r\ninner JOIN cte on cte.ID = a.HouseID\r\nLEFT JOIN Wygl_Charge_ChargeDepositDetail c  with (nolock) ON c.MainID = a.ID and c.ID=t.ID \r\nleft join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = c.ID\r\nleft join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\nleft join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n", this.WhereSql, RestrictSql, "\r\n");
				HouseSql = string.Concat(HouseSql, "order by a.CustomerID, a.ChargeID");
				ReturnCode sRet = DataSource.Query(HouseSql, null, dt);
				if (sRet.Code <= 0)
				{
					throw new Exception(sRet.Summary);
				}
				// The key table is cached for later calls with Restart false. The key select,
				// joins and where text are stored under BusinessKey plus "_CONDITION".
				DataBuffer.Instance.SetData(this.BusinessKey, dt);
				DataBuffer.Instance.SetData(string.Concat(this.BusinessKey, "_CONDITION"), this.SelectKeySql + this.FromAndJoinSql + this.WhereSql);
			}
			return dt;
		}

		public DataTable GetBufferKeyNew(bool Restart, string BindCondition, string ConditionSql)
		{
			DataTable dt = new DataTable();
			if (!Restart)
			{
				dt = DataBuffer.Instance.GetData(this.BusinessKey) as DataTable;
			}
			else
			{
				string HouseSql = "";
				this.SetWhereSql(BindCondition);
				Hashtable ht = new Hashtable();
				PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
				if (ht.ContainsKey("HouseID"))
				{
					HouseSql = string.Concat(HouseSql, ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (", FilterIdList(PublicFuction.CNullToStr(ht["HouseID"])), ") union all \t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ");
				}
				else
				{
					string str = HouseSql;
					HouseSql = string.Concat(new object[] { str, " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =", SystemUsers.UserID, "\tUNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    " });
				}
				// Every detail row of a deposit is joined here, and grouping keeps one row per
				// deposit with the largest Remark. ConditionSql follows the where text directly,
				// so it needs its own leading "and".
				HouseSql = string.Concat(HouseSql, "select a.ID, a.CustomerID, a.ChargeID, max(c.Remark) as Remark\r\nfrom Wygl_Charge_ChargeDeposit a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\ninner JOIN cte on cte.ID = a.HouseID\r\nLEFT JOIN Wygl_Charge_ChargeDepositDetail c  with (nolock) ON c.MainID = a.ID\r\nleft join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = c.ID\r\nleft join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\nleft join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n", this.WhereSql, ConditionSql, "\r\n");
				if (this.NeedRoleRight())
				{
					object htql = HouseSql;
					// This role filter tests the detail row's ChargeID, not the deposit's. It
					// comes before GROUP BY, so it removes rows before they are grouped.
					HouseSql = string.Concat(new object[] { htql, "and c.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = ", SystemUsers.UserID, ")) \n" });
				}
				HouseSql = string.Concat(HouseSql, "group by  a.ID, a.CustomerID, a.ChargeID  order by a.CustomerID, a.ChargeID");
				ReturnCode sRet = DataSource.Query(HouseSql, null, dt);
				if (sRet.Code <= 0)
				{
					throw new Exception(sRet.Summary);
				}
				DataBuffer.Instance.SetData(this.BusinessKey, dt);
				DataBuffer.Instance.SetData(string.Concat(this.BusinessKey, "_CONDITION"), this.SelectKeySql + this.FromAndJoinSql + this.WhereSql);
			}
			return dt;
		}

		public bool NeedRoleRight()
		{
			// @count starts at 1. If any of the user's roles has deposit-item rows, @count becomes
			// the number of the user's roles missing from System_RoleChargeDepositItem. The result
			// is true only when that count is 0. Roles 5 and 7 both listed give 0 and true; only 5
			// listed gives 1 and false; none listed leaves 1 and false.
			string Sql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeDepositItem with (nolock) )\r\nend\t\r\nselect @count as NeedRoleCheck";
			ParameterList paraList = new ParameterList();
			paraList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
			DataTable dt = new DataTable();
			DataSource.Query(Sql, paraList, dt);
			if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a where fragment from BindCondition and SubtractType alone and returns it,
		/// without changing WhereSql or calling DefineWhereSql. Unlike SetWhereSql, it adds no
		/// OperatorDate clause.
		/// </summary>
		public string SetBaseWhereSql(string BindCondition)
		{
			string wheresql = string.Empty;
			Hashtable hashtables;
			wheresql = string.Concat(wheresql, PaginationQuery.GetStandardWhereSql(BindCondition, out hashtables));
			if (hashtables.ContainsKey("SubtractType"))
			{
				string str = hashtables["SubtractType"].ToString();
				if (str.Length > 0)
				{
					// abs lets a negative SubtractSum count as a subtraction in cases 1 and 2.
					// Non-numeric text makes int.Parse throw.
					switch (int.Parse(str))
					{
						case 0:
							wheresql = string.Concat(wheresql, " and isnull(a.SubtractSum,0) = 0\r\n");
							break;
						case 1:
							wheresql = string.Concat(wheresql, " and a.Balance > 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n");
							break;
						case 2:
							wheresql = string.Concat(wheresql, " and a.Balance = 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n");
							break;
					}
				}
			}
			return wheresql;
		}
	}
}

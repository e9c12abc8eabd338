/*
 * Builds the SQL pieces for a paged list of charge deposits and passes them to the PaginationQuery
 * base through its Define methods. The constructor registers the key, data, from/join, where and
 * order fragments under a business key made from the session ID. SetWhereSql later extends the
 * where text from a bind condition string. Rows are limited to houses linked to the given operator
 * through CRM_OperatorHouse.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Collections;
using System.Web;

namespace WyglClass.Charge
{
	public class ChargeDepositMultiple : BelleRia.PaginationQuery
	{
		private string UserID = string.Empty;

		public ChargeDepositMultiple(string SessionID, string UserID)
		{
			this.UserID = UserID;
			this.DefineBusinessKey(string.Concat(SessionID, "_PRIMARYBUFFERKEY"));
			this.DefineSelectKeySql(this.GetSelectKeySql());
			this.DefineSelectDataSql(this.GetSelectDataSql());
			this.DefineFromAndJoinSql(this.GetFromAndJoinSql());
			this.DefineWhereSql(this.GetWhereSql());
			this.DefineOrderSql(this.GetOrderSql());
		}

		private string GetFromAndJoinSql()
		{
			// The z join matches an operator house that lies below house y or sits on y's ancestor
			// path. SetWhereSql's OperatorCode test then keeps only rows reached that way.
			return "from Wygl_Charge_ChargeDeposit a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\nleft join CRM_HouseInfo d  with (nolock) on d.ID = a.HouseID\r\nleft join Wygl_Tenement_Sales x  with (nolock) on x.CustomerID = a.CustomerID\r\nleft join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\nleft join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";
		}

		private string GetOrderSql()
		{
			return " order by a.CustomerID, a.ChargeID";
		}

		private string GetSelectDataSql()
		{
			return "select distinct a.ID, a.CustomerID, b.CustomerName, d.HouseName, a.ChargeID, c.ParamValueName ChargeName, isnull(a.AddSum,0) AddSum, a.Balance, isnull(a.SubtractSum,0) SubtractSum , Convert(varchar(19),a.AddDate,120) AddDate, Convert(varchar(19),a.SubtractDate,120) SubtractDate\r\n";
		}

		private string GetSelectKeySql()
		{
			return "select distinct a.ID, a.CustomerID, a.ChargeID\r\n";
		}

		private string GetWhereSql()
		{
			return "where 1 = 1 ";
		}

		public override void SetWhereSql(string BindCondition)
		{
			Hashtable hashtables;
			// Appends to whatever WhereSql already holds. The constructor sets it to "where 1 = 1
			// ", so each added clause can begin with "and".
			this.WhereSql = string.Concat(this.WhereSql, PaginationQuery.GetStandardWhereSql(BindCondition, out hashtables));
			if (hashtables.ContainsKey("HouseID"))
			{
				// Matches the house itself or any of its ancestors. For example, AncestorID
				// "|1|4|" with ID 9 gives "|1|4|9|", which matches a HouseID of 4 or 9. Single
				// quotes are doubled before embedding.
				this.WhereSql = string.Concat(this.WhereSql, " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|", hashtables["HouseID"].ToString().Replace("'", "''"), "|%'\r\n");
			}
			this.WhereSql = string.Concat(this.WhereSql, " and z.OperatorCode = ", this.UserID, "\r\n");
			if (hashtables.ContainsKey("SubtractType"))
			{
				string str = hashtables["SubtractType"].ToString();
				if (str.Length > 0)
				{
					// int.Parse throws on non-numeric text, and numbers other than 0, 1 and 2 add
					// no clause. 0 keeps deposits with nothing subtracted, 1 keeps those with a
					// nonzero SubtractSum and a positive balance, and 2 keeps those with a nonzero
					// SubtractSum and a zero balance.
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
	}
}

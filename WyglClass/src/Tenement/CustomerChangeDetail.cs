/*
 * Loads a customer's change-history rows, newest first, with the operator's user name joined in,
 * and maps them to CustomerChangeDetailEntity objects. Query filters by one clue/business ID and
 * customer ID through bound parameters; QueryByCondition accepts any extra SQL predicate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
	public class CustomerChangeDetail
	{        
		public NSList<CustomerChangeDetailEntity> QueryByCondition(string condition, ParameterList param)
		{
			string sqlstr = @"select a.CustomerID,a.ChangeDetail,a.OpDate,a.UserID,a.BusinessID,a.InitialValue, uOpUserName.UserName" +
 @"  as OpUserName from Wygl_Tenement_CustomerChangeDetail a with(nolock) " +
 @"  left join  System_Users uOpUserName with(nolock) on  uOpUserName.UserID = a.UserID " +
 @"  left join  Sales_CustomerClue cc with(nolock) " +
 @"  on  cc.CustomerID = a.CustomerID and cc.ID=a.BusinessID " +
 @"  where 1=1";

			// The condition is appended raw after "where 1=1 and", so it must use the aliases a,
			// uOpUserName or cc; cc adds no output columns but can be referenced there.
			if (!String.IsNullOrEmpty(condition))
			{
				sqlstr += " and " + condition;
			}
			sqlstr += " order by OpDate desc";

			DataTable dt = new DataTable();
			DataSource.Query(sqlstr, param, dt);
			return new NSList<CustomerChangeDetailEntity>(dt);
		}

		public NSList<CustomerChangeDetailEntity> Query(long clueID, long customerID)
		{
			ParameterList paramList = new ParameterList();
			paramList.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
			paramList.addParameter("@BusinessID", SqlDbType.BigInt, 0, clueID);
			return QueryByCondition("  a.BusinessID=@BusinessID and a.CustomerID=@CustomerID", paramList);
		}
	}
}

/*
 * Lists rent contract records with owner and tenant names, tenant identity and contact details,
 * and the change that produced each record. QueryModifyHistory reuses Query with a fixed filter
 * for one contract.
 */
using System.Data;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Rent
{
    public class Rent_RentContract_Contract
    {
        public System.Data.DataTable Query(string strWhere)
        {
            StringBuilder sbSql = new StringBuilder();
            // distinct is needed because the join to RentContractHouse repeats a contract once per
            // house while selecting none of that table's columns.
            sbSql.AppendLine(" select distinct A.*,");
            // Status codes 1 to 4 map to not enabled, in progress, terminated and expired; any
            // other value yields NULL.
            sbSql.AppendLine("  case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName,");
            sbSql.AppendLine("  B.CustomerName as OwnerCustomerName,C.CustomerName as RentCustomerName,J.IDType as rentIDType,J.IDNumber as rentIDNumber,");
            sbSql.AppendLine("  J.HomePhone as RentHomePhone,J.MobilePhone as RentMobilePhone,J.MailAddress as RentMailAddress,k.OperatorDate,k.Remark as Reason ,l.UserName as OperatorUserName");
            sbSql.AppendLine("from Wygl_Rent_RentContract_Contract  A");
            sbSql.AppendLine("     left join Wygl_Tenement_CustomerInfo B on a.OwnerCustomerId=B.ID");
            sbSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c on a.RentCustomerId=c.ID");
            sbSql.AppendLine("     left join Wygl_Rent_RentContractHouse d on a.ID=d.contractID");
            sbSql.AppendLine("     left join Wygl_Tenement_IndividualInfo  j on a.RentCustomerId =j.CustomerID");
            sbSql.AppendLine("     left join Wygl_Rent_RentContractChangeDetail  k on a.ContractChangeDetailID =k.ID");
            sbSql.AppendLine("     left join system_users l on k.OperatorUserID=l.UserID    ");
            sbSql.AppendLine(" where 1=1  ");
            sbSql.AppendLine(strWhere);
            sbSql.AppendLine("order by A.ContractChangeDetailID");
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        public System.Data.DataTable QueryModifyHistory(string contractID)
        {
            // The ID is parsed as a long before it goes into the filter, and OperateType=2 limits
            // the rows to that operation type, ordered by change detail.
            return Query(" and A.ID="+long.Parse(contractID.Trim())+" and OperateType=2");
        }
    }
}

/*
 * Reads and deletes the charge lines attached to rent contracts. Query adds the caller's filter
 * text after a fixed where 1=1, so the filter must begin with and or another joiner. Each row
 * carries the charge standard name and the owning contract's status.
 */
using System.Text;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using WyglClass.Tenement;

namespace WyglClass.Rent
{
    public class RentContractCharge
    {
        public System.Data.DataTable Query(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select A.*,D.ChargeName,B.ContractStatus  ");
            strSql.AppendLine(" from Wygl_Rent_RentContractCharge A");
            strSql.AppendLine("     left join  Wygl_Charge_ChargeStandard D  on A.ChargeID=D.ID");
            strSql.AppendLine("     left join  Wygl_Rent_RentContract B on A.ContractID=B.ID ");
            strSql.AppendLine(" where 1=1 ");
            // strWhere is inserted as given, so an empty string returns every charge line.
            strSql.AppendLine(strWhere);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        public ReturnCode Delete(string id)
        {
            string strSql = "Delete from Wygl_Rent_RentContractCharge where ID =@ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(strSql, param);
        }
    }
}

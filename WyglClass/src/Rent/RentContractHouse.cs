/*
 * Reads and deletes the houses attached to rent contracts and builds related listings. Query joins
 * each contract-house row to its house, room area, charge standard and contract. GetUniqueHouse
 * lists each distinct house of one contract with a shortened name and a main-house flag. Delete
 * hands the work to a stored procedure with the session user. The transfer bill comes from another
 * procedure, with its phone columns passed through CustomerInfo.DecryptPhone.
 */
using System.Text;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using WyglClass.Tenement;


namespace WyglClass.Rent
{
    public class RentContractHouse
    {
        public System.Data.DataTable Query(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select A.*,B.HouseName,D.ChargeName,E.ContractStatus,E.ContractType ,E.MainHouseID,c.chargeArea ");
            strSql.AppendLine(" from Wygl_Rent_RentContractHouse A");
            strSql.AppendLine("     left join Crm_HouseInfo B on A.houseId=B.id");
            // The room join is on HouseID, so a house with several room rows yields one result row
            // per room.
            strSql.AppendLine("     left join Crm_roomInfo C on A.HouseID=C.HouseID ");
            strSql.AppendLine("     left join  Wygl_Charge_ChargeStandard D  on A.ChargeID=D.ID");
            strSql.AppendLine("     Left join  Wygl_Charge_ChargeItem F On D.ChargeItemID=F.ID ");
            strSql.AppendLine("     left join  Wygl_Rent_RentContract E  on A.ContractID=E.ID");
            strSql.AppendLine(" where 1=1 ");
            strSql.AppendLine(strWhere);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        public System.Data.DataTable GetUniqueHouse(string contractId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("declare @MainHouseID bigint ");
            // The main house is read first so each listed house can be compared with it.
            strSql.AppendLine("select @MainHouseID=mainhouseID from Wygl_Rent_RentContract where ID=@ContractID");
            strSql.AppendLine("");
            strSql.AppendLine("select A.ID as HouseID,A.houseName as FullHouseName,");
            // The name is cut after its first separator. 'A->B' gives 'B', because the first '-'
            // starts '->' and two characters are skipped. 'A-B->C' gives 'B->C', because the first
            // '-' is a plain dash. A name with '>' but no '-' is cut after the '>'.
            strSql.AppendLine("     case when charIndex('-',A.houseName)>0 and charIndex('->',A.houseName)=charIndex('-',A.houseName)"
                              +"      then substring(A.houseName,charIndex('-',A.houseName)+2,999)");
            strSql.AppendLine("         when charIndex('-',A.houseName)>0 and charIndex('->',A.houseName)<>charIndex('-',A.houseName)"
                              +"   then substring(A.houseName,charIndex('-',A.houseName)+1,999)");
            strSql.AppendLine("         when charIndex('>',A.houseName)>0      "
                              +" then substring(A.houseName,charIndex('>',A.houseName)+1,999)");
            strSql.AppendLine("         else A.houseName end as houseName,");
            strSql.AppendLine("     B.ChargeArea,@MainHouseID as MainHouseId,");
            // Marks the main house with 是 and every other house with 否.
            strSql.AppendLine("     case a.ID when @MainHouseID then '是' else '否' end as IsMainHouse");
            strSql.AppendLine("from Crm_HouseInfo a");
            strSql.AppendLine("     left join Crm_roomInfo B on A.ID=B.HouseID");
            strSql.AppendLine("where A.ID in");
            strSql.AppendLine("(");
            // distinct makes each house appear once even if the contract has several rows for it.
            strSql.AppendLine("     select distinct houseID from Wygl_Rent_RentContractHouse where contractID=@ContractID");
            strSql.AppendLine(")");
            ParameterList param = new ParameterList();
            param.addParameter("@ContractID", SqlDbType.BigInt, 8, contractId);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql.ToString(), param, dt);
            return dt;
        }

        public ReturnCode Delete(long id)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@RentContractHouseID", SqlDbType.BigInt, 8, id);
            // The session UserID goes to the procedure together with the row ID.
            parm.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"]);

            ReturnCode ret = DataSource.RunProc("Rent_RentContractHouseDelete",parm);
            return ret;
        }

        /// <summary>
        /// Returns SQL text that copies each listed row's ID, HouseID and per-period amount into
        /// the operation log, with the session user, client IP and the operateName prefix. It does
        /// not run the SQL.
        /// </summary>
        private string GetRentContractHouseLog(string operateName,string id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" insert into System_OperationLog(userID,operatorDate,Ip,summary)");
            strSql.AppendLine("  select "+HttpContext.Current.Session["UserID"].ToString() +",getDate(),'"+HttpContext.Current.Request.UserHostAddress+"'");
            strSql.AppendLine("         ,'" + operateName + "租赁合同租金/收费, ID:'+cast(Id as varchar(50))+',HouseID:'+cast(HouseID as varchar(50))+',每期金额:'+cast(PreCycBalcnce as varchar(50))");
            strSql.AppendLine("  from Wygl_Rent_RentContractHouse where ID in(" + ToIdList(id) + ")");
            return strSql.ToString();
        }

        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = long.Parse(parts[i].Trim()).ToString();
            return string.Join(",", parts);
        }

        /// <summary>
        /// 租客转户打印的租金账单
        /// </summary>
        /// <param name="contractIds"></param>
        /// <returns></returns>
        public System.Data.DataTable RentCustomerTransferBill(string contractIds)
        {
            ParameterList param = new ParameterList();

            // All contract IDs are passed as one varchar of up to 500 characters.
            param.addParameter("@ContractIds", SqlDbType.VarChar,500, contractIds);

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.RunProc("Rent_RentCustomerTransferBill", param, dt);
            return new CustomerInfo().DecryptPhone(dt, new string[] { "RentHomePhone", "RentMobilePhone" });
        }
    }
}

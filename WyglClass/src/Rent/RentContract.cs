/*
 * Builds and runs the SQL for rent and property-service contracts: list and report queries, yes/no
 * checks, and the multi-statement scripts that create or edit a contract with its tenant, houses,
 * charges and profit levels. Reads go through DataSource.Query, with the session's UserID bound as
 * @UserID so rows are limited to houses reachable from that operator's CRM_OperatorHouse entries,
 * and phone columns then pass through DecryptPhone. Create and edit calls turn client strings into
 * statements, with '№' between records, '§' between fields and '∝' between a name and its value,
 * and join them into one batch. That batch opens a transaction, writes the customer first so
 * @MaxID exists, then the contract and its house rows, then the profit rows that look up those
 * house rows, and commits before calling Rent_ContractCharge. Modify, stop, unstop, delete and
 * audit are handed to stored procedures, and some of their negative return codes are turned into
 * Chinese messages in ReturnCode.Summary.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ICSharpCode.SharpZipLib.Zip;
using WyglClass.Rent;



namespace WyglClass.Rent
{
    /// <summary>
    /// Holds no fields, so each call builds its SQL from its arguments and from
    /// HttpContext.Current.Session["UserID"]. Any method that reads the session needs a live web
    /// request whose session holds UserID, or the ToString call on it throws.
    /// </summary>
    public class RentContract
    {
        #region 查询
        /// <summary>
        /// Returns one row per contract visible to the current operator, with names, contact data
        /// and Chinese status labels, optionally limited to houses under AncestorHouseID. The joins
        /// to contract houses, charge standards and charge items can multiply rows, and the
        /// distinct folds those copies back into one row per contract.
        /// </summary>
        public DataTable Query(string strWhere, string AncestorHouseID)
        {
            // Null or empty becomes "0", which leaves out the subtree clause below. @AncestorID is
            // still bound with this value because the parameter list is built the same way in both
            // cases.
            AncestorHouseID = string.IsNullOrEmpty(AncestorHouseID) ? "0" : AncestorHouseID;
            StringBuilder strSql = new StringBuilder();

            // HasNext is 1 when NextContractID joins to a contract that still exists and 0
            // otherwise, including when NextContractID is null.
            strSql.AppendLine(" select distinct A.*,c.CustomerKind,case when isnull(z.ID,0)>0 then 1 else 0 end HasNext,--K.*,K.ID as RentStandardID,,");
            // The status codes 1 to 4 map to not enabled, executing, terminated and expired, and
            // IsChecked 0, 1 and 2 map to pending, passed and failed. Codes outside these give
            // NULL because the CASE has no ELSE.
            strSql.AppendLine("case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName,");
            strSql.AppendLine("case a.IsChecked when 0 then '待审核' when 1 then '通过' when 2 then '未通过' end as IsCheckedName, ");
            strSql.AppendLine("B.CustomerName as OwnerCustomerName,C.CustomerName as RentCustomerName,h.houseName as MainHouseName,");
            // CustomerKind '1' takes contact data from the individual record j. Any other kind
            // takes it from the group record j2, so a group tenant gets rentIDType 0 and an empty
            // rentIDNumber.
            strSql.AppendLine("case when c.CustomerKind='1' then J.HomePhone else j2.LinkPhone end as RentHomePhone,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.MobilePhone else J2.LinkMobilePhone end as RentMobilePhone,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.MailAddress else J2.MailAddress end as RentMailAddress,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.LinkMan else J2.LinkMan end as RentLinkMan,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.IDType else 0 end as rentIDType,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.IDNumber else '' end as rentIDNumber,");
            strSql.AppendLine("case when c.CustomerKind='1' then A.RentShopLicense else J2.Licence  end as Licence,   ");
            // PreCycBalcnce and YearBalance come back as literal 0.0 columns, not values read from
            // a table.
            strSql.AppendLine("a.RentArea chargeArea, 0.0 as PreCycBalcnce ,0.0 as YearBalance");

            strSql.AppendLine(" from Wygl_Rent_RentContract A WITH(NOLOCK) ");
            strSql.AppendLine(" left join Wygl_Tenement_CustomerInfo B WITH(NOLOCK) on a.OwnerCustomerId=B.ID");
            strSql.AppendLine(" left join Wygl_Tenement_CustomerInfo c WITH(NOLOCK) on a.RentCustomerId=c.ID");
            strSql.AppendLine(" left join CRM_HouseInfo h WITH(NOLOCK) on a.MainHouseID =h.ID   ");
            strSql.AppendLine(" left join Wygl_Rent_RentContractHouse d WITH(NOLOCK) on a.ID=d.contractID");
            strSql.AppendLine(" left join Wygl_Tenement_IndividualInfo j WITH(NOLOCK) on a.RentCustomerId =j.CustomerID");
            strSql.AppendLine(" left join Wygl_Tenement_GroupInfo j2 WITH(NOLOCK) on a.RentCustomerId =j2.CustomerID");
            strSql.AppendLine(" left join Wygl_Charge_ChargeStandard st WITH(NOLOCK) on d.ChargeID=st.ID");
            strSql.AppendLine(" left join Wygl_Charge_ChargeItem item WITH(NOLOCK) on st.ChargeItemID=item.ID");
            strSql.AppendLine(" left join Wygl_Rent_RentContract z WITH(NOLOCK) on a.NextContractID = z.ID");
            // These inner joins need a contract house row and a matching house, so a contract with
            // no houses is dropped even though d itself is a left join.
            strSql.AppendLine(" inner join CRM_HouseInfo e WITH(NOLOCK) on d.HouseID = e.ID \r\n");
            // A house is visible when its AncestorID path starts with the operator's AncestorID
            // plus the assigned HouseID and a '|'. For example, f.AncestorID '|1|' and f.HouseID 5
            // build the pattern '|1|5|%', which matches a house whose AncestorID is '|1|5|12|'.
            strSql.AppendLine(" inner join CRM_OperatorHouse f WITH(NOLOCK) on e.AncestorID like f.AncestorID+ convert(varchar(20),f.HouseID)+'|' +'%' \r\n");
            strSql.AppendLine(" where 1=1  and f.OperatorCode = @UserID \r\n");
            if (AncestorHouseID != "0")
            {
                // Keeps only house rows that sit under @AncestorID: either the path contains
                // '|ID|' or the house is the node itself. Contract columns are then reported for
                // contracts that have at least one such house.
                strSql.AppendLine(" and d.houseID in(");
                strSql.AppendLine(" (");
                strSql.AppendLine("     select ID from crm_houseinfo WITH(NOLOCK) ");
                strSql.AppendLine("     where AncestorID like '%|'+ @AncestorID +'|%'  or ID=@AncestorID ");
                strSql.AppendLine(" ))");
            }
            // strWhere is added word for word after the generated conditions, so it must begin
            // with a connector such as 'and' and use the aliases above (A, B, c, d, e and so on).
            // An empty string adds nothing.
            strSql.AppendLine(strWhere);
            strSql.AppendLine("order by A.ContractId desc");

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@AncestorID", SqlDbType.VarChar, 32, AncestorHouseID);
            // The session value goes in as text and the parameter type is BigInt. A missing UserID
            // throws here, before anything is sent to the database.
            paraList.addParameter("@UserID",SqlDbType.BigInt,0,HttpContext.Current.Session["UserID"].ToString());
            
            DataTable dt = new DataTable();

            DataSource.Query(strSql.ToString(), paraList,dt);

            // DecryptPhone changes the rows of dt in place and hands the same table back.
            return DecryptPhone(dt);
        }

        /// <summary>
        /// Swaps the stored RentMobilePhone and RentHomePhone values for their decrypted text.
        /// Empty stored values are skipped, and a value stays as stored when decryption returns
        /// empty text. Both columns must exist in the table, because reading a missing column
        /// through the DataRow indexer throws. strDecryptedPhone is reused across rows, but it is
        /// always reassigned before it is read.
        /// </summary>
        private DataTable DecryptPhone(DataTable dtCustomer)
        {
            string strDecryptedPhone = "";
            foreach ( DataRow dr in dtCustomer.Rows)
            {
                if(!string.IsNullOrEmpty(dr["RentMobilePhone"].ToString()))
                {
                        strDecryptedPhone = PublicFuction.Decrypt(dr["RentMobilePhone"].ToString());
                        if(!string.IsNullOrEmpty(strDecryptedPhone))
                            dr["RentMobilePhone"] = strDecryptedPhone;
                }
                
                
                if (!string.IsNullOrEmpty(dr["RentHomePhone"].ToString()))
                {
                    strDecryptedPhone = PublicFuction.Decrypt(dr["RentHomePhone"].ToString());
                    if(!string.IsNullOrEmpty(strDecryptedPhone))
                        dr["RentHomePhone"] = strDecryptedPhone;
                }

            }
            return dtCustomer;
        }

        /// <summary>
        /// Returns one row per contract house, with no distinct, for reports. Each row adds house
        /// pricing and cycle data, charge-standard name, remaining days and charge totals summed
        /// per contract from Wygl_Charge_CustomerChargeDetail. Because the totals are per contract,
        /// they repeat on every house row of the same contract.
        /// </summary>
        public DataTable QueryForReport(string strWhere, string AncestorHouseID)
        {
            AncestorHouseID = string.IsNullOrEmpty(AncestorHouseID) ? "0" : AncestorHouseID;
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(" select  A.*,");
            strSql.AppendLine("  case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName,");
            strSql.AppendLine("  B.CustomerName as OwnerCustomerName,C.CustomerName as RentCustomerName,J.IDType as rentIDType,J.IDNumber as rentIDNumber,a.RentArea ContRentArea,");
            strSql.AppendLine("  case when  c.CustomerKind='1' then J.HomePhone else j2.LinkPhone end as RentHomePhone,");
            strSql.AppendLine("  case when\tc.CustomerKind='1' then J.MobilePhone else J2.LinkMobilePhone  end as RentMobilePhone,");
            strSql.AppendLine("  case when  c.CustomerKind='1' then J.MailAddress else J2.MailAddress end as RentMailAddress,");
            // RemainDays counts days from now to the contract end date, so it goes negative once
            // the end date has passed.
            strSql.AppendLine("  datediff(day,getDate(),A.endDate) as RemainDays,");
            strSql.AppendLine("  g.chargeArea,e.houseName ,d.ID RentContractHouseID, d.Price,d.RentBalance HouseRentBalance,d.BeginDate HouseBeginDate,d.EndDate HouseEndDate,d.PaidCycBalanceType as HousePaidCycBalanceType ,d.PreCycBalcnce as HousePreCycBalcnce,d.PaidCyc as HousePaidCyc, ");
            // Payment cycle codes 1 to 4 read monthly, quarterly, yearly and half-yearly. Calc
            // unit codes 1 to 3 read day, month and year. Calc type 1 is per square metre and 2 is
            // per item. Unknown codes give NULL.
            strSql.AppendLine("  case d.PaidCycType when 1 then '月付' when 2 then '季付' when 3 then '年付' when 4 then '半年付' end as HousePaidCycTypeName,");
            strSql.AppendLine("  case d.CalcUnit when 1 then '日' when 2 then '月' when 3 then '年' End as HouseCalcUnit,   ");
            strSql.AppendLine("  case d.CalcType when 1 then '㎡' when 2 then '个' End as HouseCalcType,st.ChargeName as HouseChargeName,");
            // leftChargeSum is TotalBalanceBeforeDiscount minus paid minus discount. Missing
            // detail rows count as 0, so 12000 before discount, 8000 paid and 500 discount gives
            // 3500.
            strSql.AppendLine("  isnull(i.paidChargeSum,0) as paidChargeSum,isnull(i.discountChargeSum,0) discountChargeSum, a.TotalBalanceBeforeDiscount-isnull(i.paidChargeSum,0)-isnull(i.discountChargeSum,0) as leftChargeSum");
            strSql.AppendLine("  ");
            strSql.AppendLine("from Wygl_Rent_RentContract  A");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo B on a.OwnerCustomerId=B.ID");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c on a.RentCustomerId=c.ID");
            strSql.AppendLine("     left join Wygl_Rent_RentContractHouse d on a.ID=d.contractID");
            strSql.AppendLine("     left join Wygl_Tenement_IndividualInfo  j on a.RentCustomerId =j.CustomerID");
            strSql.AppendLine("     left join Wygl_Tenement_GroupInfo  j2 on a.RentCustomerId =j2.CustomerID");


            // As in Query, the inner joins on e and f drop contracts with no house rows or no
            // house visible to the operator.
            strSql.AppendLine("     inner join CRM_HouseInfo e on d.HouseID = e.ID \r\n");
            strSql.AppendLine("     inner  join CRM_OperatorHouse f on e.AncestorID like f.AncestorID+ convert(varchar(20),f.HouseID)+'|' +'%' \r\n");
            strSql.AppendLine("     left join CRM_roomInfo g on d.houseID=g.houseID");
            strSql.AppendLine("     left join ( select ContractId, sum(ActualChargeSum) as ActualChargeSum ,sum(paidChargeSum) as PaidChargeSum,sum(Discount) as DiscountChargeSum ");
            strSql.AppendLine("                 from Wygl_Charge_CustomerChargeDetail  group by ContractId ");
            strSql.AppendLine("               )  i on A.id=i.ContractID ");
            strSql.AppendLine("     left join Wygl_Charge_ChargeStandard st on st.ID=d.ChargeID");

            strSql.AppendLine(" where 1=1  and f.OperatorCode = @UserID \r\n");
            if (AncestorHouseID != "0")
            {
                // Unlike Query, this filters by contract: a contract with any house under
                // @AncestorID keeps all its house rows, including houses outside that subtree.
                strSql.AppendLine(" and A.ID in(");
                strSql.AppendLine(" (");
                strSql.AppendLine("     select m.ContractID from Wygl_Rent_RentContractHouse  m ");
                strSql.AppendLine("         \tinner join  crm_houseinfo n on n.ID= m.houseID ");
                strSql.AppendLine("     where  n.AncestorID like '%|'+ @AncestorID +'|%'  or n.ID=@AncestorID  ");
                strSql.AppendLine(" )           )");
            }
            strSql.AppendLine(strWhere);
            // Rows are sorted by the house OrderStr first, so a contract's houses can appear apart
            // from each other when other contracts' houses sort between them.
            strSql.AppendLine("order by e.OrderStr, A.ContractId desc");

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@AncestorID", SqlDbType.VarChar, 32, AncestorHouseID);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

            DataTable dt = new DataTable();

            DataSource.Query(strSql.ToString(), paraList, dt);

            return DecryptPhone( dt);
        }

        public DataTable Query(string strWhere)
        {
            // An empty AncestorHouseID turns into "0" inside the two-argument overload, so no
            // subtree filter is applied.
            return Query(strWhere, "");
        }
        ///<param="groupByPrecinct">ture:按小区</param>
        public DataTable Summary(string strWhere, bool groupByPrecinct)
        {
            // Counts contracts and totals charge area, receivable, paid and deposit, grouped by
            // status and, when groupByPrecinct is true, also by precinct. No @UserID condition is
            // added, so any operator restriction has to be supplied in strWhere.
            StringBuilder strSql = new StringBuilder();

            if (groupByPrecinct)
            {
                strSql.AppendLine("select a.PrecinctID,b.HouseName,");
            }
            else
            {
                // Without precinct grouping, each status gets a single row labelled PrecinctID 0
                // with the all-precincts name.
                strSql.AppendLine("select  0 as PrecinctID,'所有小区' as  HouseName,");
            }


            strSql.AppendLine("Count(a.ID) as ContractCount,isnull(sum(j.chargeArea),0) as chargeArea, ");
            strSql.AppendLine("      isnull(sum(I.ActualChargeSum),0) as ActualChargeSum ,isnull(sum(I.paidChargeSum),0) as paidChargeSum,");
            // leftChargeSum is the summed ActualChargeSum minus the summed paidChargeSum, with
            // missing detail rows treated as 0. For example, 50000 actual and 42000 paid gives
            // 8000.
            strSql.AppendLine("      isnull(sum(I.ActualChargeSum),0)-isnull(sum(I.paidChargeSum),0) as leftChargeSum,ContractStatus,");
            strSql.AppendLine("      case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName");
            strSql.AppendLine("      ,sum(isnull(a.DepositBalance,0)) DepositBalance   ");
            strSql.AppendLine("from ");
            // strWhere sits inside this derived table after 'where 1=1', so it can refer only to
            // Wygl_Rent_RentContract columns through alias a. It must start with a connector such
            // as 'and'.
            strSql.AppendLine("     (select ID,PrecinctID,ContractStatus,DepositBalance from \tWygl_Rent_RentContract a where 1=1\t" + strWhere + ") a");
            strSql.AppendLine("     left join Crm_houseInfo b on a.PrecinctID = b.ID");
            strSql.AppendLine("     left join ( select ContractId, sum(ActualChargeSum) as ActualChargeSum ,sum(paidChargeSum) as PaidChargeSum ");
            strSql.AppendLine("                 from Wygl_Charge_CustomerChargeDetail  group by ContractId ");
            strSql.AppendLine("               )  i on A.id=i.ContractID ");
            strSql.AppendLine("");
            // Charge area is summed per contract from every contract house joined to its room row,
            // and houses without a room row add nothing.
            strSql.AppendLine("     left join ( select ContractId ,Sum(ChargeArea) as ChargeArea from  Wygl_Rent_RentContractHouse m,Crm_RoomInfo n ");
            strSql.AppendLine("                 where M.HouseID=n.HouseID group by ContractId  ");
            strSql.AppendLine("               ) j on A.id=j.ContractID   ");
            if (groupByPrecinct)
            {
                strSql.AppendLine("group by a.PrecinctID,b.HouseName,a.ContractStatus");
            }
            else
            {
                strSql.AppendLine("group by a.ContractStatus");
            }
            strSql.AppendLine("having 1=1 ");
            strSql.AppendLine("");

            DataTable dt = new DataTable();

            // The query has no parameters, so null is passed as the parameter list.
            DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }
        #endregion

        #region 新建
        /// <summary>
        /// 无租户
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht)
        {
            // Inserts only the contract row: no tenant, houses or charges. GetInsertSql adds
            // OperatorUserID and ContractStatus to ht, so ht must not already hold those keys,
            // because Hashtable.Add throws on a duplicate key. It also means the same table cannot
            // be passed in twice.
            string insertSql = GetInsertSql(ht);
            ReturnCode rt = DataSource.Execute(insertSql);
            return rt;

        }

        /// <summary>
        /// 有租户
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strHouseIds">已生成附加费合同的房产</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit)
        {
            // Seven or more '§' fields means the caller sent a customer record to create or
            // update. RentCustomerID then becomes the literal "@MaxID", which GetRentCustomerSql
            // declares and sets. Remove does nothing when the key is absent, so the following Add
            // never collides.
            if (strRentCustomer.Split('§').Length >=7)     //已经有租户，RentCustomerID=@MaxID
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }
            
            StringBuilder strSql = new StringBuilder();
            // Every statement up to Commit runs in one batch inside one transaction, sent by a
            // single Execute call at the end.
            strSql.AppendLine("Begin Transaction");        //开事务
            // Customer statements come first so @MaxID is declared and set before the contract
            // insert refers to it. With fewer than seven fields this adds nothing, and
            // RentCustomerID keeps the caller's value.
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            // GetInsertSql quotes every value, so "@MaxID" arrives as a string literal. The
            // Replace strips the quotes so the SQL variable is used instead.
            strSql.AppendLine(GetInsertSql(ht).Replace("'@MaxID'", "@MaxID"));      //包含租赁合同的RentCustomerID字段，如果是新建是传入的参数是"@MaxID"
            strSql.AppendLine("Declare @RentContractID bigint ");
            // This must directly follow the contract insert. The customer insert earlier in the
            // batch also creates an identity value, and only this position gives the contract's
            // own ID.
            strSql.AppendLine("Set @RentContractID=SCOPE_IDENTITY()  ");            //获取租赁合同主键 
            strSql.AppendLine("");
            // ContractID and CreateUserID are added to every house record. The literal
            // @RentContractID is quoted by the insert builder and unquoted by the Replace on the
            // whole script before it runs.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝@RentContractID§CreateUserID∝" + HttpContext.Current.Session["UserID"].ToString()));       //包含租赁合同的房产记录      
            // The log SQL is built now but added after the profit statements. It reads every house
            // row of the new contract, so it must follow the house inserts.
            string insertRentContractHouseLogSql = GetRentContractHouseLog("新增", "@RentContractID");
            /*策划 star*/
            strSql.AppendLine(GetProfitSql(strProfit));

            /*策划 end*/
            strSql.AppendLine(insertRentContractHouseLogSql);
            // Charge records get ContractID set to the new contract. Records that begin with id∝
            // become updates instead of inserts.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentCharge, "Wygl_Rent_RentContractCharge", "ContractID∝@RentContractID"));      //包含租赁合同的租金和收费标准
            // Adds one rent-master row per house in strHouseIds. It uses ht["RentCustomerID"],
            // which may be the @MaxID variable set at the top of the batch.
            strSql.AppendLine(GetRentMasterSql(ht,strHouseIds));        

            // Marks the listed rooms as pending, inserts house rows for listed houses not sent in
            // strRentContractHouse, and removes rows for houses outside the list.
            strSql.AppendLine(GetOtherInsertSql(strHouseIds, "@RentContractID", ht, HttpContext.Current.Session["UserID"].ToString()));            //补充处理

            //租赁合同启用
            strSql.AppendLine("exec [Rent_ContractStatusChange] @ContractID=@RentContractID,@NewContractStatus=1,@SubjectCode=1,@userID=" + HttpContext.Current.Session["UserID"].ToString());

            // ht must contain PreContractID, or ToString on the null value throws. A value other
            // than "0" links the earlier contract to this one through NextContractID, which is the
            // link CanContinue reads later.
            if (ht["PreContractID"].ToString() != "0")      //有前一合同，则要更新
            {
                strSql.AppendLine("Update Wygl_Rent_RentContract set NextContractID=@RentContractID where ID=" + SqlIdList(ht["PreContractID"].ToString()));
            }

            strSql.AppendLine("Commit Transaction");     //提交事务 

            // This runs after the commit, so a failure in Rent_ContractCharge does not roll back
            // the saved contract. @RentContractID is still in scope because it is the same batch.
            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID=" + HttpContext.Current.Session["UserID"].ToString());     
            
            // Removes the quotes that value builders put around the @RentContractID variable,
            // turning '@RentContractID' back into a variable reference.
            ReturnCode rt = DataSource.Execute(strSql.ToString().Replace("'@RentContractID'", "@RentContractID"));
            return rt;

        }

        /// <summary>
        /// 物管服务创建
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strRentContractHouse"></param>
        /// <param name="strRentCharge"></param>
        /// <param name="strRentCustomer"></param>
        /// <param name="strHouseIds"></param>
        /// <param name="strProfit"></param>
        /// <returns></returns>
        public ReturnCode InsertService(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit)
        {
            // Same flow as the tenant Insert, but for a service contract. It writes no charge
            // rows, no rent-master rows and no room status, and it does not call the status-change
            // procedure. Instead, houses come straight from strHouseIds using ht's rentChargeID,
            // BeginDate and EndDate.
            if (strRentCustomer.Split('§').Length >= 7)     //已经有租户，RentCustomerID=@MaxID
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Begin Transaction");        //开事务
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            strSql.AppendLine(GetInsertSql(ht).Replace("'@MaxID'", "@MaxID"));      //包含租赁合同的RentCustomerID字段，如果是新建是传入的参数是"@MaxID"
            strSql.AppendLine("Declare @RentContractID bigint ");
            strSql.AppendLine("Set @RentContractID=SCOPE_IDENTITY()  ");            //获取租赁合同主键 
            strSql.AppendLine("");
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝@RentContractID§CreateUserID∝" + HttpContext.Current.Session["UserID"].ToString()));       //包含租赁合同的房产记录      
            //根据前端的信息自动生成 物管服务合同的房产列表
            strSql.AppendLine("insert into Wygl_Rent_RentContractHouse(contractID,houseID,ChargeId,BeginDate,EndDate) ----新增在页面没有增加的");
            // rentChargeID goes through SqlIdList, so it has to parse as a whole number to give a
            // charge ID here. The dates are quote-escaped text that SQL Server converts to dates.
            strSql.AppendLine("     select @RentContractID,Id," + SqlIdList(ht["rentChargeID"].ToString()) + ",'" + SqlText(ht["BeginDate"].ToString()) + "',");
            strSql.AppendLine("'" + SqlText(ht["EndDate"].ToString()) + "'");        
            strSql.AppendLine("     from crm_houseInfo where id in (" + SqlIdList(strHouseIds) + ") ");
            // Houses already inserted from strRentContractHouse are skipped, so each house appears
            // once per contract.
            strSql.AppendLine("     and id not in(select houseID from Wygl_Rent_RentContractHouse where contractID=@RentContractID )");

            /*策划 star*/
            strSql.AppendLine("");
            // As in Insert, profit rows must follow the house inserts because they look up house
            // rows by GUID.
            strSql.AppendLine(GetProfitSql(strProfit));
            /*策划 end*/
            strSql.AppendLine(GetRentContractHouseLog("新增", "@RentContractID"));
            // Same renewal link as in Insert: the previous contract's NextContractID is set to the
            // new contract.
            if (ht["PreContractID"].ToString() != "0")      //有前一合同，则要更新
            {
                strSql.AppendLine("Update Wygl_Rent_RentContract set NextContractID=@RentContractID where ID=" + SqlIdList(ht["PreContractID"].ToString()));
            }

            strSql.AppendLine("Commit Transaction");     //提交事务 

            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID=" + HttpContext.Current.Session["UserID"].ToString());     

            // Unquotes the @RentContractID placeholders inserted by the value builders before the
            // batch is sent.
            ReturnCode rt = DataSource.Execute(strSql.ToString().Replace("'@RentContractID'", "@RentContractID"));
            return rt;

        }
        #endregion

        #region 编辑
        public ReturnCode Update(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit)
        {
            if (strRentCustomer.Split('§').Length >= 7)     //已经有租户，RentCustomerID=@MaxID
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }
            string contractID = "0";
            string updateSql = GetUpdateSql(ht, out contractID);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Begin Transaction ");
            strSql.AppendLine("Declare @RentContractID bigint --合同号");
            // contractID is the ID that SqlIdList kept from ht, so only a number or a comma list
            // of numbers reaches this line.
            strSql.AppendLine("Set @RentContractID=" + contractID);
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            // The update form writes [RentCustomerID]='@MaxID', so this Replace turns it into a
            // reference to the customer variable.
            strSql.AppendLine(updateSql.Replace("='@MaxID'", "=@MaxID"));        //包含合同基本信息更新，如果是新建租户，则会传入特定参数"@MaxID"，动态传入
            
            // Snapshots the house row IDs that exist before the edit. The "新增" log below uses it
            // to log only the rows this batch inserts.
            strSql.AppendLine("declare @tempUpdateHouseID table (ID bigint) --表变量，记录已有的租金");
            strSql.AppendLine("insert into @tempUpdateHouseID (ID) \tselect id from Wygl_Rent_RentContractHouse where ContractID=" + contractID);
            // Written before the house upserts, so this "更新" log records each house row's
            // per-period amount as it was before the edit.
            strSql.AppendLine(GetRentContractHouseLog("更新", contractID));
            // Each house record gets ContractID, UpdateTime and UpdateUserID. GetDate() is quoted
            // by the value builder, and the Replace unquotes it so SQL Server evaluates the
            // function.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝" + contractID + "§UpdateTime∝GetDate()§UpdateUserID∝" + HttpContext.Current.Session["UserID"].ToString())
                .Replace("'GetDate()'", "GetDate()"));       //包含租赁合同的房产记录        
            

            string insertRentContractHouseLogSql = GetRentContractHouseLog("新增", contractID);
            // The log SQL ends with its where clause, so this condition extends it and logs only
            // rows whose ID was not in the snapshot.
            strSql.AppendLine(insertRentContractHouseLogSql + " and ID not in (select Id from @tempUpdateHouseID)");

            strSql.AppendLine(GetProfitSql(strProfit));

            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentCharge, "Wygl_Rent_RentContractCharge", "ContractID∝"+contractID));      //包含租赁合同的租金和收费标准

            // "@RentContractID" is passed unquoted here, so it needs no Replace. It refers to the
            // variable set from contractID at the top of the batch.
            strSql.AppendLine(GetOtherInsertSql(strHouseIds, "@RentContractID", ht, HttpContext.Current.Session["UserID"].ToString()));            //补充处理
            // Sets RentStatus 3 on rooms named in the house records that are still at status 0,
            // and writes a status-change log row for each distinct house.
            strSql.AppendLine(GetHouseStatusUpdateSql(strRentContractHouse));
            // Rebuilds the rent-master rows of this contract for every house in strHouseIds.
            strSql.AppendLine(GetRentMasterSql(ht, strHouseIds));        
            strSql.AppendLine("Commit Transaction");     //提交事务

            // Runs after the commit, outside the transaction, with @RentContractID still in scope.
            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID=" + HttpContext.Current.Session["UserID"].ToString());     
            

            ReturnCode rt = DataSource.Execute(strSql.ToString());

            return rt;

        }

        public ReturnCode UpdateService(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit)
        {
            // Editing counterpart of InsertService. Customer, contract fields and house records
            // are saved as in Update, then houses listed in strHouseIds are added and house rows
            // outside that list are deleted. It writes no rent-master rows, room status or
            // charges.
            if (strRentCustomer.Split('§').Length >= 7)     //已经有租户，RentCustomerID=@MaxID
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }
            string contractID = "0";
            string updateSql = GetUpdateSql(ht, out contractID);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Begin Transaction ");
            strSql.AppendLine("Declare @RentContractID bigint --合同号");
            strSql.AppendLine("Set @RentContractID=" + contractID);
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            strSql.AppendLine(updateSql.Replace("='@MaxID'", "=@MaxID"));        //包含合同基本信息更新，如果是新建租户，则会传入特定参数"@MaxID"，动态传入

            strSql.AppendLine("declare @tempUpdateHouseID table (ID bigint) --表变量，记录已有的租金");
            strSql.AppendLine("insert into @tempUpdateHouseID (ID) \tselect id from Wygl_Rent_RentContractHouse where ContractID=" + contractID);
            strSql.AppendLine(GetRentContractHouseLog("更新", contractID));
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝" + contractID + "§UpdateTime∝GetDate()§UpdateUserID∝" + HttpContext.Current.Session["UserID"].ToString())
                .Replace("'GetDate()'", "GetDate()"));       //包含租赁合同的房产记录        


            string insertRentContractHouseLogSql = GetRentContractHouseLog("新增", contractID);
            // As in Update, only house rows created by this batch get a "新增" log entry.
            strSql.AppendLine(insertRentContractHouseLogSql + " and ID not in (select Id from @tempUpdateHouseID)");


            strSql.AppendLine("insert into Wygl_Rent_RentContractHouse(contractID,houseID,ChargeId,BeginDate,EndDate) ----新增在页面没有增加的");
            strSql.AppendLine("     select @RentContractID,Id," + SqlIdList(ht["rentChargeID"].ToString()) + ",'" + SqlText(ht["BeginDate"].ToString()) + "',");
            strSql.AppendLine("'" + SqlText(ht["EndDate"].ToString()) + "'");
            strSql.AppendLine("     from crm_houseInfo where id in (" + SqlIdList(strHouseIds) + ") ");
            strSql.AppendLine("     and id not in(select houseID from Wygl_Rent_RentContractHouse where contractID=@RentContractID )");
            strSql.AppendLine("");
            // After this delete, the contract's house rows are exactly the houses in strHouseIds,
            // plus houses from strRentContractHouse that are also in that list.
            strSql.AppendLine("delete from Wygl_Rent_RentContractHouse where contractID=@RentContractID  and houseID not in (" + SqlIdList(strHouseIds) + ") ---删除房产");

            strSql.AppendLine(GetProfitSql(strProfit));

            strSql.AppendLine("Commit Transaction");     //提交事务

            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID=" + HttpContext.Current.Session["UserID"].ToString());     


            ReturnCode rt = DataSource.Execute(strSql.ToString());

            return rt;

        }
        #endregion

        #region 合同变更

        #region public ReturnCode Modify(string ID, string rentArea, string serviceArea, string EndDate, string ModifyDate, string EffectDateRent, string EffectDateService, string ModifyReason, string chargeDetailSummary, string rentCustomer, string houseIds, string strRentContractHouse)
        /// <summary>
        /// 租赁合同变更
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="rentArea"></param>
        /// <param name="serviceArea"></param>
        /// <param name="EndDate"></param>
        /// <param name="ModifyDate"></param>
        /// <param name="EffectDateRent"></param>
        /// <param name="EffectDateService"></param>
        /// <param name="ModifyReason"></param>
        /// <param name="chargeDetailSummary"></param>
        /// <param name="rentCustomer"></param>
        /// <param name="houseIds"></param>
        /// <param name="strRentContractHouse"></param>
        /// <returns></returns>
        public ReturnCode Modify(string ID, string rentArea, string serviceArea, string EndDate, string ModifyDate, string EffectDateRent, string EffectDateService, string ModifyReason, string chargeDetailSummary, string chargeDetialAll, string rentCustomer, string houseIds, string strRentContractHouse, long fileID, int mtype)
        {
            // Sends a contract change to the Rent_ContractModify procedure as parameters. The only
            // SQL built here is the insert script for newly added houses, passed as
            // @InsertHouseSql. @ErrMsg must stay the first parameter added, because
            // getParameter(0) reads it back when the code is -9010 or lower.
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            paraList.addParameter("@RentArea", SqlDbType.VarChar, 500, rentArea);
            paraList.addParameter("@ServiceArea", SqlDbType.VarChar, 500, serviceArea);
            paraList.addParameter("@ContractEndDate", SqlDbType.DateTime, 8, EndDate);
            paraList.addParameter("@ModifyDate", SqlDbType.DateTime, 8, ModifyDate);
            paraList.addParameter("@EffectDateRent", SqlDbType.DateTime, 8, EffectDateRent);
            paraList.addParameter("@EffectDateService", SqlDbType.DateTime, 8, EffectDateService);
            paraList.addParameter("@ModifyReason", SqlDbType.VarChar, 255, ModifyReason);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            paraList.addParameter("@ChargeDetailSummary", SqlDbType.VarChar, 8000, chargeDetailSummary);
            paraList.addParameter("@ChargeDatialAll", SqlDbType.NVarChar, -1, chargeDetialAll);
            // Tenant phone fields are encrypted before the customer string reaches the procedure.
            // Unlike GetRentCustomerSql, no system setting is checked first.
            paraList.addParameter("@rentCustomer", SqlDbType.VarChar, 8000, EecryptPhone( rentCustomer));
            paraList.addParameter("@HouseIds", SqlDbType.VarChar, 500, houseIds);
            paraList.addParameter("@fileID", SqlDbType.BigInt, 8, fileID);
            paraList.addParameter("@ModifyType", SqlDbType.Int, 8, mtype);
           
            //新开启的房产 插入语句
            string subInsertSql = "select @keyId=  SCOPE_IDENTITY()  ";  //获取插入自动转增id。
            // Only records that do not begin with id∝ become inserts, each with ContractID set to
            // this contract. For example, "HouseID∝12§ChargeID∝3№id∝5§Price∝9" yields one insert,
            // for house 12, followed by the select into @keyId.
            string newHouseSql = ConvertToAllInsertSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝" + ID ,subInsertSql);      //包含租赁合同的房产记录     
            // @keyId is declared once at the top of the script, and each insert's trailing select
            // overwrites it with that insert's identity value.
            newHouseSql = "declare @keyId bigint  " + newHouseSql;
            paraList.addParameter("@InsertHouseSql", SqlDbType.VarChar,8000, newHouseSql);

            ReturnCode rt = DataSource.RunProc("Rent_ContractModify", paraList);
            // -401 means the total receivable after the split cannot be less than the amount
            // already received. -402 means the new unit price cannot be lower than the original
            // price.
            switch (rt.Code)
            {
                case -401:
                    rt.Summary = "分割后总应收金额不能小于原已收金额";
                    break;
                case -402:
                    rt.Summary = "新单价不能小于原单价";
                    break;
            }

            // For any code at or below -9010, the summary is the text the procedure returned in
            // @ErrMsg.
            if (rt.Code <= -9010)
                rt.Summary = paraList.getParameter(0).Value.ToString();
            return rt;

        }

        /// <summary>
        /// 加密租户的电话
        /// </summary>
        /// <param name="rentCustomer"></param>
        /// <returns></returns>
        private string EecryptPhone(string rentCustomer)
        {
            // The customer string uses the same '§' layout as GetRentCustomerSql: 2 is the ID
            // type, with -99 meaning a group customer, 4 is the home or link phone and 5 is the
            // mobile phone. Strings with fewer than six fields, and group customers, are returned
            // unchanged.
            string[] arrCustomerField = rentCustomer.Split('§');
            if(arrCustomerField.Length < 6 || arrCustomerField[2] == "-99")
                return rentCustomer;
            
            if (!string.IsNullOrEmpty(arrCustomerField[4]))
            {
                arrCustomerField[4] = PublicFuction.Encrypt(arrCustomerField[4]);
            }
            if (!string.IsNullOrEmpty(arrCustomerField[5]))
            {
                arrCustomerField[5] = PublicFuction.Encrypt(arrCustomerField[5]);
            }

            // Joins the fields back with '§', giving the same result as string.Join. For example,
            // the fields "1", "A" and "2" become "1§A§2". The counter only marks the first
            // element.
            string newRentCustomer = "";
            int i = 0;
            foreach(string s in arrCustomerField)
            {
                if(i == 0)
                {
                    newRentCustomer = s;
                    i++;
                }
                else
                {
                    newRentCustomer = newRentCustomer + "§" + s;
                }
            }

            return newRentCustomer;
        }
        #endregion

        #region public ReturnCode UnModify(string ID, string ContractChangeDetailID)
        /// <summary>
        /// 合同变更撤消
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ContractChangeDetailID"></param>
        /// <returns></returns>
        public ReturnCode UnModify(string ID, string ContractChangeDetailID)
        {
            // @ErrMsg is the first parameter so that getParameter(0) below can return the
            // procedure's message.
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            paraList.addParameter("@ContractChangeDetailID", SqlDbType.BigInt, 8, ContractChangeDetailID);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode rt = DataSource.RunProc("Rent_ContractUnModify", paraList);
            switch (rt.Code)
            {
                // -9020 means a house removed by the change is now rented under another contract.
                // -9010 means such a house is rented or not rentable.
                case -9020:
                    rt.Summary = "变更时被删除的房产，在其它租赁合同被出租，不能撤消变更！";
                    break;
                case -9010:
                    rt.Summary = "变更时被删除的房产，已出租或不可租，不能撤消变更！";
                    break;

            }

            // Both codes above are at or below -9010, so for them the summary ends up as the
            // @ErrMsg text returned by the procedure.
            if (rt.Code <= -9010)
                rt.Summary = paraList.getParameter(0).Value.ToString();
            return rt;

        }
        #endregion
        #endregion

        #region 删除
        public ReturnCode Delete(string ids)
        {
            ParameterList paraList = new ParameterList();
            // ids goes to Rent_ContractDelete unchanged, as one string of up to 800 characters.
            paraList.addParameter("@ContractIds", SqlDbType.VarChar, 800, ids);
            ReturnCode rt = DataSource.RunProc("Rent_ContractDelete", paraList);
            // -9010 means only contracts in status 1, not enabled, can be deleted.
            if (rt.Code == -9010)
            {
                rt.Summary = "只有合同状态为未启用，才可以删除";
            }
            return rt;
        }
        #endregion

        #region 判断
        /// <summary>
        /// 合同编号是否已被其它合同使用
        /// </summary>
        /// <param name="contractID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Exist(string contractID, long ID)
        {
            // True when some other contract, with a different primary key, already uses this
            // contract number. Passing an ID that matches no row checks the number against every
            // contract.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select count(*)");
            strSql.AppendLine("from Wygl_Rent_RentContract  ");
            // The contract number is bound as a parameter, and the long ID is added as text.
            strSql.AppendLine("where contractID=@ContractID and ID <> " + ID);

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ContractID", SqlDbType.NVarChar, -1, contractID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return int.Parse(dt.Rows[0][0].ToString()) > 0;
        }

        /// <summary>
        /// 合同是否存在
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Exist(long ID)
        {
            // Returns true when a row with this primary key exists. The check on the selected
            // constant is always met once a row is found.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select 1");
            strSql.AppendLine("from Wygl_Rent_RentContract  ");
            strSql.AppendLine("where ID = " + ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt.Rows.Count > 0 && int.Parse(dt.Rows[0][0].ToString()) > 0;
        }

        /// <summary>
        /// 合同是否还没有续签合同
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool CanContinue(long ID)
        {
            // Counts contracts whose ID equals this contract's NextContractID. True when that
            // count is 0: no successor is set, the successor has been deleted, or this contract
            // does not exist.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select count(*)from Wygl_Rent_RentContract ");
            strSql.AppendLine("where ID in( select NextContractID from Wygl_Rent_RentContract where ID=" + ID + ")  ");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return int.Parse(dt.Rows[0][0].ToString()) <= 0;
        }

        /// <summary>
        /// 合同是否处于执行中，可以终止
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool CanStop(long ID)
        {
            // True only when the contract is in status 2, executing.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select count(*)from Wygl_Rent_RentContract ");
            strSql.AppendLine("where ID in( " + ID + ")  and ContractStatus = 2 ");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return int.Parse(dt.Rows[0][0].ToString()) > 0;
        }

        /// <summary>
        /// 合同的房产是否都可出租
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool CanRent(long ID)
        {
            // The script returns 1 when the contract has no houses, -1 when any of its rooms has a
            // RentStatus other than 0, and 1 otherwise. Houses without a CRM_RoomInfo row
            // therefore do not block renting.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("if not exists( select houseID from  Wygl_Rent_RentContractHouse where ContractID=" + ID + " )");
            strSql.AppendLine(" begin   select 1  return  end --合同没有房间");
            strSql.AppendLine("if     exists( select  1 from CRM_RoomInfo where rentstatus <> 0 ");
            strSql.AppendLine("         and  houseID in (\tselect houseID from  Wygl_Rent_RentContractHouse where ContractID=" + ID + " ))");
            strSql.AppendLine("         select -1");
            strSql.AppendLine("else     select 1");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt.Rows[0][0].ToString() == "1";
        }
        #endregion

        #region 终止
        /// <summary>
        /// 终止合同
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="stopDate"></param>
        /// <param name="stopReason"></param>
        /// <returns></returns>
        public ReturnCode Stop(long ID, string stopDate, string stopReason, string chargeDetailSummary, string BillType, string RedBillNum, long fileID)
        {
            // Passes the stop date, reason, charge summary and the bill type and red bill number
            // to Rent_ContractStop. The ReturnCode comes back unchanged, with no message mapping.
            ParameterList paraList = new ParameterList();
           
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            paraList.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            paraList.addParameter("@StopDate", SqlDbType.DateTime, 8, stopDate);
            paraList.addParameter("@stopReason", SqlDbType.VarChar, 500, stopReason);
            paraList.addParameter("@ChargeDetailSummary",SqlDbType.VarChar, 1000, chargeDetailSummary);
            paraList.addParameter("@userID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            paraList.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            paraList.addParameter("@RedBillNum", SqlDbType.VarChar, 40, RedBillNum);
            return DataSource.RunProc("Rent_ContractStop", paraList);
        }
        #endregion

        #region 撤消终止
        /// <summary>
        /// 撤消合同终止
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode UnStop(long ID)
        {
            // Codes -9000 to -9003 get Chinese messages: the contract was ended as expired, the
            // houses are rented or not rentable, the houses are rented, or a refund without a bill
            // has already been settled. Other codes keep the procedure's summary.
            ReturnCode rt = new ReturnCode();
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            paraList.addParameter("@userID", SqlDbType.BigInt, 8,  HttpContext.Current.Session["UserID"].ToString());
            rt = DataSource.RunProc("Rent_ContractUnStop", paraList);
            if (rt.Code == -9000)
            {
                rt.Summary = "该合同为终止的到期合同， 不能在此撤消！";
            }
            if (rt.Code == -9001)
            {
                rt.Summary = "该合同的房产已出租或不可租，不能撤消！";
            }
            if (rt.Code == -9002)
            {
                rt.Summary = "该合同的房产已出租，不能撤消！";
            }
            if (rt.Code == -9003)
            {
                rt.Summary = "该合同的无票据退款已交帐，不能撤消！";
            }
            return rt;
        }
        #endregion
       

        #region 终止到期
        /// <summary>
        /// 终止到期合同
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ExpiredStop(long ID)
        {
            // Only the contract ID is passed. Any state checks are made inside
            // Rent_ContractExpiredStop.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            return DataSource.RunProc("Rent_ContractExpiredStop", paraList);
        }
        #endregion

        #region 撤消终止到期
        /// <summary>
        /// 撤消合同终止
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ExpiredUnStop(long ID)
        {
            // Reverses ExpiredStop through Rent_ContractExpiredUnStop, and its ReturnCode is
            // returned unchanged.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            return DataSource.RunProc("Rent_ContractExpiredUnStop", paraList);
        }
        #endregion

        #region 审核
        public ReturnCode Audit(long ID, string checkRemark)
        {
            // Runs the approval procedure and maps its known negative codes to Chinese messages.
            // The -3xxx codes concern the contract itself, -5001 a house already rented, and the
            // -1xxx codes charge setup problems found while charges are calculated.
            string userID = HttpContext.Current.Session["UserID"].ToString();
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            paraList.addParameter("@CheckRemark", SqlDbType.NVarChar, 800, checkRemark);
            ReturnCode rt = DataSource.RunProc("Rent_ContractCheck", paraList);
            switch(rt.Code)
            {
                case -3000:
                    rt.Summary="租赁合同不存在";
                    break;

                case -3001:
                    rt.Summary="租赁合同已审核";
                    break;

                case -5001:
                    rt.Summary ="该合同中房产存在已租状态，将不能审核！";
                    break;

                case -1218:
                    rt.Summary ="该计费周期内的费用已经核算且审核过了，不然就会产生重复数据";
                    break;


                 case -1128:
                    rt.Summary="辅助计费面积未设置" ;
                    break;

                 case -100:
                    rt.Summary="插入数据失败";
                    break;

                case -1102:
                    rt.Summary = "公式不合法,必须有费用_金额";
                    break;
                case -1103:
                    rt.Summary = " “=”号后面必须有表达式";
                    break;
                case -1104:
                    rt.Summary = "计费面积未设置";
                    break;
                case -1110:
                    rt.Summary = "没有设置收费对象";
                    break;
                case -1105:
                    rt.Summary = "开始日期不能大于结束日期";
                    break;
                case -1108:
                    rt.Summary = "收费起始日期必须在一个收费周期内";
                    break;
            }
            return rt;
            
        }
        #endregion

        #region 反审核
        public ReturnCode UnAudit(long ID,string checkRemark)
        {
            // Runs the reversal of approval. Codes -3000 to -3005 cover a missing contract, not
            // yet approved, a renewal exists, payment made, a change exists and profit rent
            // already uploaded.
            string userID = HttpContext.Current.Session["UserID"].ToString();
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paraList.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            paraList.addParameter("@CheckRemark", SqlDbType.NVarChar, 800, checkRemark);
            ReturnCode rt = DataSource.RunProc("Rent_ContractUnCheck", paraList);
            switch (rt.Code)
            {
                case -3000:
                    rt.Summary = "该租赁（服务）合同不存在";
                    break;
                case -3002:
					rt.Summary = "该租赁（服务）合同未审核不能反审核";
					break;
				case -3001:
                    rt.Summary = "该租赁（服务）合同存在续签合同不能反审核";
                    break;
                case -3003:
                    rt.Summary = "该租赁（服务）合同已经缴款不能反审核";
                    break;
                case -3004:
                    rt.Summary = "该租赁（服务）合同存在变更不能反审核";
                    break;
                case -3005:
                    rt.Summary = "该租赁合同已经上传分红租金不能反审核";
                    break;

            }
          return rt;
        }
        #endregion

        #region 审核不通过
        public ReturnCode AuditNoPass(long ID, string checkRemark)
        {
            // Writes IsChecked 2, failed, directly without a procedure. GetUpdateSql moves ID into
            // the where clause and adds OperatorUserID, giving something like Update
            // Wygl_Rent_RentContract Set [CheckRemark]='..', [IsChecked]='2', [OperatorUserID]='7'
            // Where ID=15, with the SET order following Hashtable enumeration.
            Hashtable ht = new Hashtable();
            ht.Add("ID", ID);
            ht.Add("CheckRemark", checkRemark);
            ht.Add("IsChecked", "2");

            string contractID = "0";
            string updateSql = GetUpdateSql(ht, out contractID);

            ReturnCode rt = DataSource.Execute(updateSql);
            return rt;
        }
        #endregion

        #region 审核反审核
        public ReturnCode UnAuditNoPass(long ID, string checkRemark)
        {
            // Sets IsChecked back to 0, pending, and stores the remark.
            Hashtable ht = new Hashtable();
            ht.Add("ID", ID);
            ht.Add("CheckRemark", checkRemark);
            ht.Add("IsChecked", "0");

            string contractID = "0";
            string updateSql = GetUpdateSql(ht, out contractID);

            ReturnCode rt = DataSource.Execute(updateSql);
            return rt;
        }

        public ReturnCode UnAuditNoPass(long ID)
        {
            // Same reset to IsChecked 0, but leaves CheckRemark untouched because that key is not
            // in the table.
            Hashtable ht = new Hashtable();
            ht.Add("ID", ID);
            ht.Add("IsChecked", "0");

            string contractID = "0";
            string updateSql = GetUpdateSql(ht, out contractID);

            ReturnCode rt = DataSource.Execute(updateSql);
            return rt;
        }
        #endregion

        #region  other
        public DataTable GetIDTypes()
        {
            // Returns the ID-type options (ParamValueID, ParamValueName) stored under one
            // parameter type, ordered by OrderID.
            string searchSql = @" select ParamValueID,ParamValueName from System_ParamValue where ParamTypeID='1003' order by OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(searchSql, null, dt);
               
            return dt;
        }


        public string GetCustomerInfo(string customerID)
        {
            // Returns the customer's details as one '$'-joined string. An individual gives ID
            // type, ID number, home phone, mobile, mail address, address and link man, followed by
            // an empty last field. A group gives -99, an empty ID number, link phone, link mobile,
            // the mail address twice, link man and licence. An ID that matches no CustomerInfo row
            // falls to the group branch.
            string searchSql = @"  if exists (select 1 from Wygl_Tenement_CustomerInfo where ID = @CustomerID and CustomerKind in ('1') ) ---个人客户 
     select isnull(IDType,'')+'$'+isnull(IDNumber,'')+'$'+isnull(HomePhone,'')+'$'+isnull(MobilePhone,'')+'$'+isnull(MailAddress,'') +'$'+isnull(Address,'')+'$'+isnull(LinkMan,'')+'$'        from Wygl_Tenement_IndividualInfo      where customerID = @CustomerID else  --企业客户 
     select '-99$'+''+'$'+isnull(LinkPhone,'')+'$'+isnull(linkMobilePhone,'')+'$'+isnull(MailAddress,'') +'$'+isnull(MailAddress,'')+'$'+isnull(LinkMan,'')+'$'+isnull(Licence,'') from Wygl_Tenement_GroupInfo       where customerID = @CustomerID";

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@CustomerID", SqlDbType.VarChar, 50, customerID);
                               
            DataTable dt = new DataTable();
            DataSource.Query(searchSql, paraList, dt);

            // The query must return a row, because Rows[0] throws IndexOutOfRangeException when
            // the customer has no detail record.
            string con = dt.Rows[0][0].ToString();
            string[] arrCustomer = con.Split('$');  //0 证件类型,1  证件号码,2 固定电话,3 移动电话,4 通知地址
             string decryptPhone ;
            // Only individual customers have their phone fields decrypted. A decryption that
            // returns empty text leaves the stored value in place.
            if (arrCustomer[0] != "-99")
            {
                decryptPhone = string.Empty;
                if (!string.IsNullOrEmpty(arrCustomer[2]))
                {
                    decryptPhone = PublicFuction.Decrypt(arrCustomer[2]);
                    if (!string.IsNullOrEmpty(decryptPhone))
                    {
                        arrCustomer[2] = decryptPhone;
                    }
                }
                if (!string.IsNullOrEmpty(arrCustomer[3]))
                {
                    decryptPhone = PublicFuction.Decrypt(arrCustomer[3]);
                    if (!string.IsNullOrEmpty(decryptPhone))
                    {
                        arrCustomer[3] = decryptPhone;
                    }
                }
            
             }


            // Joins the fields back with '$', in the same order and count as the query produced,
            // so callers can split on '$' again.
            string strCustomerInfo = "";
            int intx = 0;
            foreach (string s in arrCustomer)
            {
                if (intx == 0)
                {
                    strCustomerInfo = s;
                    intx++;
                }
                else
                {
                    strCustomerInfo = strCustomerInfo + "$" + s;
                }
            }
            return strCustomerInfo;
        }

        /// <summary>
        /// 房产出租统计
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="endDate"></param>
        public DataSet GetRentHouseSummary(string HouseID, DateTime BeginDate, DateTime endDate,string rentType)
        {
            // Rent_RentSummary fills a DataSet, so every result set the procedure returns is kept
            // as a separate table.
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            paraList.addParameter("@BeginDate", SqlDbType.DateTime,8,BeginDate);
            paraList.addParameter("@EndDate", SqlDbType.DateTime, 8, endDate);
            paraList.addParameter("@RentType", SqlDbType.VarChar,50, rentType);

            DataSet dt = new DataSet();

            DataSource.RunProc("Rent_RentSummary", paraList, dt);

            return dt;
        }

        /// <summary>
        /// 房产出租统计
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="StatDate"></param>
        public DataTable RentStatByMonth(string HouseID, DateTime StatDate)
        {
            // Returns the single table that Rent_RentStatByMonth produces for the house and the
            // month containing StatDate.
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            paraList.addParameter("@StatMonth", SqlDbType.DateTime, 8, StatDate);

            DataTable dt = new DataTable();

            DataSource.RunProc("Rent_RentStatByMonth", paraList, dt);

            return dt;
        }

        /// <summary>
        /// 租赁合同续约
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable GetRenewContract(string strWhere)
        {
            // Lists contracts for renewal with precinct, main house, customer, charge area and
            // yearly amounts. strWhere is appended after 'where 1=1' and uses alias a for the
            // contract.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select  distinct a.ID,d.ResName as PrecinctName, b.HouseName,b.ResName,c.CustomerName,e.BelongFloor,m.chargeArea,");
            strSql.AppendLine("convert (char(10),a.BeginDate,121) as BeginDate,convert ( char(10),a.EndDate,121) as EndDate,");
            // Yearly amount is the term amount times 365 divided by the inclusive day count. For a
            // term where datediff gives 181, rent of 6000 gives 6000*365/182 = 12032.97. The
            // property figure uses TotalBalance minus RentBalance the same way.
            strSql.AppendLine("cast( RentBalance*365/(datediff(day,begindate,enddate)+1) as decimal(18,2))as YearRentBalance,");
            strSql.AppendLine("cast((TotalBalance-RentBalance)*365/(datediff(day,begindate,enddate)+1)as decimal(18,2)) as YearPropertyBalance");
            strSql.AppendLine("     from wygl_rent_rentContract a");
            strSql.AppendLine("     left join Crm_houseInfo b on a.MainHouseID=b.ID");
            strSql.AppendLine("     left join Crm_roomInfo e on a.MainHouseID= e.HouseID   ");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c on a.RentCustomerId=c.ID");
            strSql.AppendLine("     left join Crm_houseInfo d on a.PrecinctID=d.ID");
            strSql.AppendLine("     left join (\t    ");
            strSql.AppendLine("                 select sum(cast(chargeArea as decimal(18,2))) as chargeArea,contractID from crm_roomInfo a");
            // Grouping house and contract pairs first means a house listed twice on one contract
            // adds its area only once.
            strSql.AppendLine("                 inner join ( select houseID,contractID from Wygl_Rent_RentContractHouse group by houseID, contractID ) b");
            strSql.AppendLine("                                     on a.houseId=b.houseID");
            strSql.AppendLine("                 group by contractID");
            strSql.AppendLine("               )m on a.ID = m.ContractID  ");
            strSql.AppendLine("where 1=1  ");
            strSql.AppendLine(strWhere);

            DataTable dt = new DataTable();

            DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }
        public DataTable GetParkingCount(string precinctId)
        {
            StringBuilder strSql = new StringBuilder();
            // Total spaces come from the precinct's ParkingAmount, and used spaces are summed from
            // contracts in status 1 or 2. Missing sums become 0, and the empty count is the
            // difference, which is negative when contracts claim more than the total.
            strSql.AppendLine("declare @ParkingAllCount int,@ParkingUseCount int");
            strSql.AppendLine("select @ParkingAllCount=SUM(ParkingAmount)  from Wygl_Res_Precinct where HouseID=@PrecinctID");
            strSql.AppendLine("select @ParkingUseCount=SUM(ParkingCount)  from Wygl_Rent_RentContract where PrecinctID=@PrecinctID and ContractStatus in(2,1)  ");
            strSql.AppendLine("select @ParkingAllCount=ISNULL(@ParkingAllCount,0),@ParkingUseCount=ISNULL(@ParkingUseCount,0)");
            strSql.AppendLine("select @ParkingAllCount as ParkingAllCount, @ParkingUseCount as ParkingUseCount,@ParkingAllCount-@ParkingUseCount as ParkingEmptyCount");
            strSql.AppendLine("");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }

        public DataTable RentContracChargeDetailPerMonth(long houseID,int year,string contractTypeStr)
        {
            ParameterList paraList = new ParameterList();
            // The contract-type string, house and year go to the procedure. The ReturnCode is not
            // checked, so a failed call returns whatever the table holds.
            paraList.addParameter("@ContractTypeStr", SqlDbType.VarChar, 800, contractTypeStr);
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paraList.addParameter("@Year", SqlDbType.Int, 4, year);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_RentContractChargeDetailPerMonth", paraList, dt);

            return dt;
        }
        public DataTable RentContract_Assets(long houseID,string ContractStatus, DateTime shouldChargeMonth,long userID)
        {
            // The user ID is passed in by the caller here, not read from the session.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paraList.addParameter("@ContractStatus", SqlDbType.VarChar, 50, ContractStatus);
            paraList.addParameter("@ShouldChargeMonth", SqlDbType.DateTime, 8, shouldChargeMonth);

            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Rent_RentContract_Assets", paraList, dt);

            return dt;
        }
        #endregion
        #region 私有方法

        #region SqlBuilder

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' literal. Null becomes empty
        /// text. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private static string SqlName(string name)
        {
            // Trims the name, doubles any ']' and wraps it in brackets. For example, " a]b "
            // becomes [a]]b].
            return "[" + name.Trim().Replace("]", "]]") + "]";
        }

        private static string SqlIdList(string ids)
        {
            // Keeps only comma-separated parts that parse as a long, written back in canonical
            // form. For example, " 12, x,-3,, " becomes "12,-3". Null or input with no numbers
            // gives an empty string.
            List<string> list = new List<string>();
            foreach (string s in (ids ?? "").Split(','))
            {
                long v;
                if (long.TryParse(s.Trim(), out v))
                    list.Add(v.ToString());
            }
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// Builds one insert into wygl_rent_RentContract from every key and value in ht. Column
        /// names and values are appended in the same pass, so they stay aligned even though
        /// Hashtable order is unspecified. Empty values become NULL, while a null value throws on
        /// ToString.
        /// </summary>
        private string GetInsertSql(Hashtable ht)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            
            //设制操作人和状态
            ht.Add("OperatorUserID", HttpContext.Current.Session["UserID"].ToString());
            // Both keys are always added, so the column list is never empty. They also change the
            // caller's table.
            ht.Add("ContractStatus", "1");


            IDictionaryEnumerator item = ht.GetEnumerator();
            while (item.MoveNext())
            {
                strSql.Append("[" + PublicFuction.CStrToSqlStr(item.Key.ToString()).Replace("]", "]]") + "],");
                if (!item.Value.ToString().Equals(""))
                {
                   
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(item.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("NULL,");
                }

            }

            string sql = "Insert into wygl_rent_RentContract \n (";
            if (!strSql.ToString().Equals(""))
            {
                // Substring removes the trailing comma from both lists.
                sql = sql + strSql.ToString().Substring(0, strSql.ToString().Length - 1) + " \n"
                    +")Values(\n "+    
                    
                    strValues.ToString().Substring(0, strValues.ToString().Length - 1) + ")\n ";
            }
            return sql;
        }

        /// <summary>
        /// Builds an update of Wygl_Rent_RentContract from ht. A key equal to "id", in any case,
        /// with a non-empty value becomes the where condition after SqlIdList and is returned
        /// through id. Every other key becomes a SET entry, with blank values written as Null and
        /// single quotes doubled.
        /// </summary>
        private string GetUpdateSql(Hashtable ht,out string id)
        {
            // OperatorUserID is added to ht itself, so ht must not already contain that key.
            ht.Add("OperatorUserID", HttpContext.Current.Session["UserID"].ToString());
            StringBuilder strSql = new StringBuilder();

            IDictionaryEnumerator item = ht.GetEnumerator();
            string contractID = "";
            while (item.MoveNext())
            {
                // An "id" key with an empty value does not match here and is written as a SET
                // entry like any other field.
                if ((item.Key.ToString().ToLower() == "id") && !item.Value.ToString().Equals(""))
                {
                    contractID = SqlIdList(item.Value.ToString());
                    continue;
                }

                strSql.Append("\n [" + item.Key.ToString().Replace("]", "]]") + "]=");
                if (!item.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + item.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    strSql.Append("Null,");
                }
            }

            string sql = "Update Wygl_Rent_RentContract Set ";
            if (!strSql.ToString().Equals(""))
            {
                sql = sql + strSql.ToString().Substring(0, strSql.ToString().Length - 1) + "" +
                    " \n Where ID="+contractID+" \n";
            }
            id = contractID;
            return sql;
        }
        private string GetRentCustomerSql(string strRentCustomer)
        {
            // Field layout: 0 is an existing customer ID, 1 the name, 2 the ID type (-99 for a
            // group), 3 the ID number, 4 the home or link phone, 5 the mobile, 6 the address, 7
            // the link man and 8 the licence. Index 7 is read on every path and index 8 on the
            // existing-customer path and the group path, so those need eight and nine fields.
            string[] arrCustomerField = strRentCustomer.Split('§');
            if (arrCustomerField.Length < 7)        //是老租户，没有更改一个这个添加
            {
                return "";
            }
            
            // The system setting must return at least one row. ParamValue "1" turns on phone
            // encryption for individual customers.
            DataTable dt = (new BelleRia.Ado.SystemParamValue()).findByType("30250008");
            if (dt.Rows[0]["ParamValue"].ToString() == "1" && arrCustomerField[2] != "-99")        //需要加密电话号,而且是个人客户才加密
            {
                arrCustomerField[4] = string.IsNullOrEmpty(arrCustomerField[4]) ? "" : PublicFuction.Encrypt(arrCustomerField[4]);
                arrCustomerField[5] = string.IsNullOrEmpty(arrCustomerField[5]) ? "" : PublicFuction.Encrypt(arrCustomerField[5]);
            }
            
            StringBuilder strSql = new StringBuilder();
            
            // Starts at 1 because field 0 is parsed as a number below, not embedded as text.
            for (int i = 1; i < arrCustomerField.Length; i++)
            {
                arrCustomerField[i] = SqlText(arrCustomerField[i]);
            }
            // @MaxID is declared on both paths. The contract insert or update later in the same
            // batch refers to it.
            strSql.AppendLine(" declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int  ");
            long resultNum = 0;
            // A field 0 that is not a number, or is 0 or below, leaves resultNum at 0 and takes
            // the new-customer path.
            Int64.TryParse(arrCustomerField[0], out resultNum);
            if (resultNum > 0)
            {
                // The customer's kind decides which detail table is updated. Both statements read
                // fields up to 8.
                strSql.AppendLine(" if exists (select 1 from Wygl_Tenement_CustomerInfo where ID = " + resultNum + " and CustomerKind in ('1') ) ");
                strSql.AppendLine("     Update Wygl_Tenement_IndividualInfo set IDType= '" + arrCustomerField[2] + "', IDNumber='" + arrCustomerField[3] + "',");
                strSql.AppendLine("         HomePhone='" + arrCustomerField[4] + "',MobilePhone='" + arrCustomerField[5] + "',");
                // Field 6 fills both Address and MailAddress.
                strSql.AppendLine("         Address='" + arrCustomerField[6] + "',MailAddress='" + arrCustomerField[6] + "',LinkMan='" + arrCustomerField[7] + "'");
                strSql.AppendLine("     where customerId = " + resultNum);
                strSql.AppendLine(" else");
                strSql.AppendLine("     Update Wygl_Tenement_GroupInfo set LinkMobilePhone='" + arrCustomerField[5] + "',MailAddress='" + arrCustomerField[6] + "',");
                strSql.AppendLine("         LinkPhone='" + arrCustomerField[4] + "',LinkMan='" + arrCustomerField[7] + "',Licence='" + arrCustomerField[8] + "'");
                strSql.AppendLine("      where customerId = " + resultNum);
                strSql.AppendLine("         ");
                strSql.AppendLine("select @MaxID = " + resultNum);
            }
            else
            {
                // The procedure returns the new customer code in @MaxCustomerID, which the insert
                // below stores as CustomerID.
                strSql.AppendLine(" EXEC Wygl_Tenement_GetMaxCustomerID @CustomerID=@MaxCustomerID OUTPUT ");
                // ID type -99 makes the new customer kind "2", a group. Any other value makes it
                // kind "1", an individual.
                string customKind = arrCustomerField[2] == "-99" ? "2" : "1";
                strSql.AppendLine(" insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,WhoInput,DepartmentID,CustomerType,CustomerKind) ");
                strSql.AppendLine("         values(@MaxCustomerID,'" + arrCustomerField[1] + "','" + HttpContext.Current.Session["UserID"].ToString() + "','5','01000000','" + customKind + "') ");
                // Taken right after the CustomerInfo insert, so @MaxID holds the new customer's
                // identity before the detail rows refer to it.
                strSql.AppendLine(" select @MaxID= SCOPE_IDENTITY() ");
                if (arrCustomerField[2] == "-99")
                {
                    strSql.AppendLine(" insert into  Wygl_Tenement_GroupInfo");
                    strSql.AppendLine("(customerId,LinkMobilePhone,MailAddress,LinkPhone,LinkMan,Licence)");
                    strSql.AppendLine("values(@MaxID,'" + arrCustomerField[5] + "','" + arrCustomerField[6] + "','" + arrCustomerField[4] + "','" + arrCustomerField[7] + "','" +arrCustomerField[8]+ "')");
                    strSql.AppendLine("");
                }
                else
                {
                    strSql.AppendLine(" insert into Wygl_Tenement_IndividualInfo");
                    strSql.AppendLine("           (  CustomerID,IDType,IDNumber,HomePhone,MobilePhone,Address,MailAddress,LinkMan)");
                    strSql.AppendLine("     values(  @MaxID,'" + arrCustomerField[2] + "','" + arrCustomerField[3] + "','" + arrCustomerField[4] + "','" + arrCustomerField[5] + "',");
                    strSql.AppendLine("              '" + arrCustomerField[6] + "','" + arrCustomerField[6] + "','" + arrCustomerField[7] + "')");
                    strSql.AppendLine("");
                }
            }
            return strSql.ToString();
        }

        private string GetContractChangeInsertSql(string ContractID, string SubjectCode, string NewContractStatus, string ChangeContent)
        {
            // Builds a change-history insert for a contract. The previous status and date come
            // from the contract's latest history row, and default to status 1 and the current time
            // when none exists.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("declare @PrevDate datetime , @PrevStatus int");
            strSql.AppendLine("set @PrevStatus =1  set @PrevDate=Getdate()");
            strSql.AppendLine("select Top 1 @PrevStatus=OrgContractStatus,@PrevDate=OperatorDate");
            strSql.AppendLine(" from Wygl_Rent_RentContractChangeDetail where ContractID=" + ContractID + " order by id desc");                   
            strSql.AppendLine("insert into Wygl_Rent_RentContractChangeDetail (ContractID,SubjectCode,OrgContractStatus,NewContractStatus,ChangeContent,OperatorUserID,OperatorDate,PrevOperatorDate)");
            strSql.AppendLine("values(" + ContractID + "," + SubjectCode + ",@PrevStatus ," + NewContractStatus + ",'" + SqlText(ChangeContent) + "'," + HttpContext.Current.Session["UserID"].ToString() + ",getdate(),@PrevDate)");
            return strSql.ToString();
        }

        private string GetHouseStatusUpdateSql(string strRentContractHouse,string NewRentStatus)
        {
            // Takes the HouseID value only when HouseID is the first field of a record, at the
            // start or just after '№', and is directly followed by ChargeID. For example,
            // "HouseID∝12§ChargeID∝3№HouseID∝15§ChargeID∝3" yields 12 and 15, while records that
            // start with id∝ are not matched.
            Regex reg = new Regex(@"(?<=(№\s*|^\s*)HouseID\s*∝)\d+(?=§\s*ChargeID\s*∝)", RegexOptions.IgnoreCase);
            MatchCollection matches = reg.Matches(strRentContractHouse);
            string changeContent = NewRentStatus == "1" ? "变更合同" : "编辑、新增合同";
            // Seen houses are kept as "$12$15$". Searching for "$id$" skips repeats without
            // matching a longer number that merely contains the ID.
            string dupchecker = "$";
            StringBuilder strSql = new StringBuilder();
            foreach (Match match in matches)
            {
                if(dupchecker.IndexOf("$"+match.Value+"$") >= 0)    //已处理过，不用再次处理
                {
                        continue;
                }
                dupchecker +=  match.Value +"$"; //记录已经处理过的房间位置号
                
                // Only rooms still at RentStatus 0 change, but the log row below is written for
                // every matched house either way.
                strSql.AppendLine("Update CRM_RoomInfo set RentStatus = "+NewRentStatus+" where RentStatus=0 and  HouseID in (" + match.Value + ")");
                // Variable names carry the house ID, so blocks for several houses can share one
                // batch without declaring the same variable twice.
                strSql.AppendLine("declare @orgRentStatus" + match.Value + " int  , @PrevOperatorDate" + match.Value + " DateTime ");
                strSql.AppendLine("    set @orgRentStatus" + match.Value + "  =0  set @PrevOperatorDate" + match.Value + " =Getdate()");
                // When the house has no earlier log row, the defaults set above remain: status 0
                // and the current time.
                strSql.AppendLine("select Top 1 @orgRentStatus" + match.Value + "=orgRentStatus,@PrevOperatorDate" + match.Value + "=OperatorDate");
                strSql.AppendLine("    from Wygl_Rent_RoomRentStatusChangeDetail where houseId=" + match.Value + " order by id desc ");
                strSql.AppendLine("insert into Wygl_Rent_RoomRentStatusChangeDetail ");
                strSql.AppendLine("     (HouseId,OrgRentStatus,NewRentStatus,ChangeContent,OperatorUserID,OperatorDate,PrevOperatorDate)");       
                strSql.AppendLine("values    (" + match.Value + ",@orgRentStatus" + match.Value + "," + NewRentStatus + ",'" + changeContent + "'," + HttpContext.Current.Session["UserID"].ToString() + ",GetDate(),@PrevOperatorDate" + match.Value + ")");
                strSql.AppendLine("");
            }

            return strSql.ToString();
        }

        private string GetRentMasterSql(Hashtable ht,string strHouseIds)
        {
            // Picks each run of digits that starts the string or follows a comma. For example,
            // "12,0,15" yields 12, 0 and 15.
            Regex reg = new Regex(@"(?<=(,|^))\d+(?=,*)", RegexOptions.IgnoreCase);
            MatchCollection matches = reg.Matches(strHouseIds);
            // Keeps the "@MaxID" variable as is. Otherwise SqlIdList keeps a numeric customer ID,
            // and an empty result becomes NULL in the insert.
            string rentCustomerID = Convert.ToString(ht["RentCustomerID"]) == "@MaxID" ? "@MaxID" : SqlIdList(Convert.ToString(ht["RentCustomerID"]));
            if (rentCustomerID == "") rentCustomerID = "NULL";
            StringBuilder strSql = new StringBuilder();
            foreach (Match match in matches)
            {
                // House ID 0 is skipped, so it never gets a rent-master row.
                if (match.Value == "0" || match.Value == "-1")
                    continue;
                strSql.AppendLine("     delete from Wygl_Tenement_RentMaster where RentContractID=@RentContractID and HouseID=" + match.Value + "          --先删除");
                // Other rows for the same house with IsCeased=1 are switched to 0 and given
                // today's CeaseDate, and the row inserted next takes IsCeased=1.
                strSql.AppendLine("     update Wygl_Tenement_RentMaster set IsCeased=0,CeaseDate=getdate() where HouseID=" + match.Value + " and IsCeased=1 --更新其他租户为历史");
                strSql.AppendLine("     insert into Wygl_Tenement_RentMaster(CustomerID,ContractID,RentContractID,HouseID,IsMainHouse,RentCustomerID,BeginDate,IsCeased,Cause,CeaseDate,Remark)");
                // ht must supply OwnerCustomerID, ContractID, BeginDate and EndDate. The contract
                // EndDate is stored as the new row's CeaseDate.
                strSql.AppendLine("     values(" + SqlIdList(ht["OwnerCustomerID"].ToString()) + ",'" + SqlText(ht["ContractID"].ToString()) + "',@RentContractID ," + match.Value + ",0," + rentCustomerID + ",'" + SqlText(ht["BeginDate"].ToString()) + "',1,'','" + SqlText(ht["EndDate"].ToString()) + "','新增')");
                strSql.AppendLine("     ");
            }
            return strSql.ToString();
 
        }

        private string GetHouseStatusUpdateSql(string strRentContractHouse)
        {
            // Uses status 3, the pending state that GetOtherInsertSql also writes for new rooms.
            return GetHouseStatusUpdateSql(strRentContractHouse, "3");
        }
        /// <summary>
        /// Writes one System_OperationLog row per house row of the contract, with the user, the
        /// client IP, the house row ID, the HouseID and the per-period amount. contractId is
        /// inserted as given, either a variable name or a number. The SQL ends inside its where
        /// clause, so callers can append further conditions.
        /// </summary>
        private string GetRentContractHouseLog(string operateName, string contractId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" insert into System_OperationLog(userID,operatorDate,Ip,summary)");
            strSql.AppendLine("  select " + HttpContext.Current.Session["UserID"].ToString() + ",getDate(),'" + HttpContext.Current.Request.UserHostAddress + "'");
            strSql.AppendLine("         ,'" + operateName + "租赁合同租金/收费, ID:'+cast(Id as varchar(50))+',HouseID:'+cast(HouseID as varchar(50))+',每期金额:'+cast(PreCycBalcnce as varchar(50))");
            strSql.AppendLine("  from Wygl_Rent_RentContractHouse where contractID in(" + contractId + ")");
            return strSql.ToString();
        }

        /// <summary>
        /// Splits the profit string into records with '№'. Records that begin with id∝ become
        /// updates of Wygl_Rent_RentContractChargeLevel, and the rest become inserts that find
        /// their house row by GUID. Empty input gives an empty string.
        /// </summary>
        private string GetProfitSql(string strProfit)
        {
            string strSql = string.Empty;
            string[] arrProfit = strProfit.Split('№');
            string TableName = "Wygl_Rent_RentContractChargeLevel";
            int num = 0;
            foreach (string val in arrProfit)
            {
                // num counts every slot, including empty ones, so the @ID variable of each insert
                // is unique in the batch. For example, "A№№B" uses @ID1 and @ID3.
                num = num + 1;
                if (string.IsNullOrEmpty(val))
                {
                    continue;
                }
                else
                {
                    if (val.ToLower().IndexOf("id∝") == 0)      //更新合同设置
                    {
                        strSql += ConvertToOneUpdateSql(val, TableName);
                    }
                    else
                    {
                        strSql += ConvertToOneInsertSqlByGUID(val, TableName, "Wygl_Rent_RentContractHouse", "ContractHouseID", num);
                    
                    }
                }
            
            }
            return strSql;
        }

        private string GetOtherInsertSql(string houseIds, string contractId, Hashtable ht, string userID)
        {
            StringBuilder strSql = new StringBuilder();
            // houseIds is reduced to its numeric items once, and every statement below uses that
            // list.
            houseIds = SqlIdList(houseIds);
            //新增更没有增加的房产
            strSql.AppendLine("update Crm_RoomInfo set  RentStatus = 3 where houseId in (" + houseIds + ") and RentStatus = 0 --更新房间状态为待审核");

            // Adds a house row, with ht's charge and dates, for each listed house that has none on
            // this contract yet.
            strSql.AppendLine("insert into Wygl_Rent_RentContractHouse(contractID,houseID,ChargeId,BeginDate,EndDate,CreateUserID,UpdateUserID) ----新增在页面没有增加的");
            strSql.AppendLine("     select " + contractId + ",Id," + SqlIdList(ht["rentChargeID"].ToString()) + ",'" + SqlText(ht["BeginDate"].ToString()) + "',");
            strSql.AppendLine("'" + SqlText(ht["EndDate"].ToString()) + "'," + userID + "," + userID);
            strSql.AppendLine("     from crm_houseInfo where id in (" + houseIds + ") ");
            strSql.AppendLine("     and id not in(select houseID from Wygl_Rent_RentContractHouse where contractID=" + contractId + " )");
            strSql.AppendLine("");

            //删除房产后，更新房产对应的租赁信息
            strSql.AppendLine("delete from  Wygl_Tenement_RentMaster where RentContractID=" + contractId + " and  houseId in        --删除出租历史记录");
            strSql.AppendLine("    ( select HouseId from Wygl_Rent_RentContractHouse where contractID=" + contractId + "  and houseID not in (" + houseIds + "))  ");
            // Only rooms still pending (status 3) go back to 0. Character 5 of RoomStatus is set
            // to '0' and characters 1 to 4 and 6 to 15 are kept, so "ABCDEFGH" becomes "ABCD0FGH".
            strSql.AppendLine("update CRM_RoomInfo set rentstatus=0 ,RoomStatus = substring(RoomStatus,1,4) + '0' + substring(RoomStatus,6,10) --要刪除的,恢复房产状态待租");
            strSql.AppendLine("where RentStatus = 3  and  HouseId in (select HouseId from Wygl_Rent_RentContractHouse");
            strSql.AppendLine("                     where contractID=" + contractId + "  and houseID not in (" + houseIds + ")");
            strSql.AppendLine("                 )");
            strSql.AppendLine("delete from Wygl_Rent_RentContractHouse where contractID=" + contractId + "  and houseID not in (" + houseIds + ") ---删除房产");
            return strSql.ToString();
        }

		public string IsCheckRContract(string idS)
		{
			
			// Returns the contract numbers of the given IDs that are both past pending review
			// (IsChecked not 0) and out of status 1, each followed by a comma. For example, rows
			// (C1,1,2), (C2,0,2) and (C3,1,1) give "C1,", and no qualifying rows give an empty
			// string.
			string rtnStr=string.Empty;
			idS = SqlIdList(idS);
			string searchSql ="SELECT ContractID,IsChecked ,ContractStatus FROM Wygl_Rent_RentContract  " +
						" with (nolock) WHERE ID in ("+idS+")  \r\n";

			DataTable rtnDt = new DataTable();
			DataSource.Query(searchSql, null, rtnDt);
			if (rtnDt.Rows.Count > 0)
			{
				for (int i=0; i<rtnDt.Rows.Count; i++)
				{
					if (rtnDt.Rows[i]["IsChecked"].ToString()!="0" && rtnDt.Rows[i]["ContractStatus"].ToString()!="1")
					{
						rtnStr=rtnStr+rtnDt.Rows[i]["ContractID"].ToString()+",";
					}
				}
			}
			return rtnStr;
		}

        /// <summary>
        /// 把多个训练类里面的多个排除了ID的属性类转换插入SQL
        /// </summary>
        /// <returns></returns>
        private string ConvertToOneInsertSql(string trainingClass, string dbTableName)
        {
            // Each '§' field is "name∝value". A field with no '∝' or more than one is skipped. All
            // values are written as quoted text, so "HouseID∝12§Price∝3.5" becomes insert into T
            // ([HouseID],[Price]) values('12','3.5'). If every field is skipped, the result is
            // empty.
            string[] arrTrainingClasses = trainingClass.Split('§');
            string columnNames = string.Empty;

            string columnValues = string.Empty;
            int intxx = 0;
            foreach (string val in arrTrainingClasses)
            {
                string[] fieldValue = val.Split('∝');

                if (fieldValue.Length == 2) //排除没有赋值的值,避免数据库存入错误"和“已存在字段值”
                {
                    if (intxx == 0)
                    {
                        columnNames += SqlName(fieldValue[0]);
                        columnValues = columnValues + "'" + SqlText(fieldValue[1]) + "'";
                        intxx += 1;
                    }
                    else
                    {
                        columnNames = columnNames + "," + SqlName(fieldValue[0]);
                        columnValues += ",'" + SqlText(fieldValue[1]) + "'";
                        intxx += 1;
                    }
                }
            }
            return string.IsNullOrEmpty(columnNames) ? string.Empty : "insert into " + dbTableName + " (" + columnNames + ") values(" + columnValues + ")  \n";
          
        }

        /// <summary>
        /// 把权益计算的多个训练类里面的多个属性类转换插入SQL，带title不同转换
        /// </summary>
        /// <returns></returns>
        private string ConvertToOneInsertSqlByGUID(string trainingClass, string dbInsertTableName,string dbFromTableName,string dbColumnName,int RecordID)
        {
            // Works like ConvertToOneInsertSql, except that a field named Guid is replaced by
            // dbColumnName holding @ID plus RecordID. That variable is filled by looking up the
            // row in dbFromTableName with the same GUID, or with that ID when the value is an int.
            // For example, "Guid∝g1§Rate∝0.3" with RecordID 2 declares @ID2, selects it by GUID g1
            // and inserts ([ContractHouseID],[Rate]) values(@ID2,'0.3').
            string[] arrTrainingClasses = trainingClass.Split('§');
            string columnNames = string.Empty;
            string columnValues = string.Empty;
            string sqlDeclare = "";
            int intxx = 0;
            foreach (string val in arrTrainingClasses)
            {
                string[] fieldValue = val.Split('∝');
                string isChar = "'";
                if (fieldValue.Length == 2) //排除没有赋值的值,避免数据库存入错误"和“已存在字段值”
                {
                    if (fieldValue[0] == "Guid") //对于房产ID 查表赋值
                    {
                        string ScopeIdentity = "";
                        int guidValue = 0;
                        if (int.TryParse(fieldValue[1], out guidValue))
                            ScopeIdentity = " or ID = " + fieldValue[1];
                        
                        fieldValue[0] = dbColumnName;
                        // sqlDeclare is overwritten rather than extended, so each record has room
                        // for one Guid lookup. When nothing matches, @IDn stays NULL.
                        sqlDeclare = " declare @ID" + RecordID.ToString() +"  bigint \r\n";
                        sqlDeclare = sqlDeclare + "select @ID" + RecordID.ToString() + " = ID from " + dbFromTableName + " where GUID = '" + SqlText(fieldValue[1]) + "'"+ ScopeIdentity + " \r\n";
                        fieldValue[1] = "@ID" + RecordID.ToString();
                        isChar = "";
                    }
                    else
                    {
                        fieldValue[1] = SqlText(fieldValue[1]);
                    }

                    if (intxx == 0)
                    {
                        columnNames += SqlName(fieldValue[0]);
                        columnValues = columnValues + isChar + fieldValue[1] + isChar;

                        intxx += 1;
                    }
                    else
                    {
                        columnNames = columnNames + "," + SqlName(fieldValue[0]);
                        columnValues += "," + isChar + fieldValue[1] + isChar;
                        intxx += 1;
                    }
                }
            }
            return string.IsNullOrEmpty(columnNames) ? string.Empty : sqlDeclare+ " insert into " + dbInsertTableName + " (" + columnNames + ") values(" + columnValues + ")  \n";

        }


        
        

        /// <summary>
        /// 把多个训练类里面的多个排除了ID的属性类转换更新SQL
        /// </summary>
        /// <returns></returns>
        private string ConvertToOneUpdateSql(string trainingClass, string dbTableName)
        {
            // An "id" field, in any case, becomes the where condition after SqlIdList, and the
            // other fields become quoted SET entries. For example, "id∝9§Price∝4" gives " Update T
            // set [Price] = '4' where  id= 9".
            string[] arrTrainingClasses = trainingClass.Split('§');           ///依次提取更新字段
            StringBuilder strSql = new StringBuilder(" Update " + dbTableName + " set ");
            StringBuilder strUpdateColumn = new StringBuilder();
            StringBuilder strWhere =new StringBuilder(); 
            int intxx = 0;
            foreach (string val in arrTrainingClasses)
            {
                string[] fieldValue = val.Split('∝');

                if (fieldValue.Length == 2)
                {
                    if (fieldValue[0].ToLower() == "id") //id只用于更新条件
                    {
                        strWhere.Append(" id= " + SqlIdList(fieldValue[1]));
                    }
                    else
                    {
                        if ((fieldValue[0].ToLower().IndexOf("createuserid") > 0) || (fieldValue[0].ToLower().IndexOf("createtime") > 0))     //如果是更新操作，相应字段被排除
                                continue;

                        if (intxx == 0)     //第一个
                        {
                            strUpdateColumn.Append(SqlName(fieldValue[0]) + " = '" + SqlText(fieldValue[1]) + "'"); 
                            intxx += 1;
                        }
                        else
                        {
                            strUpdateColumn.Append("," + SqlName(fieldValue[0]) + " = '" + SqlText(fieldValue[1]) + "'");
                        }
                    }
                }
            }
            strSql.Append(strUpdateColumn.ToString() + " where "  + strWhere.ToString());
            return strSql.ToString();
        }

        /// <summary>
        /// 把多个训练类里面的多个伪包含了ID的属性类转换插入,更新SQL
        /// </summary>
        /// <returns></returns>
        private string ConvertToOneInsertUpdateSql(string trainingClass, string dbTableName , string otherFieldValue)
        {
            // Adds the extra fields to one record, without a doubled '§' when the record already
            // ends with one. For example, "HouseID∝12" plus "ContractID∝@RentContractID" becomes
            // "HouseID∝12§ContractID∝@RentContractID". Update records also receive these fields,
            // so they are written as SET entries.
            if (string.IsNullOrEmpty(trainingClass))
                return "";
            if(trainingClass.ToCharArray()[trainingClass.Length - 1].Equals('§'))
                trainingClass = trainingClass + otherFieldValue;
            else
                trainingClass = trainingClass + "§" + otherFieldValue;
            return ConvertToOneInsertUpdateSql(trainingClass, dbTableName);
        }

        /// <summary>
        /// 把多个训练类里面的多个伪包含了ID的属性类转换插入,更新SQL
        /// </summary>
        /// <returns></returns>
        private string ConvertToOneInsertUpdateSql(string trainingClass, string dbTableName)
        {
            // A record that begins with id∝, in any case, updates the row with that ID. Any other
            // record is inserted.
            if (trainingClass.ToLower().IndexOf("id∝") == 0)		///利用ID判断是插入还是更新
            {
                return ConvertToOneUpdateSql(trainingClass, dbTableName);
            }
            else
            {
                return ConvertToOneInsertSql(trainingClass, dbTableName);
            }
        }

        /// <summary>
        /// 把多个训练类里面的多个伪包含了ID的属性类转换插入,更新SQL
        /// </summary>
        /// <returns></returns>
        private string ConvertToAllInsertUpdateSql(string trainingClasses, string dbTableName)
        {
            string sqlScript = string.Empty;
            // Empty records between or after '№' produce no SQL, because their only field has no
            // '∝' and is skipped.
            string[] arrTrainingClasses = trainingClasses.Split('№');		///依次获取一条字段
            foreach (string trainingClass in arrTrainingClasses)
            {
                    sqlScript = sqlScript + ConvertToOneInsertUpdateSql(trainingClass, dbTableName);
            }
            return sqlScript;
        }
        public string ConvertToAllInsertUpdateSql(string trainingClasses, string dbTableName,string otherFieldValue)
        {
            string sqlScript = string.Empty;
            // Same split as the two-argument overload, but every record gets otherFieldValue
            // appended. Empty records return "" before any field is added.
            string[] arrTrainingClasses = trainingClasses.Split('№');		///依次获取一条字段
            foreach (string trainingClass in arrTrainingClasses)
            {
               sqlScript = sqlScript + ConvertToOneInsertUpdateSql(trainingClass, dbTableName , otherFieldValue);
            }
            return sqlScript;
        }


        public string ConvertToAllInsertSql(string trainingClasses, string dbTableName, string otherFieldValue,string insertSqlBehind)
        {
            string sqlScript = string.Empty;
            string[] arrTrainingClasses = trainingClasses.Split('№');		///依次获取一条字段
            foreach (string trainingClass in arrTrainingClasses)
            {
                // Records that begin with id∝ and empty records are skipped, so only new rows are
                // written. insertSqlBehind follows each insert, which lets Modify capture each new
                // identity in @keyId.
                if(trainingClass.ToLower().IndexOf("id∝") != 0 && !string.IsNullOrEmpty(trainingClass))    //排除空值，把id去掉，不允许更新字段
                    sqlScript = sqlScript + ConvertToOneInsertUpdateSql(trainingClass, dbTableName, otherFieldValue) +insertSqlBehind;
            }
            return sqlScript;
        }

        private string AddSingleQuote(string Source) 
        {
            // Wraps each comma-separated item in single quotes. For example, "1,2" becomes
            // "'1','2'", and an empty Source gives "''".
            string strCustomerID = "";
            string strTemp = Source;
            int num = strTemp.Split(',').Length;

            if (Source.Length > 0 && num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    strCustomerID = strCustomerID + "'" + Source.Split(',')[i].ToString() + "',";
                }
            }
            else
                strCustomerID = "'" + Source + "'";


            return strCustomerID.TrimEnd(','); 
        }

        #endregion



        private enum SubjectCode : int
        {
            Add = 1,
            Check = 2,
            UnCheck = 3,
            Modify = 4,
            Stop = 5,
            UnStop = 6,
            Expire = 7,
            Delete = 8,
        }
        #endregion

       
    }
    
}

/*
 * Reads and writes customer care records and their contact-history detail rows by building SQL
 * text and running it through DataSource.Query or DataSource.Execute, which report results through
 * a ReturnCode. Before any value is spliced into SQL, text inputs pass through SqlStr, which
 * doubles quotes, and numeric or list inputs pass through SqlNum, which turns anything else into
 * the literal NULL. Several methods depend on HttpContext.Current.Session["UserID"]. They use it
 * to limit rows to the current user or to stamp that user on writes, so they need a live session
 * with that key set. CallHandle and HangHandle record the start and end of a call on a detail row.
 * Save and Add record the outcome of a contact. Save and CallHandle key on the CustomerData text,
 * so a repeated CustomerData updates its existing detail row instead of inserting another.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 客户关怀类
    /// </summary>
    public class CustomerCare
    {
        /// <summary>
        /// The class holds no fields, so an instance carries no state between calls, and each
        /// method builds and runs its own statement.
        /// </summary>
        public CustomerCare()
        {
        }

        /// <summary>
        /// 按查询条件查询客户关怀信息
        /// </summary>
        /// <param name="TermID">客户关怀ID</param>
        /// <returns>客户关怀数据共享区</returns>
        public DataTable ReadCustomerCare(string TermID)
        {
            try
            {
                // A TermID that is not a number or a comma list becomes the text NULL, so the
                // where clause reads a.ID = NULL and normally matches no rows. An empty TermID
                // stays empty, which leaves "a.ID = " incomplete, and that query fails.
                TermID = SqlNum(TermID);
                // Left joins keep the care row even when its customer, individual, house or
                // parameter rows are missing, and those columns then come back DBNull. The
                // parameter join also filters on a fixed ParamTypeID, so CareType is looked up
                // only in that one parameter group.
                string strSQL = @"select a.*,b.CustomerName,c.MobilePhone,c.HomePhone,c.IDNumber,d.HouseName, 
e.ParamValueName CareTypeName 
from Wygl_Tenement_CustomerCare a with(nolock) 
left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
left join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID = b.ID 
left join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID 
left join System_ParamValue e with(nolock) on a.CareType = e.ParamValueID and e.ParamTypeID='30254000' 
where a.ID = " + TermID + @" 
";

                DataTable dt = new DataTable();
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);
                // A negative Code marks a database failure. Its Message is thrown here and then
                // wrapped again by the catch below, so the caller sees one exception carrying both
                // texts.
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Message);
                }
                return dt;
            }
            catch (Exception error)
            {
                throw new Exception("查询客户关怀信息失败！原因：" + error.Message);
            }
        }
        /// <summary>
        /// 按查询条件查询客户关怀信息
        /// </summary> 
        /// <returns>客户关怀数据共享区</returns>
        public DataTable ReadNextCareID(string TermID, string RowNum, int IsNext, string condition)
        {

            try
            {
                // condition is a positional list joined with '&', and parts 0 to 13 are read
                // below. A string with fewer than 14 parts throws IndexOutOfRangeException, which
                // the catch rewraps. An empty part leaves out its filter.
                string[] sCondition = condition.Split('&');
                string HouseID_0 = SqlStr(sCondition[0]);
                string CareType_1 = SqlNum(sCondition[1]);
                string ContractStatus_2 = SqlNum(sCondition[2]);
                string NextContractTime_3 = SqlStr(sCondition[3]);
                string CustomerName_4 = SqlStr(sCondition[4]);
                string HandleDateB_5 = SqlStr(sCondition[5]);
                string HandleDateE_6 = SqlStr(sCondition[6]);
                string CustomerSatisfyCurr_7 = SqlNum(sCondition[7]);
                string CurrContractTimeB_8 = SqlStr(sCondition[8]);
                string CurrContractTimeE_9 = SqlStr(sCondition[9]);
                // The leader flag and, further down, the IsChargeIn flag are only compared with
                // fixed literals, so they are not passed through SqlStr or SqlNum.
                string isLeader_10 = sCondition[10];
                string ContactName_11 = SqlStr(sCondition[11]);
                string ChargeName_12 = SqlStr(sCondition[12]);
                string IsChargeIn_13 = sCondition[13];
                RowNum = SqlNum(RowNum);
                string strWhere = "";
                // CareType 0 is treated like a blank value, so no CareType filter is added.
                if (CareType_1 != "" && CareType_1 != "0")
                {
                    strWhere = strWhere + " and a.CareType = " + CareType_1 + " \n";
                }
                // SqlNum accepts comma lists such as "0, 2", so several contact statuses can be
                // matched at once through IN.
                if (ContractStatus_2 != "" && ContractStatus_2 != "")
                {
                    strWhere = strWhere + " and a.ContractStatus in (" + ContractStatus_2 + ") \n";
                }
                if (HandleDateB_5 != "")
                {
                    // HandleDate is cut to its first 10 characters in style 120 (year-month-day
                    // text) and compared as a string. The bounds are inclusive and must use that
                    // same layout to compare correctly.
                    strWhere = strWhere + " and convert(varchar(10), A.HandleDate, 120) >= '" + HandleDateB_5 + "' \n";
                }
                if (HandleDateE_6 != "")
                {
                    strWhere = strWhere + " and convert(varchar(10), A.HandleDate, 120) <= '" + HandleDateE_6 + "' \n";
                }
                if (NextContractTime_3 != "")
                {
                    // A DATEDIFF in days equal to 0 matches any NextContractTime on the given
                    // calendar day, whatever its time part.
                    strWhere = strWhere + " and DATEDIFF(DD, A.NextContractTime, '" + NextContractTime_3 + "') = 0 \n";
                }
                if (CustomerName_4 != "")
                {
                    strWhere = strWhere + " and b.CustomerName like '%" + CustomerName_4 + "%' \n";
                }
                if (HouseID_0 != "")
                {
                    // The house's AncestorID with its own ID and a '|' appended is matched against
                    // '|HouseID|'. For example, AncestorID '|1|5|' with ID 9 gives '|1|5|9|'. That
                    // matches HouseID 1, 5 or 9 but not 55, because the ID must be a whole
                    // segment.
                    strWhere = strWhere + " and d.AncestorID + convert(varchar(20),d.ID) + '|' like  '%|" + HouseID_0 + "|%' \n";
                }
                if (CustomerSatisfyCurr_7 != "")
                {
                    strWhere = strWhere + " and a.CustomerSatisfaction in (" + CustomerSatisfyCurr_7 + ") \n";
                }
                if (CurrContractTimeB_8 != "")
                {
                    strWhere = strWhere + " and convert(varchar(10), A.CurrContractTime, 120) >= '" + CurrContractTimeB_8 + "' \n";
                }
                if (CurrContractTimeE_9 != "")
                {
                    strWhere = strWhere + " and convert(varchar(10), A.CurrContractTime, 120) <= '" + CurrContractTimeE_9 + "' \n";
                }
                // Unless the leader flag is "1", only rows the session user created or is in
                // charge of are kept. A missing session UserID throws NullReferenceException here.
                if (isLeader_10 != "1")
                {
                    strWhere = strWhere + " and (a.UserID = '" + HttpContext.Current.Session["UserID"].ToString() + "' or a.ChargeID = '" + HttpContext.Current.Session["UserID"].ToString() + "' ) \n";
                }
                if (ContactName_11 != "")
                {
                    // Aliases h and j are the System_users joins on a.UserID and a.ChargeID in the
                    // rebuild query below. These two name filters depend on those aliases.
                    strWhere = strWhere + " and h.UserName like '%" + ContactName_11 + "%' \n";
                }
                if (ChargeName_12 != "")
                {
                    strWhere = strWhere + " and j.UserName like '%" + ChargeName_12 + "%' \n";
                }
                // "1" keeps rows with no ChargeID (null or 0), "2" keeps rows that have one, and
                // any other value adds no filter.
                if (IsChargeIn_13 == "1")
                {
                    strWhere += " and isnull(a.ChargeID,0) =0 \n";
                }
                else if (IsChargeIn_13 == "2")
                {
                    strWhere += " and isnull(a.ChargeID,0) >0 \n";
                }

                // The session UserID is converted with CNullToInt and keys this user's rows in the
                // bracketed list table, both when rebuilding and when reading.
                int UserID = PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]);

                // When IsNext is 1 or more, the list already stored for this user is reused. Only
                // the row at position RowNum is read, and the filters built above go unused.
                string strSQL = @"select * from [客户关怀记录列表] with(nolock) where RowNum="+ RowNum + " and UserID="+ UserID;
                // When IsNext is below 1, the list is rebuilt in one batch. The user's old rows
                // are deleted, the filtered care rows are inserted with row_number ordered by
                // HandleDate ascending then ID descending, and the requested position is selected.
                // For example, with three matches and RowNum 2, the second row in that order comes
                // back.
                if(IsNext<1)
                {
                    // The inner joins drop care rows that lack a customer, an individual record or
                    // a house. The where on oh.OperatorCode turns the crm_operatorhouse left join
                    // into a filter. That filter keeps only houses whose
                    // dbo.Get_StrArrayStrOfIndex value has an operator row for this user.
                    strSQL = @"delete [客户关怀记录列表] where UserID=" + UserID + @" ;  
insert into [客户关怀记录列表](termID ,CustomerID ,RowNum ,UserID )   
select  a.ID,a.CustomerID,row_number() over(order by a.HandleDate asc,a.ID desc) as RowNum," + UserID + @"  
from Wygl_Tenement_CustomerCare a with(nolock) 
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
inner join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID = b.ID 
inner join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID 
left join System_users h with(nolock) on a.UserID = h.UserID 
left join System_users j with(nolock) on a.ChargeID = j.UserID 
left join Wygl_Tenement_GroupInfo k with(nolock) on a.CustomerID=k.CustomerID 
 left join crm_operatorhouse oh with(nolock) on oh.HouseID = dbo.Get_StrArrayStrOfIndex(d.AncestorID+convert(varchar,d.ID)+'|','|',3) 
 where  oh.OperatorCode = " + UserID + @"  
";

                    // Every clause in strWhere starts with " and" and ends with a newline, so it
                    // can follow the fixed where directly and must come before the order by.
                    strSQL = strSQL + strWhere;
                    strSQL = strSQL + @"order by a.HandleDate asc,a.ID desc   ;
select * from [客户关怀记录列表] with(nolock) where RowNum=" + RowNum + " and UserID=" + UserID + "  \n";
                }
                DataTable dt = new DataTable();
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Message);
                }
                return dt;

            }
            catch (Exception error)
            {
                // Every failure in the try, including the rethrown database message, is wrapped
                // once more with this prefix.
                throw new Exception("查询下一条客户关怀信息失败！原因：" + error.Message);
            }
        }
        /// <summary>
        /// 按查询条件查询客户关怀历史记录表信息
        /// </summary>
        /// <returns>客户关怀数据共享区</returns>
        public DataTable BindCustomerCareDetails(string TermID)
        {
            try
            {
                TermID = SqlNum(TermID);
                // Returns all detail rows of one care record, newest ID first. CareType,
                // ContractStatus and CustomerSatisfaction are turned into names from three
                // separate parameter groups, and the user's name is added.
                string strSQL = @"select a.*, 
e.ParamValueName CareTypeName,f.ParamValueName ContractStatusName,g.ParamValueName CustomerSatisfactionName,h.UserName 
from Wygl_Tenement_CustomerCareDetail a with(nolock) 
left join System_ParamValue e with(nolock) on a.CareType = e.ParamValueID and e.ParamTypeID='30254000' 
left join System_ParamValue f with(nolock) on a.ContractStatus = f.ParamValueID and f.ParamTypeID='30255000' 
left join System_ParamValue g with(nolock) on a.CustomerSatisfaction = g.ParamValueID and g.ParamTypeID='3025' 
left join System_users h with(nolock) on a.UserID = h.UserID 
left join Wygl_Tenement_CustomerCare x with(nolock) on x.ID = a.CareID 
where a.CareID = " + TermID + @" 
order by a.ID desc";

                DataTable dt = new DataTable();
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Message);
                }
                return dt;
            }
            catch (Exception error)
            {
                throw new Exception("查询客户关怀信息历史记录失败！原因：" + error.Message);
            }
        }

        /// <summary>
        /// 按查询条件查询客户关怀历史信息
        /// </summary>
        /// <returns>客户关怀历史数据共享区</returns>
        public DataTable Query(string Condition)
        {
            try
            {
                // PhoneTime is the number of seconds from PickUpTime to EndTime once EndTime is
                // set, and 0 before that. HouseName comes from the detail's care record through x
                // and then d, because the detail row is not joined to a house directly.
                string strSQL = @"select a.*,
  CI.StartTime,CI.PickUpTime,CI.EndTime,CI.RecordFileName ,d.HouseName,  
 Case When CI.EndTime Is Not Null Then DateDiff(second,CI.PickUpTime,CI.EndTime) 
  Else 0 End  As PhoneTime, 
e.ParamValueName CareTypeName,f.ParamValueName ContractStatusName,g.ParamValueName CustomerSatisfactionName,h.UserName 
from Wygl_Tenement_CustomerCareDetail a  with(nolock) 
left join System_ParamValue e with(nolock) on a.CareType = e.ParamValueID and e.ParamTypeID='30254000' 
left join System_ParamValue f with(nolock) on a.ContractStatus = f.ParamValueID and f.ParamTypeID='30255000' 
left join System_ParamValue g with(nolock) on a.CustomerSatisfaction = g.ParamValueID and g.ParamTypeID='3025' 
left join System_users h with(nolock) on a.UserID = h.UserID 
left join CRM_CallInOut CI with(nolock) on A.LogID = CI.LogID 
left join Wygl_Tenement_CustomerCare x with(nolock) on x.ID = a.CareID 
left join CRM_HouseInfo d with(nolock) on d.ID = x.HouseID 
where 1=1 
";
                // Condition is appended verbatim after "where 1=1" and is not passed through
                // SqlStr or SqlNum. It must begin with " and" and end with whitespace before the
                // order by that follows. An empty Condition returns every detail row.
                strSQL += Condition;
                strSQL += "order by a.ID desc";
                DataTable dt = new DataTable();
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Message);
                }
                return dt;
            }
            catch (Exception error)
            {
                throw new Exception("查询客户关怀信息历史记录失败！原因：" + error.Message);
            }
        }

        /// <summary>
        /// 按查询条件查询客户关怀信息
        /// </summary>
        /// <returns>客户关怀数据共享区</returns>
        public DataTable BindCustomerCare(string HouseID, string CareType, string ContractStatus, string HandleDateB, string HandleDateE, string NextContractTime, string CustomerName, string CustomerSatisfy, string ContractTimeB, string ContractTimeE, string IsLeader, string ContactName, string sCondition)
        {
            // These conversions run before the try. Failures here, and the session lookup further
            // down for a non-leader, reach the caller without the wrapped message.
            HouseID = SqlStr(HouseID);
            CareType = SqlNum(CareType);
            ContractStatus = SqlNum(ContractStatus);
            HandleDateB = SqlStr(HandleDateB);
            HandleDateE = SqlStr(HandleDateE);
            NextContractTime = SqlStr(NextContractTime);
            CustomerName = SqlStr(CustomerName);
            CustomerSatisfy = SqlNum(CustomerSatisfy);
            ContractTimeB = SqlStr(ContractTimeB);
            ContractTimeE = SqlStr(ContractTimeE);
            ContactName = SqlStr(ContactName);
            string strWhere = "";
            // These filters match those in ReadNextCareID, except that there is no charge-name or
            // IsChargeIn filter and an extra sCondition can be added.
            if (CareType != "" && CareType != "0")
            {
                strWhere = strWhere + " and a.CareType = " + CareType + " \n";
            }
            if (ContractStatus != "" && ContractStatus != "")
            {
                strWhere = strWhere + " and a.ContractStatus in (" + ContractStatus + ") \n";
            }
            if (HandleDateB != "")
            {
                strWhere = strWhere + " and convert(varchar(10), A.HandleDate, 120) >= '" + HandleDateB + "' \n";
            }
            if (HandleDateE != "")
            {
                strWhere = strWhere + " and convert(varchar(10), A.HandleDate, 120) <= '" + HandleDateE + "' \n";
            }
            if (NextContractTime != "")
            {
                strWhere = strWhere + " and DATEDIFF(DD, A.NextContractTime, '" + NextContractTime + "') = 0 \n";
            }
            if (CustomerName != "")
            {
                strWhere = strWhere + " and b.CustomerName like '%" + CustomerName + "%' \n";
            }
            if (HouseID != "")
            {
                strWhere = strWhere + " and d.AncestorID + convert(varchar(20),d.ID) + '|' like  '%|" + HouseID + "|%' \n";
            }
            if (CustomerSatisfy != "")
            {
                strWhere = strWhere + " and a.CustomerSatisfaction in (" + CustomerSatisfy + ") \n";
            }
            if (ContractTimeB != "")
            {
                strWhere = strWhere + " and convert(varchar(10), A.CurrContractTime, 120) >= '" + ContractTimeB + "' \n";
            }
            if (ContractTimeE != "")
            {
                strWhere = strWhere + " and convert(varchar(10), A.CurrContractTime, 120) <= '" + ContractTimeE + "' \n";
            }
            // The leader flag is compared only with "1". A missing session UserID throws here,
            // outside the try.
            if (IsLeader != "1")
            {
                strWhere = strWhere + " and (a.UserID = '" + HttpContext.Current.Session["UserID"].ToString() + "' or a.ChargeID = '" + HttpContext.Current.Session["UserID"].ToString() + "' ) \n";
            }
            if (ContactName != "")
            {
                strWhere = strWhere + " and h.UserName like '%" + ContactName + "%' \n";
            }
            // sCondition is appended as given, with no escaping, and must start with " and".
            if (sCondition != "")
            {
                strWhere += sCondition;
            }

            try
            {
                // MobilePhone and HomePhone come from the individual record when CustomerKind is
                // 1, and from the group record's LinkPhone and LinkMobilePhone otherwise. RowNum
                // uses the same order as the list ReadNextCareID stores, so with the same filters
                // the positions line up. The inner join to IndividualInfo still drops customers
                // that have no individual row.
                string strSQL = @"select a.*,b.CustomerName,case when b.CustomerKind=1 then c.MobilePhone else k.LinkPhone end as MobilePhone,case when b.CustomerKind=1 then c.HomePhone else k.LinkMobilePhone end as HomePhone,c.IDNumber,d.HouseName, 
e.ParamValueName CareTypeName,f.ParamValueName ContractStatusName,g.ParamValueName CustomerSatisfactionName,h.UserName,j.UserName ChargeName 
,row_number() over(order by a.HandleDate asc,a.ID desc) as RowNum 
 from Wygl_Tenement_CustomerCare a with(nolock) 
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
inner join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID = b.ID 
inner join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID 
left join System_ParamValue e with(nolock) on a.CareType = e.ParamValueID and e.ParamTypeID='30254000' 
left join System_ParamValue f with(nolock) on a.ContractStatus = f.ParamValueID and f.ParamTypeID='30255000' 
left join System_ParamValue g with(nolock) on a.CustomerSatisfaction = g.ParamValueID and g.ParamTypeID='3025' 
left join System_users h with(nolock) on a.UserID = h.UserID 
left join System_users j with(nolock) on a.ChargeID = j.UserID 
left join Wygl_Tenement_GroupInfo k with(nolock) on a.CustomerID=k.CustomerID 
 left join crm_operatorhouse oh with(nolock) on oh.HouseID = dbo.Get_StrArrayStrOfIndex(d.AncestorID+convert(varchar,d.ID)+'|','|',3) 
 where 1=1  and oh.OperatorCode = " + HttpContext.Current.Session["UserID"].ToString() + @" 
";



                strSQL += strWhere;
                strSQL += "order by a.HandleDate asc,a.ID desc";
                DataTable dt = new DataTable();
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Message);
                }
                return dt;
            }
            catch (Exception error)
            {
                throw new Exception("查询客户关怀信息失败！原因：" + error.Message);
            }
        }

        /// <summary>
        /// 客户关怀批量新增
        /// </summary>
        /// <returns>处理结果</returns>
        public ReturnCode BatchAdd(string HouseID, string CareType, string OptDate)
        {
            // All the work is done by the stored procedure Tenement_CustomerCareAdd. The three
            // inputs are sent as varchar parameters (OptDate at most 10 characters) and the
            // session UserID as bigint, so they are not run through SqlStr.
            ReturnCode QRCode = new ReturnCode();
            try
            {
                //设置参数
                ParameterList sqlParam = new ParameterList();
                sqlParam.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                sqlParam.addParameter("@CareType", SqlDbType.VarChar, 20, CareType);
                sqlParam.addParameter("@OptDate", SqlDbType.VarChar, 10, OptDate);
                sqlParam.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                //运行存储过程
                QRCode = DataSource.RunProc("Tenement_CustomerCareAdd", sqlParam);
                //释放参数资源
                sqlParam.clareParameters();
            }
            catch (Exception error)
            {
                // Failures, including a missing session UserID, are not thrown. They come back as
                // Code -999 with the message passed through PublicFrame.GetReplacedMessage.
                QRCode.Summary = (new PublicFrame()).GetReplacedMessage(error.Message);
                QRCode.Code = -999;
            }
            return QRCode;
        }


        /// <summary>
        /// 客户关怀新增
        /// </summary>
        /// <param name="ht">数据共享区</param>
        /// <returns>处理结果</returns>
        public ReturnCode Add(Hashtable ht)
        {

            // Builds one transaction that inserts a detail row. Its columns are the Hashtable
            // keys, and its values are the Hashtable values plus LogID and CurrContractTime. ht is
            // changed in place: LogID is removed and UserID added. A UserID key already in ht
            // makes Hashtable.Add throw, and Add has no catch.
            ReturnCode QRCode = new ReturnCode();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            // @LogID starts as ht["LogID"] converted to an int, or as SQL Null when that key is
            // absent.
            string strSQL = @"Begin Transaction 
 Declare @LogID int 
Select @LogID=" + (ht["LogID"] != null ? PublicFuction.CNullToInt(ht["LogID"]).ToString() : "Null") + @"
";
            //更新通话记录ID
        

            if (ht["CustomerData"] != null)
            {
                // When CustomerData is present, the first call record with that Guid supplies its
                // LogID. If nothing matches, or the matched LogID is null, the earlier value is
                // kept. CustomerData stays in ht, so it is also written as a column.
                strSQL += @"Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else @LogID End ) From CRM_CallInOut Where Guid='" + PublicFuction.CStrToSqlStr(ht["CustomerData"].ToString()) + @"' 
";
            }
            // LogID is removed so the loop does not write it as a column; the column is filled
            // from @LogID instead.
            if (ht["LogID"] != null) ht.Remove("LogID");


            strSQL += @"Insert Into Wygl_Tenement_CustomerCareDetail 
(";
            ht.Add("UserID", HttpContext.Current.Session["UserID"].ToString());

            IDictionaryEnumerator enu = ht.GetEnumerator();

            while (enu.MoveNext())
            {
                // Each key becomes a bracketed column name, and each value an escaped quoted
                // literal, or NULL when it is an empty string. A null value throws on ToString.
                // Hashtable order is unspecified, but fields and values are added in the same
                // pass, so they stay aligned.
                strField.Append("[" + PublicFuction.CStrToSqlStr(enu.Key.ToString()) + "],");
                if (!enu.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(enu.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("NULL,");
                }
            }

            strField.Append("[LogID],[CurrContractTime],");
            strValue.Append("@LogID,GetDate(),");

            if (!strField.ToString().Equals(""))
            {
                // Substring removes the trailing comma from each list. For example,
                // "[A],[LogID],[CurrContractTime]," becomes "[A],[LogID],[CurrContractTime]".
                strSQL = strSQL + strField.ToString().Substring(0, strField.ToString().Length - 1) + @"
)Values(
" + strValue.ToString().Substring(0, strValue.ToString().Length - 1) + ")\n";
            }
            // Begin and Commit Transaction surround the LogID lookup and the insert, and the
            // ReturnCode from Execute is returned as is.
            strSQL += @"Commit Transaction";
            QRCode = DataSource.Execute(strSQL, null);
            return QRCode;

        }

        /// <summary>
        /// A recursive CTE climbs CRM_HouseInfo from HouseID through ParentID and returns the
        /// ancestor whose ParentID is 0. For example, house 9 under 5 under 1, where house 1 has
        /// ParentID 0, returns "1", and a top-level house returns itself. Only a positive Code
        /// counts as success; otherwise, or when no row is found, the result is "0".
        /// </summary>
        public string GetPrecinctID(string HouseID)
        {
            HouseID = SqlStr(HouseID);
            string sql = " ";
            sql += " With House As ( \n";
            sql += " Select ID,ParentID From CRM_HouseInfo with(nolock) Where ID= '" + HouseID + "' \n";
            sql += "Union All \n";
            sql += " Select A.ID,A.ParentID From CRM_HouseInfo A with(nolock) \n";
            sql += " Inner Join House B On B.ParentID=A.ID \n";
            sql += " ) \n";
            sql += " Select ID From House A Where A.ParentID=0 \n";
            DataTable table = new DataTable();
            ReturnCode result = DataSource.Query(sql, null, table);
            if (result.Code > 0)
            {
                if (table.Rows.Count > 0)
                    return table.Rows[0]["ID"].ToString();
                else
                    return "0";
            }
            else
                return "0";
        
        }

        /// <summary>
        /// 客户关怀保存
        /// </summary>
        /// <returns>处理结果</returns>
        public ReturnCode Save(string TermID, string CustomerID, string HouseID, string CareType,
            string ContractPhone, string ContractStatus, string CustomerSuggest, string NextContractTime,
            string ContractTime, string CustomerSatisfaction, string ContractRemark, string CustomerData)
        {
            // If no detail row has this CustomerData yet, one is inserted, linked to the call
            // record with that Guid, and the care record is updated including CurrContractTime.
            // Otherwise the existing detail row and the care record are updated without changing
            // CurrContractTime. Both branches run in one batch.
            ReturnCode QRCode = new ReturnCode();

            try
            {
                // A blank numeric input stays blank and leaves an empty slot in the SQL, such as
                // ",," in the values list. That batch fails, and the failure comes back in QRCode.
                TermID = SqlNum(TermID);
                CustomerID = SqlNum(CustomerID);
                HouseID = SqlNum(HouseID);
                CareType = SqlNum(CareType);
                ContractStatus = SqlNum(ContractStatus);
                CustomerSatisfaction = SqlNum(CustomerSatisfaction);
                ContractPhone = SqlStr(ContractPhone);
                CustomerSuggest = SqlStr(CustomerSuggest);
                NextContractTime = SqlStr(NextContractTime);
                ContractTime = SqlStr(ContractTime);
                ContractRemark = SqlStr(ContractRemark);
                CustomerData = SqlStr(CustomerData);

                string CurrContractTime;//当前联系时间
                // The current time is written as text in the server's culture format, which SQL
                // Server must be able to parse for the datetime columns.
                CurrContractTime = System.DateTime.Now.ToString();

                // CustomerData works as the key that tells a first save from a repeat. For the
                // Guid match, ordering by recordfilename descending picks the call record with the
                // greatest file name.
                string strSQL = @"if not exists (select 1 from Wygl_Tenement_CustomerCareDetail with(nolock) where CustomerData ='" + CustomerData + @"')
Begin 
Declare @LogID int 
Select  @LogID=Null 
Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else @LogID End ) From CRM_CallInOut with(nolock) Where Guid='" + CustomerData + @"' order by recordfilename desc 
";
                // HookTime and HangTime are inserted as empty strings here. CallHandle and
                // HangHandle write those columns when a call starts and ends.
                strSQL = strSQL + @"insert into Wygl_Tenement_CustomerCareDetail(CareID,CustomerID,HouseID,CareType,
 CurrContractTime,NextContractTime,ContractTime,ContractStatus,ContractRemark,UserID,
 HookTime,HangTime,CustomerSuggest,CustomerSatisfaction,ContractPhone,CustomerData,LogID) 
values(" + TermID + "," + CustomerID + "," + HouseID + "," + CareType + @",'" + CurrContractTime + @"','" + NextContractTime + @"','" + ContractTime + "'," + 
ContractStatus + ",'" + ContractRemark + "'," + HttpContext.Current.Session["UserID"].ToString() + 
                    ",'','','"+ CustomerSuggest.ToString() + "'," + 
CustomerSatisfaction + " ,'" + ContractPhone + "','" + CustomerData + @"',@LogID) 
";


                strSQL = strSQL + @"update Wygl_Tenement_CustomerCare 
set CurrContractTime='" + CurrContractTime + "',NextContractTime='" + NextContractTime + "',ContractTime='" + ContractTime + @"',
ContractStatus = " + ContractStatus + ",ContractRemark='" + ContractRemark + @"', 
UserID = " + HttpContext.Current.Session["UserID"].ToString() + @",CustomerSatisfaction=" + CustomerSatisfaction + @" 
where ID = " + TermID + @" 
End 
Else 
Begin 
update Wygl_Tenement_CustomerCareDetail 
set NextContractTime='" + NextContractTime + "',ContractTime='" + ContractTime + "',ContractStatus=" +
 ContractStatus + @",
ContractRemark = '" + ContractRemark + "', UserID=" + HttpContext.Current.Session["UserID"].ToString() + @", 
CustomerSuggest = '" + CustomerSuggest.ToString() + @"', CustomerSatisfaction=" + CustomerSatisfaction + @" 
where CustomerData ='" + CustomerData + @"' 
update Wygl_Tenement_CustomerCare 
set NextContractTime='" + NextContractTime + "',ContractTime='" + ContractTime + @"',
ContractStatus = " + ContractStatus + ",ContractRemark='" + ContractRemark + @"', 
UserID = " + HttpContext.Current.Session["UserID"].ToString() + @",CustomerSatisfaction=" + CustomerSatisfaction + @" 
where ID = " + TermID + @" 
End 
";

                QRCode = DataSource.Execute(strSQL, null);
            }
            catch (Exception error)
            {
                QRCode.Summary = (new PublicFrame()).GetReplacedMessage(error.Message);
                QRCode.Code = -999;
            }

            return QRCode;
        }


        /// <summary>
        /// CustomerData must split on '|' into exactly six parts. Parts 1 to 5 are the care ID,
        /// customer ID, house ID, care type and operator ID, and part 0 is not read. For example,
        /// "x|7|3|12|1|45" records a call on care 7 for operator 45. Any other count does nothing,
        /// and callers get no result because exceptions end in the empty catch.
        /// </summary>
        public void CallHandle(string LogId, string CalledId, string RecFile, string CustomerData)
        {
            try
            {
                string[] info = CustomerData.Split('|');
                string strDateTime = System.DateTime.Now.ToString();
                if (info.Length == 6)
                {
                    string CustomerCareID = SqlNum(info[1]);
                    string CustomerID = SqlNum(info[2]);
                    string HouseID = SqlNum(info[3]);
                    string CareType = SqlNum(info[4]);
                    string OperatorID = SqlNum(info[5]);
                    CustomerData = SqlStr(CustomerData);
                    LogId = SqlStr(LogId);
                    CalledId = SqlStr(CalledId);
                    RecFile = SqlStr(RecFile);

                    // On the first call for a CustomerData, a detail row is inserted with
                    // CurrContractTime and HookTime set to now. The care record is then reset:
                    // NextContractTime and ContractRemark are emptied, ContractStatus and
                    // CustomerSatisfaction set to 0, and UserID set to the operator. A repeat only
                    // refreshes HookTime, LogId and RecFile on the existing row.
                    string strSQL = @"if not exists (select 1 from Wygl_Tenement_CustomerCareDetail with(nolock) where CustomerData ='" + CustomerData + @"')
Begin 
";


                    //如果不存在，插入新的记录
                    strSQL = strSQL + @"insert into Wygl_Tenement_CustomerCareDetail(CareID,CustomerID,HouseID,CareType,
 CurrContractTime,ContractPhone,HookTime,LogId,RecFile,CustomerData,UserID )
values(" + CustomerCareID + "," + CustomerID + "," + HouseID + "," + CareType + @",
'" + strDateTime + "','" + CalledId + "','" + strDateTime + "','" + LogId + "','" + RecFile + "','" + CustomerData + @"'," + OperatorID + @") 
";
                    //更新客户关怀的联系时间
                    strSQL = strSQL + @"update Wygl_Tenement_CustomerCare 
set CurrContractTime='" + strDateTime + @"',NextContractTime='',ContractStatus=0,ContractRemark='',CustomerSatisfaction=0,UserID=" + OperatorID + @" 
where ID = " + CustomerCareID + @" 
End 
Else 
Begin 
update Wygl_Tenement_CustomerCareDetail 
set HookTime='" + strDateTime + "',LogId='" + LogId + @"',
";
                    strSQL = strSQL + @"RecFile = '" + RecFile + "', CustomerData='" + CustomerData + @"' 
where CustomerData ='" + CustomerData + @"' 
End 
";
                    DataSource.Execute(strSQL, null);
                }
            }
            catch(Exception error)
            { }
        }

        /// <summary>
        /// Sets HangTime to now on every detail row with this LogId, the value CallHandle stored
        /// when the call started. If no row matches, nothing changes.
        /// </summary>
        public void HangHandle(string LogId)
        {
            try
            {
                LogId = SqlStr(LogId);
                string HangTime = System.DateTime.Now.ToString();

                string strSQL = @"update Wygl_Tenement_CustomerCareDetail 
";
                strSQL = strSQL + @"set HangTime='" + HangTime + @"' 
where LogId ='" + LogId + @"' 
";
                DataSource.Execute(strSQL, null);
            }
            catch (Exception error)
            { }
        }
        /// <summary>
        /// 统计需要联系的客户
        /// </summary>
        /// <returns></returns>
        public int GetCustomerCareCountForContract(string CareType)
        {
            int rtn = 0;
            try
            {
                CareType = SqlNum(CareType);
                // Counts care records of one type whose house the session user operates through
                // crm_operatorhouse and whose ChargeID is that user, leaving out ContractStatus 1
                // and 6. A non-numeric CareType becomes NULL and counts 0.
                string strSQL = @"select count(*) from Wygl_Tenement_CustomerCare a with(nolock) 
 inner join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID  
 left join crm_operatorhouse oh with(nolock) on oh.HouseID = dbo.Get_StrArrayStrOfIndex(d.AncestorID+convert(varchar,d.ID)+'|','|',3) 
 where a.CareType = "+CareType+ @" and a.ContractStatus <> 1 and a.ContractStatus <> 6 
 and oh.OperatorCode = "+HttpContext.Current.Session["UserID"].ToString()+ @" 
 and a.ChargeID =  "+HttpContext.Current.Session["UserID"].ToString()+ @" 
";

                DataTable dt = new DataTable();
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Message);
                }
                //取得返回的结果
                if (dt.Rows.Count == 1)
                {
                    // count(*) returns a single row, and rtn stays 0 if the table somehow holds
                    // any other number of rows.
                    rtn = int.Parse(dt.Rows[0][0].ToString());
                }
            }
            catch (Exception error)
            {
                throw new Exception("统计需要联系的客户失败！原因：" + error.Message);
            }
            return rtn;

        }

        /// <summary>
        /// 准备待发数据
        /// </summary>
        /// <returns></returns>
        public DataTable PrepareMessageInfo(string ComplaintIDs,bool formatMobilePhone)
        {
            // ComplaintIDs is a comma list of care IDs such as "3,8,15", used inside IN. Anything
            // else becomes IN (NULL), which returns no rows. An empty string gives "in ()", and
            // that query fails.
            ComplaintIDs = SqlNum(ComplaintIDs);
            string sql = @"select a.ID,a.CustomerID,a.HouseID,a.CareType,b.CustomerName,case when b.CustomerKind=1 then c.MobilePhone else e.LinkPhone end as MobilePhone,c.HomePhone,c.IDNumber,d.HouseName,'' AS MessageText  from Wygl_Tenement_CustomerCare a with(nolock)  left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID = b.ID 
 left join Wygl_Tenement_GroupInfo e with(nolock) on a.CustomerID=e.CustomerID 
 left join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID 
 where a.ID in (" + ComplaintIDs + @")";
            DataTable dt = new DataTable();
            // The ReturnCode is not read, so a failed query returns an empty table. MessageText is
            // added as an empty column on every row.
            DataSource.Query(sql, null, dt);
            if(formatMobilePhone)
            {
                FormatMobilePhone(dt);
            }
            return dt;
        }

        /// <summary>
        /// Only values longer than 11 characters are changed. After trimming, each separator in
        /// turn cuts the string at its first occurrence, and the result is then capped at 11
        /// characters. For example, "12345678901/98765432109" is cut at '/' to "12345678901". A
        /// DBNull value becomes "" through string.Concat and is left alone.
        /// </summary>
        private void FormatMobilePhone(DataTable dt)
        {
            char[] split = new char[] { '\\', '/', '-', '_', '-', '—', ',',' ','、','，'};
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string mobilePhone = string.Concat(dr["MobilePhone"]);
                    if (mobilePhone.Length > 11)
                    {
                        mobilePhone = mobilePhone.Trim();
                        int index = 0;
                        for (int splitIndex = 0; splitIndex < split.Length; splitIndex++)
                        {
                            index = mobilePhone.IndexOf(split[splitIndex]);
                            if(index > -1)
                                mobilePhone = mobilePhone.Substring(0,index);
                        }
                        if (mobilePhone.Length > 11)
                        {
                            mobilePhone = mobilePhone.Substring(0,11);
                        }
                        dr["MobilePhone"] = mobilePhone;
                    }
                }
            }
        }

        /// <summary>
        /// 记录信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode addToCareMessage(long CareID,long CustomerID,long HouseID,string Phone,string Content)
        {
            // Writes one message row for the session user, with the database time as createDate.
            // Phone and Content are escaped, and the IDs are longs, so they are appended directly.
            ReturnCode rCode = new ReturnCode();
            Phone = SqlStr(Phone);
            Content = SqlStr(Content);
            string sql = @" Insert Into Wygl_Tenement_CustomerCareMessage 
  (CareID,CustomerID,HouseID,Phone,Content,UserID,createDate)values(" + CareID + "," + CustomerID + "," + HouseID + ",'" + Phone + "','" + Content + "'," + PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]) + @",getdate()) ";
            rCode = DataSource.Execute(sql, null);
            return rCode;
        }
        /// <summary>
        /// 批量设置操作员
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="CheckUserID"></param>
        /// <param name="LoginUserID"></param>
        /// <returns></returns>
        public ReturnCode SetOperators(string IDs, string CheckUserID, string LoginUserID)
        {
            ReturnCode returnCode = new ReturnCode();
            IDs = SqlNum(IDs);
            CheckUserID = SqlNum(CheckUserID);
            // Sets CheckUserID as the person in charge of the care record whose ID equals IDs. A
            // non-numeric CheckUserID becomes NULL and clears ChargeID. A non-numeric IDs becomes
            // NULL, and then ID = NULL normally matches nothing.
            string sql = " update Wygl_Tenement_CustomerCare set  \n "
                        + "  ChargeID = " + CheckUserID + " where ID = " + IDs + " ";
            returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }

        /// <summary>
        /// 判断能否批量接受
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="CheckUserID"></param>
        /// <param name="LoginUserID"></param>
        /// <returns></returns>
        public string CanSet(string IDs, string CheckUserID, string LoginUserID)
        {
            System.Data.DataTable dt = new DataTable();
            IDs = SqlNum(IDs);
            CheckUserID = SqlNum(CheckUserID);
            // Returns "1" when the care record has ContractStatus 0 and its house path contains
            // the path of one of CheckUserID's crm_operatorhouse entries, that entry's AncestorID
            // plus HouseID, followed by '|'. That means the house is the operator's house or lies
            // under it. Otherwise it returns "0", including when the query fails.
            string sql = @"  select 1 from Wygl_Tenement_CustomerCare a with(nolock) 
 left join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on d.AncestorID + convert(varchar(20),d.id) + '|'  like '%'+x.AncestorID+convert(varchar(20),x.HouseID)+'|%' 
 where x.operatorcode=" + CheckUserID + @" 
 and a.ID=" + IDs + " and a.ContractStatus =0 \n";
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// 判断是否能删除
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public string CanDel(string IDs)
        {
            System.Data.DataTable dt = new DataTable();
            IDs = SqlNum(IDs);
            // Returns "1" only while the care record's ContractStatus is 0, and "0" for any other
            // status, a missing record or a failed query.
            string sql = @"  select 1 from Wygl_Tenement_CustomerCare a with(nolock) 
 where a.ID=" + IDs + " and a.ContractStatus =0 \n";
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return "1";
            else
                return "0";
        }


        /// <summary>
        /// 批量删除数据
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode DelData(string IDs)
        {
            ReturnCode returnCode = new ReturnCode();
            IDs = SqlNum(IDs);
            // Deletes only the care record row; this statement does not touch its detail rows.
            string sql = " delete from Wygl_Tenement_CustomerCare   \n "
                        + "  where ID = " + IDs + " ";
            returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }

        public DataTable GetCustomerCare(long customerID)
        {
            StringBuilder sb = new StringBuilder();
            // Returns one customer row with HouseName, CareTypeName, CareType and HouseID set to
            // fixed blanks or 0. Its column names therefore match the care queries in this class.
            // Phones follow the same CustomerKind rule as BindCustomerCare.
            sb.AppendLine(" select a.ID CustomerID,a.CustomerName,case when a.CustomerKind=1 then b.MobilePhone else c.LinkPhone end as MobilePhone,b.HomePhone,b.IDNumber,'' HouseName,'' CareTypeName,0 CareType,0 HouseID ");
            sb.AppendLine(" from Wygl_Tenement_CustomerInfo a with(nolock) ");
            sb.AppendLine(" left join Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID ");
            sb.AppendLine(" left join Wygl_Tenement_GroupInfo c with(nolock) on a.ID=c.CustomerID ");
            sb.AppendLine(" where a.ID=" + customerID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取客户关怀编号，如无则新建
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerCare(string CustomerID,string CareType, out long TermID)
        {
            ReturnCode returnCode = new ReturnCode();
            TermID = 0;
            try
            {
                CustomerID = SqlNum(CustomerID);
                CareType = SqlNum(CareType);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" declare @TermID bigint ");
                // Looks for the care record with HouseID 0 for this customer and type. If there is
                // none, it inserts one with HandleDate now and selects SCOPE_IDENTITY(); otherwise
                // it selects the existing ID. For example, a first call returns the new ID, and an
                // identical second call returns that same ID.
                sb.AppendLine(" select @TermID=ID from Wygl_Tenement_CustomerCare with(nolock) where HouseID=0 and CustomerID="+CustomerID+" and CareType="+CareType);
                sb.AppendLine(" if ISNULL(@TermID,0)=0 ");
                sb.AppendLine(" begin ");
                sb.AppendLine("     insert into Wygl_Tenement_CustomerCare(CustomerID,HouseID,CareType,HandleDate) ");
                sb.AppendLine("     select " + CustomerID + ",0,"+CareType+",GETDATE() ");
                sb.AppendLine("     select SCOPE_IDENTITY() ");
                sb.AppendLine(" end ");
                sb.AppendLine(" else ");
                sb.AppendLine(" begin ");
                sb.AppendLine("     select @TermID ");
                sb.AppendLine(" end ");
                DataTable dt = new DataTable();
                returnCode = DataSource.Query(sb.ToString(), null, dt);

                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        // TermID stays 0 when no row comes back, for example when a non-numeric
                        // input becomes NULL.
                        TermID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                    }
                }
            }
            catch (Exception error)
            {
                returnCode.Summary = (new PublicFrame()).GetReplacedMessage(error.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        /// <summary>
        /// 客户线索表的ID
        /// </summary>
        /// <param name="TermID"></param>
        /// <returns></returns>
        public DataTable GetCustomerClueID(string TermID)
        {
            DataTable dt = new DataTable();
            try
            {
                TermID = SqlNum(TermID);
                StringBuilder sb = new StringBuilder();
                // Reads the care record's customer and a precinct value from
                // dbo.Get_StrArrayStrOfIndex on its house path. It then returns the
                // Sales_CustomerClue IDs for that pair. A missing care record leaves both
                // variables null and no rows.
                sb.AppendLine(@"declare @CustomerID bigint 
declare @PrecinctID bigint 
select @CustomerID = a.CustomerID,@PrecinctID = dbo.Get_StrArrayStrOfIndex(d.AncestorID+CONVERT(varchar,d.ID)+'|','|',3) " +@" 
from Wygl_Tenement_CustomerCare a with(nolock) 
left join CRM_HouseInfo d on d.ID = a.HouseID  
where a.ID = " + TermID + @" 
select ID as ClueID from Sales_CustomerClue with(nolock) where CustomerID = @CustomerID and PrecinctID = @PrecinctID 
");
                ReturnCode rCode = DataSource.Query(sb.ToString(), null, dt);
            }
            catch (Exception error)
            {
            }
            // Errors are dropped in the catch, and the table is returned as it stands.
            return dt;
        }

        /// <summary>
        /// 保存客户关怀回访信息
        /// </summary>
        /// <param name="ClueID"></param>
        /// <param name="CareType"></param>
        /// <param name="ContractStatus"></param>
        /// <param name="CustomerSuggest"></param>
        /// <param name="ContractRemark"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerTrack(string ClueID,string CareType,string ContractStatus, string CustomerSuggest, string ContractRemark,string TermID)
        {
            ReturnCode returnCode = new ReturnCode();
            // Only ContractStatus "6" writes a track row. Any other value returns the new,
            // untouched ReturnCode.
            if (ContractStatus == "6")
            {
                try
                {
                    string strSqlTrack = "";
                    // The content always starts with the bracketed prefix. The suggestion part is
                    // added only when CustomerSuggest is not empty.
                    string Content = "[客户关怀]" + (CustomerSuggest == "" ? "" : "客户意见：" + CustomerSuggest);
                    // PrecinctID and IntentionLevel are copied from the clue row. VisiteTime and
                    // LeaveTime are both the current HH:mm, taken as characters 12 to 16 of the
                    // style 120 text. InviteEndDate is 15 minutes after now.
                    strSqlTrack = "declare @PrecinctID bigint  \n "
                                  + "declare @IntentionLevel varchar(10) \n "
                                  + "select @PrecinctID = PrecinctID,@IntentionLevel = IntentionLevel from Sales_CustomerClue with(nolock) where ID = @ClueID \n "
                                  + "insert into Sales_CustomerTrack(ClueID,PrecinctID,ActualTalkContent,ReceptionUserID,TackState \n "
                                  + ",UpdateUserID,InviteWay,VisiteWay,CreateUserID,IntentionLevel,VoiceFileID,VisiteDate,VisiteTime,LeaveTime,InviteEndDate,CustomerCareID) \n "
                                  + "values(@ClueID,@PrecinctID,@Content,@UserID,1,@UserID,3,3,@UserID,@IntentionLevel,0,getdate(),substring(CONVERT(varchar(19),getdate(),120),12,5),substring(CONVERT(varchar(19),getdate(),120),12,5),DateAdd(MI,15,getdate()),@CustomerCareID) \n";
                    ParameterList sqlParam = new ParameterList();
                    // Values go in as parameters, so CustomerSuggest and the IDs are not escaped
                    // here. ClueID and TermID are converted with CNullToInt64.
                    sqlParam.addParameter("@ClueID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64((object)ClueID));
                    sqlParam.addParameter("@CustomerCareID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64((object)TermID));
                    sqlParam.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                    sqlParam.addParameter("@Content", SqlDbType.VarChar, 0, Content);
                    returnCode = DataSource.Execute(strSqlTrack, sqlParam);
                }
                catch (Exception error)
                {
                    // Exceptions come back as Code -999 with the message passed through
                    // PublicFrame.GetReplacedMessage.
                    returnCode.Summary = (new PublicFrame()).GetReplacedMessage(error.Message);
                    returnCode.Code = -999;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal, and passes
            // null through. For example, O'Neil becomes O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只允许数字或以逗号分隔的数字列表
        /// </summary>
        private static string SqlNum(string value)
        {
            // Null and empty values are returned unchanged. Otherwise the whole value must be one
            // or more optionally signed integers or decimals separated by commas, with spaces
            // allowed around them. For example, " 1, -2.5 ,3" is returned as is, while "1;2" or
            // "1e3" becomes the text NULL.
            if (string.IsNullOrEmpty(value))
                return value;
            return Regex.IsMatch(value, @"^\s*-?\d+(\.\d+)?(\s*,\s*-?\d+(\.\d+)?)*\s*$") ? value : "NULL";
        }
    }
}

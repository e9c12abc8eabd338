/*
 * Reads and writes renovation ("fitment") records in SQL Server for houses and their customers. It
 * covers filtered lists, detail lookups, inserts and edits, deletion through a stored procedure,
 * workflow task and state updates, and follow-up records for re-checks. Most methods build SQL
 * text by concatenation, putting string values through EscapeSql or SqlInList. They run it through
 * DataSource.Query or DataSource.Execute and turn a negative ReturnCode.Code into an exception,
 * which the catch block rethrows with only the message kept. Many list queries limit rows to
 * houses tied to the current user in CRM_OperatorHouse, using the session "UserID" or
 * SystemUsers.UserID. Both AddFitment and EditFitment overloads keep the third character of
 * CRM_RoomInfo.RoomStatus in step with ProcessState and write the change to CRM_RoomStatusDetail.
 * The class has no fields, so calls share no state, and the shorter BindFitment overloads only
 * forward to the longer ones.
 */
using System;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;
namespace WyglClass.Tenement
{
    public class FitmentInfo
    {
        public FitmentInfo()
        {

        }

        /// <summary>
        /// 根据编号，装修状态查询装修数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Flag">装修状态</param>
        /// <returns></returns>
        public DataTable BindFitment(long HouseID, string Flag)
        {
            // Passes empty strings for every optional filter, so the eight-parameter overload
            // skips all date, state and customer conditions and applies only the house scope.
            return this.BindFitment(HouseID, Flag, "", "", "", "", "");
        }

        /// <summary>
        /// 根据条件查询装修数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Flag"></param>
        /// <param name="ApplyBeginDate"></param>
        /// <param name="ApplyEndDate"></param>
        /// <param name="FinishedBeginDate"></param>
        /// <param name="FinishedEndDate"></param>
        /// <param name="ProcessState"></param>
        /// <returns></returns>
        public DataTable BindFitment(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState)
        {
            // Forwards with an empty CustomerID, so no customer condition is added. Flag is passed
            // along but the final overload does not read it.
            return this.BindFitment(HouseID, Flag, ApplyBeginDate, ApplyEndDate, FinishedBeginDate, FinishedEndDate, ProcessState, "");
        }

        /// <summary>
        /// 根据条件查询装修数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Flag"></param>
        /// <param name="ApplyBeginDate"></param>
        /// <param name="ApplyEndDate"></param>
        /// <param name="FinishedBeginDate"></param>
        /// <param name="FinishedEndDate"></param>
        /// <param name="ProcessState"></param>
        /// <returns></returns>
        public DataTable BindFitment2(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState)
        {
            // Forwards to the eight-parameter BindFitment, the recursive-CTE version, not to the
            // eight-parameter BindFitment2. The scope rules and the full state list of BindFitment
            // therefore apply here, not the fixed 0/6/7 filter of BindFitment2.
            return this.BindFitment(HouseID, Flag, ApplyBeginDate, ApplyEndDate, FinishedBeginDate, FinishedEndDate, ProcessState, "");
           
        }

        /// <summary>
        /// 根据条件查询装修数据
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="Flag"></param>
        /// <param name="ApplyBeginDate">申请开始时间</param>
        /// <param name="ApplyEndDate">申请结束时间</param>
        /// <param name="FinishedBeginDate">开始日期</param>
        /// <param name="FinishedEndDate">结束日期</param>
        /// <param name="ProcessState">装修状态</param>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public DataTable BindFitment2(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState, string CustomerID)
        {
            // Any failure inside, whether from SQL building, the session lookup or the query, ends
            // in the catch below. There it is replaced by a new exception carrying a prefix and
            // the original message, with no inner exception attached.
            try
            {
                // The base query keeps only ProcessState 0, 6 and 7, and its CASE labels only
                // those three codes. Any other code would show a NULL label, but the WHERE clause
                // already excludes them. CompanyName is filled from a.CompanyID and CheckByName is
                // always an empty string. The System_Users join compares TakeChargeBy with UserID
                // converted to varchar, so TakeChargeBy must hold the numeric user ID as text.
                string strSQL = " select a.*,b.CustomerID CustomerNum,b.CustomerName,c.UserName TakeChargeName,e.HouseName,case a.ProcessState when '0' then '未审批'    when '6'then '审批中' when '7'then '审批不通过'  end ProcessStateName, e.ResKind,a.CompanyMaster TakeChargeByName,'' CheckByName,a.CompanyID CompanyName  from Wygl_Tenement_FitmentMaster a with(nolock) " +
                 "\n left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID " +
                 "\n left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)  " +
                 "\n --left join Wygl_Tenement_Sales  d with(nolock) ON a.HouseID = d.HouseID " +
                 "\n left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID " +
                 "\n where a.ProcessState in (0,6,7) ";

                // With a nonzero HouseID, the house path is ancestorid + id + '|', matched against
                // '%|HouseID|%'. For ancestorid '|1|5|' and id 12 the path is '|1|5|12|', so
                // HouseID 5 or 12 both match: the house itself and every descendant. With HouseID
                // 0, the scope becomes every house under or equal to a house assigned to the
                // session user in CRM_OperatorHouse. The trailing "union select 0" also admits
                // rows whose HouseID is 0.
                if (HouseID != 0)
                {
                    strSQL = strSQL + " And (e.ancestorid + convert(varchar(20),e.id ) + '|'  like  '%|" + HouseID + "|%' ) \n";
                }
                else
                {
                    //范围根据权限一起查询
                    strSQL = strSQL + " and a.HouseID  in (select  hi.ID from CRM_HouseInfo hi with(nolock), CRM_OperatorHouse oh with(nolock) \t  where  hi.ancestorid + convert(varchar(20),hi.id )+ '|'  like  '%|'+CONVERT(varchar, oh.HouseID)+'|%'   and  oh.OperatorCode=" + System.Web.HttpContext.Current.Session["UserID"].ToString() +
  "  union select  HouseID from  CRM_OperatorHouse with(nolock) where  OperatorCode=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " union select 0 ) ";

                }
                //客户信息 条件
                if (CustomerID != null && CustomerID.Length > 0)
                {
                    // CustomerID is compared as a quoted string literal. A null or empty
                    // CustomerID adds no condition, which is why it is the only filter with an
                    // explicit null check.
                    strSQL = strSQL + " and a.CustomerID = '" + EscapeSql(CustomerID) + "'";
                }
                //日期范围
                if (ApplyBeginDate.Length > 0 && ApplyEndDate.Length > 0)
                {
                    // Both bounds given gives an inclusive BETWEEN. Only one bound gives >= or <=.
                    // With neither, ApplyDate is not filtered. The date text is handed to SQL
                    // Server for conversion, so its format must be one the server can read. A null
                    // argument here would throw on .Length, which the catch then reports as a
                    // query failure.
                    strSQL = strSQL + " and  a.ApplyDate between '" + EscapeSql(ApplyBeginDate) + "' and '" + EscapeSql(ApplyEndDate) + "'";
                }
                else if (ApplyBeginDate.Length > 0)
                {
                    strSQL = strSQL + " and a.ApplyDate >= '" + EscapeSql(ApplyBeginDate) + "'";
                }
                else if (ApplyEndDate.Length > 0)
                {
                    strSQL = strSQL + " and a.ApplyDate <= '" + EscapeSql(ApplyEndDate) + "'";
                }
                //竣工日期范围
                if (FinishedBeginDate.Length > 0 && FinishedEndDate.Length > 0)
                {
                    // EndDate follows the same three-way rule as ApplyDate. Both bounds give an
                    // inclusive BETWEEN, one bound gives an open-ended comparison, and none adds
                    // no condition.
                    strSQL = strSQL + " and  a.EndDate between '" + EscapeSql(FinishedBeginDate) + "' and '" + EscapeSql(FinishedEndDate) + "'";
                }
                else if (FinishedBeginDate.Length > 0)
                {
                    strSQL = strSQL + " and a.EndDate >= '" + EscapeSql(FinishedBeginDate) + "'";
                }
                else if (FinishedEndDate.Length > 0)
                {
                    strSQL = strSQL + " and a.EndDate <= '" + EscapeSql(FinishedEndDate) + "'";
                }
                //装修状态
                if (ProcessState.Length > 0)
                {
                    // ProcessState may list several codes separated by commas. For example "0,
                    // '6',7" becomes a.ProcessState in ('0','6','7') through SqlInList. Combined
                    // with the fixed 0/6/7 filter, only codes from that set can return rows.
                    strSQL = strSQL + " and a.ProcessState in  (" + SqlInList(ProcessState) + ")";
                }

                // Rows are ordered by the house's OrderStr. A fitment whose house row is missing
                // has a NULL OrderStr, which SQL Server sorts first in ascending order.
                strSQL = strSQL + " order by e.OrderStr \n";

                DataTable dtResult = new DataTable();
                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                // A negative ReturnCode.Code is the only failure signal checked. The message
                // becomes an exception that the catch below wraps again.
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修记录失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询装修数据
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="Flag"></param>
        /// <param name="ApplyBeginDate">申请开始日期</param>
        /// <param name="ApplyEndDate">申请结束日期</param>
        /// <param name="FinishedBeginDate">装修开工日期</param>
        /// <param name="FinishedEndDate">装修停工日期</param>
        /// <param name="ProcessState">装修状态</param>
        /// <returns></returns>
        public DataTable BindFitment(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState, string CustomerID)
        {
            try
            {
                

                // The user ID comes from SystemUsers.UserID here, not from the web session as in
                // BindFitment2. It is only used when HouseID is 0.
                long mUserID = BelleRia.Ado.SystemUsers.UserID;

                // The leading semicolon ends any statement before the WITH, which SQL Server
                // requires ahead of a common table expression.
                string strSQL = ";with cte as( ";
                if (HouseID != 0)
                {
                    // The recursive CTE starts at the given house and repeatedly adds rows whose
                    // ParentID is an ID already collected. It therefore gathers the house and all
                    // its descendants through the ParentID chain rather than through the
                    // ancestorid path.
                    strSQL += "  select ID,ParentID from CRM_HouseInfo WITH(NOLOCK)      WHERE ID= " + HouseID + "     union all      select b.ID,b.ParentID from CRM_HouseInfo b WITH(NOLOCK)       inner join cte c on b.ParentID = c.ID  ";
                }
                else
                {
                    // With HouseID 0, the recursion starts from every house assigned to the user
                    // in CRM_OperatorHouse. It collects those houses and all their descendants. A
                    // user with no assignments yields an empty set and so no rows.
                    strSQL += "     select ID,ParentID from CRM_HouseInfo WITH(NOLOCK)      WHERE ID in(select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode=" + mUserID + ")      union all      select b.ID,b.ParentID from CRM_HouseInfo b WITH(NOLOCK)      inner join cte c on b.ParentID = c.ID ";
                }
                // The collected IDs are copied into the session temp table #tempXX. The SELECT and
                // the DROP added later run in the same batch and can see it.
                strSQL += "   )  select ID into #tempXX  from cte ";


                // The CASE maps ProcessState codes 0 to 7 to display labels, and any other code
                // falls back to the same label as '0'. Unlike BindFitment2, there is no fixed
                // state filter. The inner join with #tempXX alone keeps only fitments on houses in
                // the collected set.
                strSQL = strSQL + " select a.*,b.CustomerID CustomerNum,b.CustomerName,c.UserName TakeChargeName,e.HouseName,case a.ProcessState when '0' then '未审批' when '1' then '已审批'  when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' when '7'then '审批不通过' else '未审批' end ProcessStateName, e.ResKind,a.CompanyMaster TakeChargeByName,'' CheckByName,a.CompanyID CompanyName  from Wygl_Tenement_FitmentMaster a with(nolock) " +
                "\n left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID " +
                "\n left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)  " +
                "\n --left join Wygl_Tenement_Sales  d with(nolock) ON a.HouseID = d.HouseID " +
                "\n left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID " +
                "\n inner Join #tempXX f on a.HouseID = f.ID " +
                "\n";

                //客户信息 条件
                if (CustomerID != null && CustomerID.Length > 0)
                {
                    // No WHERE clause is written, so this and every later condition extend the ON
                    // clause of the inner join with #tempXX. Because that join is inner, a row
                    // failing a condition is still dropped, just as a WHERE would drop it.
                    strSQL = strSQL + " and a.CustomerID = '" + EscapeSql(CustomerID) + "'";
                }
                //日期范围
                if (ApplyBeginDate.Length > 0 && ApplyEndDate.Length > 0)
                {
                    strSQL = strSQL + " and  a.ApplyDate between '" + EscapeSql(ApplyBeginDate) + "' and '" + EscapeSql(ApplyEndDate) + "'";
                }
                else if (ApplyBeginDate.Length > 0)
                {
                    strSQL = strSQL + " and a.ApplyDate >= '" + EscapeSql(ApplyBeginDate) + "'";
                }
                else if (ApplyEndDate.Length > 0)
                {
                    strSQL = strSQL + " and a.ApplyDate <= '" + EscapeSql(ApplyEndDate) + "'";
                }
                //竣工日期范围
                if (FinishedBeginDate.Length > 0 && FinishedEndDate.Length > 0)
                {
                    // EndDate uses the same rule as ApplyDate above. Both bounds give an inclusive
                    // BETWEEN, one bound gives >= or <=, and none adds no condition.
                    strSQL = strSQL + " and  a.EndDate between '" + EscapeSql(FinishedBeginDate) + "' and '" + EscapeSql(FinishedEndDate) + "'";
                }
                else if (FinishedBeginDate.Length > 0)
                {
                    strSQL = strSQL + " and a.EndDate >= '" + EscapeSql(FinishedBeginDate) + "'";
                }
                else if (FinishedEndDate.Length > 0)
                {
                    strSQL = strSQL + " and a.EndDate <= '" + EscapeSql(FinishedEndDate) + "'";
                }
                //装修状态
                if (ProcessState.Length > 0)
                {
                    // Same state list handling as BindFitment2. For example "1,2" becomes
                    // a.ProcessState in ('1','2').
                    strSQL = strSQL + " and a.ProcessState in  (" + SqlInList(ProcessState) + ")";
                }

                strSQL = strSQL + " order by e.OrderStr \n";
                // The temp table is dropped at the end of the batch after the result set is
                // produced. If the SELECT fails first, the drop does not run in this batch.
                strSQL = strSQL + " drop table #tempXX \n";

                DataTable dtResult = new DataTable();
                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;
            }
            catch (Exception ex)
            {
                // The original error message is kept with a prefix, but the exception type and
                // stack trace of the failure are not.
                throw new Exception("查询装修记录失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 查询指定客户ID的装修记录列表
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public DataTable QueryFitmentInfo(long CustomerID)
        {
            //改为支持大数据量的表值函数
            string strSQL = @"

                Select
                A.*,
                b.CustomerID CustomerNum,
                b.CustomerName,
                c.UserName TakeChargeName,
                e.HouseName,
                case a.ProcessState when '0' then '未审批' when '1' then '已审批'
                when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName,
                e.ResKind,
                a.CompanyMaster As TakeChargeByName,
                a.CompanyID CompanyName 
                From FN_Customer_HouseList(@CustomerID) T
                Inner Join Wygl_Tenement_FitmentMaster a with(nolock) On T.HouseID=A.HouseID
                Left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
                Left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)                  
                Left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID
                ";
            // The statement is parameterised. @CustomerID feeds FN_Customer_HouseList, and its
            // HouseID rows drive an inner join, so only fitments on houses returned by that
            // function are listed. The state CASE has no '7' branch, so code 7 falls to the label
            // used for '0'.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dtResult = new DataTable();
            DataSource.Query(strSQL, paraList, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 根据房屋ID查询装修数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindTenement(string HouseID, string Condition)
        {
            try
            {
                // Returns distinct fitment IDs visible to the session user, ordered by ID. The
                // operator join matches when y is in the operator house's AncestorID, or the
                // operator's house is on y's path ancestorid + id + '|'. Several operator or
                // joined rows can match one fitment, which the DISTINCT collapses. The WHERE on
                // x.operatorcode turns the left join into a filter.
                string strSQL = "select Distinct(a.ID) as FitmentID \r\n"
                    + " from Wygl_Tenement_FitmentMaster a with(nolock) \n"
                    + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                    + " left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n"
                    + " left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n"
                    + " left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID \n"
                    + " left join Wygl_Tenement_CustomerInfo f with(nolock) on a.CompanyID = f.ID \n"
                    + " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n"
                    + "  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"
                    + " where  x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n";

                // An empty string or "0" means no house restriction beyond the operator scope. Any
                // other value is matched as a path segment, so the house and its descendants
                // qualify.
                if (HouseID != "" && HouseID != "0")
                {
                    strSQL = strSQL + " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + EscapeSql(HouseID) + "|%' ) \n";
                }
                // Condition is appended verbatim right after the WHERE conditions, so the caller
                // must start it with its own AND and keep its values escaped. An empty string adds
                // nothing.
                strSQL = strSQL + Condition;
                strSQL = strSQL + " Order by a.ID";
               
                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;

            }
            catch (Exception ex)
            {
                // Rethrows only the message, so callers see a plain Exception without the original
                // type.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 根据房屋ID查询装修数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitment(string HouseID, string Condition)
        {
            try
            {
                // Date columns are shown as 'yyyy-mm-dd' (style 126 cut to ten characters). A date
                // after 2100, before 1990, NULL or empty shows as an empty string instead. The
                // rows go into #temp so the totals below can be taken from the same set. The
                // operator join and session-user filter work as in FindTenement, and deleted
                // houses (isDelete = 1) are left out.
                string strSQL = "select a.FitmentID,a.AskFitment,\n b.CustomerName CustomerName, \n case when a.ApplyDate >'2100-01-01' or a.ApplyDate <'1990-01-01' or isnull(a.ApplyDate,'')=''  then '' else  convert(varchar(10),a.ApplyDate,126) end ApplyDate,\n case when a.BeginDate >'2100-01-01' or a.BeginDate <'1990-01-01' or isnull(a.BeginDate,'')=''  then '' else  convert(varchar(10),a.BeginDate,126) end BeginDate,\n case when a.AuditDate >'2100-01-01' or a.AuditDate <'1990-01-01' or isnull(a.AuditDate,'')=''  then '' else  convert(varchar(10),a.AuditDate,126) end AuditDate,\n case when a.EndDate >'2100-01-01' or a.EndDate <'1990-01-01' or isnull(a.EndDate,'')=''  then '' else  convert(varchar(10),a.EndDate,126) end EndDate,\n case when a.CheckDate >'2100-01-01' or a.CheckDate <'1990-01-01' or isnull(a.CheckDate,'')=''  then '' else  convert(varchar(10),a.CheckDate,126) end CheckDate,\n isnull(y.HouseName,'') HouseName ,\n case a.ProcessState when '0' then '未审批' when '1' then '已审批' \n"
                        + "when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName, \n"
                        + "A.CompanyMaster TakeChargeByName,'' ApproveByName,'' CheckByName,a.CompanyID CompanyName,\n"
                        + "convert(decimal(10,2),c.FloorSpace) as FloorSpace,convert(decimal(10,2),c.ChargeArea) as ChargeArea \r\n"
                        + " INTO #temp from Wygl_Tenement_FitmentMaster a with(nolock) \n"
                        + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                        + " left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n"
                        + " left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n"
                        + "-- left join System_Users sc with(nolock) on a.TakeChargeBy = sc.UserID \n"
                        + "-- left join System_Users sd with(nolock) on a.ApproveBy = sd.UserID \n"
                        + "-- left join System_Users se with(nolock) on a.CheckBy = se.UserID \n"
                        + " left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and  d.TenementStatus='1' \n"
                        + "-- left join Wygl_Tenement_CustomerInfo f with(nolock) on a.CompanyID = f.ID \n"
                        + " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n"
                        + "  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"
                        + " where  x.operatorcode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'  and isnull(y.isDelete,0)=0 \n";
                // Same house-path rule as FindTenement. "" or "0" skips the house filter, and
                // other values match the house and its descendants.
                if (HouseID != "" && HouseID != "0")
                {
                    strSQL = strSQL + " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + EscapeSql(HouseID) + "|%' ) \n";
                }
                strSQL = strSQL + Condition;
                // SQL Server ignores ORDER BY on the SELECT INTO for the rows it stores, and the
                // final SELECT from #temp has no ORDER BY, so the returned order is not fixed by
                // this clause.
                strSQL = strSQL + " Order by y.OrderStr \r\n";
                strSQL += "DECLARE @SumFloorSpace decimal(10,2) \r\n";
                strSQL += "DECLARE @SumChargeArea decimal(10,2) \r\n";
                // The totals are summed over every row in #temp. The same room area can be counted
                // more than once when several fitments, or several operator matches, share one
                // house.
                strSQL += "SELECT @SumFloorSpace = sum(floorspace),@SumChargeArea=sum(ChargeArea) from #temp \r\n";
                // Every row carries the same SumFloorSpace and SumChargeArea values, so callers
                // can read the totals from any row. With no rows, no totals are returned either.
                strSQL += "SELECT *,convert(decimal(10,2),@SumFloorSpace) as SumFloorSpace,convert(decimal(10,2),@SumChargeArea) as SumChargeArea FROM #temp \r\n";
                strSQL += "drop table #temp \r\n";
                DataTable dtResult = new DataTable();

                // The batch returns one result set, the SELECT from #temp. The DECLAREs and the
                // INTO produce no rows.
                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;
                
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 根据项目ID，房屋ID查询装修数据
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitment(string projectID, string HouseID, string Condition)
        {
            try
            {
                // Same columns, date formatting, operator scope and #temp staging as the
                // two-argument FindFitment. The house restriction here is an OR group built from
                // project IDs.
                string strSQL = "select a.FitmentID,a.AskFitment,\n b.CustomerName CustomerName, \n case when a.ApplyDate >'2100-01-01' or a.ApplyDate <'1990-01-01' or isnull(a.ApplyDate,'')=''  then '' else  convert(varchar(10),a.ApplyDate,126) end ApplyDate,\n case when a.BeginDate >'2100-01-01' or a.BeginDate <'1990-01-01' or isnull(a.BeginDate,'')=''  then '' else  convert(varchar(10),a.BeginDate,126) end BeginDate,\n case when a.AuditDate >'2100-01-01' or a.AuditDate <'1990-01-01' or isnull(a.AuditDate,'')=''  then '' else  convert(varchar(10),a.AuditDate,126) end AuditDate,\n case when a.EndDate >'2100-01-01' or a.EndDate <'1990-01-01' or isnull(a.EndDate,'')=''  then '' else  convert(varchar(10),a.EndDate,126) end EndDate,\n case when a.CheckDate >'2100-01-01' or a.CheckDate <'1990-01-01' or isnull(a.CheckDate,'')=''  then '' else  convert(varchar(10),a.CheckDate,126) end CheckDate,\n isnull(y.HouseName,'') HouseName ,\n case a.ProcessState when '0' then '未审批' when '1' then '已审批' \n"
                        + "when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName, \n"
                        + "A.CompanyMaster TakeChargeByName,'' ApproveByName,'' CheckByName,a.CompanyID CompanyName,\n"
                        + "convert(decimal(10,2),c.FloorSpace) as FloorSpace,convert(decimal(10,2),c.ChargeArea) as ChargeArea \r\n"
                        + " INTO #temp from Wygl_Tenement_FitmentMaster a with(nolock) \n"
                        + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                        + " left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n"
                        + " left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n"
                        + "-- left join System_Users sc with(nolock) on a.TakeChargeBy = sc.UserID \n"
                        + "-- left join System_Users sd with(nolock) on a.ApproveBy = sd.UserID \n"
                        + "-- left join System_Users se with(nolock) on a.CheckBy = se.UserID \n"
                        + " left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and  d.TenementStatus='1' \n"
                        + "-- left join Wygl_Tenement_CustomerInfo f with(nolock) on a.CompanyID = f.ID \n"
                        + " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n"
                        + "  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"
                        + " where  x.operatorcode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'  and isnull(y.isDelete,0)=0 \n";
                // The opening parenthesis groups all project and house terms, so the OR between
                // them does not escape the AND with the operator scope.
                strSQL += "And (";
                // projectID is a comma-separated list, and each entry becomes one path-match term.
                // For "3,7" the group is (path like '%|3|%') OR (path like '%|7|%'). An empty
                // projectID splits into one empty entry and yields the pattern '%||%'. A null
                // projectID throws here.
                string[] projectIDArr = projectID.Split(',');
                for (int i = 0; i < projectIDArr.Length; i++)
                {
                    // The first term has no leading OR and every later term does, so the group
                    // always begins with a valid condition.
                    if (i == 0)
                    {
                        strSQL += string.Format("(y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", EscapeSql(projectIDArr[i]));
                    }
                    else
                    {
                        strSQL += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", EscapeSql(projectIDArr[i]));
                    }
                }
                if (HouseID != "" && HouseID != "0")
                {
                    // HouseID is added as one more OR term only when it is not already in the
                    // project list. The comparison is exact and case-sensitive string equality, so
                    // "9" and " 9" count as different.
                    if (!Array.Exists(projectIDArr,element => element.Equals(HouseID)))
                    {
                        strSQL += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", EscapeSql(HouseID));
                    }
                }
                // Closes the OR group before the caller's Condition, which therefore applies to
                // every project term alike.
                strSQL += " )";
                strSQL = strSQL + Condition;
                strSQL = strSQL + " Order by y.OrderStr \r\n";
                strSQL += "DECLARE @SumFloorSpace decimal(10,2) \r\n";
                strSQL += "DECLARE @SumChargeArea decimal(10,2) \r\n";
                strSQL += "SELECT @SumFloorSpace = sum(floorspace),@SumChargeArea=sum(ChargeArea) from #temp \r\n";
                // DISTINCT removes identical rows that several operator matches produce. The
                // totals on the line above were already summed before this removal, over all #temp
                // rows.
                strSQL += "SELECT DISTINCT *,convert(decimal(10,2),@SumFloorSpace) as SumFloorSpace,convert(decimal(10,2),@SumChargeArea) as SumChargeArea FROM #temp \r\n";
                strSQL += "drop table #temp \r\n";
                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 增加装修记录信息
        /// </summary>
        public void AddFitment(long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, long RentCustomerID, int IsIllegal, string IsIllegalResult)
        {
            try
            {
                // Runs as one transaction in a single batch. @RoomFlag takes the current third
                // character of RoomStatus and is stored on the new fitment row. The new
                // ProcessState then sets that character: '0','4','6' give '0'; '3' gives '1'; '5'
                // gives '2'; '1','2' give '3'; any other code leaves it unchanged. For example
                // RoomStatus '1101000' with state '5' becomes '1121000'. The old and new values
                // are logged to CRM_RoomStatusDetail, and System_GetSystemCode runs just before
                // commit. @@Error reflects only the statement just before it, so each check covers
                // only the insert it follows.
                string strSQL = "begin transaction \n"

                              + "declare @RoomFlag char(1) \n"

                              + "select @RoomFlag = substring(RoomStatus,3,1) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"

                              + "insert into Wygl_Tenement_FitmentMaster(CustomerID,HouseID,FitmentID,ApplyDate,AuditDate,AskFitment,CompanyID,TakeChargeBy,ApproveBy,ConfirmOpinion,FireOpinion,BeginDate,EndDate,CheckBy,CheckDate,CheckRemark,ProcessState,RoomStatus,CancelCause,FaceTakeChargeBy,FaceTakeChargeByPhone,FileID,CompanyLicenseNo,CompanyLevel,CompanyRecordNO,CompanyMaster,CompanyMasterIDCard,CompanyMasterPhone,CompanyMasterMobilePhone,RentCustomerID,IsIllegal,IsIllegalResult,ForRecordNo,ForRecordDate,StructIsChange,CheckBillNo,StaffCount,StaffCountOvernight) values("
                              + CustomerID + "," + HouseID + ",'" + EscapeSql(FitmentID) + "','" + EscapeSql(ApplyDate) + "','" + EscapeSql(AuditDate) + "','" + EscapeSql(AskFitment) + "','" + EscapeSql(CompanyID) + "','" + EscapeSql(TakeChargeBy) + "','" + EscapeSql(ApproveBy) + "','" + EscapeSql(ConfirmOpinion) + "','" + EscapeSql(FireOpinion) + "','" + EscapeSql(BeginDate) + "','" + EscapeSql(EndDate) + "','" + EscapeSql(CheckBy) + "','" + EscapeSql(CheckDate) + "','" + EscapeSql(CheckRemark) + "','" + EscapeSql(ProcessState) + "',@RoomFlag,'" + EscapeSql(CancelCause) + "','" + EscapeSql(FaceTakeChargeBy) + "','" + EscapeSql(FaceTakeChargeByPhone) + "','" + EscapeSql(FileID) + "','" + EscapeSql(CompanyLicenseNo) + "','" + EscapeSql(CompanyLevel) + "','" + EscapeSql(CompanyRecordNO) + "','" + EscapeSql(CompanyMaster) + "','" + EscapeSql(CompanyMasterIDCard) + "','" + EscapeSql(CompanyMasterPhone) + "','" + EscapeSql(CompanyMasterMobilePhone) + "'," + RentCustomerID + "," + IsIllegal + ",'" + EscapeSql(IsIllegalResult) + "','" + EscapeSql(ForRecordNo) + "','" + EscapeSql(ForRecordDate) + "','" + EscapeSql(StructIsChange) + "','" + EscapeSql(CheckBillNo) + "','" + StaffCount + "','" + StaffCountOvernight + "') if @@Error<>0 \n"
                              + "begin \n"
                              + " rollback transaction \n"
                              + " return \n"
                              + "end \n"

                              + "declare @oldRoomStatus char(10),@RoomStatus char(10) \n"
                              + "select @oldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + " \n"
                              + " if('" + EscapeSql(ProcessState) + "' in ('0','4','6')) \n"
                              + " begin \n"

                              + " select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"

                              + " end \n"

                              + "if ('" + EscapeSql(ProcessState) + "' IN ('3') ) \n"

                              + "begin \n"

                              + "select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + " \n"

                              + "end \n"
                              + "if ('" + EscapeSql(ProcessState) + "'IN ('5') ) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + " \n"

                              + "end \n"

                              + "if ('" + EscapeSql(ProcessState) + "' in ('1','2')  ) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + " \n"
                              + "end \n"
                              + "update CRM_RoomInfo set RoomStatus = @RoomStatus where HouseID=" + HouseID + " \n"
                              + "insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"
                              + "select HouseID,'装修新增',@oldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + EscapeSql(AuditDate) + "' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"
                              + "if @@Error<>0 \n"
                              + "begin \n"
                              + " rollback transaction \n"
                              + " return \n"
                              + "end \n"
                              + "    declare @SystemCode varchar(200)  exec System_GetSystemCode @CodeTypeID='302525',@SystemCode=@SystemCode output commit transaction ";// 加入自动生成code的处理

                // Execute runs the whole batch. A rollback inside the SQL does not by itself make
                // Code negative, so only errors reported back by DataSource lead to the exception
                // here.
                ReturnCode rCode = DataSource.Execute(strSQL, null);
                if (rCode.Code < 0) throw new Exception(rCode.Message);

                WyglClass.House.HouseInfo info = new House.HouseInfo();
                // The house cache is cleared only after a successful execute, since any exception
                // above skips this call.
                info.ClearHouseCache(2, 0, BelleRia.Ado.SystemUsers.UserID);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        
        /// <summary>
        /// 编辑装修记录信息
        /// </summary>
        public void EditFitment(long ID, long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, int IsIllegal, string IsIllegalResult)
        {
            try
            {
                // @MaxID is the newest fitment ID for this customer and house. @OldProcessState is
                // read before the UPDATE overwrites it, so the state change can be detected. Room
                // status and history are touched only when the edited row is that newest one.
                // Inside that block, RoomStatus is rewritten with the same code-to-character
                // mapping as AddFitment, and only when the state actually changed. A history row
                // is still written for the newest record even when the state is unchanged, and
                // then its old and new values are equal.
                string strSQL = " begin transaction \n"

                              + "declare @RoomStatus char(10),@OldRoomStatus char(10),@MaxID bigint,@OldProcessState char(1) \n"

                              + "select @MaxID = max(ID) from Wygl_Tenement_FitmentMaster with(nolock) where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " \n"

                              + "select @OldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"
                              + "select @OldProcessState = ProcessState from Wygl_Tenement_FitmentMaster with(nolock) where ID=" + ID + " \n"
                              + "update Wygl_Tenement_FitmentMaster set  FitmentID='" + EscapeSql(FitmentID) + "', ApplyDate='" + EscapeSql(ApplyDate) + "', AuditDate='" + EscapeSql(AuditDate) + "',AskFitment='" + EscapeSql(AskFitment) + "',CompanyID='" + EscapeSql(CompanyID) + "', TakeChargeBy='" + EscapeSql(TakeChargeBy) + "',ApproveBy='" + EscapeSql(ApproveBy) + "',ConfirmOpinion='" + EscapeSql(ConfirmOpinion) + "',FireOpinion='" + EscapeSql(FireOpinion) + "', BeginDate='" + EscapeSql(BeginDate) + "',EndDate='" + EscapeSql(EndDate) + "',CheckBy='" + EscapeSql(CheckBy) + "',CheckDate='" + EscapeSql(CheckDate) + "',CheckRemark='" + EscapeSql(CheckRemark) + "', ProcessState='" + EscapeSql(ProcessState) + "',CancelCause='" + EscapeSql(CancelCause) + "',FileID='" + EscapeSql(FileID) + "', FaceTakeChargeBy='" + EscapeSql(FaceTakeChargeBy) + "',FaceTakeChargeByPhone='" + EscapeSql(FaceTakeChargeByPhone) + "',CompanyLicenseNo='" + EscapeSql(CompanyLicenseNo) + "',CompanyLevel='" + EscapeSql(CompanyLevel) + "',CompanyRecordNO='" + EscapeSql(CompanyRecordNO) + "',CompanyMaster='" + EscapeSql(CompanyMaster) + "',CompanyMasterIDCard='" + EscapeSql(CompanyMasterIDCard) + "',CompanyMasterPhone='" + EscapeSql(CompanyMasterPhone) + "',CompanyMasterMobilePhone='" + EscapeSql(CompanyMasterMobilePhone) + "',StaffCount=" + StaffCount + ",StaffCountOvernight=" + StaffCountOvernight + ",ForRecordNo='" + EscapeSql(ForRecordNo) + "',ForRecordDate='" + EscapeSql(ForRecordDate) + "',StructIsChange='" + EscapeSql(StructIsChange) + "',CheckBillNo='" + EscapeSql(CheckBillNo) + "',IsIllegal='" + IsIllegal + "',IsIllegalResult='" + EscapeSql(IsIllegalResult) + "' where ID=" + ID + " \n"
                              + "if @@Error<>0 \n"
                              + "begin \n"
                              + " rollback transaction \n"
                              + " return \n"
                              + "end \n"
                              + "if(@MaxID=" + ID + ") \n"
                              + "begin \n"
                              + "if(@OldProcessState<>'" + EscapeSql(ProcessState) + "') \n"
                              + "begin \n"
                              + " if('" + EscapeSql(ProcessState) + "' in ('0','4','6')) \n"
                              + " begin \n"

                              + "     select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"

                              + " end \n"
                              + "if('" + EscapeSql(ProcessState) + "' in ('3')) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"

                              + "end \n"
                              + "if('" + EscapeSql(ProcessState) + "' in ('5')) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"

                              + "end \n"
                              + "if ('" + EscapeSql(ProcessState) + "' in ('1','2')  ) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + " \n"
                              + "end \n"

                              + "update CRM_RoomInfo set RoomStatus=@RoomStatus where HouseID=" + HouseID + " \n"

                              + "end \n"
                              + "insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"
                              + "select HouseID,'装修更新',@OldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + EscapeSql(AuditDate) + "' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"
                              + "end \n"
                              + "commit transaction";

                // Unlike AddFitment, no house cache is cleared after an edit.
                ReturnCode rCode = DataSource.Execute(strSQL, null);
                if (rCode.Code < 0) throw new Exception(rCode.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 增加装修记录信息
        /// </summary>
        public void AddFitment(long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion,    string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone,    string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard,    string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate,    string StructIsChange, string CheckBillNo, long RentCustomerID, int IsIllegal, string IsIllegalResult,int FitmentKind,    string FitmentFileList, string FitmentStageList, string AuditReason, string Remark, out string ID)
        {
            try
            {
                // ID is set to "" first because an out parameter must be assigned before any exit,
                // including the exception path.
                ID = "";

                // Same transaction and RoomStatus mapping as the first AddFitment, with five more
                // columns stored. "select SCOPE_IDENTITY()" right after the insert returns the new
                // row's identity as a result set, which the caller reads as ID. Before the final
                // @@Error check, System_File rows created today by the session user with FileID 0
                // are given this FileID. That ties attachments uploaded before the record existed
                // to it, and that final check covers only the System_File update.
                string strSQL = "begin transaction \n"

                              + "declare @RoomFlag char(1) \n"

                              + "select @RoomFlag = substring(RoomStatus,3,1) from CRM_RoomInfo where HouseID=" + HouseID + " \n"

                              + "insert into Wygl_Tenement_FitmentMaster(CustomerID,HouseID,FitmentID,ApplyDate,AuditDate,AskFitment,CompanyID,TakeChargeBy,ApproveBy,ConfirmOpinion,FireOpinion,BeginDate,EndDate,CheckBy,CheckDate,CheckRemark,ProcessState,RoomStatus,CancelCause,FaceTakeChargeBy,FaceTakeChargeByPhone,FileID,CompanyLicenseNo,CompanyLevel,CompanyRecordNO,CompanyMaster,CompanyMasterIDCard,CompanyMasterPhone,CompanyMasterMobilePhone,RentCustomerID,IsIllegal,IsIllegalResult,ForRecordNo,ForRecordDate,StructIsChange,CheckBillNo,StaffCount,StaffCountOvernight,FitmentKind,FitmentFileList,FitmentStageList,AuditReason,Remark) values("
                              + CustomerID + "," + HouseID + ",'" + EscapeSql(FitmentID) + "','" + EscapeSql(ApplyDate) + "','" + EscapeSql(AuditDate) + "','" + EscapeSql(AskFitment) + "','" + EscapeSql(CompanyID) + "','" + EscapeSql(TakeChargeBy) + "','" + EscapeSql(ApproveBy) + "','" + EscapeSql(ConfirmOpinion) + "','" + EscapeSql(FireOpinion) + "','" + EscapeSql(BeginDate) + "','" + EscapeSql(EndDate) + "','" + EscapeSql(CheckBy) + "','" + EscapeSql(CheckDate) + "','" + EscapeSql(CheckRemark) + "','" + EscapeSql(ProcessState) + "',@RoomFlag,'" + EscapeSql(CancelCause) + "','" + EscapeSql(FaceTakeChargeBy) + "','" + EscapeSql(FaceTakeChargeByPhone) + "','" + EscapeSql(FileID) + "','" + EscapeSql(CompanyLicenseNo) + "','" + EscapeSql(CompanyLevel) + "','" + EscapeSql(CompanyRecordNO) + "','" + EscapeSql(CompanyMaster) + "','" + EscapeSql(CompanyMasterIDCard) + "','" + EscapeSql(CompanyMasterPhone) + "','" + EscapeSql(CompanyMasterMobilePhone) + "'," + RentCustomerID + "," + IsIllegal + ",'" + EscapeSql(IsIllegalResult) + "','" + EscapeSql(ForRecordNo) + "','" + EscapeSql(ForRecordDate) + "','" + EscapeSql(StructIsChange) + "','" + EscapeSql(CheckBillNo) + "','" + StaffCount + "','" + StaffCountOvernight + "'," + FitmentKind + ",'" + EscapeSql(FitmentFileList) + "','" + EscapeSql(FitmentStageList) + "','" + EscapeSql(AuditReason) + "','" + EscapeSql(Remark) + "') if @@Error<>0 \n"

                              + "begin \n"
                              + " rollback transaction \n"
                              + " return \n"
                              + "end \n"
                              + "  select SCOPE_IDENTITY() \n"

                              + "declare @oldRoomStatus char(10),@RoomStatus char(10) \n"
                              + "select @oldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo where HouseID = " + HouseID + " \n"
                              + " if('" + EscapeSql(ProcessState) + "' in ('0','4','6')) \n"
                              + " begin \n"

                              + " select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + " \n"

                              + " end \n"

                              + "if ('" + EscapeSql(ProcessState) + "' IN ('3') ) \n"

                              + "begin \n"

                              + "select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + " \n"

                              + "end \n"
                              + "if ('" + EscapeSql(ProcessState) + "'IN ('5') ) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + " \n"

                              + "end \n"

                              + "if ('" + EscapeSql(ProcessState) + "' in ('1','2')  ) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + " \n"
			
                              + "end \n"
                              + "update CRM_RoomInfo set RoomStatus = @RoomStatus where HouseID=" + HouseID + " \n"
                              + "insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"
                              + "select HouseID,'装修新增',@oldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + EscapeSql(AuditDate) + "' from CRM_RoomInfo where HouseID=" + HouseID + " \n"
                              + "Update System_File Set FileID = '" + EscapeSql(FileID) + "' where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n"//发起流程附件一起关联
                              + "if @@Error<>0 \n"
                              + "begin \n"
                              + " rollback transaction \n"
                              + " return \n"
                              + "end \n"
                              + "    declare @SystemCode varchar(200)  exec System_GetSystemCode @CodeTypeID='302525',@SystemCode=@SystemCode output commit transaction ";

                DataTable dt = new DataTable();
                // Query is used instead of Execute so the SCOPE_IDENTITY row comes back in dt.
                ReturnCode rCode = DataSource.Query(strSQL, null, dt);

                if (dt != null)
                { if (dt.Rows.Count == 1) { ID = PublicFuction.CNullToStr(dt.Rows[0][0]); } }
                // The return code is checked after reading dt, so ID may already be set when the
                // exception is thrown. The catch block rethrows without changing it.
                if (rCode.Code < 0) throw new Exception(rCode.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 编辑装修记录信息
        /// </summary>
        public void EditFitment(long ID, long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, int IsIllegal, string IsIllegalResult, int FitmentKind, string FitmentFileList, string FitmentStageList, string AuditReason, string Remark)
        {
            try
            {
                // Same newest-record and state-change rules as the first EditFitment, with the
                // five extra columns updated. The System_File update that links today's
                // attachments with FileID 0 to this FileID sits inside the newest-record block.
                // Editing an older fitment of the same customer and house therefore links no
                // attachments.
                string strSQL = " begin transaction \n"

                              + "declare @RoomStatus char(10),@OldRoomStatus char(10),@MaxID bigint,@OldProcessState char(1) \n"

                              + "select @MaxID = max(ID) from Wygl_Tenement_FitmentMaster where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " \n"

                              + "select @OldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo where HouseID=" + HouseID + " \n"
                              + "select @OldProcessState = ProcessState from Wygl_Tenement_FitmentMaster where ID=" + ID + " \n"
                              + "update Wygl_Tenement_FitmentMaster set  FitmentID='" + EscapeSql(FitmentID) + "', ApplyDate='" + EscapeSql(ApplyDate) + "', AuditDate='" + EscapeSql(AuditDate) + "',AskFitment='" + EscapeSql(AskFitment) + "',CompanyID='" + EscapeSql(CompanyID) + "', TakeChargeBy='" + EscapeSql(TakeChargeBy) + "',ApproveBy='" + EscapeSql(ApproveBy) + "',ConfirmOpinion='" + EscapeSql(ConfirmOpinion) + "',FireOpinion='" + EscapeSql(FireOpinion) + "', BeginDate='" + EscapeSql(BeginDate) + "',EndDate='" + EscapeSql(EndDate) + "',CheckBy='" + EscapeSql(CheckBy) + "',CheckDate='" + EscapeSql(CheckDate) + "',CheckRemark='" + EscapeSql(CheckRemark) + "', ProcessState='" + EscapeSql(ProcessState) + "',CancelCause='" + EscapeSql(CancelCause) + "',FileID='" + EscapeSql(FileID) + "', FaceTakeChargeBy='" + EscapeSql(FaceTakeChargeBy) + "',FaceTakeChargeByPhone='" + EscapeSql(FaceTakeChargeByPhone) + "',CompanyLicenseNo='" + EscapeSql(CompanyLicenseNo) + "',CompanyLevel='" + EscapeSql(CompanyLevel) + "',CompanyRecordNO='" + EscapeSql(CompanyRecordNO) + "',CompanyMaster='" + EscapeSql(CompanyMaster) + "',CompanyMasterIDCard='" + EscapeSql(CompanyMasterIDCard) + "',CompanyMasterPhone='" + EscapeSql(CompanyMasterPhone) + "',CompanyMasterMobilePhone='" + EscapeSql(CompanyMasterMobilePhone) + "',StaffCount=" + StaffCount + ",StaffCountOvernight=" + StaffCountOvernight + ",ForRecordNo='" + EscapeSql(ForRecordNo) + "',ForRecordDate='" + EscapeSql(ForRecordDate) + "',StructIsChange='" + EscapeSql(StructIsChange) + "',CheckBillNo='" + EscapeSql(CheckBillNo) + "',IsIllegal='" + IsIllegal + "',IsIllegalResult='" + EscapeSql(IsIllegalResult) + "',FitmentKind=" + FitmentKind + ",FitmentFileList='" + EscapeSql(FitmentFileList) + "' ,FitmentStageList='"+  EscapeSql(FitmentStageList)+"',AuditReason='"+  EscapeSql(AuditReason)+"',Remark='"+EscapeSql(Remark)+"'  where ID=" + ID + " \n"
                              + "if @@Error<>0 \n"
                              + "begin \n"
                              + " rollback transaction \n"
                              + " return \n"
                              + "end \n"
                              + "if(@MaxID=" + ID + ") \n"
                              + "begin \n"
                              + "if(@OldProcessState<>'" + EscapeSql(ProcessState) + "') \n"
                              + "begin \n"
                              + " if('" + EscapeSql(ProcessState) + "' in ('0','4','6')) \n"
                              + " begin \n"

                              + "     select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + " \n"

                              + " end \n"
                              + "if('" + EscapeSql(ProcessState) + "' in ('3')) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + " \n"

                              + "end \n"
                              + "if('" + EscapeSql(ProcessState) + "' in ('5')) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + " \n"

                              + "end \n"
                              + "if ('" + EscapeSql(ProcessState) + "' in ('1','2')  ) \n"

                              + "begin \n"
                              + "select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + " \n"
                              + "end \n"

                              + "update CRM_RoomInfo set RoomStatus=@RoomStatus where HouseID=" + HouseID + " \n"

                              + "end \n"
                              + "insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"
                              + "select HouseID,'装修更新',@OldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + EscapeSql(AuditDate) + "' from CRM_RoomInfo where HouseID=" + HouseID + " \n"
                              + "Update System_File Set FileID = '" + EscapeSql(FileID) + "' where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n"//发起流程附件一起关联
                              + "end \n"
                              + "commit transaction";

                // Runs the batch without reading results. As in AddFitment, only a negative Code
                // from DataSource raises an exception.
                ReturnCode rCode = DataSource.Execute(strSQL, null);
                if (rCode.Code < 0) throw new Exception(rCode.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 删除装修信息
        /// </summary>
        /// <param name="ID"></param>
        public void DeleteFitment(long ID, int DealUserID)
        {
            // Deletion is done entirely by the stored procedure Wygl_Tenement_FitmentMasterDelete,
            // which receives the record ID and the acting user.
            ParameterList mParam = new ParameterList();
            mParam.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            mParam.addParameter("@UserID", SqlDbType.BigInt, 8, DealUserID);
            ReturnCode rCode = DataSource.RunProc("Wygl_Tenement_FitmentMasterDelete", mParam);
            // The cache is cleared only when Code is positive. A zero or negative Code returns
            // silently, and nothing is thrown for a failure.
            if (rCode.Code > 0)
            {
                WyglClass.House.HouseInfo info = new House.HouseInfo();
                info.ClearHouseCache(2, 0, BelleRia.Ado.SystemUsers.UserID);
            }
        }

        /// <summary>
        /// 根据房屋ID查询相关的客户信息列表(装修客户)
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable FindFitment(string HouseID)
        {
            try
            {
                // Builds a blank template row for a new fitment from the house's sale rows with
                // TenementStatus '1'. Fitment fields are NULL or empty, ProcessState is '0' and
                // IsIllegal is 0. The rent join adds rent customer data where a rent row has
                // IsCeased 1. For each phone, CustomerKind 1 picks the individual's MobilePhone,
                // or HomePhone when that is empty. Other kinds pick the group's LinkPhone, or
                // LinkMobilePhone when that is empty. The owner's CustomerKind decides the branch
                // for both phone columns.
                string strSQL = " select a.CustomerID,b.CustomerID CustomerNum,b.CustomerName,'' FitmentID,null ApplyDate,null AuditDate,null AskFitment,null CompanyID,null CompanyName, \n"
                    + " null CompanyLicenseNo, null CompanyLevel,null CompanyRecordNO, null CompanyMaster, null CompanyMasterIDCard, null CompanyMasterPhone, null CompanyMasterMobilePhone, \n"
                    + " null TakeChargeBy,null ApproveBy,null ConfirmOpinion,null FireOpinion,null BeginDate,null EndDate,null CheckBy,a.HouseID,g.HouseName,0 IsIllegal,'' IsIllegalResult, \n"
                    + " null CheckDate,null CheckRemark,'0' ProcessState,null CancelCause ,null TakeChargeName,null ApproveName,null CheckName,null FaceTakeChargeBy,null FaceTakeChargeByPhone, \n"
                    + "null StaffCount, null StaffCountOvernight,null ForRecordNo,null ForRecordDate,null StructIsChange,null CheckBillNo,h.RentCustomerID,h2.CustomerName as RentCustomerName,'' Remark,'' AuditReason \n"
                    + " , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.CustomerID) else  \n"
                    + "  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.CustomerID) end  CustomerPhone \n"
                    + " , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=h.RentCustomerID) else   \n"
                    + "  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=h.RentCustomerID) end  RentCustomerPhone \n"
                    + " from Wygl_Tenement_Sales a with(nolock) \n"
                    + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                    + " left join crm_houseInfo g with(nolock) on a.HouseID = g.ID \n"
                    + " left join Wygl_Tenement_RentMaster h with(nolock) on h.HouseID=a.HouseID and h.IsCeased=1 \n"
                    + " left join Wygl_Tenement_CustomerInfo h2 with(nolock) on h.RentCustomerID=h2.ID \n"
                    + " where a.HouseID=@HouseID and a.TenementStatus='1'\n";

                // HouseID is passed as a varchar parameter of length 20 and compared with
                // a.HouseID, so it must be numeric text for the comparison to convert.
                ParameterList paraList = new ParameterList();
                paraList.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);

                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, paraList, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;

            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据房屋ID查询相关的客户信息列表(租赁客户)
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable FindFitmentRent(string HouseID)
        {
            try
            {
                // Same template shape as FindFitment(string), built from rent records with
                // IsCeased '1'. Here the renter is both CustomerID and RentCustomerID, so
                // CustomerPhone and RentCustomerPhone are worked out from the same customer and
                // come out equal.
                string strSQL = " select a.RentCustomerID as CustomerID,b.CustomerID CustomerNum,b.CustomerName,'' FitmentID,null ApplyDate,null AuditDate,null AskFitment,null CompanyID,null CompanyName, \n"
                    + " null CompanyLicenseNo, null CompanyLevel,null CompanyRecordNO, null CompanyMaster, null CompanyMasterIDCard, null CompanyMasterPhone, null CompanyMasterMobilePhone, \n"
                    + " null TakeChargeBy,null ApproveBy,null ConfirmOpinion,null FireOpinion,null BeginDate,null EndDate,null CheckBy,0 IsIllegal,'' IsIllegalResult,\n"
                    + " null CheckDate,null CheckRemark,'0' ProcessState,null CancelCause ,null TakeChargeName,null ApproveName,null CheckName,null FaceTakeChargeBy,null FaceTakeChargeByPhone,g.HouseName, \n"
                    + "null StaffCount, null StaffCountOvernight,null ForRecordNo,null ForRecordDate,null StructIsChange,null CheckBillNo,a.RentCustomerID,b.CustomerName as RentCustomerName,'' Remark,'' AuditReason  \n"
                    + " , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) else  \n"
                    + "  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) end  CustomerPhone \n"
                    + " , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) else   \n"
                    + "  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) end  RentCustomerPhone \n"
                    + " from Wygl_Tenement_RentMaster a with(nolock) \n"
                    + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.RentCustomerID = b.ID \n"
                    + "  left join crm_houseInfo g with(nolock) on a.houseID=g.ID \n"
                    + " where a.HouseID=@HouseID and a.IsCeased='1'\n";

                ParameterList paraList = new ParameterList();
                paraList.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);

                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, paraList, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;

            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 装修详细信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable FindFitment(long ID)
        {
            try
            {
                // Returns one fitment with names from three System_Users joins, the kind name from
                // System_ParamValue type '30252515', and both customers' phones picked by the same
                // rules as FindFitment(string). Inside the phone subqueries, the alias c names the
                // inner table, not the outer System_Users join. FitmentDate joins begin and end
                // with " 至 " and treats the 1900-01-01 value as empty. Begin only gives "begin 至
                // ", end only gives " 至 end", and neither gives "".
                string strSQL = " select a.*,b.CustomerName,b.CustomerID CustomerNum,c.UserName TakeChargeName,d.UserName ApproveName,e.UserName CheckName,g.HouseName,b2.CustomerName as RentCustomerName, individual.WorkPhone, individual.HomePhone , individual.MobilePhone "
                    + " , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.CustomerID) else  \n"
                    + "  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.CustomerID) end  CustomerPhone \n"
                    + " , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) else   \n"
                    + "  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) end  RentCustomerPhone \n"
                    + " ,p.ParamValueName FitmentKindName,case when convert(varchar(10),a.BeginDate,120)='1900-01-01' then '' else convert(varchar(10),a.BeginDate,120) end "
                    + "   +case when convert(varchar(10),a.BeginDate,120)='1900-01-01' and convert(varchar(10),a.EndDate,120)='1900-01-01' then '' else  ' 至 ' end "
                    + "   +case when convert(varchar(10),a.EndDate,120)='1900-01-01' then '' else convert(varchar(10),a.EndDate,120)end  FitmentDate, convert(varchar(10),GetDate(),120) PrintDate  \n"
                    + " from Wygl_Tenement_FitmentMaster a with(nolock) \n"
                    + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                    + " left join Wygl_Tenement_CustomerInfo b2 with(nolock) on a.RentCustomerID = b2.ID \n"
                    + " left join System_Users c with(nolock) on a.TakeChargeBy = c.UserID \n"
                    + " left join System_Users d with(nolock) on a.ApproveBy = d.UserID \n"
                    + " left join System_Users e with(nolock) on a.CheckBy = e.UserID \n"
                    + " left join System_ParamValue p  with(nolock) on   p.ParamValue=a.FitmentKind   and ParamTypeID='30252515'  \n"
                    + " left join crm_houseInfo g with(nolock) on a.houseID=g.ID \n"
                    + "left join Wygl_Tenement_IndividualInfo individual with(nolock) on individual.CustomerID = a.CustomerID where a.ID=" + ID + " \n";

                // ID is a long inserted into the SQL text, so it needs no quoting. An ID with no
                // record returns an empty table rather than an error.
                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取装修详细信息（包含联系电话，单位和集体）
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetFitmentDetailInfo(long ID)
        {
            try
            {
                // CustomerKind 2 joins the group's LinkPhone and LinkMobilePhone with a space. Any
                // other kind joins the individual's WorkPhone, HomePhone and MobilePhone. Under
                // SQL Server's default CONCAT_NULL_YIELDS_NULL setting, one NULL part makes the
                // whole CustomerPhone NULL.
                string strSQL = @"  select a.*,b.CustomerName,b.CustomerID CustomerNum,g.HouseName , 
case b.CustomerKind when 2 then c2.LinkPhone +' ' +c2.LinkMobilePhone else c.WorkPhone+' '+c.HomePhone+' '+c.MobilePhone end as CustomerPhone  
 from Wygl_Tenement_FitmentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID=a.CustomerID
  left join Wygl_Tenement_GroupInfo c2 with(nolock) on c2.CustomerID=a.CustomerID 
 left join crm_houseInfo g with(nolock) on a.houseID=g.ID 
 where a.ID=" + ID + " \n";

                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据ID设置装修记录的流程任务ID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public ReturnCode UpdateTaskID(int id, int taskID)
        {
            // Links a fitment row to a workflow task. Both values are parameters, and the
            // ReturnCode is handed back unchanged for the caller to check.
            String sql = "update Wygl_Tenement_FitmentMaster set TaskID=@TaskID where ID=@ID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            paraList.addParameter("@ID", SqlDbType.Int, 0, id);

            ReturnCode rc = DataSource.Execute(sql, paraList);
            return rc;
       }
        /// <summary>
        /// 根据taskID修改装修状态
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        public ReturnCode Update(int taskID , int State)
        {
            // Changes ProcessState on every fitment carrying this TaskID. Unlike AddFitment and
            // EditFitment, it leaves CRM_RoomInfo.RoomStatus and the history table untouched.
            String sql = "update Wygl_Tenement_FitmentMaster set ProcessState=@State where TaskID=@TaskID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            paraList.addParameter("@State", SqlDbType.Int, 0, State);
            ReturnCode rc = DataSource.Execute(sql, paraList);
            return rc;
        }


        /// <summary>
        /// Sets ProcessState for every fitment with this TaskID and clears the workflow fields to
        /// empty strings, with GrantDate set to NULL. Remark is cleared as well. RoomStatus is not
        /// changed.
        /// </summary>
        public ReturnCode FlowDelete(int taskID,  int State )
        {
            String sql = "update Wygl_Tenement_FitmentMaster set ProcessState=@State,HandlerName='',HandlerAccount='',GranterName='',GranterAccount='',ServiceDepartLeaderName='',ServiceDepartLeaderAccount='',ProjectDepartLeaderName='',ProjectDepartLeaderAccount='',ProjectManagerName='',ProjectManagerNameAccount='',CustomerConfirmName='',CompanyMasterConfirmName='',GrantLicenseNo='',GrantDate=null,Remark='',BPMHouseName='',BPMCustomerName='',BPMCustomerPhone='',FileSubject='',FileFullName='' where TaskID=@TaskID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            paraList.addParameter("@State", SqlDbType.Int, 0, State);
            ReturnCode rc = DataSource.Execute(sql, paraList);
            return rc;
        }

        /// <summary>
        /// 更新已审批的装修状态
        /// </summary>
        public ReturnCode UpdateCheckedByFlow(string processState, long houseID, long userID)
        {
            ReturnCode rc = new ReturnCode();
            // Only state "1" is accepted. Any other value returns Code -1 with a Summary, and no
            // SQL is run.
            if (processState != "1")
            {
                rc.Code = -1;
                rc.Summary = "装修状态不是已审批";
                return rc;
            }
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("");
            strSQL.AppendLine("declare @NewRoomStatus varchar(10),@OldRoomStatus  varchar(10)");
            strSQL.AppendLine("select @OldRoomStatus=a.RoomStatus from CRM_RoomInfo a  with(nolock) where HouseID=@HouseID");
            // Sets the third RoomStatus character to '3', the same value AddFitment and
            // EditFitment use for states '1' and '2'. For '1101000' the new value is '1131000'.
            strSQL.AppendLine("set @NewRoomStatus=Left(@OldRoomStatus,2)+'3'+substring(@OldRoomStatus,4,10)");
            strSQL.AppendLine("");
            strSQL.AppendLine("insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate)");
            // The history row is written before the room update, using today's date as
            // SubjectDate. When no CRM_RoomInfo row exists, the SELECT yields no rows, so nothing
            // is logged.
            strSQL.AppendLine("select HouseID,'装修更新',@OldRoomStatus,@NewRoomStatus,getdate(),@UserID,getdate() from CRM_RoomInfo with(nolock) where HouseID=@HouseID");
            strSQL.AppendLine("");
            // With no room row, @OldRoomStatus stays NULL and so does @NewRoomStatus. The "Is not
            // null" guard then skips the update instead of writing NULL.
            strSQL.AppendLine("update CRM_RoomInfo set RoomStatus=@NewRoomStatus where HouseID=@HouseID and @NewRoomStatus Is not null ");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return DataSource.Execute(strSQL.ToString(), paraList);

        }

        public DataTable Query(string condition)
        {
            // "where 1=1" lets condition be appended as-is when it starts with AND. An empty
            // condition returns every fitment with its house name.
            string strSQL = "select a.*,b.HouseName from Wygl_Tenement_FitmentMaster a with(nolock) left join crm_houseInfo b with(nolock) on a.HouseID=b.ID where 1=1 " + condition;
            DataTable dtResult = new DataTable();
            DataSource.Query(strSQL, null, dtResult);
            return dtResult;
        }
        /// <summary>
        /// 查询报表
        /// </summary>
        /// <param name="HouseID">房屋编号</param>
        /// <param name="Condition">过滤条件</param>
        /// <returns></returns>
        public DataTable FindFitmentReport(string HouseID, string Condition)
        {
            try
            {
                // RowIndex numbers rows in house OrderStr order for the report. Dates use the same
                // 1990–2100 display rule as FindFitment. InOutNum comes from a grouped count of
                // Wygl_Tenement_FitmentTeamDetail rows per fitment, and is NULL when the fitment
                // has none. The operator scope and the deleted-house filter match FindFitment.
                string strSQL = "select row_number() over (Order by y.OrderStr) RowIndex,a.FitmentID,a.AskFitment,\n b.CustomerName CustomerName, \n case when a.ApplyDate >'2100-01-01' or a.ApplyDate <'1990-01-01' or isnull(a.ApplyDate,'')=''  then '' else  convert(varchar(10),a.ApplyDate,126) end ApplyDate,\n case when a.BeginDate >'2100-01-01' or a.BeginDate <'1990-01-01' or isnull(a.BeginDate,'')=''  then '' else  convert(varchar(10),a.BeginDate,126) end BeginDate,\n case when a.AuditDate >'2100-01-01' or a.AuditDate <'1990-01-01' or isnull(a.AuditDate,'')=''  then '' else  convert(varchar(10),a.AuditDate,126) end AuditDate,\n case when a.EndDate >'2100-01-01' or a.EndDate <'1990-01-01' or isnull(a.EndDate,'')=''  then '' else  convert(varchar(10),a.EndDate,126) end EndDate,\n case when a.CheckDate >'2100-01-01' or a.CheckDate <'1990-01-01' or isnull(a.CheckDate,'')=''  then '' else  convert(varchar(10),a.CheckDate,126) end CheckDate,\n isnull(y.HouseName,'') HouseName ,\n case a.ProcessState when '0' then '未审批' when '1' then '已审批' \n"
                         + " when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName, \n"
                        + " A.CompanyMaster TakeChargeByName,'' ApproveByName,'' CheckByName,a.CompanyID CompanyName,\n"
                        + " convert(decimal(10,2),c.FloorSpace) as FloorSpace,convert(decimal(10,2),c.ChargeArea) as ChargeArea,\n"
                        + " se.UserName,a.CheckRemark,a.CompanyID CompanyName,a.CompanyMasterPhone ,ft.InOutNum \n"
                        + " from Wygl_Tenement_FitmentMaster a with(nolock) \n"
                        + " left join Wygl_Tenement_CustomerInfo b with(nolock)on a.CustomerID = b.ID \n"
                        + " left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n"
                        + " left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n"
                        + " left join System_Users se with(nolock) on a.TakeChargeBy = se.UserID  \n"
                        + " left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and  d.TenementStatus='1' \n"
                        + " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n"
                        + " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"
                        + " left join (select MasterID,COUNT(*) as InOutNum from Wygl_Tenement_FitmentTeamDetail with(nolock) group by MasterID) ft on ft.MasterID=a.ID \n"
                        + " where  x.operatorcode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "' and Isnull(y.isDelete,0)=0 \n";
                // "" or "0" skips the house filter, and other values match the house and its
                // descendants by path. Condition then follows verbatim and must begin with AND.
                if (HouseID != "" && HouseID != "0")
                {
                    strSQL = strSQL + " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + EscapeSql(HouseID) + "|%' ) \n";
                }
                strSQL = strSQL + Condition;
                strSQL = strSQL + " Order by y.OrderStr \r\n";
                DataTable dtResult = new DataTable();

                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dtResult);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dtResult;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取装修检查清单项目数据表
        /// </summary>
        /// <returns></returns>
        public DataTable GetFitmentFileList()
        {
            try
            {
                DataTable dt = new DataTable();
                // Returns checklist options from System_ParamValue type '30252520' in their
                // configured OrderID order.
                string strSQL = "select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID ='30252520' order by OrderID ";

                ReturnCode mReturnCode = DataSource.Query(strSQL, null, dt);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 获取重检项目数据表
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetFitmentFollow(string condition)
        {
            try
            {
                DataTable dt = new DataTable();
                // Status shows the follow date as yyyy-mm-dd followed by a label when the latest
                // follow has FollowStatus 1. Otherwise, including when there is no follow at all,
                // it shows the other label.
                StringBuilder sp = new StringBuilder();
                //增加跟进人UserName及日期CheckDate
                sp.AppendLine(" select a.id, c.ItemContent,d.UserName,a.CheckDate,case when  isnull(b.FollowStatus,0)=1 then CONVERT( varchar(10) ,b.FollowDate,120) +'完成' else '未完成' end Status  from Wygl_Tenement_FitmentCheckDetail a with(nolock) ");
                // row_number over each FitmentCheckDetailID, newest FollowDate first, keeps only
                // rn = 1. Each check detail therefore joins at most one follow, its most recent
                // one.
                sp.AppendLine(@" left join (select t.* from(select a.*,row_number() over (partition by a.FitmentCheckDetailID  order by a.FollowDate desc) rn from Wygl_Tenement_FitmentFollow a with(nolock) ) t where rn=1 ) b on a.id=b.FitmentCheckDetailID ");
                sp.AppendLine(@" left join Wygl_Tenement_FitmentCheckItem c with(nolock) on a.FitmentCheckItemID=c.ID ");
                sp.AppendLine(" left join System_Users d with(nolock) on d.UserID=a.CheckBy ");
                // Only check details marked IsReorganize = 1 are listed. condition is appended
                // verbatim after that and must begin with AND.
                sp.AppendLine(" where a.IsReorganize=1 " + condition);
                ReturnCode mReturnCode = DataSource.Query(sp.ToString(), null, dt);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dt;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //获取装修违规处理列表
        public DataTable GetFitmentIllegalList(int pageSize, int currentPage, string houseIDs, string condition, string orderby, out int totalCount)
        {
            // Paging, filtering and ordering are all done by the stored procedure
            // Wygl_Tenement_FitmentIllegal_GetByQuery. This method only passes the values through.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition);
            pList.addParameter("@HouseIDs", SqlDbType.NVarChar, -1, houseIDs);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rCode = DataSource.RunProc("Wygl_Tenement_FitmentIllegal_GetByQuery", pList, ds);
            // The procedure is expected to return two result sets. Table 1's first cell is the
            // total row count, and table 0 holds the page rows. If the second set is missing, the
            // indexing throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取重检项目的跟进记录
        /// </summary>
        /// <param name="FitmentCheckDetailID"></param>
        /// <returns></returns>
        public DataTable GetFitmentFollowQuery(long FitmentCheckDetailID)
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder sbSQL = new StringBuilder();
                // FollowStatus 1 picks one label and anything else, NULL included, picks the
                // other. fileCount counts System_File rows that share the follow's fileID.
                sbSQL.AppendLine("  select a.*,b.UserName,case ISNULL(a.FollowStatus,0) when 1 then '已解决' else '未解决' end FollowStatusStr, ");
                //获取文件数量
                sbSQL.AppendLine(" (select COUNT(1) from System_File with(nolock) where FileID=a.fileID) fileCount ");
                sbSQL.AppendLine("  from Wygl_Tenement_FitmentFollow a with(nolock)");
                sbSQL.AppendLine("  left join System_Users b with(nolock) on a.FollowUserID=b.UserID ");
                // FitmentCheckDetailID is a long appended directly, so each detail's full follow
                // history is returned.
                sbSQL.AppendLine(" where a.FitmentCheckDetailID ="+ FitmentCheckDetailID);

                ReturnCode mReturnCode = DataSource.Query(sbSQL.ToString(), null, dt);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds an UPDATE on Wygl_Tenement_FitmentFollow from a Hashtable that maps column names
        /// to values, then runs appendSql in the same batch. The order of the SET items follows
        /// Hashtable enumeration, which does not affect the result.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id, string appendSql)
        {
            StringBuilder sbSQL = new StringBuilder();
            System.Collections.IDictionaryEnumerator dicEnum = ht.GetEnumerator();
            sbSQL.AppendLine("Update Wygl_Tenement_FitmentFollow Set");
            // i is a first-item flag. The first pass only increments it and every later pass adds
            // a comma. For keys A and B the text becomes "Set[A]=...,[B]=...".
            int i = 1;
            while (dicEnum.MoveNext())
            {
                if (i > 1)
                {
                    sbSQL.Append(",");
                }
                else
                {
                    i++;
                }
                sbSQL.Append("[" + dicEnum.Key.ToString() + "]=");
                // A value that is empty or only whitespace is written as Null. Any other value is
                // quoted with single quotes doubled, so "it's" becomes 'it''s'. Keys are bracketed
                // but not otherwise changed.
                if (!dicEnum.Value.ToString().Trim().Equals(""))
                {
                    sbSQL.Append("'" + dicEnum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSQL.Append("Null");
                }
            }
            if (sbSQL.Length > 0) { sbSQL.AppendLine(" where ID=" + id); }
            // appendSql runs after the UPDATE in the same batch, and an empty string adds nothing.
            sbSQL.AppendLine(appendSql);
            ReturnCode rc = DataSource.Execute(sbSQL.ToString(), null);
            return rc;
        }


        public DataTable GetFitmentFollowOne(long id)
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder sbSQL = new StringBuilder();
                // Returns the single follow row with this id, or an empty table when none exists.
                sbSQL.AppendLine("  select * from  Wygl_Tenement_FitmentFollow with(nolock) where id= " + id);

                ReturnCode mReturnCode = DataSource.Query(sbSQL.ToString(), null, dt);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 获取装修房屋状态
        /// </summary>
        /// <returns></returns>
        public string GetRoomStatus(long HouseID)
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder sbSQL = new StringBuilder();
                // Reads only the third RoomStatus character, the one AddFitment and EditFitment
                // set from ProcessState.
                sbSQL.AppendLine(" select substring(RoomStatus,3,1) RoomStatus  from  Crm_RoomInfo with(nolock) where HouseID= "+HouseID);

                ReturnCode mReturnCode = DataSource.Query(sbSQL.ToString(), null, dt);
                if (mReturnCode.Code < 0) throw new Exception(mReturnCode.Message);
                // Returns that character only when exactly one room row exists. No row, several
                // rows or a null table give "".
                if (dt != null && dt.Rows.Count == 1) return dt.Rows[0][0].ToString();
                return "";
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, so "O'Neil"
        /// becomes "O''Neil". Null stays null. When that null is concatenated into SQL text, C#
        /// writes it as an empty string, so the literal becomes ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into quoted SQL literals for an IN clause. Each item is
        /// trimmed of spaces and then of surrounding single quotes before escaping. For example "0,
        /// '6',7" becomes "'0','6','7'". An empty item becomes '', and a null input throws on
        /// Split.
        /// </summary>
        private static string SqlInList(string values)
        {
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // Trimming spaces before quotes matters: " '6'" first loses its space and then
                // both quotes, leaving 6.
                items[i] = "'" + EscapeSql(items[i].Trim().Trim('\'')) + "'";
            }
            return string.Join(",", items);
        }
    }
}

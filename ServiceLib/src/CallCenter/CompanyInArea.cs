/*
 * Reads and writes rows of CRM_Area2Company, each of which ties an area (AreaID) and a house
 * record (StandardNameID) to a company department and to a long set of user-role IDs. The read
 * methods join System_Users once per single-ID role to add Name and Account columns. Multi-ID
 * roles are resolved through dbo.Get_UserInfoListByIDList. After Query and FindByCondition fill
 * their table, ReSetServicer rewrites rows whose ServicerID holds a comma-separated list, using a
 * second query per such row. Add builds a parameterised insert in which zero or empty optional IDs
 * become NULL, and it calls GetGroupType to stamp GroupType from the area's group. Edit,
 * UpdateAreaIds and Delete change existing rows, and every statement goes through DataSource.
 */
using BelleRia;
using BelleRia.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace ServiceLib.CallCenter
{
    /// <summary>
    /// Every method runs its SQL through DataSource. The read methods return a freshly filled
    /// DataTable, and the write methods return the ReturnCode of the execute, or a new default
    /// ReturnCode when there is nothing to run.
    /// </summary>
    public class CompanyInArea : BusinessBase
    {
        #region SQL
        /// <summary>
        /// Base statement for Query, ending in "where 1=1" so that appended conditions can start
        /// with " and ". Left joins keep a row even when a role ID is NULL or matches no user, and
        /// that role's Name and Account then come back as DBNull. The ID-list columns pass 0 to
        /// Get_UserInfoListByIDList for names and 1 for accounts. PartnerLeader gets its names this
        /// way rather than from a join. ServicerID is matched against the UserID converted to text,
        /// so a list such as "5,7" matches nobody here and is filled in later by ReSetServicer.
        /// </summary>
        private const string select =
             @" select a.*,e.AreaName,b.UserName as ProjectManagerName,b.Account as ProjectManagerAccount,
a1.UserName as BrokerageManagerName,a1.Account as BrokerageManagerAccount,
c.UserName as ServicerLeaderName,c.Account as ServicerLeaderAccount,
d.DepartmentName as CompanyName,
house.ResName as StandardName,
f.UserName as InfoManagerName,f.Account as InfoManagerAccount,
us.Account as ServicerAccount,us.UserName as ServicerName,cl.UserName as CompanyLeaderName,
fm.UserName as FinancialManagerName,fm.Account as FinancialManagerAccount,
dbo.Get_UserInfoListByIDList(a.PrecinctReportUserID,0) as PrecinctReportUserName,dbo.Get_UserInfoListByIDList(a.PrecinctReportUserID,1) as PrecinctReportUserAccount,
g.UserName as MarketManagerName,g.Account as MarketManagerAccount 
,u1.UserName as FinancialLeaderName,u1.Account as FinancialLeaderAccount
,u3.UserName as MarketBusinessManagerName,u3.Account as MarketBusinessManagerAccount 
,dbo.Get_UserInfoListByIDList(a.PartnerLeaderID,0) as PartnerLeaderName,dbo.Get_UserInfoListByIDList(a.PartnerLeaderID,1) as PartnerLeaderAccount 
 ,dbo.Get_UserInfoListByIDList(a.SalesFinancialUserID,0) as SalesFinancialUserName,dbo.Get_UserInfoListByIDList(a.SalesFinancialUserID,1) as SalesFinancialUserAccount 
 ,dbo.Get_UserInfoListByIDList(a.BrokerageCheckUserID,0) as BrokerageCheckUserName,dbo.Get_UserInfoListByIDList(a.BrokerageCheckUserID,1) as BrokerageCheckUserAccount 
 ,u4.UserName as AreaCoordinatorName,u4.Account as AreaCoordinatorAccount 
 ,u5.UserName as ProjectLawerName,u5.Account as ProjectLawerAccount 
 ,u6.UserName as ProjectSteererName,u6.Account as ProjectSteererAccount 
 ,u7.UserName as CityFinanceManagerName,u7.Account as CityFinanceManagerAccount 
 ,u8.UserName as CityCostManagerName,u8.Account as CityCostManagerAccount 
 ,u9.UserName as CityMarketServiceLeaderName,u9.Account as CityMarketServiceLeaderAccount 
 ,u10.UserName as GroupCostManagerName,u10.Account as GroupCostManagerAccount 
 ,u11.UserName as GroupMarketManagerName,u11.Account as GroupMarketManagerAccount 
 ,u12.UserName as GroupFinanceManagerName,u12.Account as GroupFinanceManagerAccount 
 ,u13.UserName as GroupMarketServiceManagerName,u13.Account as GroupMarketServiceManagerAccount 
 ,u14.UserName as GroupFinanceLeaderName,u14.Account as GroupFinanceLeaderAccount 
 ,u15.UserName as GroupMarketServiceLeaderName,u15.Account as GroupMarketServiceLeaderAccount 
 ,u16.UserName as GroupTopLeaderName,u16.Account as GroupTopLeaderAccount 
 ,u17.UserName as CityMarketServiceMeeterName,u17.Account as CityMarketServiceMeeterAccount 
 ,dbo.Get_UserInfoListByIDList(a.ProjectSalesManagerID,0) as ProjectSalesManagerName,dbo.Get_UserInfoListByIDList(a.ProjectSalesManagerID,1) as ProjectSalesManagerAccount 
 ,u19.UserName as GroupMarketSalesManagerName,u19.Account as GroupMarketSalesManagerAccount 
 ,u20.UserName as CityMarketServiceSalesManagerName,u20.Account as CityMarketServiceSalesManagerAccount 
 ,u21.UserName as CityMarketServiceSteerName,u21.Account as CityMarketServiceSteerAccount 
 ,a.ServiceAreaID,ssa.AreaName as ServiceAreaName from CRM_Area2Company a 
Left join System_Users a1 on a.BrokerageManagerID = a1.UserID 
Left join System_Users cl on a.CompanyLeaderID = cl.UserID 
Left join System_Users b on a.ProjectManagerID = b.UserID 
Left Join System_Users c on a.ServicerLeaderID = c.UserID 
Left Join System_Users us on a.ServicerID = convert(varchar,us.UserID) 
Left Join System_Users fm on a.FinancialManagerID = fm.UserID 
Left Join System_Department d on a.CompanyID = d.DepartmentID 
Left Join crm_houseinfo house on house.ID=a.StandardNameID Left Join CRM_AreaInfo e on a.AreaID=e.ID
 Left Join System_Users f on a.InfoManagerID = f.UserID 
 Left Join System_Users g on a.MarketManagerID = g.UserID 
 Left Join System_Users u1 on a.FinancialLeaderID = u1.UserID 
 --Left Join System_Users u2 on a.PartnerLeaderID = u2.UserID 
 Left Join System_Users u3 on a.MarketBusinessManagerID = u3.UserID 
 Left Join System_Users u4 on a.AreaCoordinatorID = u4.UserID 
 Left Join System_Users u5 on a.ProjectLawerID = u5.UserID 
 Left Join System_Users u6 on a.ProjectSteererID = u6.UserID 
 Left Join System_Users u7 on a.CityFinanceManagerID = u7.UserID 
 Left Join System_Users u8 on a.CityCostManagerID = u8.UserID 
 Left Join System_Users u9 on a.CityMarketServiceLeaderID = u9.UserID 
 Left Join System_Users u10 on a.GroupCostManagerID = u10.UserID 
 Left Join System_Users u11 on a.GroupMarketManagerID = u11.UserID 
 Left Join System_Users u12 on a.GroupFinanceManagerID = u12.UserID 
 Left Join System_Users u13 on a.GroupMarketServiceManagerID = u13.UserID 
 Left Join System_Users u14 on a.GroupFinanceLeaderID = u14.UserID 
 Left Join System_Users u15 on a.GroupMarketServiceLeaderID = u15.UserID 
 Left Join System_Users u16 on a.GroupTopLeaderID = u16.UserID 
 Left Join System_Users u17 on a.CityMarketServiceMeeterID = u17.UserID 
 Left Join System_Users u19 on a.GroupMarketSalesManagerID = u19.UserID 
 Left Join System_Users u20 on a.CityMarketServiceSalesManagerID = u20.UserID 
 Left Join System_Users u21 on a.CityMarketServiceSteerID = u21.UserID 
 left join SR_Service_Area ssa on ssa.ID=a.ServiceAreaID 
where 1=1";

        /// <summary>
        /// Each column has a parameter of the same name, and Add must supply every one of them. A
        /// column added here needs a matching addParameter call in Add, and the reverse also holds.
        /// </summary>
        private const string insert =
             "insert into CRM_Area2Company(AreaID,CompanyID,StandardNameID,ServicerLeaderID,ProjectManagerID,InfoManagerID,ServicerID,CompanyLeaderID,FinancialManagerID,BrokerageManagerID,PrecinctReportUserID,CompanyTypeName,MarketManagerID,FinancialLeaderID,PartnerLeaderID,MarketBusinessManagerID,SalesFinancialUserID,BrokerageCheckUserID,AreaCoordinatorID,ProjectLawerID,ProjectSteererID,CityFinanceManagerID,CityCostManagerID,CityMarketServiceLeaderID,GroupCostManagerID,GroupMarketManagerID,GroupFinanceManagerID,GroupMarketServiceManagerID,GroupFinanceLeaderID,GroupMarketServiceLeaderID,GroupTopLeaderID,CityMarketServiceMeeterID,ProjectSalesManagerID,GroupMarketSalesManagerID,CityMarketServiceSalesManagerID,CityMarketServiceSteerID,LegalRight,Remark,GroupType,IsShowPhone) \n"
             + " values(@AreaID,@CompanyID,@StandardNameID,@ServicerLeaderID,@ProjectManagerID,@InfoManagerID,@ServicerID,@CompanyLeaderID,@FinancialManagerID,@BrokerageManagerID,@PrecinctReportUserID,@CompanyTypeName,@MarketManagerID,@FinancialLeaderID,@PartnerLeaderID,@MarketBusinessManagerID,@SalesFinancialUserID,@BrokerageCheckUserID,@AreaCoordinatorID,@ProjectLawerID,@ProjectSteererID,@CityFinanceManagerID,@CityCostManagerID,@CityMarketServiceLeaderID,@GroupCostManagerID,@GroupMarketManagerID,@GroupFinanceManagerID,@GroupMarketServiceManagerID,@GroupFinanceLeaderID,@GroupMarketServiceLeaderID,@GroupTopLeaderID,@CityMarketServiceMeeterID,@ProjectSalesManagerID,@GroupMarketSalesManagerID,@CityMarketServiceSalesManagerID,@CityMarketServiceSteerID,@LegalRight,@Remark,@GroupType,@IsShowPhone)"
            ;

        /// <summary>
        /// Deletes one row by its key. Used by Delete with an Int parameter.
        /// </summary>
        private const string delete =
            @"delete CRM_Area2Company where ID=@ID";

        #endregion

        private int areaID;

        public CompanyInArea(int areaID)
        {
            this.areaID = areaID;
        }
        /// <summary>
        /// Passes the table name CRM_Area2Company to BusinessBase.
        /// </summary>
        public CompanyInArea()
            : base("CRM_Area2Company")
        { }

        /// <summary>
        /// The condition is appended as raw text after "where 1=1" and no parameters are passed, so
        /// it must be empty or begin with " and " and carry its values inline, for example " and
        /// a.CompanyID = 12".
        /// </summary>
        public DataTable Query(string condition)
        {
            string sql = select + condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Runs after the fill because it overwrites ServicerName, ServicerAccount and
            // ServicerID on the rows of dt. Rows with a single servicer keep the values produced
            // by the join.
            ReSetServicer(dt);
            return dt;
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(System.Collections.Hashtable ht)
        {
            string sqlCommand = insert;
            // StandardNameID must be present: the Hashtable indexer returns null for a missing
            // key, and ToString on that throws. The text is later sent as the Int parameter
            // @StandardNameID.
            string standardNameID = ht["StandardNameID"].ToString();
            int AreaID = Convert.ToInt32(ht["AreaID"]);
            int ServicerLeaderID = Convert.ToInt32(ht["AreaServicerID"]);
            // Pattern for the optional int IDs: a missing key or an empty string gives 0, which
            // becomes DBNull below. For example, "" becomes 0 and then NULL in the column, while
            // "12" stays 12. Text that is not numeric, such as "abc", makes Convert.ToInt32 throw
            // FormatException.
            int InfoManagerID = ht["InfoManagerID"] != null && !ht["InfoManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["InfoManagerID"]) : 0;
            // Kept as text because the column can hold a comma-separated list of user IDs. Unlike
            // the other strings, an empty value is stored as "" and not as NULL.
            string ServicerID = ht["ServicerID"] == null ? "" : ht["ServicerID"].ToString();
            int CompanyLeaderID = ht["CompanyLeaderID"] != null && !ht["CompanyLeaderID"].ToString().Equals("") ? Convert.ToInt32(ht["CompanyLeaderID"]) : 0;
            int FinancialManagerID = ht["FinancialManagerID"] != null && !ht["FinancialManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["FinancialManagerID"]) : 0;
            int BrokerageManagerID = ht["BrokerageManagerID"] != null && !ht["BrokerageManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["BrokerageManagerID"]) : 0;
            // Role columns that hold ID lists, read back through Get_UserInfoListByIDList, are
            // handled as strings. Empty becomes "", which later becomes DBNull.
            string PrecinctReportUserID = ht["PrecinctReportUserID"] != null && !ht["PrecinctReportUserID"].ToString().Equals("") ? ht["PrecinctReportUserID"].ToString() : "";
            string CompanyTypeName = ht["CompanyTypeName"] != null && !ht["CompanyTypeName"].ToString().Equals("") ? ht["CompanyTypeName"].ToString() : "";
            int MarketManagerID = ht["MarketManagerID"] != null && !ht["MarketManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["MarketManagerID"]) : 0;
            int FinancialLeaderID = ht["FinancialLeaderID"] != null && !ht["FinancialLeaderID"].ToString().Equals("") ? Convert.ToInt32(ht["FinancialLeaderID"]) : 0;
            string PartnerLeaderID = ht["PartnerLeaderID"] != null && !ht["PartnerLeaderID"].ToString().Equals("") ? ht["PartnerLeaderID"].ToString() : "";
            // LegalRight defaults to 0 and is stored as 0, not as NULL.
            decimal LegalRight = ht["LegalRight"] != null && !ht["LegalRight"].ToString().Equals("") ? Convert.ToDecimal(ht["LegalRight"]) : 0;
            // A missing Remark is stored as an empty string.
            string Remark = ht["Remark"] == null ? "" : ht["Remark"].ToString();
            int MarketBusinessManagerID = ht["MarketBusinessManagerID"] != null && !ht["MarketBusinessManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["MarketBusinessManagerID"]) : 0;
            string SalesFinancialUserID = ht["SalesFinancialUserID"] != null && !ht["SalesFinancialUserID"].ToString().Equals("") ? ht["SalesFinancialUserID"].ToString() : "";
            string BrokerageCheckUserID = ht["BrokerageCheckUserID"] != null && !ht["BrokerageCheckUserID"].ToString().Equals("") ? ht["BrokerageCheckUserID"].ToString() : "";
            int AreaCoordinatorID = ht["AreaCoordinatorID"] != null && !ht["AreaCoordinatorID"].ToString().Equals("") ? Convert.ToInt32(ht["AreaCoordinatorID"]) : 0;
            int ProjectLawerID = ht["ProjectLawerID"] != null && !ht["ProjectLawerID"].ToString().Equals("") ? Convert.ToInt32(ht["ProjectLawerID"]) : 0;
            int ProjectSteererID = ht["ProjectSteererID"] != null && !ht["ProjectSteererID"].ToString().Equals("") ? Convert.ToInt32(ht["ProjectSteererID"]) : 0;
            int CityFinanceManagerID = ht["CityFinanceManagerID"] != null && !ht["CityFinanceManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["CityFinanceManagerID"]) : 0;
            int CityCostManagerID = ht["CityCostManagerID"] != null && !ht["CityCostManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["CityCostManagerID"]) : 0;
            int CityMarketServiceLeaderID = ht["CityMarketServiceLeaderID"] != null && !ht["CityMarketServiceLeaderID"].ToString().Equals("") ? Convert.ToInt32(ht["CityMarketServiceLeaderID"]) : 0;
            int GroupCostManagerID = ht["GroupCostManagerID"] != null && !ht["GroupCostManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupCostManagerID"]) : 0;
            int GroupMarketManagerID = ht["GroupMarketManagerID"] != null && !ht["GroupMarketManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupMarketManagerID"]) : 0;
            int GroupFinanceManagerID = ht["GroupFinanceManagerID"] != null && !ht["GroupFinanceManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupFinanceManagerID"]) : 0;
            int GroupMarketServiceManagerID = ht["GroupMarketServiceManagerID"] != null && !ht["GroupMarketServiceManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupMarketServiceManagerID"]) : 0;
            int GroupFinanceLeaderID = ht["GroupFinanceLeaderID"] != null && !ht["GroupFinanceLeaderID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupFinanceLeaderID"]) : 0;
            int GroupMarketServiceLeaderID = ht["GroupMarketServiceLeaderID"] != null && !ht["GroupMarketServiceLeaderID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupMarketServiceLeaderID"]) : 0;
            int GroupTopLeaderID = ht["GroupTopLeaderID"] != null && !ht["GroupTopLeaderID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupTopLeaderID"]) : 0;
            int CityMarketServiceMeeterID = ht["CityMarketServiceMeeterID"] != null && !ht["CityMarketServiceMeeterID"].ToString().Equals("") ? Convert.ToInt32(ht["CityMarketServiceMeeterID"]) : 0;
            string ProjectSalesManagerID = ht["ProjectSalesManagerID"] != null && !ht["ProjectSalesManagerID"].ToString().Equals("") ? ht["ProjectSalesManagerID"].ToString() : "";
            int GroupMarketSalesManagerID = ht["GroupMarketSalesManagerID"] != null && !ht["GroupMarketSalesManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["GroupMarketSalesManagerID"]) : 0;
            int CityMarketServiceSalesManagerID = ht["CityMarketServiceSalesManagerID"] != null && !ht["CityMarketServiceSalesManagerID"].ToString().Equals("") ? Convert.ToInt32(ht["CityMarketServiceSalesManagerID"]) : 0;
            int CityMarketServiceSteerID = ht["CityMarketServiceSteerID"] != null && !ht["CityMarketServiceSteerID"].ToString().Equals("") ? Convert.ToInt32(ht["CityMarketServiceSteerID"]) : 0;
            // GroupType is not read from ht. It is looked up from the area's group, so rows for
            // the same area share it, and it is 0 when the area has no group row.
            // FindByStandardNameID(int, int) filters on this value.
            int GroupType = GetGroupType(Convert.ToInt32(ht["AreaID"]));
            // IsShowPhone defaults to 0 and is always sent as a number, never as NULL.
            int IsShowPhone = ht["IsShowPhone"] != null && !ht["IsShowPhone"].ToString().Equals("") ? Convert.ToInt32(ht["IsShowPhone"]) : 0;

            // CompanyID, AreaID, ServicerLeaderID and ProjectManagerID are converted directly.
            // Convert.ToInt32 returns 0 for a null object, so a missing key stores 0 here rather
            // than NULL.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@StandardNameID", SqlDbType.Int, 0, standardNameID);
            parameter.addParameter("@CompanyID", SqlDbType.VarChar, 0, Convert.ToInt32(ht["CompanyID"]));
            parameter.addParameter("@AreaID", SqlDbType.VarChar, 0, Convert.ToInt32(ht["AreaID"]));
            parameter.addParameter("@ServicerLeaderID", SqlDbType.VarChar, 0, Convert.ToInt32(ht["ServicerLeaderID"]));
            parameter.addParameter("@ProjectManagerID", SqlDbType.VarChar, 0, Convert.ToInt32(ht["ProjectManagerID"]));
            // A zero role ID is sent as DBNull so the column stays NULL, and the left joins in the
            // select then yield null Name and Account values for that role.
            parameter.addParameter("@InfoManagerID", SqlDbType.VarChar, 0, InfoManagerID == 0 ? DBNull.Value : (object)InfoManagerID);
            parameter.addParameter("@ServicerID", SqlDbType.VarChar, 100, ServicerID);
            parameter.addParameter("@CompanyLeaderID", SqlDbType.VarChar, 0, CompanyLeaderID == 0 ? DBNull.Value : (object)CompanyLeaderID);
            parameter.addParameter("@FinancialManagerID", SqlDbType.VarChar, 0, FinancialManagerID == 0 ? DBNull.Value : (object)FinancialManagerID);
            parameter.addParameter("@BrokerageManagerID", SqlDbType.VarChar, 0, BrokerageManagerID == 0 ? DBNull.Value : (object)BrokerageManagerID);
            // List-valued roles get a size of 1000, and an empty list is sent as DBNull.
            parameter.addParameter("@PrecinctReportUserID", SqlDbType.VarChar, 1000, PrecinctReportUserID == "" ? DBNull.Value : (object)PrecinctReportUserID);
            parameter.addParameter("@CompanyTypeName", SqlDbType.VarChar, 500, CompanyTypeName == "" ? DBNull.Value : (object)CompanyTypeName);
            parameter.addParameter("@MarketManagerID", SqlDbType.VarChar, 0, MarketManagerID == 0 ? DBNull.Value : (object)MarketManagerID);
            parameter.addParameter("@FinancialLeaderID", SqlDbType.VarChar, 0, FinancialLeaderID == 0 ? DBNull.Value : (object)FinancialLeaderID);
            parameter.addParameter("@PartnerLeaderID", SqlDbType.VarChar, 1000, PartnerLeaderID == "" ? DBNull.Value : (object)PartnerLeaderID);

            parameter.addParameter("@MarketBusinessManagerID", SqlDbType.VarChar, 0, MarketBusinessManagerID == 0 ? DBNull.Value : (object)MarketBusinessManagerID);
            parameter.addParameter("@SalesFinancialUserID", SqlDbType.VarChar, 1000, SalesFinancialUserID == "" ? DBNull.Value : (object)SalesFinancialUserID);
            parameter.addParameter("@BrokerageCheckUserID", SqlDbType.VarChar, 1000, BrokerageCheckUserID == "" ? DBNull.Value : (object)BrokerageCheckUserID);
            parameter.addParameter("@AreaCoordinatorID", SqlDbType.VarChar, 0, AreaCoordinatorID == 0 ? DBNull.Value : (object)AreaCoordinatorID);
            parameter.addParameter("@ProjectLawerID", SqlDbType.VarChar, 0, ProjectLawerID == 0 ? DBNull.Value : (object)ProjectLawerID);
            parameter.addParameter("@ProjectSteererID", SqlDbType.VarChar, 0, ProjectSteererID == 0 ? DBNull.Value : (object)ProjectSteererID);
            parameter.addParameter("@CityFinanceManagerID", SqlDbType.VarChar, 0, CityFinanceManagerID == 0 ? DBNull.Value : (object)CityFinanceManagerID);
            parameter.addParameter("@CityCostManagerID", SqlDbType.VarChar, 0, CityCostManagerID == 0 ? DBNull.Value : (object)CityCostManagerID);
            parameter.addParameter("@CityMarketServiceLeaderID", SqlDbType.VarChar, 0, CityMarketServiceLeaderID == 0 ? DBNull.Value : (object)CityMarketServiceLeaderID);
            parameter.addParameter("@GroupCostManagerID", SqlDbType.VarChar, 0, GroupCostManagerID == 0 ? DBNull.Value : (object)GroupCostManagerID);
            parameter.addParameter("@GroupMarketManagerID", SqlDbType.VarChar, 0, GroupMarketManagerID == 0 ? DBNull.Value : (object)GroupMarketManagerID);
            parameter.addParameter("@GroupFinanceManagerID", SqlDbType.VarChar, 0, GroupFinanceManagerID == 0 ? DBNull.Value : (object)GroupFinanceManagerID);
            parameter.addParameter("@GroupMarketServiceManagerID", SqlDbType.VarChar, 0, GroupMarketServiceManagerID == 0 ? DBNull.Value : (object)GroupMarketServiceManagerID);
            parameter.addParameter("@GroupFinanceLeaderID", SqlDbType.VarChar, 0, GroupFinanceLeaderID == 0 ? DBNull.Value : (object)GroupFinanceLeaderID);
            parameter.addParameter("@GroupMarketServiceLeaderID", SqlDbType.VarChar, 0, GroupMarketServiceLeaderID == 0 ? DBNull.Value : (object)GroupMarketServiceLeaderID);
            parameter.addParameter("@GroupTopLeaderID", SqlDbType.VarChar, 0, GroupTopLeaderID == 0 ? DBNull.Value : (object)GroupTopLeaderID);
            parameter.addParameter("@CityMarketServiceMeeterID", SqlDbType.VarChar, 0, CityMarketServiceMeeterID == 0 ? DBNull.Value : (object)CityMarketServiceMeeterID);
            parameter.addParameter("@ProjectSalesManagerID", SqlDbType.VarChar, 1000, ProjectSalesManagerID == "" ? DBNull.Value : (object)ProjectSalesManagerID);
            parameter.addParameter("@GroupMarketSalesManagerID", SqlDbType.VarChar, 0, GroupMarketSalesManagerID == 0 ? DBNull.Value : (object)GroupMarketSalesManagerID);
            parameter.addParameter("@CityMarketServiceSalesManagerID", SqlDbType.VarChar, 0, CityMarketServiceSalesManagerID == 0 ? DBNull.Value : (object)CityMarketServiceSalesManagerID);
            parameter.addParameter("@CityMarketServiceSteerID", SqlDbType.VarChar, 0, CityMarketServiceSteerID == 0 ? DBNull.Value : (object)CityMarketServiceSteerID);
            // Always sent, with 0 when the caller gave no value.
            parameter.addParameter("@LegalRight", SqlDbType.Decimal, 32, LegalRight);
            parameter.addParameter("@GroupType", SqlDbType.Int, 0, GroupType);
            parameter.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            parameter.addParameter("@IsShowPhone", SqlDbType.Int, 0, (object)IsShowPhone);

            //Save the Result
            return DataSource.Execute(sqlCommand, parameter);
        }

        /// <summary>
        /// 修改所有对应小区AreaID
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode UpdateAreaIds(string areaId, string[] ids, int standardNameID)
        {
            // With a null or empty ids array, no SQL runs and a new default ReturnCode is
            // returned.
            if (ids != null && ids.Length > 0)
            {
                ParameterList parameter = new ParameterList();
                // A null areaId sets AreaId to NULL on every listed row.
                parameter.addParameter("@AreaId", SqlDbType.VarChar, 100, areaId == null ? DBNull.Value : (object)areaId);
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("update CRM_Area2Company set AreaId = @AreaId ");
                // StandardNameID is changed only when a positive value is given. Being an int, it
                // is formatted straight into the SQL as a number.
                if (standardNameID > 0)
                {
                    sbSql.AppendFormat(",StandardNameID = {0} ", standardNameID);
                }
                string[] idNames = new string[ids.Length];
                // Each id gets its own parameter, @ID0, @ID1 and so on, so the IN list has one
                // placeholder per element. For example, ids {"3","9"} with standardNameID 4 gives
                // "update CRM_Area2Company set AreaId = @AreaId ,StandardNameID = 4  where id in
                // (@ID0,@ID1)".
                for (int i = 0; i < ids.Length; i++)
                {
                    idNames[i] = "@ID" + i;
                    // A null element is sent as NULL, which no row's id equals inside IN, so that
                    // element updates nothing.
                    parameter.addParameter(idNames[i], SqlDbType.VarChar, 100, ids[i] == null ? DBNull.Value : (object)ids[i]);
                }
                sbSql.AppendFormat(" where id in ({0})", string.Join(",", idNames));
                return DataSource.Execute(sbSql.ToString(), parameter);
            }
            else
                return new BelleRia.Base.ReturnCode();
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Edit(System.Collections.Hashtable ht)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Update CRM_Area2Company Set ");

            // Without an ID entry, nothing runs and a default ReturnCode is returned.
            if (ht["ID"] != null)
            {
                int id = Convert.ToInt32(ht["ID"]);
                // ID is removed from the caller's own Hashtable so that it is not turned into a
                // Set pair. After the call, the caller's table no longer holds ID.
                ht.Remove("ID");

                ParameterList parameter = new ParameterList();
                int index = 0;
                // Every remaining key becomes a column to set, in the Hashtable's enumeration
                // order rather than the order the keys were added. For example, {ID:5, Remark:"x",
                // GroupType:2} gives "Update CRM_Area2Company Set \n [Remark]=@Value0,\n
                // [GroupType]=@Value1 where ID=5", with the two pairs possibly swapped.
                System.Collections.IDictionaryEnumerator IDictionary = ht.GetEnumerator();
                while (IDictionary.MoveNext())
                {
                    // A null value in ht throws here. Every value is sent as text, and SQL Server
                    // converts it to the column's type.
                    string value = IDictionary.Value.ToString();
                    string valueName = "@Value" + index;
                    // The key is wrapped in brackets, with any "]" doubled, so the name stays one
                    // bracketed identifier.
                    sbSql.Append("\n [" + IDictionary.Key.ToString().Replace("]", "]]") + "]=");
                    sbSql.Append(valueName + ",");
                    // The parameter size is the text length plus one, so a value of "abc" gets an
                    // NVarChar of size 4.
                    parameter.addParameter(valueName, SqlDbType.NVarChar, value.Length + 1, value);
                    index++;
                }
                // Drops the comma left after the last "name=@ValueN" pair.
                if (sbSql.Length > 0)
                {
                    sbSql.Remove(sbSql.Length - 1, 1);
                }

                // id is an int, so it is appended as a plain number.
                sbSql.Append(" where ID=").Append(id);

                return DataSource.Execute(sbSql.ToString(), parameter);
            }
            else
            {
                return new BelleRia.Base.ReturnCode();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // Removes one row by key. An id that matches nothing deletes nothing.
            ParameterList parameter = new ParameterList();

            parameter.addParameter("@ID", SqlDbType.Int, 0, id);

            return DataSource.Execute(delete, parameter);
        }

        /// <summary>
        /// 按公司ID查数据
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public DataTable FindByDepartmentID(string departmentID)
        {
            // Finds the row for a department or, failing that, for the nearest ancestor that has
            // one. The department's AncestorID text is loaded first. Any department whose ID
            // occurs inside that text (charindex > 0), or the department itself, qualifies. The
            // qualifying rows are ordered by Layer descending and the top one is taken, so the
            // match with the greatest Layer wins. The result is an empty table when nothing
            // qualifies.
            StringBuilder sb = new StringBuilder();
            sb.Append("declare @AncestorID varchar(1000)\n");
            // If the department does not exist, @AncestorID stays NULL. charindex against NULL is
            // not > 0, so only the direct CompanyID = @DepartmentID test can match.
            sb.Append("select @AncestorID=AncestorID from System_Department where DepartmentID=@DepartmentID\n");
            sb.Append("select top 1 a.*,b.UserName as ProjectManagerName,b.Account as ProjectManagerAccount, c.UserName as ServicerLeaderName, c.Account as ServicerLeaderAccount,d.DepartmentName as CompanyName,d.Layer as CompanyLayer from CRM_Area2Company a \n");
            sb.Append("Left join System_Users b on a.ProjectManagerID = b.UserID \n");
            sb.Append("Left Join System_Users c on a.ServicerLeaderID = c.UserID \n");
            sb.Append("Left Join System_Department d on a.CompanyID = d.DepartmentID \n");
            sb.Append("where 1=1 And (a.CompanyID in(select DepartmentID from System_Department where charindex(DepartmentID,@AncestorID)>0) or a.CompanyID=@DepartmentID)\n");
            sb.Append("order by d.Layer desc\n");

            ParameterList parameter = new ParameterList();
            // departmentID must not be null, because its Length sizes the parameter.
            parameter.addParameter("@DepartmentID", SqlDbType.VarChar, departmentID.Length + 1, departmentID);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), parameter, dt);
            return dt;
        }

        /// <summary>
        /// 查询二手房负责门店信息
        /// </summary>
        /// <param name="StandardNameID"></param>
        /// <returns></returns>
        public DataTable FindByStandardNameID(int StandardNameID)
        {
            // house is left joined, but filtering on house.ID keeps only rows whose StandardNameID
            // points to an existing crm_houseinfo row. FindByCondition returns at most one row.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@StandardNameID", SqlDbType.Int, 0, StandardNameID);
            return FindByCondition(" house.ID = @StandardNameID", parameter);
        }

        /// <summary>
        ///  查询二手房负责门店信息,按照小区服务类型 GroupType
        /// </summary>
        /// <param name="StandardNameID"></param>
        /// <param name="GroupType"></param>
        /// <returns></returns>
        public DataTable FindByStandardNameID(int StandardNameID, int GroupType)
        {
            // Adds a match on the GroupType that Add stored from GetGroupType. Without a row of
            // that type the table is empty even if the house has other rows.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@StandardNameID", SqlDbType.Int, 0, StandardNameID);
            parameter.addParameter("@GroupType", SqlDbType.Int, 0, GroupType);
            return FindByCondition(" house.ID = @StandardNameID and a.GroupType = @GroupType ", parameter);
        }

        /// <summary>
        /// 根据门店ID查询
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public DataTable FindByDepartment(string departmentID)
        {
            // Exact match on CompanyID only. FindByDepartmentID also searches ancestor
            // departments.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@DepartmentID", SqlDbType.VarChar, 100, departmentID);
            return FindByCondition(" a.CompanyID = @DepartmentID", parameter);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public DataTable FindByCondition(string condition, ParameterList param)
        {
            // Returns at most one row (top 1). With no ORDER BY, which row is returned when
            // several match is left to SQL Server. Each of the four roles is joined through a
            // subquery that adds the user's department AncestorName as a *Depart column. The
            // select constant has none of these columns, so ServicerDepart exists only in this
            // table. The condition text must use the same parameter names that param carries.
            StringBuilder sb = new StringBuilder();
            sb.Append("select top 1 a.*,b.UserName as ProjectManagerName,b.AncestorName as ProjectManagerDepart, b.Account as ProjectManagerAccount,  \n");
            sb.Append("c.UserName as ServicerLeaderName, c.AncestorName as ServicerLeaderDepart,  c.Account as ServicerLeaderAccount,d.DepartmentName as CompanyName, \n");
            sb.Append("cl.UserName as CompanyLeaderName, cl.AncestorName as CompanyLeaderDepart,  cl.Account as CompanyLeaderAccount,");
            sb.Append("s.UserName as ServicerName,s.AncestorName as ServicerDepart, s.Account as ServicerAccount, ");
            sb.Append("house.ResName as StandardName from  CRM_Area2Company a  \n");
            sb.Append("Left join ( \n");
            sb.Append("select u.UserID, u.UserName,u.Account,dp.AncestorName from System_Users u left join System_Department dp on u.DepartmentID = dp.DepartmentID \n");
            sb.Append(") b on a.ProjectManagerID = b.UserID  \n");
            sb.Append("Left Join ( \n");
            sb.Append("select u.UserID, u.UserName,u.Account,dp.AncestorName from System_Users u left join System_Department dp on u.DepartmentID = dp.DepartmentID \n");
            sb.Append(")c on a.ServicerLeaderID = c.UserID  \n");
            sb.Append("Left join ( \n");
            sb.Append("select u.UserID, u.UserName,u.Account,dp.AncestorName from System_Users u left join System_Department dp on u.DepartmentID = dp.DepartmentID \n");
            sb.Append(") cl on a.CompanyLeaderID = cl.UserID  \n");
            sb.Append("Left join ( \n");
            sb.Append("select u.UserID, u.UserName,u.Account,dp.AncestorName from System_Users u left join System_Department dp on u.DepartmentID = dp.DepartmentID \n");
            sb.Append(") s on a.ServicerID =  convert(varchar,s.UserID)  \n");
            sb.Append("Left Join System_Department d on a.CompanyID = d.DepartmentID  \n");
            sb.Append("Left Join crm_houseinfo house on a.StandardNameID = house.ID  \n");
            sb.Append("where 1=1 ");
            // An empty or null condition gives the first row of the whole table.
            if (!string.IsNullOrEmpty(condition))
            {
                sb.Append(" and " + condition);
            }

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            ReSetServicer(dt);
            return dt;
        }

        /// <summary>
        /// For each row whose ServicerID holds several comma-separated IDs, users are queried by
        /// those IDs. Their UserName, Account, AncestorName and UserID are then joined with commas
        /// and written back into the row. Rows without a comma are skipped because the join has
        /// already resolved them. This costs one extra query per multi-ID row.
        /// </summary>
        private void ReSetServicer(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Reads ServicerID directly, so the table must have that column. Both callers
                    // select a.*, which includes it.
                    string servicerID = PublicFuction.CNullToStr(dt.Rows[i]["ServicerID"]);
                    if (servicerID.IndexOf(",") < 0)
                    {
                        continue;
                    }
                    string[] servicerIDs = servicerID.Split(',');
                    string[] servicerIDNames = new string[servicerIDs.Length];
                    ParameterList parameter = new ParameterList();
                    // One parameter per listed ID, such as @UserID0 and @UserID1, so the IN list
                    // matches the split length.
                    for (int k = 0; k < servicerIDs.Length; k++)
                    {
                        servicerIDNames[k] = "@UserID" + k;
                        parameter.addParameter(servicerIDNames[k], SqlDbType.VarChar, servicerIDs[k].Length + 1, servicerIDs[k]);
                    }
                    string sql = "select u.UserID, u.UserName,u.Account,dp.AncestorName from System_Users u left join System_Department dp on u.DepartmentID = dp.DepartmentID where u.UserID in(" + string.Join(",", servicerIDNames) + ")";
                    DataTable dtServicer = new DataTable();
                    DataSource.Query(sql, parameter, dtServicer);
                    if (dtServicer != null)
                    {
                        string UserID = "";
                        string old_Account = "";
                        string old_AncestorName = "";
                        string oldUserName = "";
                        // The output follows the rows the query returns, not the original list.
                        // For example, "7,3,7" yields users 3 and 7 once each, in the order SQL
                        // Server returns them, and IDs with no user are dropped. The commas are
                        // placed only between items, so there is no trailing comma.
                        for (int j = 0; j < dtServicer.Rows.Count; j++)
                        {
                            oldUserName += dtServicer.Rows[j]["UserName"];
                            old_Account += dtServicer.Rows[j]["Account"];
                            old_AncestorName += dtServicer.Rows[j]["AncestorName"];
                            UserID += dtServicer.Rows[j]["UserID"];
                            if (j < dtServicer.Rows.Count - 1)
                            {
                                oldUserName += ",";
                                old_Account += ",";
                                old_AncestorName += ",";
                                UserID += ",";
                            }
                        }

                        // Each column is checked before writing because the two callers build
                        // different tables. Query's table has no ServicerDepart, and
                        // FindByCondition's has no other role columns.
                        if (dt.Columns.Contains("ServicerName")) dt.Rows[i]["ServicerName"] = oldUserName;
                        if (dt.Columns.Contains("ServicerAccount")) dt.Rows[i]["ServicerAccount"] = old_Account;
                        if (dt.Columns.Contains("ServicerDepart")) dt.Rows[i]["ServicerDepart"] = old_AncestorName;
                        if (dt.Columns.Contains("ServicerID")) dt.Rows[i]["ServicerID"] = UserID;
                    }
                }
            }
        }

        /// <summary>
        /// 获取小区服务范围类型
        /// </summary>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        public int GetGroupType(long AreaID)
        {
            // The result is 0 when the area has no group or the group has no row, and Add stores
            // that 0 as is.
            int type = 0;
            //获取小区信息中服务信息
            string strSQl = @"select GroupType from CRM_AreaGroupInfo where ID in (select GroupID from CRM_AreaInfo where ID = @AreaID) 
";
            DataTable table = new DataTable();
            ParameterList paramList = new ParameterList();
            // AreaID is a long sent as BigInt. Add passes an int, which widens to it.
            paramList.addParameter("@AreaID", SqlDbType.BigInt, 0, AreaID);
            DataSource.Query(strSQl, paramList, table);

            if (table != null && table.Rows.Count > 0)
            {
                // Only the first returned row is used.
                type = PublicFuction.CNullToInt(table.Rows[0]["GroupType"].ToString());
            }
            return type;
        }
    }
}

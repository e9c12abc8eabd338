/*
 * Reads and maintains supplier company records in CRM_PurveyCompany and its link tables (linkmen,
 * service types, houses) through the DataSource helper, building parameterized SQL text for each
 * call. Lookups left-join coded columns to System_ParamValue rows so that each code comes back
 * with a display name, and the key lookup and the paged list narrow rows by the department rights
 * found in the web session or in SystemUsers. Linkmen and service types are saved by deleting a
 * supplier's child rows and re-inserting them in one batch, while a house link is inserted only
 * when it is absent. Delete calls ExistsProject first and refuses to remove a company that
 * projects still reference. The class holds no state, so each method builds its own ParameterList
 * and result table and the methods can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Web.SessionState;
using System.Web;
using System.Drawing.Imaging;

namespace WyglClass
{
    namespace Charge
    {
        /// class ProvideCompanyInfo
        /// 供应方公司信息类
        public class ProvideCompanyInfo
        {
            /// <summary>
            /// Nothing to initialise: every method works only from its arguments, the HTTP session
            /// and static helpers.
            /// </summary>
            public ProvideCompanyInfo()
            {
            }
            #region  业务获取区域

            /// <summary>
            /// 按指定公司ID查总公司信息
            /// </summary>
            /// <param name="RowID"></param>
            /// <returns></returns>
            public DataTable GetProvideCompanyInfoByKey(string RowID)
            {
                // Left joins keep the company row even when a code has no matching parameter,
                // group or department row, and the joined name column is then NULL. ProvinceCity
                // uses SQL Server string +, so under the default CONCAT_NULL_YIELDS_NULL setting
                // it is NULL if either part is NULL.
                string SQL = "select a.ID, a.OrderID,a.FileID, a.GroupID, g.GroupName, " +
                    "a.CompanyName, a.SimpleName, a.CorporationDelegate, " +
                    "a.BusinessRange, a.RegisteFund, a.SaleType,a.Capacity, b.ParamValueName SaleTypeName, " +
                    "a.CompanyType, c.ParamValueName CompanyTypeName, a.SquareMoney, d.ParamValueName SquareMoneyName, " +
                    "a.SquareType, e.ParamValueName SquareTypeName, a.OpenBank, f.ParamValueName OpenBankName," +
                    "a.BankAccount, a.TaxRegister, a.LinkMan, a.Phone, a.Fax, a.Email, " +
                    "a.Province, a.City, a.Province + a.City ProvinceCity, a.Postalcode, a.Address, a.InetAddress,Term\r\n"+
                    ",A.DepartmentID,d1.DepartmentName,D1.AncestorName,InGroup,a.Code,A.SupplyRangeID,A.SupplyRangeName "+
                    "\nfrom CRM_PurveyCompany a with (nolock) \r\n" +
                    "left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350008' and b.ParamValue = a.SaleType\r\n" +
                    "left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350009' and c.ParamValue = a.CompanyType\r\n" +
                    "left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350010' and d.ParamValue = a.SquareMoney\r\n" +
                    "left join System_ParamValue e  with (nolock) on e.ParamTypeID = '30350011' and e.ParamValue = a.SquareType\r\n" +
                    "left join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350012' and f.ParamValue = a.OpenBank\r\n" +
                    "left join CRM_PurveyCompanyGroup g  with (nolock) on g.GroupID = a.GroupID\r\n" +
                    "left join System_Department d1  with (nolock) on A.DepartmentID = d1.DepartmentID\r\n" +
                    "where a.ID = @RowID";

                ParameterList pl = new ParameterList();
                pl.addParameter("@RowID", SqlDbType.VarChar, 0, RowID);

                // Needs a live HttpContext. The department filter is added only when the session
                // value ManageDepartmentsID is present and non-empty, and in that case
                // Session["UserID"] must also be set, or ToString on null throws.
                if (System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null &&
                    System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Length > 0)
                {
                    // This text is appended after "where a.ID = @RowID", so it acts as an extra
                    // AND. A NULL DepartmentID is read as 0, and the Union adds 0 to the user's
                    // rights, so companies without a department always pass while the others need
                    // a matching System_UserDepartmentRight row.
                    SQL += " And Exists(Select 1 From (Select 0 DepartmentID Union Select DepartmentID From System_UserDepartmentRight Where UserID=@UserID" +
                    ") DR Where IsNull(A.DepartmentID,0)=DR.DepartmentID  )\n";
                    pl.addParameter("@UserID", SqlDbType.VarChar, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                }

                // An ID that does not exist or is filtered out by department rights yields an
                // empty table, not an error.
                DataTable tableResult = new DataTable();

                DataSource.Query(SQL, pl, tableResult);
                return tableResult;
            }

            //更新CRM_PurveyCompanyLinkman
            public string SaveData(string ParamValue, string RowID)
            {
                string Result = "";
                // Replaces the whole linkman list for the supplier. The delete and every insert go
                // out as one command text through a single Execute call.
                string ExecSQLString = "delete from CRM_PurveyCompanyLinkman where PurveyID = @RowID \r\n";

                ParameterList pl = new ParameterList();
                pl.addParameter("@RowID", SqlDbType.VarChar, 0, RowID);

                // An empty ParamValue sends only the delete, which clears all linkmen for the
                // supplier. A null ParamValue throws on Length.
                if (ParamValue.Length > 0)
                {
                    // Rows are separated by '§' and columns by '￡' in the fixed order name, sex,
                    // duty, work phone, home phone, mobile. For example "A￡M￡X￡1￡2￡3§B￡F￡Y￡4￡5￡6"
                    // produces two inserts. A row with fewer than six columns, including the empty
                    // row left by a trailing '§', throws IndexOutOfRangeException, and extra
                    // columns are ignored.
                    String[] aRowList = ParamValue.Split('§');
                    int rowIndex = 0;

                    foreach (String strRowValue in aRowList)
                    {
                        String[] aColsValue = strRowValue.Split('￡');
                        string LinkmanName = aColsValue[0];
                        string LinkmanSex = aColsValue[1];
                        string LinkmanDuty = aColsValue[2];
                        string WorkPhone = aColsValue[3];
                        string HomePhone = aColsValue[4];
                        string MobilePhone = aColsValue[5];
                        // The row index suffix keeps parameter names unique within the shared
                        // ParameterList, so row 0 binds @LinkmanName0 and row 1 binds
                        // @LinkmanName1, and all rows share the single @RowID.
                        string p = rowIndex.ToString();
                        ExecSQLString += "insert into CRM_PurveyCompanyLinkman (PurveyID, LinkmanName, LinkmanSex, LinkmanDuty, WorkPhone, HomePhone, MobilePhone) values (@RowID, @LinkmanName" + p + ", @LinkmanSex" + p + ", @LinkmanDuty" + p + ", @WorkPhone" + p + ", @HomePhone" + p + ", @MobilePhone" + p + ")\r\n";
                        pl.addParameter("@LinkmanName" + p, SqlDbType.VarChar, 0, LinkmanName);
                        pl.addParameter("@LinkmanSex" + p, SqlDbType.VarChar, 0, LinkmanSex);
                        pl.addParameter("@LinkmanDuty" + p, SqlDbType.VarChar, 0, LinkmanDuty);
                        pl.addParameter("@WorkPhone" + p, SqlDbType.VarChar, 0, WorkPhone);
                        pl.addParameter("@HomePhone" + p, SqlDbType.VarChar, 0, HomePhone);
                        pl.addParameter("@MobilePhone" + p, SqlDbType.VarChar, 0, MobilePhone);
                        rowIndex++;
                    }
                }

                // A negative code surfaces as an exception carrying the Summary text. On success
                // the method returns Result, which is never assigned and stays the empty string.
                ReturnCode rc = DataSource.Execute(ExecSQLString, pl);
                if (rc.Code < 0)
                    throw new Exception(rc.Summary);
                return Result;
            }

            /// <summary>
            /// Returns the supplier's InGroup value as an int.
            /// </summary>
            public int GetProvideInGroup(long id)
            {
                string SQL = "select InGroup from CRM_PurveyCompany  with (nolock) where ID = @id";

                ParameterList pl = new ParameterList();
                pl.addParameter("@id", System.Data.SqlDbType.Int, 8, id);

                DataTable tableResult = new DataTable();

                DataSource.Query(SQL, pl, tableResult);

                int inGroup = 0;

                // A missing company and a NULL InGroup both fall through to the default 0, so
                // callers cannot tell those cases from a stored 0.
                if ((tableResult.Rows.Count > 0) && (tableResult.Rows[0][0] != DBNull.Value))
                {
                    inGroup = Convert.ToInt32(tableResult.Rows[0][0]);
                }

                return inGroup;
            }

            /// <summary>
            /// 判断供应商是否存在项目
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            private bool ExistsProject(long id)
            {
                StringBuilder strSql = new StringBuilder();
                // SELECT 1 WHERE EXISTS returns exactly one row or none. A company counts as used
                // when a project names it directly as BuildCompanyID, or when a project sits in a
                // precinct whose BuildCompanyID is this company.
                strSql.Append("SELECT 1 WHERE  EXISTS( SELECT 1 FROM dbo.Project_ProjectInfo with (nolock)  WHERE BuildCompanyID=@id\r\n");
                strSql.Append("OR PrecinctID IN (SELECT id FROM dbo.Project_PrecinctInfo  with (nolock) WHERE BuildCompanyID=@id))");
                ParameterList pl = new ParameterList();
                pl.addParameter("@id", SqlDbType.BigInt, 8, id);

                DataTable dt = new DataTable();
                DataSource.Query(strSql.ToString(), pl, dt);
                // The result depends only on whether a row came back, never on its value.
                return dt.Rows.Count > 0;
            }


            /// <summary>
            /// 删除供应方公司
            /// </summary>
            /// <returns></returns>
            public ReturnCode Delete(long ID)
            {
                // On refusal this fresh ReturnCode comes back with only Summary set, so callers
                // have to read Summary, not just the result of Execute, to detect the blocked
                // case.
                ReturnCode rtn = new ReturnCode();

                //判断是否存在已存在项目
                if (ExistsProject(ID))
                {
                    rtn.Summary = "该建设单位下已经存在项目，无法删除！";
                    return rtn;
                }
                else
                {
                    StringBuilder sbSql = new StringBuilder();
                    // Only the CRM_PurveyCompany row is deleted. Rows in the linkman, service type
                    // and house link tables are not part of this statement.
                    sbSql.Append("delete from CRM_PurveyCompany where ID=@ID;");
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);

                    return rtn = DataSource.Execute(sbSql.ToString(), pl);

                }
            }

            /// <summary>
            /// Returns true when a different company already uses the name. Pass the ID of the
            /// record being edited so that it does not match itself; an id that matches no row
            /// checks the name against every company.
            /// </summary>
            public bool CheckName(long id, string name)
            {
                ReturnCode rc = new ReturnCode();

                // The comparison is plain equality, so any case or trailing-space handling follows
                // the database collation and the rules of SQL Server.
                string SQL = "select 1 where exists(select 1 from CRM_PurveyCompany  with (nolock) where ID<>@id and CompanyName=@name)";
                DataTable tableResult = new DataTable();

                ParameterList pl = new ParameterList();
                pl.addParameter("@id", SqlDbType.BigInt, 8, id);
                pl.addParameter("@name", SqlDbType.VarChar, 0, name);
                
                DataSource.Query(SQL, pl, tableResult);
                return tableResult.Rows.Count > 0 ? true : false;
            }

            /// <summary>
            /// 关联服务类型
            /// </summary>
            /// <param name="PurveyID">供应商Id</param>
            /// <param name="ServiceTypeID">逗号分隔的服务类型Id</param>
            /// <returns></returns>
            public ReturnCode RelevanceServiceType(string PurveyID, string ServiceTypeID)
            {
                ReturnCode rc = new ReturnCode();

                // Replaces the supplier's full set of service types in one batch: the delete runs
                // first, then one row is inserted for each item that f_splitstr yields from the
                // comma list in its F1 column.
                string str = "delete from SR_Purvey2ServiceType where PurveyID=@PurveyID \n";

                str += " insert into SR_Purvey2ServiceType(PurveyID,ServiceTypeID,CreateDate,CreateUserID) \n";
                str += " select @PurveyID,F.F1,getdate(),@UserID from f_splitstr(@ServiceTypeID,',') F ";

                ParameterList pl = new ParameterList();
                pl.addParameter("@PurveyID", SqlDbType.VarChar, 0, PurveyID);
                pl.addParameter("@ServiceTypeID", SqlDbType.VarChar, 0, ServiceTypeID);
                // The creating user comes from SystemUsers, not from an argument, so the call
                // needs a logged-in user context.
                pl.addParameter("@UserID", SqlDbType.VarChar, 0, SystemUsers.UserID.ToString());

                rc = DataSource.Execute(str, pl);
                return rc;
            }

            /// <summary>
            /// 获取供应方公司信息(直接数据库分页，不考虑大数据情况)
            /// BindCondition绑定排序条件，必须有id字段的条件语句如 id desc
            /// </summary>
            /// <returns></returns>
            public DataTable Query(int CurrPage, int PageRows, string BindCondition, out int TotalCount)
            {

                int rn = PageRows;                 // 每页记录数
                // Offset paging by exclusion. For example, CurrPage 3 with PageRows 20 skips the
                // first 40 IDs and takes the next 20. On page 1 the inner TOP 0 returns nothing,
                // so NOT IN excludes no rows.
                int startIndex = PageRows * (CurrPage - 1);       // 起始点

                ReturnCode rc = new ReturnCode();

                // BindCondition is spliced into the text after "where 1=1" in all three
                // statements, so it must be empty or start with "and". The source type filter is
                // always appended and keeps only rows whose SourceType is 1, 2 or NULL.
                BindCondition += " and  ISNULL(a.SourceType,1) in (1,2)";

                string strCol = " a.ID, a.CompanyName, a.SimpleName, a.CorporationDelegate, " +
                "a.BusinessRange, a.RegisteFund, a.SaleType, b.ParamValueName SaleTypeName, " +
                "a.CompanyType, c.ParamValueName CompanyTypeName, a.SquareMoney, d.ParamValueName SquareMoneyName, " +
                "a.SquareType, e.ParamValueName SquareTypeName, a.OpenBank, f.ParamValueName OpenBankName," +
                "a.BankAccount, a.TaxRegister, a.LinkMan, a.Phone, a.Fax, a.Email, " +
                "a.Province, a.City, pc1.AncestorName ProvinceCity, a.Postalcode, a.Address, a.InetAddress,a.Code\r\n" +
                "," +
                "CONVERT(varchar(20),a.CreateTime,23) CreateTime,su.UserName  CreateUserName," +
                "A.DepartmentID,d1.DepartmentName,D1.AncestorName,g.GroupName,st.ServiceTypeName \r\n";

                string strFrom = " CRM_PurveyCompany a with (nolock) \r\n" +
                    "left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350008' and b.ParamValue = a.SaleType\r\n" +
                    "left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350009' and c.ParamValue = a.CompanyType\r\n" +
                    "left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350010' and d.ParamValue = a.SquareMoney\r\n" +
                    " left join system_users su with (nolock) on  su.UserID=a.CreateUserId \r\n" +
                    "left join System_ParamValue e  with (nolock) on e.ParamTypeID = '30350011' and e.ParamValue = a.SquareType\r\n" +
                    "left join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350012' and f.ParamValue = a.OpenBank\r\n" +
                    "left join CRM_PurveyCompanyGroup g with (nolock)  on g.GroupID = a.GroupID\r\n" +
                    "left join System_Department d1  with (nolock) on d1.DepartmentID=convert(varchar(100),a.DepartmentID) \r\n" +
                    "left join Sales_ProjectCity pc  with (nolock) on a.City = convert(varchar(100),pc.ID) \r\n" +
                    "left join Sales_ProjectCity pc1  with (nolock) on pc.ParentID = pc1.ID\r\n";

                // For any CompanyID other than 2 the inner join limits rows to the current user's
                // departments. A company with a NULL DepartmentID matches every rights row the
                // user has, which can repeat it, and the DISTINCT in the queries below collapses
                // those repeats. A user with no rights rows sees no companies.
                if (new SystemCompany().CompanyID != 2)
                {
                    // The user ID is written into the SQL text itself rather than bound as a
                    // parameter.
                    strFrom += "Inner Join System_UserDepartmentRight UD  with (nolock) ON UD.UserID='" + SystemUsers.UserID.ToString() + "' And (UD.DepartmentID=a.DepartmentID OR a.DepartmentID IS NULL ) \r\n";
                }

                // Builds one comma-joined list of service type names per supplier. FOR XML
                // PATH('') concatenates ",A,B" and STUFF drops the first character, giving "A,B".
                // Suppliers without links get NULL.
                strFrom += "left join (SELECT PurveyID, ServiceTypeName=STUFF((SELECT ','+ServiceTypeName FROM ( \r\n" +
                           "     select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b  with (nolock) on a.ServiceTypeID = b.ServiceTypeID)\r\n" +
                           "     t WHERE PurveyID=t1.PurveyID FOR XML PATH('')), 1, 1, '')\r\n" +
                           "     FROM (select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b with (nolock)  on a.ServiceTypeID = b.ServiceTypeID) t1\r\n" +
                           "     GROUP BY PurveyID) st on a.ID=st.PurveyID \r\n";


                string strWhere = BindCondition + " \n";


                // Two statements run in one batch, so the DataSet holds the total distinct count
                // in table 0 and the page rows in table 1.
                string sql = "select count(DISTINCT a.ID) from " +
                             strFrom + "where 1=1 " + strWhere;

                // The outer and inner queries use the same joins, filter and a.id desc order, so
                // the rows excluded by NOT IN are exactly the earlier pages.
                sql += "select DISTINCT top " + rn + strCol + " from " + strFrom + " where 1=1 " + strWhere +
                       " and a.ID not in (" +
                       "  select DISTINCT top " + startIndex + " a.ID from  " + strFrom + "where 1=1 " + strWhere +
                       " order by a.id  desc) order by a.id  desc";

                DataSet ds = new DataSet();
                DataSource.Query(sql, ds);

                DataTable dt = new DataTable();
                if (ds != null)
                {

                    // TotalCount covers every page for the pager, while dt holds only the current
                    // page.
                    TotalCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                    dt = ds.Tables[1];

                }
                else
                {
                    TotalCount = 0;
                    dt = new DataTable();
                }

                return dt;
            }

            /// <summary>
            /// 获取供应方对应的服务类型
            /// </summary>
            /// <returns></returns>
            public DataTable QueryPurvey2ServiceType()
            {
                // One row per supplier that has at least one service type link, in the same
                // comma-joined form that Query joins in as st.
                string strsql = " SELECT PurveyID, ServiceTypeName=STUFF((SELECT ','+ServiceTypeName FROM ( \r\n" +
                           "     select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b  with (nolock) on a.ServiceTypeID = b.ServiceTypeID)\r\n" +
                           "     t WHERE PurveyID=t1.PurveyID FOR XML PATH('')), 1, 1, '')\r\n" +
                           "     FROM (select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b  with (nolock) on a.ServiceTypeID = b.ServiceTypeID) t1\r\n" +
                           "     GROUP BY PurveyID \r\n";


                DataTable dt = new DataTable();

                DataSource.Query(strsql, null, dt);
                return dt;
            }


            /// <summary>
            /// 与房户关联
            /// </summary>
            /// <param name="PurveyID">供应商Id</param>
            /// <param name="HouseID">房户Id</param>
            /// <returns></returns>
            public ReturnCode RelevanceHouseID(string PurveyID, string HouseID)
            {
                ReturnCode rc = new ReturnCode();

                // Checks first and inserts only when the pair is absent, so a second call with the
                // same supplier and house adds no row.
                string str = " if not exists(select 1 from SR_Purvey2HouseInfo with (nolock)  where PurveyID=@PurveyID and HouseID=@HouseID) \n";
                str += " begin \n";
                str += " insert into SR_Purvey2HouseInfo(PurveyID,HouseID,CreateDate,CreateUserID) \n";
                str += " select @PurveyID,@HouseID,getdate(),@UserID ";
                str += " end \n";

                ParameterList pl = new ParameterList();
                pl.addParameter("@PurveyID", SqlDbType.VarChar, 0, PurveyID);
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                pl.addParameter("@UserID", SqlDbType.VarChar, 0, SystemUsers.UserID.ToString());

                rc = DataSource.Execute(str, pl);
                return rc;
            }

            /// <summary>
            /// 与房户取消关联
            /// </summary>
            /// <param name="PurveyID"></param>
            /// <param name="HouseID"></param>
            /// <returns></returns>
            public ReturnCode DelRelevanceHouseID(string PurveyID, string HouseID)
            {
                ReturnCode rc = new ReturnCode();

                // Removes only the given pair. When no such link exists the statement affects no
                // rows and is not treated as an error here.
                string str = " delete from SR_Purvey2HouseInfo where PurveyID=@PurveyID and HouseID=@HouseID \n";

                ParameterList pl = new ParameterList();
                pl.addParameter("@PurveyID", SqlDbType.VarChar, 0, PurveyID);
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);

                rc = DataSource.Execute(str, pl);
                return rc;
            }

            /// <summary>
            /// 根据合同ID 查找公司银行账号信息
            /// </summary>
            /// <param name="contractid"></param>
            /// <returns></returns>
            public DataTable GetCompanyInfoByContractID(long contractid)
            {
                // Returns one row per contract with this ID. Because of the left joins, a contract
                // without a matching supplier still returns a row with NULL company fields, and
                // OpenBank comes back as the parameter display name instead of the stored code.
                string sql = @"
SELECT b.CompanyName,SquareType,BankAccount,c.ParamValueName OpenBank
FROM  dbo.Project_ContractInfo a  with (nolock) 
LEFT JOIN dbo.CRM_PurveyCompany b  with (nolock) ON a.PurveyCompanyID=b.ID
LEFT JOIN dbo.System_ParamValue c  with (nolock) ON b.OpenBank=c.ParamValue AND ParamTypeID='30350012'
WHERE a.ID=@contractid";

                ParameterList pl = new ParameterList();
                pl.addParameter("@contractid", SqlDbType.BigInt, 8, contractid);

                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);

                return dt;
            }

            #endregion  业务获取区域


        }
    }
}

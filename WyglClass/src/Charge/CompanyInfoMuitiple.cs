/*
 * Defines a paged query over CRM_PurveyCompany for the PaginationQuery base. The constructor
 * registers, in order, a group key built from the session ID, the key and data SELECT lists, the
 * FROM/JOIN block, a fixed WHERE and a default ORDER BY. The data list gets labels for coded
 * company fields, plus department, group and a province-city name, through left joins. SetWhereSql
 * later appends filters parsed from a condition string and registers the result again.
 */
using System;
using System.Collections;
using BelleRia;//引用
using BelleRia.Base;

namespace WyglClass.Charge
{
    public class CompanyInfoMuitiple : PaginationQuery
    {
        public CompanyInfoMuitiple(String SessionID)
        {
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");//分组唯一标识，必须遵循[SessionID+“_PRIMARYBUFFERKEY"]的规范，否则无法剔除分组
            DefineSelectKeySql(GetSelectKeySql());//定义数据键值串查询Sql语句
            DefineSelectDataSql(GetSelectDataSql());//定义数据表查询Sql语句
            DefineFromAndJoinSql(GetFromAndJoinSql());//定义数据源及表关联Sql语句
            DefineWhereSql(GetWhereSql());//定义固定的查询条件Sql语句
            DefineOrderSql(GetOrderSql());//定义默认的数据排序Sql语句
        }

        /// <summary>
        /// 数据键值串查询Sql语句函数
        /// </summary>
        /// <returns></returns>
        private string GetSelectKeySql()
        {
            // Selects only a.ID, so the key query yields one ID per company before the data query
            // fetches the full columns.
            return "select a.ID\r\n";
        }

        /// <summary>
        /// 数据表查询Sql语句函数
        /// </summary>
        /// <returns></returns>
        private string GetSelectDataSql()
        {
            return "select a.ID, a.CompanyName, a.SimpleName, a.CorporationDelegate, a.BusinessRange, a.RegisteFund, a.SaleType, b.ParamValueName SaleTypeName, a.CompanyType, c.ParamValueName CompanyTypeName, a.SquareMoney, d.ParamValueName SquareMoneyName, a.SquareType, e.ParamValueName SquareTypeName, a.OpenBank, f.ParamValueName OpenBankName,a.BankAccount, a.TaxRegister, a.LinkMan, a.Phone, a.Fax, a.Email, a.Province, a.City, pc1.AncestorName ProvinceCity, a.Postalcode, a.Address, a.InetAddress\r\n"
                   + ",A.DepartmentID,d1.DepartmentName,D1.AncestorName,g.GroupName ";
        }

        /// <summary>
        /// 数据源及表关联Sql语句函数
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql()
        {
            // Every join is a LEFT join, so companies missing a label, group, department or city
            // still appear. pc is the company's city row, and pc1 is its parent, whose
            // AncestorName fills ProvinceCity.
            return "from CRM_PurveyCompany a with (nolock) \r\n"
                 + "left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350008' and b.ParamValue = a.SaleType\r\n"
                 + "left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350009' and c.ParamValue = a.CompanyType\r\n"
                 + "left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350010' and d.ParamValue = a.SquareMoney\r\n"
                 + "left join System_ParamValue e  with (nolock) on e.ParamTypeID = '30350011' and e.ParamValue = a.SquareType\r\n"
                 + "left join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350012' and f.ParamValue = a.OpenBank\r\n"
                 + "left join CRM_PurveyCompanyGroup g  with (nolock) on g.GroupID = a.GroupID\r\n"
                 + "left join System_Department d1  with (nolock) on a.DepartmentID = d1.DepartmentID\r\n"
                 + "left join Sales_ProjectCity pc  with (nolock) on a.City = pc.ID\r\n"
                 + "left join Sales_ProjectCity pc1 with (nolock)  on pc.ParentID = pc1.ID\r\n";

        }


        /// <summary>
        /// 固定的查询条件Sql语句函数
        /// </summary>
        /// <returns></returns>
        private string GetWhereSql()
        {
            string wheresql = "where 1 = 1 ";

            // The department filter applies only when the session holds a non-empty
            // ManageDepartmentsID, and it then also needs Session["UserID"]. Companies pass when
            // their DepartmentID, with NULL read as 0, is 0 or one of the user's right
            // departments. Example: rights {4, 9} admit departments 0, 4, 9 and NULL.
            if (System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null && System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Length > 0)
            {
                wheresql += " And Exists(Select 1 From (\n"
                          + "      Select 0 DepartmentID \n"
                          + "      Union \n"
                          + "      Select DepartmentID From System_UserDepartmentRight  with (nolock) Where UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "\n"
                          + ") DR Where IsNull(A.DepartmentID,0)=DR.DepartmentID  \n)\n";

            }
                return wheresql;
        }

        /// <summary>
        /// 默认的数据排序Sql语句函数
        /// </summary>
        /// <returns></returns>
        private string GetOrderSql()
        {
            return "order by a.ID desc";
        }

        /// <summary>
        /// 设置查询条件
        /// </summary>
        /// <param name="BindCondition">查询条件;如iIsMonthAccount=True$iSecondCompany=01343d2bdd7b001</param>
        public override void SetWhereSql(string BindCondition)
        {
            // This empty table is replaced by the one the parser returns through its out argument.
            Hashtable BindConditionTable = new Hashtable();//查询对象表

            // Appends the shared parser's fragment to WhereSql, which already holds the fixed
            // filter; only the keys handled below get custom SQL.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out BindConditionTable);

            if (BindConditionTable.ContainsKey("sCompanyName"))
            {
                string sCompanyName = PublicFuction.CStrToSqlStr(BindConditionTable["sCompanyName"].ToString());
                // A single text matches either the full or the short company name anywhere inside
                // it.
                WhereSql += " and (a.CompanyName like '%" + sCompanyName + "%' or a.SimpleName like '%" + sCompanyName + "%')";
            }

            if (BindConditionTable.ContainsKey("iGroupID"))
            {
                string sGroupID = PublicFuction.CStrToSqlStr(BindConditionTable["iGroupID"].ToString());
                // Matches companies whose group has this ID between '|' marks in its AncestorID
                // path.
                this.WhereSql += " and (g.AncestorID like '%|" + sGroupID + "|%')";
            }

            //在SetWhereSql方法的最后加上DefineWhereSql(WhereSql);这样，WhereSql在函数执行过程中的修改才能发生作用
            DefineWhereSql(WhereSql);
        }
    }
}

/*
 * Builds SQL text for integral type rows in Register_TypeValue_Integral and member rows in
 * Register_CompanyMember_Integral, then hands it to DataSource. Each query method creates a new
 * DataTable, passes it to DataSource.Query with no parameter list, and returns that same table.
 * The insert goes through DataSource.Execute. Caller values are inlined through SqlLiteral: Number
 * for numeric columns and Text inside single quotes. The one exception is the condition string in
 * SonIntegralQuery, which is inlined as given.
 */
using System;
using System.Linq;
using System.Data;
using BelleRia.Base;


namespace BelleRia.Ado
{
    public class Integral
    {
        public DataTable IntegralQuery()
        {
            string sql = "select TypeCode,TypeName,TypeValue,FullTypeName,ParentTypeCode,ParentTypeName,OrderID from Register_TypeValue_Integral where TypeCode = 1000";
            
            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;

        }
        /// <summary>
        /// 按条件查询
        /// </summary>
        public DataTable SonIntegralQuery(string condition)
        {
            string sql = "select TypeCode,TypeName,TypeValue,FullTypeName,ParentTypeCode,ParentTypeName,OrderID from Register_TypeValue_Integral";
            // The condition is appended right after the table name with no separator, so it must
            // start with a space and carry its own where or order clause. A null or empty string
            // leaves the query unfiltered and returns every row.
            sql += condition;
            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 教师培训加分项查询
        /// </summary>
        public DataTable SelectTrainingIntegral()
        {
            string sql = "select TypeCode,TypeName from Register_TypeValue_Integral where LEN(TypeCode)<6";
            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 根据课件 查询加分值
        /// </summary>
        public DataTable GetScoreByResourceId(string resourceId)
        {
            // A non-numeric resourceId becomes NULL, so the subquery compares id = NULL and
            // matches nothing. The outer query then returns an empty table.
            string sql = "select TypeCode,TypeName,TypeValue from Register_TypeValue_Integral where TypeCode =(select IntegralId from WEB_Resource where id = " + SqlLiteral.Number(resourceId) + ")";

            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 为企业添加积分
        /// </summary>
        public ReturnCode AddCompanyScore(string memberId, string year, string integralType, string integralNum, string remark)
        {
            // Numeric arguments that fail to parse are written as NULL rather than raising an
            // error. A null text argument becomes an empty quoted string. CreateDate comes from
            // the database clock via GETDATE().
            string sql = "insert into Register_CompanyMember_Integral(MemberID,YearTerm,IntegralType,IntegralNum,Remark,CreateDate) values("+SqlLiteral.Number(memberId)+",'"+SqlLiteral.Text(year)+"','"+SqlLiteral.Text(integralType)+"',"+SqlLiteral.Number(integralNum)+",'"+SqlLiteral.Text(remark)+"',GETDATE())";

            return DataSource.Execute(sql, null);
        }
        /// <summary>
        /// 提交资料分类查询
        /// </summary>
        public DataTable SelectSubmitInfoIntegral(string parentTypeCode)
        {
            
            string sql="select TypeCode,TypeName from Register_TypeValue_Integral where ParentTypeCode ="+SqlLiteral.Number(parentTypeCode);

            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 查看课件积分资格情况
        /// </summary>
        public bool CheckIntegralStatus(string resourceId, string userId)
        {
            // Both ids are compared here as quoted text, not as numeric literals. Any number of
            // matching rows above zero makes the method return true.
            string sql = "select * from Register_CompanyMember_Integral where resourceId='" + SqlLiteral.Text(resourceId) + "' and MemberID='" + SqlLiteral.Text(userId) + "'";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            { return true; }
            else
            { return false; }

        }

    }
}

/*
 * Keeps a phone directory in Common_Phone. It offers a search that filters by type and by partial
 * contact name or phone, plus create, update and delete. Those three collect values in
 * BusinessBase's Parameters and then call submit. Type names come from the System_ParamValue rows
 * whose paramTypeID is 25.
 */
using System;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace ProjectManagerLib
{
    public class CommonPhone : BelleRia.BusinessBase
    {
        public CommonPhone()
            : base("Common_Phone")
        {
        }

        /// <summary>
        /// A type of null or "0" means any type. linkPerson and deptPhone match as substrings
        /// through LIKE '%...%', and a null or empty value skips that filter. Results are sorted by
        /// type.
        /// </summary>
        public DataTable find(string type, string linkPerson, string deptPhone)
        {
            DataTable table = new DataTable();
            string sql = @"SELECT A.*,B.ParamValueName FROM Common_Phone A 
 left join System_ParamValue B on A.type = B.ParamValue and B.paramTypeID=25 
 WHERE 1=1 
";
            if (type != null && !type.Equals("0"))
            {
                sql += " AND A.type = '" + PublicFuction.CStrToSqlStr(type) + "'";
            }
            if (linkPerson != null && !linkPerson.Equals(""))
            {
                sql += " AND A.linkPerson LIKE '%" + PublicFuction.CStrToSqlStr(linkPerson) + "%' ";
            }
            if (deptPhone != null && !deptPhone.Equals(""))
            {
                sql += " AND A.deptPhone LIKE '%" + PublicFuction.CStrToSqlStr(deptPhone) + "%' ";
            }
            sql += "order by A.type \n";
            DataSource.Query(sql, null, table);
            return table;
        }


        /// <summary>
        /// type, linkPerson and deptPhone are always passed. The other fields are added only when
        /// non-null, so a null leaves that column out of the insert. Returns submit's result.
        /// </summary>
        public int add(string type, string linkPerson, string dept, string deptAdd, string deptPhone, string fax, string mobilePhone, string homePhone, string email)
        {
            this.Parameters.addParameter("@type", type);
            this.Parameters.addParameter("@linkPerson", linkPerson);
            if (dept != null)
                this.Parameters.addParameter("@dept", dept);
            if (deptAdd != null)
                this.Parameters.addParameter("@deptAdd", deptAdd);
            this.Parameters.addParameter("@deptPhone", deptPhone);
            if (fax != null)
                this.Parameters.addParameter("@fax", fax);
            if (mobilePhone != null)
                this.Parameters.addParameter("@mobilePhone", mobilePhone);
            if (homePhone != null)
                this.Parameters.addParameter("@homePhone", homePhone);
            if (email != null)
                this.Parameters.addParameter("@email", email);
            return this.submit(OperatorType.Create);
        }


        /// <summary>
        /// Id is a long, so it goes into the condition unquoted.
        /// </summary>
        public int delete(long Id)
        {
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return this.submit(OperatorType.Delete);
        }


        /// <summary>
        /// Follows the same optional-field rule as add: only fields passed non-null are written.
        /// The row is picked by Id, which is quoted as a string here, unlike in delete.
        /// </summary>
        public int update(String type, String linkPerson, String dept, String deptAdd, String deptPhone, String fax, String mobilePhone, String homePhone, String email, String Id)
        {
            this.Parameters.addParameter("@type", type);
            this.Parameters.addParameter("@linkPerson", linkPerson);
            if (dept != null)
                this.Parameters.addParameter("@dept", dept);
            if (deptAdd != null)
                this.Parameters.addParameter("@deptAdd", deptAdd);
            this.Parameters.addParameter("@deptPhone", deptPhone);
            if (fax != null)
                this.Parameters.addParameter("@fax", fax);
            if (mobilePhone != null)
                this.Parameters.addParameter("@mobilePhone", mobilePhone);
            if (homePhone != null)
                this.Parameters.addParameter("@homePhone", homePhone);
            if (email != null)
                this.Parameters.addParameter("@email", email);
            this.Parameters.addConditions("AND", "ID='" + PublicFuction.CStrToSqlStr(Id) + "'");
            return this.submit(OperatorType.Update);
        }
    }
}

/*
 * Reads and writes tenement customer records through DataSource. One query joins a customer to its
 * individual, group and investigation rows. The others work on Wygl_tenement_CustomerInfo_Base230,
 * which holds a customer's extended base-info row and family-member rows linked back by
 * FatherCustomerID. Add creates the base row when it is missing and GetBaseInfoByCustomerID reads
 * it, while Update and AddFamily run the update or insert text of the ParameterList passed in. IDs
 * arrive as strings and are bound as BigInt parameters.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    public class CustomerInfoBase
    {
        public CustomerInfoBase()
        { }

        /// <summary>
        /// 修改客户基本信息
        /// </summary>
        public int Update(ParameterList parameterList)
        {
            // The list supplies both the statement, through UpdateText, and its parameters. Only
            // the numeric code of the result is returned; the summary is dropped.
            ReturnCode returnCode = DataSource.Execute(parameterList.UpdateText, parameterList);
            return returnCode.Code;

        }

        /// <summary>
        /// 测试数据工具使用， 根据客户ID查询基本信息
        /// </summary>
        /// <param name="ID">客户ID</param>
        /// <returns></returns>
        public DataTable GetCustomerInfoByID(string ID)
        {
            // MobilePhone is the individual row's mobile number when an individual row exists,
            // otherwise the group row's link phone, so a customer with neither gets NULL. The
            // investigation table is matched on a.CustomerID, while the other joins use a.ID.
            string sql = "select a.CustomerName,b.Gender,d.IsMarriage,b.IDType,b.IDNumber,\r\ncase when b.ID is not null then b.MobilePhone else c.LinkPhone end as MobilePhone\r\nfrom Wygl_Tenement_CustomerInfo a with(nolock)\r\nleft join Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID\r\nleft join Wygl_Tenement_GroupInfo c with(nolock) on c.CustomerID=a.ID\r\nleft join CRM_CustomerInvestigate d with(nolock) on d.CustomerID=a.CustomerID where a.ID=@ID";
            ParameterList para = new ParameterList();
            para.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// 根据客户明细表ID， 查询客户基本信息， 如果没有，则进行初始化
        /// </summary>
        /// <param name="CustomerID"></param>
        public void Add(string CustomerID)
        {
            // This lookup guards the insert below, so calling Add again for a customer that
            // already has a base row changes nothing.
            string sql = "select ID from Wygl_tenement_CustomerInfo_Base230 with(nolock) where CustomerID=@CustomerID";
            ParameterList queryPara = new ParameterList();
            queryPara.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 8, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, queryPara, dt);
            if (dt == null || dt.Rows.Count == 0)
            {
                // This ParameterList is given the table name and its InsertText serves as the
                // statement; CustomerID is the only parameter added.
                ParameterList para = new ParameterList("Wygl_tenement_CustomerInfo_Base230");
                para.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
                // The return code is not read, and Add returns nothing whether or not the insert
                // succeeded.
                ReturnCode returnCode = DataSource.Execute(para.InsertText, para);
            }
        }



        public System.Data.DataRow GetBaseInfoByCustomerID(string CustomerID)
        {
            string sql = "select * from Wygl_tenement_CustomerInfo_Base230 with(nolock) where CustomerID=@CustomerID";
            ParameterList para = new ParameterList();
            para.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 8, CustomerID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, para, dt);
            // Only the first row is returned. null means no base row exists yet, and Add can
            // create one.
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }

        /// <summary>
        /// 保存家人客户信息
        /// </summary>
        /// <returns></returns>
        public int AddFamily(ParameterList parameterList)
        {
            // Same pattern as Update, but with the list's InsertText.
            ReturnCode returnCode = DataSource.Execute(parameterList.InsertText, parameterList);
            return returnCode.Code;

        }


        /// <summary>
        /// 查询家人客户信息， type=0详情（只取了部分信息）， type=1 列表
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataTable GetFamilyCustomers(string CustomerID, string type)
        {
            // Selects rows whose FatherCustomerID is the given customer and whose CustomerType
            // equals type; the columns are the same for every type. Sex '1' and '0' become the
            // male and female labels, and any other value becomes an empty string. Each coded
            // column is replaced by its display name from System_ParamValue, and the left joins
            // leave it NULL when no name matches. MainIndustry and AgedIndustry use the same
            // parameter type, as do MainPostName and AgedPostName.
            string sql = "select MainCustomerName,case when Sex='1' then '男' when Sex='0' then '女' else '' end Sex,sp.ParamValueName as IDType,IDNumber,sp1.ParamValueName as Nation,\r\nsp2.ParamValueName as Country,Province,City,\r\nsp3.ParamValueName as MainUnitAttribute,sp4.ParamValueName as MainIndustry,\r\nsp5.ParamValueName as MainPostName,MainWorkUnit,CustomerType,Age,\r\nsp6.ParamValueName as AgedIndustry,sp7.ParamValueName as AgedPostName,\r\nsp8.ParamValueName as DiseaseSituation,sp9.ParamValueName as CognitiveSituation,\r\nsp10.ParamValueName as SelfSituation,FatherCustomerID\r\nfrom Wygl_tenement_CustomerInfo_Base230 a with(nolock)\r\nleft join System_ParamValue sp with(nolock) on sp.ParamTypeID=1003 and sp.ParamValue=a.IDType\r\nleft join System_ParamValue sp1 with(nolock) on sp1.ParamTypeID=10400502 and sp1.ParamValue=a.Nation\r\nleft join System_ParamValue sp2 with(nolock) on sp2.ParamTypeID=45 and sp2.ParamValue=a.Country\r\nleft join System_ParamValue sp3 with(nolock) on sp3.ParamTypeID=1024 and sp3.ParamValue=a.MainUnitAttribute\r\nleft join System_ParamValue sp4 with(nolock) on sp4.ParamTypeID=1013 and sp4.ParamValue=a.MainIndustry\r\nleft join System_ParamValue sp5 with(nolock) on sp5.ParamTypeID=1031 and sp5.ParamValue=a.MainPostName\r\nleft join System_ParamValue sp6 with(nolock) on sp6.ParamTypeID=1013 and sp6.ParamValue=a.AgedIndustry\r\nleft join System_ParamValue sp7 with(nolock) on sp7.ParamTypeID=1031 and sp7.ParamValue=a.AgedPostName\r\nleft join System_ParamValue sp8 with(nolock) on sp8.ParamTypeID=1037 and sp8.ParamValue=a.DiseaseSituation\r\nleft join System_ParamValue sp9 with(nolock) on sp9.ParamTypeID=1038 and sp9.ParamValue=a.CognitiveSituation\r\nleft join System_ParamValue sp10 with(nolock) on sp10.ParamTypeID=1039 and sp10.ParamValue=a.SelfSituation \r\nwhere a.FatherCustomerID=@FatherCustomerID and CustomerType=@CustomerType";
            ParameterList para = new ParameterList();
            para.addParameter("@FatherCustomerID", System.Data.SqlDbType.BigInt, 8, CustomerID);
            // type is bound as VarChar and compared with CustomerType as text.
            para.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 50, type);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            return dt;
        }
    }
}

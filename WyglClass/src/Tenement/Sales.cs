/*
 * Records house sales and lists a customer's active ones. Add turns a Hashtable of column names
 * and values into one transactional batch. That batch ends any other active sale of the house,
 * inserts the new row and returns its identity through outht. GetHouseList reads one customer's
 * sales with TenementStatus=1, joined with customer and house names.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Web.SessionState;
using System.Web;
using System.Web.Security;
using WyglClass.Tenement;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 房产业务
    /// </summary>
    public class Sales
    {
        public Sales()
        {
        }

        /// <summary>
        /// 销售信息表新增
        /// </summary>
        /// <param name="ht">基类</param>
        /// <param name="outht">返回基类</param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht, out Hashtable outht)
        {
            outht = new Hashtable();
            ReturnCode code = new ReturnCode();

            StringBuilder sb = new StringBuilder();
            StringBuilder sbParam = new StringBuilder();
            StringBuilder sbKeyParam = new StringBuilder();
            // ht must contain HouseID and CustomerID; a missing key gives null and ToString
            // throws. Both values are loaded into bigint variables for the existence test.
            sbKeyParam.Append("Begin Transaction \nDeclare @HouseID bigint,@CustomerID bigint \nSelect @HouseID='" + PublicFuction.CStrToSqlStr(ht["HouseID"].ToString()) + "',@CustomerID='" + PublicFuction.CStrToSqlStr(ht["CustomerID"].ToString()) + "' \n");
            // When this customer already holds the house actively, nothing is inserted or
            // selected, so outht stays empty. Otherwise the house's previous active sale gets
            // TenementStatus=0 and a CancelDate.
            sbKeyParam.Append("IF Not Exists(Select ID From Wygl_Tenement_Sales Where HouseID=@HouseID And CustomerID=@CustomerID And TenementStatus=1) \nBegin \nUpdate Wygl_Tenement_Sales Set TenementStatus=0,CancelDate=GetDate() Where HouseID=@HouseID And  TenementStatus=1 \nInsert Into Wygl_Tenement_Sales\n(");
            IDictionaryEnumerator enume = ht.GetEnumerator();
            while (enume.MoveNext())
            {
                // Column names and values are appended in the same enumeration pass, so both lists
                // line up. An empty value is written as NULL, and a null value throws.
                sb.Append("[" + PublicFuction.CStrToSqlStr(enume.Key.ToString()) + "],");
                if (!enume.Value.ToString().Equals(""))
                {
                    sbParam.Append("'" + PublicFuction.CStrToSqlStr(enume.Value.ToString()) + "',");
                }
                else
                {
                    sbParam.Append("NULL,");
                }
            }

            if (!sb.ToString().Equals(""))
            {
                // Drops the trailing comma from each list before closing the column list and the
                // VALUES list.
                sbKeyParam.Append(sb.ToString().Substring(0, sb.ToString().Length - 1) + "\n)Values(\n" + sbParam.ToString().Substring(0, sbParam.ToString().Length - 1) + ")\n");
            }
            sbKeyParam.Append("Select SCOPE_IDENTITY() \nEnd \nCommit Transaction");

            DataTable dt = new DataTable();
            ReturnCode code2 = DataSource.Query(sbKeyParam.ToString(), null, dt);
            // A row exists only when the insert branch ran. code2 is returned as is, even when
            // negative, without raising an exception.
            if (dt.Rows.Count > 0)
            {
                outht.Add("ID", dt.Rows[0][0]);
            }

            return code2;

        }



        /// <summary>
        /// 获取房产列表
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public DataTable GetHouseList(long customerId   )
        {

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select b.CustomerName,c.HouseName,a.* ");
            strSql.AppendLine("from Wygl_Tenement_Sales a");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo b on a.CustomerID=b.ID");
            strSql.AppendLine("     left join CRM_HouseInfo c on a.HouseID=c.ID");
            // customerId is a long, so it is concatenated unquoted; only rows with
            // TenementStatus=1 are returned.
            strSql.AppendLine("where TenementStatus=1 and a.customerId=" + customerId);
            strSql.AppendLine("");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(),null,dt);
            return dt;
        }

    }
}

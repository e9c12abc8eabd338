/*
 * Writes and reads the group leader rows kept per customer in Wygl_Tenement_GroupLeader. InsertSql
 * builds one INSERT statement as text, and InsertSqlUnion repeats it for numbered fields taken
 * from a submitted Hashtable. InsertUnion puts a DELETE of the customer's rows in front of those
 * inserts, so one Execute call replaces the whole set. Select reads the rows back by customer ID.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
 /// <summary>
    /// 集体户长信息
    /// </summary>
 public class GroupLeader
 {
     /// <summary>
     /// 将文本转为SQL字符串内容
     /// </summary>
     private static string SqlText(string value)
     {
         // Doubles single quotes so the value fits inside a quoted SQL literal; null becomes an
         // empty string.
         return value == null ? "" : value.Replace("'", "''");
     }

     /// <summary>
     /// 生成集体户长的SQl
     /// </summary>
     public string InsertSql(long CustomerID, string Name, string Sex, string Birthday, string Dudy, string IDCard, string Phone, string Interest,string Education)
     {
         // CustomerID is a long, so it is written as bare digits. Every other value is quoted
         // after SqlText. Each statement ends with CRLF so several can be joined into one batch.
         string strSql = " insert into Wygl_Tenement_GroupLeader (CustomerID,Name,Sex,Birthday,Dudy,IDCard,Phone,Interest,Education)  \r\n";
         strSql += " values(" + CustomerID + ",'" + SqlText(Name) + "','" + SqlText(Sex) + "','" + SqlText(Birthday) + "','" + SqlText(Dudy) + "','" + SqlText(IDCard) + "','" + SqlText(Phone) + "','" + SqlText(Interest) + "','" + SqlText(Education) + "') \r\n";
         return strSql;
     }


     /// <summary>
     /// 新增集体户长信息
     /// </summary>
     /// <returns></returns>
     public ReturnCode Insert(long CustomerID, string Name, string Sex, string Birthday, string Dudy, string IDCard, string Phone, string Interest, string Education)
     {
         // Runs a single INSERT on its own, without deleting the customer's existing rows first.
         string strSql = InsertSql(CustomerID, Name, Sex, Birthday, Dudy, IDCard, Phone, Interest, Education);

         return DataSource.Execute(strSql, null);
     }

     /// <summary>
     /// 集体户长组合语句
     /// </summary>
     /// <param name="ht">客户端提交过来的HashTable</param>
     /// <param name="customerID">业主ID</param>
     /// <param name="insertCount">提交人数</param>
     /// <returns></returns>
     public string InsertSqlUnion(Hashtable ht, long customerID, int insertCount)
     {
         StringBuilder strSqlTmp = new StringBuilder();

         // Keys are numbered from 1 with a _i suffix. For example, insertCount 3 reads sName_1 to
         // sName_3, and if sName_2 is empty only entries 1 and 3 produce statements. A count of
         // zero or less yields an empty string.
         for (int i = 1; i <= insertCount; i++)
         {
             if (ht["sName_" + i] != null && !string.IsNullOrEmpty(PublicFuction.CNullToStr(ht["sName_" + i])))
             {
                 strSqlTmp.AppendLine(InsertSql(customerID,     //业主id 
                                                                                    PublicFuction.CNullToStr(ht["sName_" + i]),  //集体人名称
                                                                                    PublicFuction.CNullToStr(ht["sSex_" + i]),   //性别
                                                                                    PublicFuction.CNullToStr(ht["sBirthday_" + i]),  //出生日期
                                                                                    PublicFuction.CNullToStr(ht["sDudy_" + i]),   //与户主关系
                                                                                    PublicFuction.CNullToStr(ht["sIDCard_" + i]),    //身份证
                                                                                    PublicFuction.CNullToStr(ht["sPhone_" + i]),     //电话
                                                                                    PublicFuction.CNullToStr(ht["sInterest_" + i]),  //爱好
                                                                                    PublicFuction.CNullToStr(ht["sEducation_" + i])  //文化程度
                 ));
             }

         }

         return strSqlTmp.ToString();
     }

     /// <summary> 
     /// 集体户长联合操作
     /// </summary>
     /// <param name="ht">客户端提交过来的HashTable</param>
     /// <param name="customerID">业主ID</param>
     /// <param name="insertCount">提交人数</param>
     /// <returns></returns>
     public ReturnCode InsertUnion(Hashtable ht, long customerID, int insertCount)
     {
         // The DELETE comes first in the same batch, so the customer's existing rows are replaced
         // by the submitted ones. With no named entries, the batch only deletes.
         string strSql = "delete from Wygl_Tenement_GroupLeader where customerID=" + customerID + "\r\n";
         strSql += InsertSqlUnion(ht, customerID, insertCount);

         if (string.IsNullOrEmpty(strSql))
         {
             return new ReturnCode();
         }
         return DataSource.Execute(strSql, null);
     }

     /// <summary> 
     /// 查询集体户长信息
     /// </summary>
     /// <param name="customerID"></param>
     /// <returns></returns>
     public DataTable Select(string customerID)
     {
         // customerID is compared as a quoted literal. Unlike FitmentTeam's query methods, there
         // is no try/catch here to turn a failure into null.
         string strSql = "select * from Wygl_Tenement_GroupLeader where customerID='" + SqlText(customerID) + "'";
         DataTable dt = new DataTable();
         DataSource.Query(strSql, null, dt);
         return dt;
     }
 }
}

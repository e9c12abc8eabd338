/*
 * Keeps two per-user right sets: business IDs in System_UserBusinessRight and area codes in
 * System_UserAreaRelation. Query lists a user's business rights with display names taken from
 * system_paramvalue for one parameter type. Both save methods replace the user's whole set by
 * sending one batch that first deletes the old rows and then inserts the new ones.
 */
using System;
using System.Text;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public class SystemUserBusinessRight : BusinessBase
    {
        public SystemUserBusinessRight()
            :base("System_UserBusinessRight")
        {
        }

        /// <summary>
        /// 根据UserID，查询该用户的所对应业务信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable Query(Int64 UserID)
        {
            StringBuilder sbSql = new StringBuilder();

            // The left join keeps rights that have no matching parameter value; for those rows
            // BusinessName is null.
            sbSql.Append("Select A.*,f.ParamValueName BusinessName From System_UserBusinessRight A WITH(NOLOCK)  \n");
            sbSql.Append("Left Join system_paramvalue f  WITH(NOLOCK) on a.BusinessID = f.paramvalue and f.paramtypeid = 10400501 \n");
            sbSql.Append(" Where A.UserID=@UserID \n");

            sbSql.Append("Order by f.OrderID,A.ID \n");

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存用户的业务权限
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="UserBusinessRight">业务权限，如果为空则代表没有任何权限</param>
        /// <returns></returns>
        public ReturnCode Add(Int64 UserID, string UserBusinessRight)
        {
            // UserBusinessRight must not be null, because Split is called on it directly.
            string[] arryUserBusiness = UserBusinessRight.Split(',');

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Delete From System_UserBusinessRight Where UserID=@UserID \n");

            for (int i = 0; i < arryUserBusiness.Length; i++)
            {
                // Only pieces that CNullToInt turns into a positive number get an insert. If none
                // do, the batch is just the delete and the user ends with no business rights.
                int BusinessID = PublicFuction.CNullToInt(arryUserBusiness[i]);

                if (BusinessID > 0)
                {
                    sbSql.Append("Insert Into System_UserBusinessRight(UserID,BusinessID)\n");
                    // BusinessID is already an int here, so it is written into the SQL text as a
                    // number.
                    sbSql.Append("Select @UserID," + BusinessID + " \n");
                }
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            return DataSource.Execute(sbSql.ToString(), pl);
        }

        /// <summary>
        /// 保存用户的地区权限（System_UserAreaRelation）：先删除该用户原有的地区，再加入给定的地区
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="AreaCodes">地区编码，逗号分隔</param>
        /// <returns></returns>
        public ReturnCode AddAreaPower(string UserID, string AreaCodes)
        {
            // A null AreaCodes counts as empty and empty pieces are dropped. For example, "A01,
            // B02,,C03" gives three inserts. A piece of spaces only is kept and stored as "".
            string[] arryAreaCodes = (AreaCodes ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Delete From System_UserAreaRelation Where UserId=@UserID \n");

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            for (int i = 0; i < arryAreaCodes.Length; i++)
            {
                // Each code gets its own numbered parameter, @AreaCode0, @AreaCode1 and so on, so
                // its value is bound rather than placed in the SQL text.
                sbSql.Append("Insert Into System_UserAreaRelation(UserId,AreaCode) Values(@UserID,@AreaCode" + i + ") \n");
                pl.addParameter("@AreaCode" + i, SqlDbType.VarChar, 0, arryAreaCodes[i].Trim());
            }

            return DataSource.Execute(sbSql.ToString(), pl);
        }
    }
}

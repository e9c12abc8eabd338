/*
 * Stores and reads the desktop menu layout of the user whose ID is in the session. Save makes the
 * rows for one desk match a comma-separated menu list, in its order, and query returns the menus
 * on the user's desktops that the user's roles grant. Both read Session["UserID"] with ToString(),
 * so a missing session value throws.
 */
using System;
using System.Data;
using BelleRia.Base;
using System.Web;

namespace BelleRia.Ado
{
    public class SystemUserDeskWork : BusinessBase
    {
        public SystemUserDeskWork()
            : base("System_UserDeskWork")
        {

        }

        /// <summary>
        /// 增加
        /// </summary>
        public int Save(string MenuID, string DeskID)
        {
            // MenuID must not be null. Split always returns at least one piece, so an empty MenuID
            // yields one empty menu ID.
            string[] Menu = MenuID.Split(',');

            string sql = string.Empty;
            string UserID = HttpContext.Current.Session["UserID"].ToString();

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 40, UserID);
            pl.addParameter("@DeskID", SqlDbType.VarChar, 100, DeskID);
            string menuParams = string.Empty;

            // UserDeskWork为用户桌面设置表                  
            for (int i = 0; i < Menu.Length; i++)
            {
                string menuParam = "@MenuID" + i;
                pl.addParameter(menuParam, SqlDbType.VarChar, 100, Menu[i].Trim());
                menuParams = menuParams + (i > 0 ? "," : "") + menuParam;

                // For each menu the batch updates OrderID if the row exists, or inserts it
                // otherwise. OrderID is the menu's position, written as a quoted number. For
                // example, "M3,M1" gives M3 order 0 and M1 order 1.
                sql = sql + "If Exists(Select 1 From System_UserDeskWork Where UserID=@UserID And MenuID=" + menuParam + " And DeskID=@DeskID) \n" +
                       "Begin \n" +
                       " Update System_UserDeskWork Set OrderID='" + i + "' \n" +
                       " Where  UserID=@UserID And MenuID=" + menuParam + " And DeskID=@DeskID \n" +
                       "End\n" +
                       "Else \n" +
                       "Begin\n" +
                       " Insert Into  System_UserDeskWork(UserID,MenuID,DeskID,OrderID)Values(@UserID," + menuParam + ",@DeskID,'" + i + "') \n" +
                       "End \n";

            }

            // After the upserts, rows for this user and desk whose MenuID is not among the bound
            // menu parameters are deleted.
            if (!sql.Equals(string.Empty))
                sql = sql + " Delete System_UserDeskWork Where  UserID=@UserID  And DeskID=@DeskID And MenuID Not IN(" + menuParams + ") \n";
            else
                sql = sql + " Delete System_UserDeskWork Where  UserID=@UserID  And DeskID=@DeskID \n";


            // Only the Code member of the ReturnCode is returned.
            return DataSource.Execute(sql, pl).Code;
        }

        /// <summary>
        /// 查询某桌面信息
        /// </summary>
        /// <returns></returns>
        public DataTable query()
        {
            string UserID = HttpContext.Current.Session["UserID"].ToString();

            // The filter on P.UserID drops rows the left join left unmatched, so only menus on the
            // user's desktops remain, across all DeskIDs. A menu also needs a role right whose
            // MenuRight contains a '1' anywhere, in a role the user belongs to.
            string sql = @"select b.MenuID, b.MenuName, b.FatherMenuID, b.URL, b.Layer, b.IsLeaf from 
 System_Menu B  WITH(NOLOCK)  left join System_UserDeskWork P  WITH(NOLOCK) on b.MenuID = P.MenuID 
 where P.UserID=@UserID 
 And B.MenuID IN (
      Select MenuID From System_RoleRight  WITH(NOLOCK) Where charindex('1',MenuRight) <> 0 And RoleID IN (
            Select RoleID From System_RoleUser  WITH(NOLOCK) Where UserID=@UserID 
          )
      )
 order by P.OrderID,B.MenuID,b.OrderID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 40, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

    }
}

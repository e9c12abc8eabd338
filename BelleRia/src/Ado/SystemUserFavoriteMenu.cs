/*
 * Keeps each user's favourite menus in System_User_FavoriteMenu, copying the menu's FatherMenuID
 * and MenuName from System_Menu when a favourite is added. Favourites are read back joined to
 * System_Menu in the order they were added. GetLandingTimes reads a user's IsFirst flag and sets
 * it to 1 after the first read.
 */
using System;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public class SystemUserFavoriteMenu : BusinessBase
    {
        public SystemUserFavoriteMenu()
            : base("System_User_FavoriteMenu")
        {
        }

        public ReturnCode AddFavoriteMenu(Int64 UserID, string MenuID)
        {
            // The exists check keeps one row per user and menu. The insert selects from
            // System_Menu, so a MenuID that does not exist there inserts nothing and raises no
            // error.
            string sql = @"
if not exists(select 1 from System_User_FavoriteMenu where MenuID=@MenuID and UserID = @UserID)
begin
    insert into System_User_FavoriteMenu(UserID,MenuID,FatherMenuID,MenuName,CreateDateTime)
    select @UserID,MenuID,FatherMenuID,MenuName,GETDATE() from System_Menu where MenuID=@MenuID
end
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID", SqlDbType.VarChar, 100, MenuID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            ReturnCode code = DataSource.Execute(sql, pl);
            return code;

        }

        public ReturnCode DeleteFavoriteMenu(Int64 UserID, string MenuID)
        {
            string sql = "delete System_User_FavoriteMenu where MenuID=@MenuID and UserID=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID", SqlDbType.VarChar, 100, MenuID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            ReturnCode code = DataSource.Execute(sql, pl);
            return code;
        }

        public DataTable GetFavoriteMenu(Int64 UserID)
        {
            // The inner join drops favourites whose menu no longer exists in System_Menu.
            string sql = @"select m.*,a.CreateDateTime from System_User_FavoriteMenu a WITH(NOLOCK) ,System_Menu m  WITH(NOLOCK) where a.MenuID = m.MenuID and a.UserID=@UserID 
order by a.CreateDateTime
";

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Returns IsFirst as text from the row read before any update. The first call for a flag
        /// of "0" returns "0" and sets it to 1, so later calls return "1". An unknown user returns
        /// "0".
        /// </summary>
        public string GetLandingTimes(Int64 UserID)
        {
            string sql = "select IsFirst from System_Users with(nolock) where UserID=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["IsFirst"].ToString() == "0")
                {
                    // UserID is a long, so it is written into the SQL text as digits inside
                    // quotes.
                    string SetVersionRecord = "update System_Users set IsFirst=1 where UserID='" + UserID + "'";
                    DataSource.Execute(SetVersionRecord, null);
                }

                 return dt.Rows[0]["IsFirst"].ToString();
            }
            else
            {
                return "0";
            }
        }
    }
}

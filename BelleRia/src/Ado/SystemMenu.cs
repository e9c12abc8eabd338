/*
 * Reads the System_Menu tree and answers menu-permission questions for users. Menu lists come from
 * query(Condition). The user/parent overload feeds it layer, role-right and MenuID-prefix filters,
 * and the mobile queries join module tables for menus under the '77' prefix. The list queries
 * grant a menu when MenuRight contains a '1' anywhere, while the IsMenuRight methods require '1'
 * as its first character. IsMenuRightByUserID caches each user-and-menu answer in a static
 * hashtable until ClearAllMenuRightByUserID empties it. GetAppSetting caches a concatenated
 * parameter string in a static field.
 */
using System.Collections;
using System.Data;
using System.Text;

using BelleRia;
using BelleRia.Base;
using System.Web;
namespace BelleRia.Ado
{
    /// <summary>
    /// 菜单管理数据库表转换类
    ///</summary>
    public class SystemMenu : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SystemMenu()
            : base("System_Menu")
        {

        }

        /// <summary>
        /// Shared by all instances. Keys are "userID_MenuID" and values are 1 or 0, so denials are
        /// cached too. Synchronized guards single calls only: two requests can both miss a key, and
        /// the empty catch around Add absorbs the second insert.
        /// </summary>
        static Hashtable htRight = Hashtable.Synchronized(new Hashtable());

        public override int findAll()
        {
            return submit(OperatorType.Query);
        }


        public DataTable query(string Condition)
        {
            // Condition is placed after where 1=1 and must start with " and ...". Rows are ordered
            // by OrderID, then MenuID.
            string strSql = string.Format("select b.MenuID, b.MenuName, b.FatherMenuID, b.URL, b.Layer, b.IsLeaf,b.OrderID,b.IconIndex \r\n" +
            "            from System_Menu b WITH(NOLOCK) \r\n" +
            "            where 1=1 {0} Order by b.OrderID, b.MenuID ", Condition);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 根据MenuID读取菜单信息
        /// </summary>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public DataTable GetMenu(string MenuID)
        {
            string strSql = @"select A.MenuID, A.MenuName, A.FatherMenuID, A.URL,A.Layer, A.IsLeaf,A.OrderID,A.IconIndex From System_Menu A WITH(NOLOCK) Where A.MenuID=@MenuID  ";

            DataTable dt = new DataTable();
            ParameterList parms = new ParameterList();
            parms.addParameter("@MenuID", SqlDbType.VarChar, 50, MenuID);

            DataSource.Query(strSql, parms, dt);
            return dt;

        }

        /// <summary>
        /// 根据菜单编号查询模块
        /// </summary>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public string GetModuleID(string MenuID)
        {
            // The recursive CTE starts at the given menu and climbs FatherMenuID links through
            // each ancestor. Joining that chain to System_ModuleMenu finds a module mapped
            // anywhere on the path, and the first returned row's ModuleID is used.
            string strSql = "With Tmp as (\r\n" +
"select MenuID,FatherMenuID from System_Menu WITH(NOLOCK) Where MenuID=@MenuID\r\n" +
"union all\r\n" +
"Select A.MenuID,A.FatherMenuID  From System_Menu  A WITH(NOLOCK)\r\n" +
"Join TMP T ON T.FatherMenuID=A.MenuID\r\n" +
"\r\n" +
")\r\n" +
"select A.* From Tmp T\r\n" +
"Join  System_ModuleMenu A With(nolock) ON T.MenuID=a.MenuID\r\n";
            DataTable dt = new DataTable();
            ParameterList parms = new ParameterList();
            parms.addParameter("@MenuID", SqlDbType.VarChar, 50, MenuID);

            DataSource.Query(strSql, parms, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ModuleID"].ToString();
            }
            // Returned when the menu does not exist or neither it nor any ancestor is mapped to a
            // module.
            return string.Empty;
        }

        /// <summary>
        /// 根据条件查询菜单
        /// </summary>
        /// <returns></returns>
        public DataTable query(long userId, string fatherMenuId)
        {
            DataTable dt = new DataTable();
            // The fragment begins with " and" because query(Condition) appends it after where 1=1.
            // Only layers 1 and 2 are returned.
            string strSql = @" and b.Layer in (1,2)";


            //权限过滤
            if (userId > 0)
            {
                // For a positive userId, this keeps menus granted to any of the user's roles where
                // MenuRight contains '1'. Zero or negative skips the permission filter and returns
                // every layer-1 and layer-2 menu.
                strSql += string.Format(" and b.MenuID IN( \r\n" +
                "                         Select A.MenuID From System_RoleRight a WITH(NOLOCK)\r\n" +
                "                            where charindex('1',a.MenuRight) <> 0 and A.RoleID IN( Select RoleID From System_RoleUser WITH(NOLOCK)  Where UserID ='{0}')\r\n" +
                "                     ) ",
                  userId);
            }

            //父菜单过滤
            if (!string.IsNullOrEmpty(fatherMenuId))
            {
                // fatherMenuId acts as a prefix: '77' matches '77', '7701' and any other MenuID
                // that begins with it.
                strSql += " AND  b.[MenuID]  LIKE '" + PublicFuction.CStrToSqlStr(fatherMenuId) + "%'";
            }
            return query(strSql);
        }

        /// <summary>
        /// 手机客户端使用菜单列表
        /// </summary>
        /// <returns></returns>
        public DataTable QueryMobile(long UserID)
        {
            // The inner joins keep only menus mapped to a module, limited to layers 1 and 2, the
            // '77' prefix and the user's granted menus. Rows sort by module order, then menu
            // order, then MenuID.
            string SQLCondition = string.Format(
                "select b.MenuID, b.MenuName, b.FatherMenuID, b.URL, b.Layer, b.IsLeaf,\r\n" +
                "                b.OrderID,b.IconIndex,M.MenuID as ModuleID, M.MenuName as ModuleName,MM.IconUrl,MM.ImgUrl\r\n" +
                "                from System_Menu b WITH(NOLOCK) ,System_ModuleMenu MM WITH(NOLOCK) ,System_Module m WITH(NOLOCK) \r\n" +
                "                where b.MenuID=MM.MenuID and MM.ModuleID=M.MenuID and b.Layer in (1,2)  AND  b.[MenuID]  LIKE '77%' \r\n" +
                "                and b.MenuID IN( \r\n" +
                "                    Select A.MenuID From System_RoleRight a WITH(NOLOCK)  \r\n" +
                "                    where charindex('1',a.MenuRight) <> 0 and A.RoleID IN( Select RoleID From System_RoleUser WITH(NOLOCK)  Where UserID = '{0}') \r\n" +
                "                    )  \r\n" +
                "                Order by m.OrderID, b.OrderID, b.MenuID ",
              UserID);

            DataTable dt = new DataTable();
            DataSource.Query(SQLCondition, null, dt);
            return dt;
        }

        /// <summary>
        /// 手机客户端使用我的应用使用菜单列表
        /// </summary>
        /// <returns></returns>
        public DataTable QueryMobileFromCollection(long UserID)
        {
            string ModuleIDCondition = string.Empty;
            // The value keyed by "901034" and "1" is spliced into an IN list as-is, so it must
            // already be a SQL-ready comma-separated list. An empty value leaves this filter off.
            string CollectionMenuID = new SystemParamValue().getParamValue("901034", "1");
            if (!string.IsNullOrEmpty(CollectionMenuID))
            {

                ModuleIDCondition = string.Format(" and b.MenuID in({0})", CollectionMenuID);
            }
            // Same as QueryMobile, plus ModuleID 'NMPS' and the collection filter, capped at five
            // rows by top 5.
            string SQLCondition = string.Format(
                "select top 5 b.MenuID, b.MenuName, b.FatherMenuID, b.URL, b.Layer, b.IsLeaf,\r\n" +
                "                b.OrderID,b.IconIndex,M.MenuID as ModuleID, M.MenuName as ModuleName,MM.IconUrl,MM.ImgUrl\r\n" +
                "                from System_Menu b WITH(NOLOCK),System_ModuleMenu MM WITH(NOLOCK),System_Module m WITH(NOLOCK)\r\n" +
                "                where b.MenuID=MM.MenuID and MM.ModuleID=M.MenuID and b.Layer in (1,2)  AND  b.[MenuID]  LIKE '77%' \r\n" +
                "                and b.MenuID IN( \r\n" +
                "                    Select A.MenuID From System_RoleRight a WITH(NOLOCK)\r\n" +
                "                    where charindex('1',a.MenuRight) <> 0 and A.RoleID IN( Select RoleID From System_RoleUser WITH(NOLOCK) Where UserID = '{0}') \r\n" +
                "                    )  and ModuleID='NMPS' " + ModuleIDCondition + " Order by m.OrderID, b.OrderID, b.MenuID ",
              UserID);

            DataTable dt = new DataTable();
            DataSource.Query(SQLCondition, null, dt);
            return dt;
        }

        /// <summary>
        /// 通过菜单ID查找父菜单
        /// </summary>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public string getParentId(string menuId)
        {
            // Returns null for every menuId without consulting the database.
            return null;
        }


        /// <summary>
        /// 通过用户查找菜单
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable findByUser(string userId)
        {
            // Distinct collapses identical rights repeated across the user's roles. The same
            // MenuId can still appear more than once when roles carry different MenuRight strings.
            string strSql = string.Format(
                "SELECT Distinct A.MenuId,A.MenuRight FROM System_RoleRight A WITH(NOLOCK) \r\n" +
                "                Where A.RoleID IN(\r\n" +
                "                           Select RoleID From System_RoleUser WITH(NOLOCK) Where UserID='{0}'\r\n" +
                "                )",
                PublicFuction.CStrToSqlStr(userId));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查找服务中心菜单
        /// </summary>
        public DataTable FindOnlineServiceMenu(string OnlineServiceMenuID)
        {
            DataTable dt = null;
            // The database is queried only when Application has no OnlineServiceMenu entry, and
            // the result is not stored there. When an entry exists, it is returned whatever
            // OnlineServiceMenuID is passed.
            if (HttpContext.Current.Application["OnlineServiceMenu"] == null)
            {
                string strSql = "SELECT * FROM System_Menu A WITH(NOLOCK) Where Layer=1 and MenuID like '" + PublicFuction.CStrToSqlStr(OnlineServiceMenuID) + "%'\n";
                dt = new DataTable();
                DataSource.Query(strSql, null, dt);
            }
            else
            {
                dt = HttpContext.Current.Application["OnlineServiceMenu"] as DataTable;
            }
            return dt;
        }

        /// <summary>
        /// 根据层级查询菜单列表
        /// </summary>
        /// <param name="layer">层级</param>
        /// <returns></returns>
        public DataTable findByLayer(int layer)
        {
            // TableName comes from BusinessBase; for this class it is System_Menu.
            string SQLString = "select * from " + TableName + " WITH(NOLOCK)  where Layer=@Layer";

            ParameterList pars = new ParameterList();
            pars.addParameter("@Layer", SqlDbType.Int, 0, layer);
            DataTable _dt = new DataTable();


            DataSource.Query(SQLString, pars, _dt);

            return _dt;
        }

        /// <summary>
        /// 用户菜单是否有权限
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool IsMenuRightByUserID(long userID, string MenuID)
        {

            // A non-positive userID falls back to SystemUsers.UserID, so 0 checks the logged-in
            // user.
            userID = PublicFuction.CNullToInt64(userID) > 0 ? userID : SystemUsers.UserID;

            string key = string.Format("{0}_{1}", userID, MenuID);
            // A cached answer skips the database. Role or right changes are seen here only after
            // ClearAllMenuRightByUserID.
            if (htRight.ContainsKey(key)) return PublicFuction.CNullToInt(htRight[key]) == 1;


            bool Result = false;
            // CHARINDEX returns the 1-based position of the first '1', so a row grants only when
            // MenuRight begins with '1'. For example, '1000' gives 1 and grants, while '0100'
            // gives 2 and does not. The filter on RR.MenuID drops the unmatched rows the left join
            // would keep.
            string SqlCondition = "select  \r\n" +
"CHARINDEX('1',rr.MenuRight,1) \r\n" +
"from System_RoleUser ru WITH(NOLOCK)\r\n" +
"Left Join System_RoleRight rr WITH(NOLOCK) ON ru.RoleID = rr.RoleID\r\n" +
"where ru.UserID=@UserID and RR.MenuID=@MenuID ";

            ParameterList ps = new ParameterList();
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            ps.addParameter("@MenuID", SqlDbType.VarChar, 1000, MenuID);

            DataTable dt = new DataTable();
            DataSource.Query(SqlCondition, ps, dt);

            if (dt != null && dt.Rows.Count > 0)
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // One granting role is enough; the first such row caches 1 and returns true.
                    Result = PublicFuction.CNullToInt(dt.Rows[i][0]) == 1 ? true : false;
                    if (Result)
                    {
                        try
                        {
                            htRight.Add(key, 1);
                        }
                        catch
                        {
                        }
                        return Result;
                    }
                }
            try
            {
                // With no granting row, including no rows at all, 0 is cached and false returned.
                htRight.Add(key, 0);
            }
            catch
            {
            }
            return Result;
        }

        /// <summary>
        /// 用户菜单是否有权限
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool IsMenuRightByUserIDNoStatic(long userID, string MenuID)
        {

            // The same check as IsMenuRightByUserID but without reading or writing htRight, so
            // every call queries the current tables.
            userID = PublicFuction.CNullToInt64(userID) > 0 ? userID : SystemUsers.UserID;
            bool Result = false;
            string SqlCondition = "select  \r\n" +
"CHARINDEX('1',rr.MenuRight,1) \r\n" +
"from System_RoleUser ru WITH(NOLOCK)\r\n" +
"Left Join System_RoleRight rr WITH(NOLOCK) ON ru.RoleID = rr.RoleID\r\n" +
"where ru.UserID=@UserID and RR.MenuID=@MenuID ";

            ParameterList ps = new ParameterList();
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            ps.addParameter("@MenuID", SqlDbType.VarChar, 1000, MenuID);

            DataTable dt = new DataTable();
            DataSource.Query(SqlCondition, ps, dt);

            if (dt != null && dt.Rows.Count > 0)
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Result = PublicFuction.CNullToInt(dt.Rows[i][0]) == 1 ? true : false;
                    if (Result)
                    {
                        return Result;
                    }
                }

            return Result;
        }

        /// <summary>
        /// 清除权限表
        /// </summary>
        public void ClearAllMenuRightByUserID()
        {
            // Drops every cached answer for all users; the next check for each pair queries again.
            htRight.Clear();
        }

        private static string _GetAppSetting = string.Empty;
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <returns></returns>
        public static string GetAppSetting
        {
            get
            {
                // Once non-empty, the string is kept for the life of the process. An empty result
                // is not cached, so the procedure runs again on the next read.
                if (!string.IsNullOrEmpty(_GetAppSetting)) return _GetAppSetting;

                StringBuilder sb = new StringBuilder();
                ParameterList ps = new ParameterList();
                // ParamTypeID 30551210 is passed to System_ParamValue_GetAppSetting. Each returned
                // row's ParamValue is appended with no separator, in the order the rows come back.
                ps.addParameter("@ParamTypeID", SqlDbType.BigInt, 0, 30551210);

                DataTable dt = new DataTable();
                DataSource.RunProc("System_ParamValue_GetAppSetting", ps, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append(dr["ParamValue"].ToString());
                }
                _GetAppSetting = sb.ToString();
                return _GetAppSetting;
            }
        }
    }
}

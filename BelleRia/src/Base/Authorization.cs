/*
 * Works out what the signed-in user may do on one menu page. It reads the MenuRight strings of
 * every role the user holds for the given menu IDs, merges them position by position in
 * MergeRights, and turns the first five positions into flags in SetRights. The whole check runs
 * inside the constructor, so the flags are fixed for the object's lifetime. The public constructor
 * refuses the request when browse is missing, while AuthorizationNoMsg only keeps the flags.
 */
using System;
using System.Data;
using System.Web;
using BelleRia.Ado;

namespace BelleRia.Base
{
    /// <summary>
    /// 页面（菜单）权限：按当前用户的角色读取 System_RoleRight.MenuRight，
    /// MenuRight 每一位为一个权限标志（'1' 有权限）：第1位浏览、第2位新增、第3位修改、第4位删除、第5位打印；
    /// 多个角色的权限取并集。没有浏览权限的页面提示后结束请求（拒绝访问）。
    /// </summary>
    public class Authorization
    {
        /// <summary>没有浏览权限时的提示</summary>
        public const string NoRightMessage = "您没有访问该页面的权限！";

        private readonly string _menuID;
        private bool _read;
        private bool _add;
        private bool _modify;
        private bool _delete;
        private bool _print;

        /// <summary>
        /// 读取当前用户对菜单的权限；没有浏览权限时提示并结束请求
        /// </summary>
        public Authorization(string MenuID)
            : this(MenuID, true)
        {
        }

        /// <summary>
        /// Protected so a subclass can choose whether a missing browse flag ends the request. The
        /// menu ID is stored before Load, and refusal is tested only after every flag has been set.
        /// </summary>
        protected Authorization(string MenuID, bool refuseWithoutRead)
        {
            _menuID = MenuID;
            Load(SystemUsers.UserID, MenuID);
            if (refuseWithoutRead && !_read) Refuse();
        }

        /// <summary>菜单编号</summary>
        public string MenuID { get { return _menuID; } }

        /// <summary>浏览</summary>
        public bool Read { get { return _read; } }

        /// <summary>新增</summary>
        public bool Add { get { return _add; } }

        /// <summary>修改</summary>
        public bool Modify { get { return _modify; } }

        /// <summary>删除</summary>
        public bool Delete { get { return _delete; } }

        /// <summary>打印（导出）</summary>
        public bool Print { get { return _print; } }

        /// <summary>
        /// 把各角色的 MenuRight 合并（按位取或）
        /// </summary>
        public static string MergeRights(DataTable rights)
        {
            // Example: role rows "10100" and "1101" give "11110". The first row widens merged to
            // 1,0,1,0,0; the second sets positions 0, 1 and 3. An empty table gives "".
            char[] merged = new char[0];
            if (rights == null) return string.Empty;
            foreach (DataRow dr in rights.Rows)
            {
                string right = PublicFuction.CNullToStr(dr["MenuRight"]);
                // Widening pads the new positions with '0', so a longer later string never indexes
                // past the end of merged. A shorter string simply leaves the tail unchanged.
                if (right.Length > merged.Length)
                {
                    char[] longer = new char[right.Length];
                    for (int i = 0; i < longer.Length; i++) longer[i] = i < merged.Length ? merged[i] : '0';
                    merged = longer;
                }
                for (int i = 0; i < right.Length; i++)
                {
                    if (right[i] == '1') merged[i] = '1';
                }
            }
            return new string(merged);
        }

        /// <summary>
        /// 按合并后的 MenuRight 设置各权限
        /// </summary>
        protected void SetRights(string menuRight)
        {
            // A null right yields all five flags false, the same result as having no matching role
            // rows.
            menuRight = menuRight ?? string.Empty;
            _read = Flag(menuRight, 0);
            _add = Flag(menuRight, 1);
            _modify = Flag(menuRight, 2);
            _delete = Flag(menuRight, 3);
            _print = Flag(menuRight, 4);
        }

        private static bool Flag(string menuRight, int index)
        {
            // Positions beyond the string count as no right, so "111" grants browse, add and
            // modify only.
            return menuRight.Length > index && menuRight[index] == '1';
        }

        private void Load(long userID, string menuID)
        {
            // 菜单编号也可为单引号括起、逗号分隔的多个菜单（'101000','101009'），权限按各菜单合并
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            // Example: "'101000','101009'" loses its quotes and splits into two IDs bound as
            // @MenuID0 and @MenuID1. A null or empty menu ID still produces one parameter holding
            // "".
            string[] menuIDs = (menuID ?? string.Empty).Replace("'", "").Split(',');
            string inList = "";
            for (int i = 0; i < menuIDs.Length; i++)
            {
                // Only generated parameter names are spliced into the In list; the ID values
                // travel as parameters.
                inList += (i > 0 ? "," : "") + "@MenuID" + i;
                pl.addParameter("@MenuID" + i, SqlDbType.VarChar, 1000, menuIDs[i].Trim());
            }
            string sql = "Select rr.MenuRight From System_RoleUser ru WITH(NOLOCK) \n" +
                "Inner Join System_RoleRight rr WITH(NOLOCK) ON ru.RoleID = rr.RoleID \n" +
                "Where ru.UserID = @UserID And rr.MenuID In (" + inList + ") ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // Rows from all roles and all listed menus merge into a single string, so a right
            // granted by any of them counts.
            SetRights(MergeRights(dt));
        }

        private static void Refuse()
        {
            HttpContext context = HttpContext.Current;
            // Outside a web request there is no page to show the message on, so refusal becomes an
            // exception instead.
            if (context == null) throw new UnauthorizedAccessException(NoRightMessage);
            PublicFuction.PopMsg(NoRightMessage);
            context.Response.End();
        }
    }

    /// <summary>
    /// 页面（菜单）权限，不提示：只读取权限标志，由页面自行决定按钮等的显示
    /// </summary>
    public class AuthorizationNoMsg : Authorization
    {
        public AuthorizationNoMsg(string MenuID)
            : base(MenuID, false)
        {
        }
    }
}

/*
 * Computes the current session user's read and modify rights on page controls from role
 * assignments stored in the database. Rights from several roles combine so that a right granted by
 * any matching row wins. The result is exposed as Read, Modify and a "read|modify" string such as
 * "1|0". The page-and-control constructor queries one control directly. The page-only constructor
 * loads all of the page's rows into Rights once, after which GetControlRights evaluates each
 * control from that table without another query.
 */
using System;
using System.Data;
using System.Web;

namespace BelleRia.Base
{
    public class SystemPageControlRoleRights
    {
        public SystemPageControlRoleRights()
        {
        }

        public SystemPageControlRoleRights(string PageID, string ControlName)
        {
            // With these defaults, a control with no matching rows reports "0|0" here, whereas
            // GetControlRights defaults to "1|1".
            _Read = false;
            _Modify = false;
            _ControlRights = "0|0";
            GetPageControlRoleRights(PageID, ControlName);
        }

        public SystemPageControlRoleRights(string PageID)
        {
            Rights = GetPageControlRoleRights(PageID);
        }

        public DataTable Rights = new DataTable();

        public void GetControlRights(string ControlName)
        {
            // Starts from full rights, so a control absent from Rights, or an empty Rights table,
            // ends up as "1|1".
            _Read = true;
            _Modify = true;
            _ControlRights = "1|1";
            if (Rights != null && Rights.Rows.Count > 0)
            {
                // Single quotes are doubled so that a control name containing a quote still forms
                // a valid DataTable.Select filter; for example, O'Btn becomes
                // ControlName='O''Btn'.
                DataRow[] rr = Rights.Select("ControlName='" + (ControlName ?? string.Empty).Replace("'", "''") + "'");

                bool first = false;
                for (int i = 0; i < rr.Length; i++)
                {
                    DataRow dr = rr[i];

                    // The first row sets both flags, and later rows can only raise a false flag to
                    // true, never lower a true one. Example: rows (read 0, modify 1) then (read 1,
                    // modify 0) give Read true and Modify true.
                    if (first && _Read)
                    {
                    }
                    else
                    {
                        _Read = (dr["ReadRight"].ToString() == "1");
                    }
                    if (first && _Modify)
                    {
                    }
                    else
                    {
                        _Modify = (dr["ModifyRight"].ToString() == "1");
                    }
                    if (!first) first = true;
                }
                _ControlRights = (_Read ? "1" : "0") + "|" + (_Modify ? "1" : "0");
            }
        }

        public void GetPageControlRoleRights(string PageID, string ControlName)
        {
            string sql = " Select a.* from System_PageControlRoleRights a " +
                " inner join System_PageControlItems b on a.PageControlItemsID = b.ID  " +
                " inner join System_RoleUser c on c.RoleID = a.RoleID  " +
                "  inner join System_Users d on c.UserID = d.UserID " +
                " Where b.PageID=@PageID and b.ControlName = @ControlName and d.UserID = @UserID  ";
            ParameterList PL = new ParameterList();
            PL.addParameter("@PageID", System.Data.SqlDbType.VarChar, 0, PageID);
            PL.addParameter("@ControlName", System.Data.SqlDbType.VarChar, 0, ControlName);
            // Requires a UserID in the session; without one, this line throws before any query
            // runs.
            string UserID = HttpContext.Current.Session["UserID"].ToString();
            PL.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);

            DataTable dtRights = new DataTable();
            ReturnCode rc = DataSource.Query(sql, PL, dtRights);
            // If the query fails, the error is shown and the table stays empty, so the flags keep
            // their earlier values.
            if (rc.Code < 0) PublicFuction.PopMsg(rc);

            bool first = false;
            for (int i = 0; i < dtRights.Rows.Count; i++)
            {
                DataRow dr = dtRights.Rows[i];

                if (first && _Read)
                {
                }
                else
                {
                    _Read = (dr["ReadRight"].ToString() == "1");
                }
                if (first && _Modify)
                {
                }
                else
                {
                    _Modify = (dr["ModifyRight"].ToString() == "1");
                }
                if (!first) first = true;
            }
            _ControlRights = (_Read ? "1" : "0") + "|" + (_Modify ? "1" : "0");
        }
        public DataTable GetPageControlRoleRights(string PageID)
        {
            // ControlName is selected alongside the rights columns because GetControlRights
            // filters this table by it.
            string sql = " Select a.*,b.ControlName from System_PageControlRoleRights a " +
                " inner join System_PageControlItems b on a.PageControlItemsID = b.ID  " +
                " inner join System_RoleUser c on c.RoleID = a.RoleID  " +
                "  inner join System_Users d on c.UserID = d.UserID " +
                " Where b.PageID=@PageID and d.UserID = @UserID  ";
            ParameterList PL = new ParameterList();
            PL.addParameter("@PageID", System.Data.SqlDbType.VarChar, 0, PageID);
            string UserID = HttpContext.Current.Session["UserID"].ToString();
            PL.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);

            DataTable dtRights = new DataTable();
            ReturnCode rc = DataSource.Query(sql, PL, dtRights);
            if (rc.Code < 0) PublicFuction.PopMsg(rc);

            return dtRights;
        }

        private bool _Read = false;
        private bool _Modify = false;
        private string _ControlRights = "";

        public bool Read { get { return _Read; } }
        public bool Modify { get { return _Modify; } }
        public string ControlRights { get { return _ControlRights; } }
    }
}

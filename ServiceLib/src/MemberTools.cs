/*
 * Encrypts and decrypts strings with DES into Base64 text, and builds per-session SQL filter
 * fragments that limit an operator to their departments and houses. The instance methods read the
 * user name, department id and user id from the ASP.NET session passed to the constructor, and
 * cache the finished fragments back into that session. GetGrantedDepartments walks the department
 * tree from the session's department id, and GetGrantedRoomsQueryCondition turns the operator's
 * house paths into LIKE conditions. For a super operator both return an empty string.
 */
using System;
using System.Text;
using System.Web.SessionState;
using System.Data;
using BelleRia;
using System.Collections;
using BelleRia.Base;
using System.Web.Security;
using System.IO;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace ServiceLib
{
    /// <summary>
    /// Encode and Decode are static and need no session, but every instance method dereferences
    /// Session, so those methods need the session constructor.
    /// </summary>
    public class MemberTools
    {
        /// <summary>
        /// Set only by the session constructor; holds both the inputs (userName, departmentId,
        /// userId) and the cached filter strings.
        /// </summary>
        private System.Web.SessionState.HttpSessionState Session;
        public MemberTools()
        {
        }

        #region Ctor()
        public MemberTools(HttpSessionState Session)
        {
            this.Session = Session;
        }
        #endregion

        /// <summary>
        /// DES takes an 8-byte key and an 8-byte IV, and both are taken as ASCII bytes, so each
        /// constant must stay exactly eight ASCII characters or CreateEncryptor and CreateDecryptor
        /// throw.
        /// </summary>
        private const string KEY_64 = "CHANGEME";
        private const string IV_64 = "CHANGEIV";
        /// <summary>
        /// Writes the text through a StreamWriter (UTF-8) into a DES CryptoStream with the default
        /// CBC mode and PKCS7 padding, then Base64-encodes the cipher bytes. A 5-byte input pads to
        /// 8 cipher bytes and gives 12 Base64 characters; an 8-byte input pads to 16 and gives 24.
        /// </summary>
        public static string Encode(string data)
        {
            byte[] key = System.Text.Encoding.ASCII.GetBytes(KEY_64);
            byte[] iv = System.Text.Encoding.ASCII.GetBytes(IV_64);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            int i = des.KeySize;
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, iv), CryptoStreamMode.Write);

            StreamWriter sw = new StreamWriter(cs);
            sw.Write(data);
            sw.Flush();
            // The writer must be flushed before FlushFinalBlock, or buffered text would miss the
            // cipher; FlushFinalBlock writes the padded last block.
            cs.FlushFinalBlock();
            sw.Flush();
            // GetBuffer can return a buffer larger than the data written, so only the first Length
            // bytes are encoded.
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
        }

        /// <summary>
        /// Reverses Encode with the same key and IV, and reads the decrypted bytes back as text.
        /// </summary>
        public static string Decode(string data)
        {
            byte[] key = System.Text.Encoding.ASCII.GetBytes(KEY_64);
            byte[] iv = System.Text.Encoding.ASCII.GetBytes(IV_64);
            byte[] buff;
            try
            {
                buff = Convert.FromBase64String(data);
            }
            catch
            {
                // Both null and non-Base64 input end here as null; Base64 text that is not a valid
                // cipher instead throws from ReadToEnd when the padding check fails.
                return null;
            }

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream(buff);
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Read);
            StreamReader sr = new StreamReader(cs);
            return sr.ReadToEnd();
        }

        #region 生成业务权限过滤sql

        /// <summary>
        /// 获取分层的组织机构编码
        /// </summary>
        private void recursionDepartmentID(string DepartmentID, ArrayList GrantedDepartments)
        {
            // Adds the node before its children, giving a depth-first, parent-first list; an id
            // already in the list is not added twice.
            if (GrantedDepartments.IndexOf(DepartmentID) == -1)
            {
                GrantedDepartments.Add(DepartmentID);
            }
            DataTable dtPi = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 0, DepartmentID);
            // Runs one query per visited department to fetch its direct children; a leaf returns
            // no rows and stops the recursion.
            DataSource.Query("select DepartmentID from System_Department  WITH(NOLOCK) where FatherDepartmentID = @DepartmentID", pList, dtPi);

            if (dtPi.Rows.Count == 0)
            {
                return;
            }
            else
            {
                for (int i = 0; i < dtPi.Rows.Count; i++)
                {
                    string DepartmentID_Tmp = dtPi.Rows[i]["DepartmentID"].ToString();
                    recursionDepartmentID(DepartmentID_Tmp, GrantedDepartments);
                }
            }
        }

        /// <summary>
        /// 获取分层的房屋id列表
        /// </summary>
        private void recursionHouseID(int HouseID, ArrayList GrantedHouses)
        {
            // Same walk as the department version, over house ids linked by ParentID; ids are
            // boxed ints, so IndexOf compares them by value.
            if (GrantedHouses.IndexOf(HouseID) == -1)
            {
                GrantedHouses.Add(HouseID);
            }
            DataTable dtPi = new DataTable();
            DataSource.Query("select ID from CRM_HouseInfo  WITH(NOLOCK) where ParentID = " + HouseID, null, dtPi);

            if (dtPi.Rows.Count == 0)
            {
                return;
            }
            else
            {
                for (int i = 0; i < dtPi.Rows.Count; i++)
                {
                    int HouseID_Tmp = PublicFuction.CStrToInt(dtPi.Rows[i]["ID"].ToString());
                    recursionHouseID(HouseID_Tmp, GrantedHouses);
                }
            }
        }

        /// <summary>
        /// 获取当前操作员拥有的部门
        /// </summary>
        public string GetGrantedDepartments()
        {
            string ret = string.Empty;

            #region 取操作员拥有的OU
            // A super operator gets an empty string, meaning no department restriction, and
            // nothing is cached for them.
            if (!IsSuperOperator())
            {
                //先从Session里面取值，如果没有再查表系统里面的数据
                object objValue = Session["GrantedDepartments"];
                // The finished clause is cached under "GrantedDepartments", so the tree is walked
                // only once per session.
                if (objValue == null)
                {
                    string sDepartmentID = PublicFuction.CNullToStr(Session["departmentId"]);
                    ArrayList GrantedDepartments = new ArrayList();
                    // The starting id is always added, even when it is empty, so the list is never
                    // empty.
                    recursionDepartmentID(sDepartmentID, GrantedDepartments);
                    foreach (string s in GrantedDepartments)
                    {
                        // Doubling single quotes keeps each id a valid SQL string literal.
                        ret += "'" + s.Replace("'", "''") + "',";
                    }
                    if (ret.Length > 0)
                    {
                        // Drops the trailing comma and wraps the list: ids "A" and "B" give " in
                        // ('A','B')", which callers append after a column name.
                        ret = " in (" + ret.Substring(0, ret.Length - 1) + ")";
                    }
                    Session["GrantedDepartments"] = ret;
                }
                else
                {
                    ret = objValue.ToString();
                }
            }
            #endregion

            return ret;
        }

        /// <summary>
        /// Returns an empty list for a super operator or for an operator with no rows in
        /// CRM_OperatorHouse.
        /// </summary>
        public ArrayList GetGrantedHouses()
        {
            ArrayList GrantedHouses = new ArrayList();
            if (!IsSuperOperator())
            {
                string sOperateCode = PublicFuction.CNullToStr(Session["userId"]).Trim();
                // Each entry is the row's AncestorID followed by its HouseID and a '|': AncestorID
                // "x|" with HouseID 12 gives "x|12|".
                string strSql = "select AncestorID + Convert(varchar(8),HouseID) + '|' ResID from CRM_OperatorHouse  WITH(NOLOCK) where OperatorCode = @OperatorCode";
                ParameterList pList = new ParameterList();
                pList.addParameter("@OperatorCode", SqlDbType.NVarChar, 0, sOperateCode);
                DataTable dt = new DataTable();
                DataSource.Query(strSql, pList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string s = dt.Rows[j][0].ToString();
                        GrantedHouses.Add(s);
                    }
                }
            }
            return GrantedHouses;
        }
        /// <summary>
        /// 获取房屋管控权限的Sql编辑器
        /// </summary>
        /// <returns></returns>
        public string GetGrantedRoomsQueryCondition()
        {
            string ret = string.Empty;
            // The cached value is checked before any rights lookup, so the condition is built once
            // per session, and an empty result is cached as well.
            object objValue = Session["GrantedRoomsQueryCondition"];
            if (objValue != null)
            {
                ret = objValue.ToString();
            }
            else
            {
                ArrayList GrantedHouses = GetGrantedHouses();
                foreach (string s in GrantedHouses)
                {
                    // The trailing '|' on each path keeps house 12 from matching a path that
                    // continues with house 123; the % then matches that house and everything below
                    // it.
                    ret += "AncestorID like '" + s.Replace("'", "''") + "%' or ";
                }
                if (ret.Length > 0)
                {
                    // Removes the final " or ", which is 4 characters. Callers that combine the
                    // result with other conditions need to wrap it in parentheses, and must treat
                    // an empty string as the case of a super operator or of no houses.
                    ret = ret.Substring(0, ret.Length - 4);
                }
                Session["GrantedRoomsQueryCondition"] = ret;
            }
            return ret;
        }

        /// <summary>
        /// 超级管理员
        /// </summary>
        public bool IsSuperOperator()
        {
            bool IsSuper = false;
            // Only a session user name equal to "admin", ignoring case, counts as super; any other
            // name does not.
            string sUserName = PublicFuction.CNullToStr(Session["userName"]);
            //admin用户即是超级管理员
            if (sUserName.ToLower().Equals("admin"))
            {
                IsSuper = true;
            }
            return IsSuper;
        }
        #endregion
    }
}

/*
 * Reads and writes rows of the Wygl_Tenement_Older table and maps them to OlderEntity objects.
 * Entity saves go through the Wygl_Tenement_Older_Save procedure. It receives every entity field
 * plus the caller's IP text and SystemUsers.UserID. The Hashtable overloads instead build INSERT
 * or UPDATE text from column-name and value pairs. Single reads use a joined select that
 * ConvertEntity turns into an entity. Paged reads and counts run procedures that take a raw
 * condition string. Delete collects the affected customer names first, then deletes, and writes a
 * System_OperationLog entry only after the delete succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Keeps no state between calls; every method builds its own parameter list or SQL text and
    /// hands it to DataSource.
    /// </summary>
    public class Older
    {
        /// <summary>
        /// Passes ID 0 to the save procedure and reads the new key from the first cell of the first
        /// row it returns. If the procedure returns no rows, id is set to 0 while rc still carries
        /// the procedure's result, so callers should check both.
        /// </summary>
        public ReturnCode Insert(OlderEntity older, out Int64 id, string IP)
        {
            ParameterList pl = new ParameterList();
            // Update calls the same procedure with older.ID in this slot instead of 0.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, 0);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, older.PrecinctID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, older.HouseID);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 8, older.CustomerID);
            pl.addParameter("@LivingState", SqlDbType.TinyInt, 1, older.LivingState);
            pl.addParameter("@SelfCare", SqlDbType.TinyInt, 1, older.SelfCare);
            pl.addParameter("@SelfCareReson", SqlDbType.NVarChar, 255, older.SelfCareReson);
            pl.addParameter("@HealthRecord", SqlDbType.TinyInt, 1, older.HealthRecord);
            pl.addParameter("@OlderIdentity", SqlDbType.TinyInt, 1, older.OlderIdentity);
            pl.addParameter("@IsAlive", SqlDbType.TinyInt, 1, older.IsAlive);
            pl.addParameter("@DeathDate", SqlDbType.DateTime, 8, older.DeathDate);
            pl.addParameter("@IsLiveIn", SqlDbType.TinyInt, 1, older.IsLiveIn);
            pl.addParameter("@LiveInDate", SqlDbType.DateTime, 8, older.LiveInDate
                );
            pl.addParameter("@MoveOutDate", SqlDbType.DateTime, 8, older.MoveOutDate);
            pl.addParameter("@ChronicDisease", SqlDbType.NVarChar, 20, older.ChronicDisease);
            pl.addParameter("@Religion", SqlDbType.NVarChar, 50, older.Religion);
            pl.addParameter("@BloodType", SqlDbType.Int, 8, older.BloodType);
            pl.addParameter("@EduLevel", SqlDbType.Int, 8, older.EduLevel);
            pl.addParameter("@VocationID", SqlDbType.Int, 8, older.VocationID);
            pl.addParameter("@Birthday", SqlDbType.DateTime, 8, older.Birthday);
            pl.addParameter("@Gender", SqlDbType.Char, 1, older.Gender);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, older.Remark);

            pl.addParameter("@IsRetire", SqlDbType.Int, 8, older.IsRetire);

            pl.addParameter("@IP", SqlDbType.NVarChar, 50, IP);
            // The acting user is taken from SystemUsers.UserID rather than from the entity, so it
            // must be set before saving.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Older_Save", pl, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// Sends the same named fields as Insert, but with the entity's own ID. It returns the
        /// procedure's result without reading back any rows.
        /// </summary>
        public ReturnCode Update(OlderEntity older, string IP)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, older.ID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, older.PrecinctID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, older.HouseID);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 8, older.CustomerID);
            pl.addParameter("@LivingState", SqlDbType.TinyInt, 1, older.LivingState);
            pl.addParameter("@SelfCare", SqlDbType.TinyInt, 1, older.SelfCare);
            pl.addParameter("@SelfCareReson", SqlDbType.NVarChar, 255, older.SelfCareReson);
            pl.addParameter("@HealthRecord", SqlDbType.TinyInt, 1, older.HealthRecord);
            pl.addParameter("@OlderIdentity", SqlDbType.TinyInt, 1, older.OlderIdentity);
            pl.addParameter("@IsAlive", SqlDbType.TinyInt, 1, older.IsAlive);
            pl.addParameter("@DeathDate", SqlDbType.DateTime, 8, older.DeathDate);
            pl.addParameter("@IsLiveIn", SqlDbType.TinyInt, 1, older.IsLiveIn);
            pl.addParameter("@LiveInDate", SqlDbType.DateTime, 8, older.LiveInDate
                );
            pl.addParameter("@MoveOutDate", SqlDbType.DateTime, 8, older.MoveOutDate);
            pl.addParameter("@ChronicDisease", SqlDbType.NVarChar, 20, older.ChronicDisease);
            pl.addParameter("@Religion", SqlDbType.NVarChar, 50, older.Religion);
            pl.addParameter("@BloodType", SqlDbType.Int, 8, older.BloodType);
            pl.addParameter("@EduLevel", SqlDbType.Int, 8, older.EduLevel);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, older.Remark);
            pl.addParameter("@VocationID", SqlDbType.Int, 8, older.VocationID);
            pl.addParameter("@Birthday", SqlDbType.DateTime, 8, older.Birthday);
            pl.addParameter("@Gender", SqlDbType.Char, 1, older.Gender);
            pl.addParameter("@IsRetire", SqlDbType.Int, 8, older.IsRetire);
            pl.addParameter("@IP", SqlDbType.NVarChar, 50, IP);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Older_Save", pl);
            return rc;

        }

        /// <summary>
        /// Takes a comma-separated ID list and rebuilds it from the pieces that parse as Int64.
        /// Each piece is trimmed and written back in plain number form, so " 5, x,07" becomes
        /// "5,7".
        /// </summary>
        public ReturnCode Delete(string ids, string IP)
        {
            List<string> idList = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                Int64 value;
                if (Int64.TryParse(part.Trim(), out value)) idList.Add(value.ToString());
            }
            // If no piece parses, ids is an empty string and both statements below are built with
            // an empty in() list.
            ids = string.Join(",", idList.ToArray());

            ReturnCode rc = new ReturnCode();
            StringBuilder Sb = new StringBuilder();
            // Names are looked up before the delete, because afterwards the Older rows that link
            // these IDs to customers are gone.
            Sb.AppendLine("select CustomerName from Wygl_Tenement_CustomerInfo where ID in(select CustomerID from Wygl_Tenement_Older where ID in(" + ids + "))");
            DataTable dt = new DataTable();

            DataSource.Query(Sb.ToString(), null, dt);
            string Str = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Builds "A,B," with a trailing comma; the comma is trimmed later, and only when
                // the delete reports success.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Str += PublicFuction.CNullToStr(dt.Rows[i][0])+",";
                }
            }

            rc = DataSource.Execute("Delete from Wygl_Tenement_Older where id in(" + ids + ")", null);
            // The log entry is written only when the delete returns a positive Code. The method
            // then returns the log insert's result rather than the delete's.
            if (rc.Code > 0)
            {
                if (Str.Length > 0) Str = Str.Substring(0, Str.Length - 1);
                // Single quotes in the names are doubled because the names sit inside a quoted SQL
                // literal.
                rc = DataSource.Execute("insert into System_OperationLog(UserID,Summary,OperatorDate,IP)values(" + SystemUsers.UserID + ",'删除了长者["+Str.Replace("'", "''")+"]的信息',GETDATE(),'') ", null);
            }
            return rc;

        }

        /// <summary>
        /// Turns the single ID into the list form used by the string overload.
        /// </summary>
        public ReturnCode Delete(Int64 id, string IP)
        {
            return Delete(id.ToString(), IP);
        }

        /// <summary>
        /// An id with no matching row gives an empty table, and Rows[0] then throws
        /// IndexOutOfRangeException.
        /// </summary>
        public OlderEntity GetEntity(Int64 id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// Each row goes through ConvertEntity, so the procedure's page must carry every column
        /// ConvertEntity reads, such as DepartmentName, Education and Vocation. Otherwise the
        /// DataRow indexer throws.
        /// </summary>
        public List<OlderEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<OlderEntity> olderEntitys = new List<OlderEntity>();
            OlderEntity olderEntity;
            foreach (DataRow dr in dt.Rows)
            {
                olderEntity = ConvertEntity(dr);
                olderEntitys.Add(olderEntity);
            }
            return olderEntitys;
        }

        /// <summary>
        /// Builds an INSERT from the table's entries: each key becomes a bracketed column name and
        /// each value a quoted literal. Column and value lists are filled in the same enumeration,
        /// so they stay aligned by position even though Hashtable order is unspecified.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out Int64 id)
        {
            IDictionaryEnumerator IDE = ht.GetEnumerator();


            StringBuilder sb = new StringBuilder();

            StringBuilder sb_Y = new StringBuilder();
            StringBuilder sb_Z = new StringBuilder();

            while (IDE.MoveNext())
            {
                // Spaces are removed from the key after CStrToSqlStr has processed it.
                sb_Y.Append("[" + PublicFuction.CStrToSqlStr(IDE.Key.ToString()).Replace(" ", "") + "],");

                // Only an exactly empty string becomes NULL here; a value of " " is stored as a
                // quoted space, whereas Update trims first and writes NULL. A null value makes
                // ToString throw.
                if (!IDE.Value.ToString().Equals(string.Empty))
                {
                    sb_Z.Append("'" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
                }
                else
                {
                    sb_Z.Append("Null,");
                }
            }
            // With an empty ht nothing is appended, so Query receives empty text.
            if (sb_Y.Length > 0)
            {
                sb.AppendLine("Insert into Wygl_Tenement_Older ");
                sb.AppendLine("(");
                sb.AppendLine(sb_Y.ToString().Substring(0, sb_Y.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sb_Z.ToString().Substring(0, sb_Z.ToString().Length - 1));
                sb.AppendLine(")");
                // SCOPE_IDENTITY returns the identity created by this insert in the same scope; it
                // is read below as the new id.
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable table = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), null, table);
            // If the query returns no row, Rows[0] throws instead of yielding 0.
            id = PublicFuction.CNullToInt64(table.Rows[0][0]);

            return rc;
        }

        /// <summary>
        /// Sets each key's column to its value on the row with this ID. For example, Remark="it's"
        /// and Religion=" " with id 5 give "[Remark]='it''s',[Religion]=Null where ID=5", with the
        /// pairs in enumeration order.
        /// </summary>
        public ReturnCode Update(Hashtable ht, Int64 id)
        {
            StringBuilder Sb = new StringBuilder();
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            Sb.AppendLine("Update Wygl_Tenement_Older Set");
            // index only records whether the first pair has been written, so every later pair is
            // preceded by a comma.
            int index = 1;
            while (IDE.MoveNext())
            {

                if (index > 1)
                {
                    Sb.Append(",");
                }
                else
                {
                    index++;
                }
                // A closing bracket in a key is doubled so that the bracketed column name stays
                // closed.
                Sb.Append("[" + IDE.Key.ToString().Replace("]", "]]") + "]=");
                if (!IDE.Value.ToString().Trim().Equals(string.Empty))
                {
                    Sb.Append("'" + IDE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    Sb.Append("Null");
                }

            }
            // Sb already holds the Set line, so the where clause is appended in every case; an
            // empty ht leaves "Set" with no pairs.
            if (Sb.Length > 0)
            {
                Sb.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(Sb.ToString(), null);
            return rc;
        }


        /// <summary>
        /// Returns true when no Older row other than the current one has customerID. It returns
        /// true without a query if customerID equals oldCustomerID, and otherwise only when the
        /// count for customerID is 0. When oldCustomerID is -999, it always counts. For example,
        /// IsExist(7, 7) is true at once, and IsExist(7, 3) is true only if no row has CustomerID
        /// 7.
        /// </summary>
        public bool IsExist(Int64 customerID,Int64 oldCustomerID)
        {
            if (oldCustomerID == -999)
            {
                int q = GetByQueryCount(" And A.CustomerID =" + customerID.ToString());
                if (q == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (customerID == oldCustomerID)
                {
                    return true;
                }
                else
                {
                    int q = GetByQueryCount(" And A.CustomerID =" + customerID.ToString());
                    if (q == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            
            
        }
       

        /// <summary>
        /// Returns the first result set of the statistics procedure for the given condition text.
        /// If the procedure returns no result set, Tables[0] throws.
        /// </summary>
        public  DataTable GetOlderStatisticsByQuery( string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("wygl_Tenement_Older_OlderStatistics", pl, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Loads one Older row with display names joined in. Left joins keep the row when related
        /// records are missing, leaving their columns DBNull. A NULL A.IsRetire is reported as 2 in
        /// the first IsRetire column.
        /// </summary>
        private DataTable Get(Int64 id)
        {
            StringBuilder Sb = new StringBuilder();
            
Sb.AppendLine("select C.DepartmentID, C.CustomerName,isnull(A.IsRetire,2) IsRetire ,A.*,B.Gender,B.Birthday,B.ProvinceID,B.CityID,d.VocationID,B.EduLevel,p1.ParamValueName Education, p2.ParamValueName Vocation ,");
// HouseName and PrecinctName both come from CRM_HouseInfo, looked up by HouseID and PrecinctID
// respectively.
Sb.AppendLine("(select HouseName from CRM_HouseInfo with(nolock) where CRM_HouseInfo.ID=A.HouseID)as HouseName,");
Sb.AppendLine("(select HouseName from CRM_HouseInfo with(nolock) where CRM_HouseInfo.ID=A.PrecinctID)as PrecinctName,");
Sb.AppendLine("(select DepartmentName from System_Department with(nolock) where System_Department.ID=C.DepartmentID)as DepartmentName ");
Sb.AppendLine("from Wygl_Tenement_Older A with(nolock)");
Sb.AppendLine("left JOIN Wygl_Tenement_CustomerInfo C with(nolock) ON C.ID=a.CustomerID");
Sb.AppendLine("left JOIN Wygl_Tenement_IndividualInfo B with(nolock) ON B.CustomerID=C.ID");
Sb.AppendLine(" left join CRM_CustomerInvestigate d with(nolock) on d.CustomerID=C.CustomerID ");
// p1 and p2 turn the EduLevel and VocationID codes into display names, each within its own fixed
// parameter type.
Sb.AppendLine("	left join System_ParamValue p1 with(nolock) on p1.ParamValue=b.EduLevel AND P1.ParamTypeID='30250201'");
Sb.AppendLine(" left join System_ParamValue p2 with(nolock) on p2.ParamValue=D.VocationID AND P2.ParamTypeID='1013'");
            // id is an Int64, so the appended text is just a number.
            Sb.AppendLine(" where A.ID=" + id);
            DataTable table = new DataTable();
            DataSource.Query(Sb.ToString(), null, table);
            return table;
        }

        /// <summary>
        /// Numeric and date columns are parsed only when their string form is non-empty.
        /// DBNull.ToString() gives "", so a NULL leaves the entity default: 0 or DateTime.MinValue.
        /// String columns are copied as they are and become "" for NULL. BloodType, VocationID and
        /// EduLevel go through CNullToInt instead.
        /// </summary>
        private OlderEntity ConvertEntity(DataRow dr)
        {
            OlderEntity olderEntity = new OlderEntity();
            if (dr["ID"].ToString() != "")
            {
                olderEntity.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["DepartmentID"].ToString() != "")
            {
                olderEntity.DepartmentID = dr["DepartmentID"].ToString();
            }
            olderEntity.DepartmentName = dr["DepartmentName"].ToString();
            if (dr["PrecinctID"].ToString() != "")
            {
                olderEntity.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            olderEntity.PrecinctName = dr["PrecinctName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                olderEntity.HouseID = Int64.Parse(dr["HouseID"].ToString());
            }
            olderEntity.HouseName = dr["HouseName"].ToString();
            if (dr["CustomerID"].ToString() != "")
            {
                olderEntity.CustomerID = Int64.Parse(dr["CustomerID"].ToString());
            }
            olderEntity.CustomerName = dr["CustomerName"].ToString();
            if (dr["Birthday"].ToString() != "")
            {
                // Dates are converted to text and parsed back under the current culture.
                olderEntity.Birthday = DateTime.Parse(dr["Birthday"].ToString());
            }
            olderEntity.Gender = dr["Gender"].ToString();
            if (dr["LivingState"].ToString() != "")
            {
                olderEntity.LivingState = byte.Parse(dr["LivingState"].ToString());
            }
            if (dr["SelfCare"].ToString() != "")
            {
                olderEntity.SelfCare = byte.Parse(dr["SelfCare"].ToString());
            }
            olderEntity.SelfCareReson = dr["SelfCareReson"].ToString();
            if (dr["HealthRecord"].ToString() != "")
            {
                olderEntity.HealthRecord = byte.Parse(dr["HealthRecord"].ToString());
            }
            if (dr["OlderIdentity"].ToString() != "")
            {
                olderEntity.OlderIdentity = byte.Parse(dr["OlderIdentity"].ToString());
            }
            if (dr["IsAlive"].ToString() != "")
            {
                olderEntity.IsAlive = byte.Parse(dr["IsAlive"].ToString());
            }
            // Rows from Get carry 2 here for a NULL IsRetire, because of the isnull default in
            // that select.
            if (dr["IsRetire"].ToString() != "")
            {
                olderEntity.IsRetire = byte.Parse(dr["IsRetire"].ToString());
            }
            if (dr["DeathDate"].ToString() != "")
            {
                olderEntity.DeathDate = DateTime.Parse(dr["DeathDate"].ToString());
            }
            if (dr["IsLiveIn"].ToString() != "")
            {
                olderEntity.IsLiveIn = byte.Parse(dr["IsLiveIn"].ToString());
            }
            if (dr["LiveInDate"].ToString() != "")
            {
                olderEntity.LiveInDate = DateTime.Parse(dr["LiveInDate"].ToString());
            }
            if (dr["MoveOutDate"].ToString() != "")
            {
                olderEntity.MoveOutDate = DateTime.Parse(dr["MoveOutDate"].ToString());
            }
            olderEntity.ChronicDisease = dr["ChronicDisease"].ToString();
            olderEntity.Remark = dr["Remark"].ToString();
            olderEntity.ProvinceID = dr["ProvinceID"].ToString();
            olderEntity.CityID = dr["CityID"].ToString();
            olderEntity.Religion = dr["Religion"].ToString();
            olderEntity.BloodType = PublicFuction.CNullToInt(dr["BloodType"]);
            olderEntity.VocationID = PublicFuction.CNullToInt(dr["VocationID"]);
            olderEntity.EduLevel = PublicFuction.CNullToInt(dr["EduLevel"]);
            olderEntity.Education = dr["Education"].ToString();
            olderEntity.Vocation = dr["Vocation"].ToString();
            return olderEntity;
        }

        /// <summary>
        /// Expects two result sets from the procedure: the page of rows first, then the total row
        /// count in the first cell of the second. currentPage and pageSize are passed through
        /// unchanged, so page numbering follows the procedure.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Older_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same as the public overload but drops the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        
        /// <summary>
        /// Used by IsExist to count the Older rows that match a condition fragment. The count is
        /// read from the first cell of the first result set.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Older_GetByQueryCount", pl, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}

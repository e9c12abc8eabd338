/*
 * Reads and writes rows of the CRM_RoomInfo table and links houses through CRM_HouseInfo_Relation,
 * converting between database rows and RoomInfoEntity objects. The entity-based methods bind each
 * column as a typed parameter and send fixed SQL through DataSource. The Hashtable overloads
 * instead build the column list and quoted literal values from the table's entries at run time.
 * Every entity read goes through ConvertEntity, and paged lists come from GetByQuery, which
 * returns one page and the total count in a single batch. Batch edits, sales binding and the
 * insert-or-update path are handed to stored procedures, and some negative return codes are turned
 * into user-facing messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace WyglClass.House
{
    /// <summary>
    /// Has no fields. Each call builds its own ParameterList and DataTable, so an instance carries
    /// no state between calls and methods can be called in any order.
    /// </summary>
    public class RoomInfo
    {
        #region 基本操作
        /// <summary>
        /// Sends the INSERT and SELECT SCOPE_IDENTITY() as one batch, so the new row's identity
        /// comes back in the first cell of the result table. All 27 non-ID columns are written from
        /// the entity whether or not the caller set them.
        /// </summary>
        public ReturnCode Insert(RoomInfoEntity roomInfo,out long id)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID",SqlDbType.BigInt,8,(object)roomInfo.HouseID);
            parameterList.addParameter("@BelongFloor",SqlDbType.VarChar,3,(object)roomInfo.BelongFloor);
            parameterList.addParameter("@RoomDetailID",SqlDbType.BigInt,8,(object)roomInfo.RoomDetailID);
            parameterList.addParameter("@HouseType",SqlDbType.VarChar,2,(object)roomInfo.HouseType);
            parameterList.addParameter("@OwnerType",SqlDbType.VarChar,2,(object)roomInfo.OwnerType);
            parameterList.addParameter("@HelpInput",SqlDbType.VarChar,50,(object)roomInfo.HelpInput);
            parameterList.addParameter("@RoomStatus",SqlDbType.Char,10,(object)roomInfo.RoomStatus);
            parameterList.addParameter("@ChargeArea",SqlDbType.Decimal,9,(object)roomInfo.ChargeArea);
            parameterList.addParameter("@FloorSpace",SqlDbType.Decimal,9,(object)roomInfo.FloorSpace);
            parameterList.addParameter("@HouseKind",SqlDbType.VarChar,2,(object)roomInfo.HouseKind);
            parameterList.addParameter("@PrecinctID",SqlDbType.BigInt,8,(object)roomInfo.PrecinctID);
            parameterList.addParameter("@DoupBeginDate",SqlDbType.DateTime,8,(object)roomInfo.DoupBeginDate);
            parameterList.addParameter("@DoupEndDate",SqlDbType.DateTime,8,(object)roomInfo.DoupEndDate);
            parameterList.addParameter("@ChargeAreaSecond",SqlDbType.Decimal,9,(object)roomInfo.ChargeAreaSecond);
            parameterList.addParameter("@RentStatus",SqlDbType.Int,4,(object)roomInfo.RentStatus);
            parameterList.addParameter("@HouseStatus",SqlDbType.Char,10,(object)roomInfo.HouseStatus);
            parameterList.addParameter("@BuildingArea",SqlDbType.Decimal,9,(object)roomInfo.BuildingArea);
            parameterList.addParameter("@HousePrice",SqlDbType.Decimal,9,(object)roomInfo.HousePrice);
            parameterList.addParameter("@GardenArea",SqlDbType.Decimal,9,(object)roomInfo.GardenArea);
            parameterList.addParameter("@GardenPrice",SqlDbType.Decimal,9,(object)roomInfo.GardenPrice);
            parameterList.addParameter("@TotalSum",SqlDbType.Decimal,9,(object)roomInfo.TotalSum);
            parameterList.addParameter("@ApportionArea",SqlDbType.Decimal,9,(object)roomInfo.ApportionArea);
            parameterList.addParameter("@SalesArea",SqlDbType.Decimal,9,(object)roomInfo.SalesArea);
            parameterList.addParameter("@PriceSchemeID",SqlDbType.BigInt,8,(object)roomInfo.PriceSchemeID);
            parameterList.addParameter("@BasementArea",SqlDbType.Decimal,9,(object)roomInfo.BasementArea);
            parameterList.addParameter("@GiftArea",SqlDbType.Decimal,9,(object)roomInfo.GiftArea);
            parameterList.addParameter("@StatsArea",SqlDbType.Decimal,9,(object)roomInfo.StatsArea);

			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Insert into  CRM_RoomInfo(HouseID,BelongFloor,RoomDetailID,HouseType,OwnerType,HelpInput,RoomStatus,ChargeArea,FloorSpace,HouseKind,PrecinctID,DoupBeginDate,DoupEndDate,ChargeAreaSecond,RentStatus,HouseStatus,BuildingArea,HousePrice,GardenArea,GardenPrice,TotalSum,ApportionArea,SalesArea,PriceSchemeID,BasementArea,GiftArea,StatsArea)");
			sb.AppendLine("     values(@HouseID,@BelongFloor,@RoomDetailID,@HouseType,@OwnerType,@HelpInput,@RoomStatus,@ChargeArea,@FloorSpace,@HouseKind,@PrecinctID,@DoupBeginDate,@DoupEndDate,@ChargeAreaSecond,@RentStatus,@HouseStatus,@BuildingArea,@HousePrice,@GardenArea,@GardenPrice,@TotalSum,@ApportionArea,@SalesArea,@PriceSchemeID,@BasementArea,@GiftArea,@StatsArea)");
			// SCOPE_IDENTITY returns the identity made in this batch's own scope, so an insert
			// done by a trigger on another table does not change the returned id.
			sb.AppendLine("select SCOPE_IDENTITY()");

			DataTable dt = new DataTable();
			ReturnCode result = DataSource.Query(sb.ToString(), parameterList, dt);
            // If the query yields no row, id falls back to 0, and the caller has to check the
            // ReturnCode to tell failure apart from success.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }

        /// <summary>
        /// Overwrites every column of the row whose ID equals roomInfo.ID with the entity's current
        /// values. Unlike InsertUpdate, unset dates are not left out here.
        /// </summary>
        public ReturnCode Update(RoomInfoEntity roomInfo)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, (object)roomInfo.ID);
            parameterList.addParameter("@HouseID",SqlDbType.BigInt,8,(object)roomInfo.HouseID);
            parameterList.addParameter("@BelongFloor",SqlDbType.VarChar,3,(object)roomInfo.BelongFloor);
            parameterList.addParameter("@RoomDetailID",SqlDbType.BigInt,8,(object)roomInfo.RoomDetailID);
            parameterList.addParameter("@HouseType",SqlDbType.VarChar,2,(object)roomInfo.HouseType);
            parameterList.addParameter("@OwnerType",SqlDbType.VarChar,2,(object)roomInfo.OwnerType);
            parameterList.addParameter("@HelpInput",SqlDbType.VarChar,50,(object)roomInfo.HelpInput);
            parameterList.addParameter("@RoomStatus",SqlDbType.Char,10,(object)roomInfo.RoomStatus);
            parameterList.addParameter("@ChargeArea",SqlDbType.Decimal,9,(object)roomInfo.ChargeArea);
            parameterList.addParameter("@FloorSpace",SqlDbType.Decimal,9,(object)roomInfo.FloorSpace);
            parameterList.addParameter("@HouseKind",SqlDbType.VarChar,2,(object)roomInfo.HouseKind);
            parameterList.addParameter("@PrecinctID",SqlDbType.BigInt,8,(object)roomInfo.PrecinctID);
            parameterList.addParameter("@DoupBeginDate",SqlDbType.DateTime,8,(object)roomInfo.DoupBeginDate);
            parameterList.addParameter("@DoupEndDate",SqlDbType.DateTime,8,(object)roomInfo.DoupEndDate);
            parameterList.addParameter("@ChargeAreaSecond",SqlDbType.Decimal,9,(object)roomInfo.ChargeAreaSecond);
            parameterList.addParameter("@RentStatus",SqlDbType.Int,4,(object)roomInfo.RentStatus);
            parameterList.addParameter("@HouseStatus",SqlDbType.Char,10,(object)roomInfo.HouseStatus);
            parameterList.addParameter("@BuildingArea",SqlDbType.Decimal,9,(object)roomInfo.BuildingArea);
            parameterList.addParameter("@HousePrice",SqlDbType.Decimal,9,(object)roomInfo.HousePrice);
            parameterList.addParameter("@GardenArea",SqlDbType.Decimal,9,(object)roomInfo.GardenArea);
            parameterList.addParameter("@GardenPrice",SqlDbType.Decimal,9,(object)roomInfo.GardenPrice);
            parameterList.addParameter("@TotalSum",SqlDbType.Decimal,9,(object)roomInfo.TotalSum);
            parameterList.addParameter("@ApportionArea",SqlDbType.Decimal,9,(object)roomInfo.ApportionArea);
            parameterList.addParameter("@SalesArea",SqlDbType.Decimal,9,(object)roomInfo.SalesArea);
            parameterList.addParameter("@PriceSchemeID",SqlDbType.BigInt,8,(object)roomInfo.PriceSchemeID);
            parameterList.addParameter("@BasementArea",SqlDbType.Decimal,9,(object)roomInfo.BasementArea);
            parameterList.addParameter("@GiftArea",SqlDbType.Decimal,9,(object)roomInfo.GiftArea);
            parameterList.addParameter("@StatsArea",SqlDbType.Decimal,9,(object)roomInfo.StatsArea);
            
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update CRM_RoomInfo set HouseID=@HouseID,BelongFloor=@BelongFloor,RoomDetailID=@RoomDetailID,HouseType=@HouseType,OwnerType=@OwnerType,HelpInput=@HelpInput,RoomStatus=@RoomStatus,ChargeArea=@ChargeArea,FloorSpace=@FloorSpace,HouseKind=@HouseKind,PrecinctID=@PrecinctID,DoupBeginDate=@DoupBeginDate,DoupEndDate=@DoupEndDate,ChargeAreaSecond=@ChargeAreaSecond,RentStatus=@RentStatus,HouseStatus=@HouseStatus,BuildingArea=@BuildingArea,HousePrice=@HousePrice,GardenArea=@GardenArea,GardenPrice=@GardenPrice,TotalSum=@TotalSum,ApportionArea=@ApportionArea,SalesArea=@SalesArea,PriceSchemeID=@PriceSchemeID,BasementArea=@BasementArea,GiftArea=@GiftArea,StatsArea=@StatsArea");
			// Without this WHERE clause the SET would apply to every row in the table, so the @ID
			// parameter added first is essential.
			sb.AppendLine("where ID=@ID");
			ReturnCode result = DataSource.Execute(sb.ToString(), parameterList);
			return result;
		}

        public ReturnCode Delete(string ids)
        {
            ReturnCode result = new ReturnCode();
            string[] parts = (ids ?? "").Split(',');
            ParameterList parameterList = new ParameterList();
            StringBuilder sbIn = new StringBuilder();
            for (int i = 0; i < parts.Length; i++)
            {
                // A comma goes before every placeholder except the first, so the IN list has no
                // trailing separator.
                if (i > 0)
                {
                    sbIn.Append(",");
                }
                sbIn.Append("@ID" + i);
                parameterList.addParameter("@ID" + i, SqlDbType.BigInt, 8, (object)parts[i].Trim());
            }
            result = DataSource.Execute("Delete from CRM_RoomInfo where id in(" + sbIn.ToString() + ")", parameterList);
            return result;
        }

        public ReturnCode Delete(long id)
        {
            // Converts the id to text so the single-id case reuses the list path as a one-item
            // list.
            return Delete(id.ToString());
        }

        /// <summary>
        /// Expects a row with this ID to exist. Get returns an empty table otherwise, and indexing
        /// Rows[0] then throws.
        /// </summary>
        public RoomInfoEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// Returns an entity only when exactly one room row has this HouseID. Both zero and several
        /// matches give null.
        /// </summary>
        public RoomInfoEntity GetEntityByHouseID(long houseid)
        {
            string sql = "select * from CRM_RoomInfo WITH(NOLOCK) where HouseID= " + houseid;
            DataTable entity = new DataTable();
            DataSource.Query(sql, null, entity);
            if (entity.Rows.Count == 1){
                return ConvertEntity(entity.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// totalCount is the number of rows matching the condition across all pages, not the length
        /// of the returned list.
        /// </summary>
        public List<RoomInfoEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<RoomInfoEntity> list = new List<RoomInfoEntity>();
            RoomInfoEntity roomInfo;
            foreach (DataRow dr in dt.Rows)
            {
                roomInfo = ConvertEntity(dr);
                list.Add(roomInfo);
            }
            return list;
        }

        /// <summary>
        /// Builds an INSERT from the table's entries: each key becomes a bracketed column name and
        /// each value a quoted literal, in the order the Hashtable enumerates them. Keys and values
        /// are read in the same pass, so the column list and value list stay aligned.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            StringBuilder sbInsert = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (IDE.MoveNext())
            {
                // Spaces are removed and every ']' is doubled so the key stays inside its [ ]
                // delimiter. For example, a key "Sales Area" becomes [SalesArea].
                sbKey.Append("[" + PublicFuction.CStrToSqlStr(IDE.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty-string value is written as SQL Null. A value that is only whitespace
                // does not count as empty here, unlike in the Hashtable Update.
                if (!IDE.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            if (sbKey.Length > 0)
            {
                sbInsert.AppendLine("Insert into CRM_RoomInfo ");
                sbInsert.AppendLine("(");
                // Each key and value was appended with a trailing comma, so the last character is
                // cut off before the list is closed.
                sbInsert.AppendLine(sbKey.ToString().Substring(0, sbKey.ToString().Length - 1));
                sbInsert.AppendLine(")");
                sbInsert.AppendLine("values");
                sbInsert.AppendLine("(");
                sbInsert.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbInsert.AppendLine(")");
                sbInsert.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sbInsert.ToString(), null, dt);
            // Reads the identity from the SELECT SCOPE_IDENTITY() at the end of the batch.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return result;
        }

        /// <summary>
        /// Builds "Update CRM_RoomInfo Set [key]='value',..." from the table's entries and limits
        /// it to the row with this ID. Only the columns named as keys change.
        /// </summary>
        public ReturnCode Update(Hashtable ht,long id)
        {
            StringBuilder sbUpdate = new StringBuilder();
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            sbUpdate.AppendLine("Update CRM_RoomInfo Set");
            // i only serves as a first-pass flag: the first entry raises it to 2 without a comma,
            // and every later entry gets a leading comma.
            int i = 1;
            while (IDE.MoveNext())
            {
                if (i > 1)
                {
                    sbUpdate.Append(",");
                }
                else
                {
                    i++;
                }
                sbUpdate.Append("[" + IDE.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for this emptiness test, so whitespace-only values
                // become Null while other values are stored untrimmed, with single quotes doubled.
                if (!IDE.Value.ToString().Trim().Equals(""))
                {
                    sbUpdate.Append("'" + IDE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbUpdate.Append("Null");
                }
            }
            if (sbUpdate.Length > 0)
            {
                // Appended after the last assignment, so the statement ends with the row filter on
                // ID.
                sbUpdate.AppendLine(" where ID=" + id );
            }
            ReturnCode result = DataSource.Execute(sbUpdate.ToString(), null);
            return result;
        }

        /// <summary>
        /// Runs the procedure and returns its result set directly; the ReturnCode from RunProc is
        /// not passed back to the caller.
        /// </summary>
        public DataTable GetBatchUpdateSalesArea(long houseID, long userID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.RunProc("House_House_GetBatchUpdateSalesArea", parameterList, dt);
            return dt;
        }

        /// <summary>
        /// saveStr is passed as NVarChar with size -1, which ADO.NET treats as nvarchar(max), so
        /// the string's length is not capped on the client side.
        /// </summary>
        public ReturnCode SaveBatchUpdateSalesArea(long houseID, long userID, string saveStr)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.RunProc("House_House_SaveBatchUpdateSalesArea", parameterList, dt);
            // On code -100 the procedure's message is taken from the first cell of its result and
            // put in Summary. Other codes keep the Summary that RunProc set.
            if (result.Code == -100 && dt != null)
            {
                result.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// Same pattern as GetBatchUpdateSalesArea, but for the house short-name batch procedure.
        /// </summary>
        public DataTable GetBatchUpdateHouseShortName(long houseID, long userID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.RunProc("House_House_GetBatchUpdateHouseShortName", parameterList, dt);
            return dt;
        }

        /// <summary>
        /// Same pattern as SaveBatchUpdateSalesArea: a -100 code takes its message from the
        /// procedure's first result cell.
        /// </summary>
        public ReturnCode SaveBatchUpdateHouseShortName(long houseID, long userID, string saveStr)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.RunProc("House_House_SaveBatchUpdateHouseShortName", parameterList, dt);
            if (result.Code == -100 && dt != null)
            {
                result.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Returns every column of the room whose Id matches, or an empty table when none does.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.* from CRM_RoomInfo a ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Maps a CRM_RoomInfo row onto a new entity. Every column read here must exist in the row,
        /// because DataRow throws on an unknown column name.
        /// </summary>
        private RoomInfoEntity ConvertEntity(DataRow dr)
        {
            RoomInfoEntity roomInfo = new RoomInfoEntity();
            // DBNull.ToString() gives "", so a NULL column leaves the property at its default
            // instead of being parsed. The same test guards each numeric and date column below.
            if (dr["ID"].ToString() != "")
            {
                roomInfo.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                roomInfo.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            // String columns are copied with ToString(), so NULL arrives as an empty string rather
            // than null.
            roomInfo.BelongFloor = dr["BelongFloor"].ToString();
            if (dr["RoomDetailID"].ToString() != "")
            {
                roomInfo.RoomDetailID = long.Parse(dr["RoomDetailID"].ToString());
            }
            roomInfo.HouseType = dr["HouseType"].ToString();
            roomInfo.OwnerType = dr["OwnerType"].ToString();
            roomInfo.HelpInput = dr["HelpInput"].ToString();
            roomInfo.RoomStatus = dr["RoomStatus"].ToString();
            if (dr["ChargeArea"].ToString() != "")
            {
                roomInfo.ChargeArea = decimal.Parse(dr["ChargeArea"].ToString());
            }
            if (dr["FloorSpace"].ToString() != "")
            {
                roomInfo.FloorSpace = decimal.Parse(dr["FloorSpace"].ToString());
            }
            roomInfo.HouseKind = dr["HouseKind"].ToString();
            if (dr["PrecinctID"].ToString() != "")
            {
                roomInfo.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["DoupBeginDate"].ToString() != "")
            {
                // Parses the text form of the date with the current culture, the same culture that
                // produced it in ToString().
                roomInfo.DoupBeginDate = DateTime.Parse(dr["DoupBeginDate"].ToString());
            }
            if (dr["DoupEndDate"].ToString() != "")
            {
                roomInfo.DoupEndDate = DateTime.Parse(dr["DoupEndDate"].ToString());
            }
            if (dr["ChargeAreaSecond"].ToString() != "")
            {
                roomInfo.ChargeAreaSecond = decimal.Parse(dr["ChargeAreaSecond"].ToString());
            }
            if (dr["RentStatus"].ToString() != "")
            {
                roomInfo.RentStatus = int.Parse(dr["RentStatus"].ToString());
            }
            roomInfo.HouseStatus = dr["HouseStatus"].ToString();
            if (dr["BuildingArea"].ToString() != "")
            {
                roomInfo.BuildingArea = decimal.Parse(dr["BuildingArea"].ToString());
            }
            if (dr["HousePrice"].ToString() != "")
            {
                roomInfo.HousePrice = decimal.Parse(dr["HousePrice"].ToString());
            }
            if (dr["GardenArea"].ToString() != "")
            {
                roomInfo.GardenArea = decimal.Parse(dr["GardenArea"].ToString());
            }
            if (dr["GardenPrice"].ToString() != "")
            {
                roomInfo.GardenPrice = decimal.Parse(dr["GardenPrice"].ToString());
            }
            if (dr["TotalSum"].ToString() != "")
            {
                roomInfo.TotalSum = decimal.Parse(dr["TotalSum"].ToString());
            }
            if (dr["ApportionArea"].ToString() != "")
            {
                roomInfo.ApportionArea = decimal.Parse(dr["ApportionArea"].ToString());
            }
            if (dr["SalesArea"].ToString() != "")
            {
                roomInfo.SalesArea = decimal.Parse(dr["SalesArea"].ToString());
            }
            if (dr["PriceSchemeID"].ToString() != "")
            {
                roomInfo.PriceSchemeID = long.Parse(dr["PriceSchemeID"].ToString());
            }
            if (dr["BasementArea"].ToString() != "")
            {
                roomInfo.BasementArea = decimal.Parse(dr["BasementArea"].ToString());
            }
            if (dr["GiftArea"].ToString() != "")
            {
                roomInfo.GiftArea = decimal.Parse(dr["GiftArea"].ToString());
            }
            // Unlike the other columns, StatsArea is also checked against null before its text is
            // tested.
            if (dr["StatsArea"] != null && dr["StatsArea"].ToString() != "")
            {
                roomInfo.StatsArea = decimal.Parse(dr["StatsArea"].ToString());
            }
            return roomInfo;
        }
        /// <summary>
        /// Returns one page of rows, using a zero-based currentPage. For example, with pageSize 20
        /// and currentPage 2, rows 41 through 60 are selected. An empty orderby falls back to
        /// newest ID first.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            // row_number numbers the filtered rows in the requested order, and the outer BETWEEN
            // picks the page window from those numbers.
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from CRM_RoomInfo a");
            // condition is appended directly after "where 1=1 ", so a non-empty condition has to
            // start with its own connector, such as " and a.HouseID=5". An empty condition selects
            // all rows.
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sb.AppendLine("");
            // A second statement counts the same filtered set, so one round trip fills two tables.
            sb.AppendLine("select COUNT(*) from CRM_RoomInfo a");
            sb.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            // Tables[1] is the COUNT result of the second statement, and Tables[0] is the page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same paging query as the overload above, but without the count statement, so the DataSet
        /// holds only the page.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from CRM_RoomInfo a");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sb.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Counts rows matching condition, which follows the same " and ..." prefix rule as
        /// GetByQuery.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select COUNT(*) from CRM_RoomInfo a");
            sb.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Passes the whole entity, plus the acting user and the two pre-sale price fields, to a
        /// procedure that chooses between insert and update on its own side.
        /// </summary>
        public ReturnCode InsertUpdate(RoomInfoEntity roomInfo, long userID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID",SqlDbType.BigInt,8,(object)roomInfo.ID);
            parameterList.addParameter("@HouseID",SqlDbType.BigInt,8,(object)roomInfo.HouseID);
            parameterList.addParameter("@BelongFloor",SqlDbType.VarChar,3,(object)roomInfo.BelongFloor);
            parameterList.addParameter("@RoomDetailID",SqlDbType.BigInt,8,(object)roomInfo.RoomDetailID);
            parameterList.addParameter("@HouseType",SqlDbType.VarChar,2,(object)roomInfo.HouseType);
            parameterList.addParameter("@OwnerType",SqlDbType.VarChar,2,(object)roomInfo.OwnerType);
            parameterList.addParameter("@HelpInput",SqlDbType.VarChar,50,(object)roomInfo.HelpInput);
            parameterList.addParameter("@RoomStatus",SqlDbType.Char,10,(object)roomInfo.RoomStatus);
            parameterList.addParameter("@ChargeArea",SqlDbType.Decimal,9,(object)roomInfo.ChargeArea);
            parameterList.addParameter("@FloorSpace",SqlDbType.Decimal,9,(object)roomInfo.FloorSpace);
            parameterList.addParameter("@HouseKind",SqlDbType.VarChar,2,(object)roomInfo.HouseKind);
            parameterList.addParameter("@PrecinctID",SqlDbType.BigInt,8,(object)roomInfo.PrecinctID);

            // new DateTime() is DateTime.MinValue. A date still at that value counts as unset, so
            // its parameter is left out of the procedure call entirely.
            DateTime dt = new DateTime();
            if (roomInfo.DoupBeginDate != dt)
                parameterList.addParameter("@DoupBeginDate", SqlDbType.DateTime, 8, (object)roomInfo.DoupBeginDate);
            if (roomInfo.DoupEndDate != dt)
                parameterList.addParameter("@DoupEndDate", SqlDbType.DateTime, 8, (object)roomInfo.DoupEndDate);
            
            parameterList.addParameter("@ChargeAreaSecond",SqlDbType.Decimal,9,(object)roomInfo.ChargeAreaSecond);
            parameterList.addParameter("@RentStatus",SqlDbType.Int,4,(object)roomInfo.RentStatus);
            parameterList.addParameter("@HouseStatus",SqlDbType.Char,10,(object)roomInfo.HouseStatus);
            parameterList.addParameter("@BuildingArea",SqlDbType.Decimal,9,(object)roomInfo.BuildingArea);
            parameterList.addParameter("@HousePrice",SqlDbType.Decimal,9,(object)roomInfo.HousePrice);
            parameterList.addParameter("@GardenArea",SqlDbType.Decimal,9,(object)roomInfo.GardenArea);
            parameterList.addParameter("@GardenPrice",SqlDbType.Decimal,9,(object)roomInfo.GardenPrice);
            parameterList.addParameter("@TotalSum",SqlDbType.Decimal,9,(object)roomInfo.TotalSum);
            parameterList.addParameter("@ApportionArea",SqlDbType.Decimal,9,(object)roomInfo.ApportionArea);
            parameterList.addParameter("@SalesArea",SqlDbType.Decimal,9,(object)roomInfo.SalesArea);
            parameterList.addParameter("@PriceSchemeID",SqlDbType.BigInt,8,(object)roomInfo.PriceSchemeID);
            parameterList.addParameter("@BasementArea",SqlDbType.Decimal,9,(object)roomInfo.BasementArea);
            parameterList.addParameter("@GiftArea",SqlDbType.Decimal,9,(object)roomInfo.GiftArea);
            parameterList.addParameter("@StatsArea",SqlDbType.Decimal,9,(object)roomInfo.StatsArea);
            // These three parameters are the only ones here that Insert and Update do not send.
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, (object)userID);
            parameterList.addParameter("@PreSalePrice", SqlDbType.Decimal, 9, (object)roomInfo.PreSalePrice);
            parameterList.addParameter("@PreSaleTotalPrice", SqlDbType.Decimal, 9, (object)roomInfo.PreSaleTotalPrice);

            return DataSource.RunProc("House_House_RoomInfoUpdateInsert", parameterList);
        }

        /// <summary>
        /// Passes the house id to a procedure that recalculates ordering for that house; nothing is
        /// read back except the ReturnCode.
        /// </summary>
        public ReturnCode UpdateOrderID(long houseID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, (object)houseID);
            ReturnCode result = DataSource.RunProc("Crm_houseInfo_UpdateOrderID",parameterList);
            return result;
        }

        /// <summary>
        /// Returns the procedure's result set for the house; the ReturnCode is dropped.
        /// </summary>
        public DataTable SalesRelationHouseGet(long houseID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, (object)houseID);
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.RunProc("CRM_RoomInfo_SalesRelationHouseGet",parameterList,dt);
            return dt;
        }

        /// <summary>
        /// Asks the procedure whether houseID may be bound to the new main house, and turns its
        /// rejection codes into messages. -9010: the main house must be in a "not yet for sale" or
        /// "unsold" state; -9020: the sales status differs from the main house; -9030: the project
        /// differs; -9040: the house is already bound. Any other code keeps RunProc's Summary.
        /// </summary>
        public ReturnCode SalesRelationHouseValidte(long newMainHouseID, long orgMainhouseID, long houseID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@NewMainHouseID", SqlDbType.BigInt, 8, (object)newMainHouseID);
            parameterList.addParameter("@OrgMainhouseID", SqlDbType.BigInt, 8, (object)orgMainhouseID);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, (object)houseID);
            ReturnCode ret = DataSource.RunProc("CRM_RoomInfo_SalesRelationHouseValidte",parameterList);
            if (ret.Code == -9010) ret.Summary = "仅当主房产的销售状态为[暂不可售]或[未售]，才允许绑定房产";
            else if (ret.Code == -9020) ret.Summary = "与主房产销售状态不一致，不允许绑定房产";
            else if (ret.Code == -9030) ret.Summary = "与主房产所在项目不一致，不允许绑定房产";
            else if (ret.Code == -9040) ret.Summary = "该房产已经绑定，不允许多次绑定";

            return ret;
        }

        /// <summary>
        /// Same code-to-message mapping as the validation call, except that -9010 here means fewer
        /// than two houses were submitted for binding. saveStr is limited to 4000 characters by its
        /// parameter size.
        /// </summary>
        public ReturnCode SalesRelationHouseSave(long newMainHouseID, long orgMainhouseID, string saveStr)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@newMainHouseID", SqlDbType.BigInt, 8, (object)newMainHouseID);
            parameterList.addParameter("@orgMainhouseID", SqlDbType.BigInt, 8, (object)orgMainhouseID);
            parameterList.addParameter("@SaveStr", SqlDbType.NVarChar, 4000, (object)saveStr);
            ReturnCode ret = DataSource.RunProc("CRM_RoomInfo_SalesRelationHouseSave", parameterList);
            if (ret.Code == -9010) ret.Summary = "绑定房产必须有两套或两套以上房产";
            else if (ret.Code == -9020) ret.Summary = "与主房产销售状态不一致，不允许绑定房产";
            else if (ret.Code == -9030) ret.Summary = "与主房产所在项目不一致，不允许绑定房产";
            else if (ret.Code == -9040) ret.Summary = "该房产已经绑定，不允许多次绑定";
            return ret;
        }

        /// <summary>
        /// Records relationhouseID as a sub-house of houseID and returns the new relation row id.
        /// On success, Code is 100 and Summary is that id as text. On rejection, Code is -100 and
        /// relationID is -100.
        /// </summary>
        public ReturnCode SetHouseRelation(long houseID, long relationhouseID, out long relationID)
        {
            relationID = 0;
            StringBuilder sb = new StringBuilder();
            // Rejects the pair when the candidate is already a sub-house of a different main
            // house, or is itself a main house. A candidate already under this same main house
            // passes the check.
            sb.AppendLine("IF EXISTS(SELECT 1 FROM CRM_HouseInfo_Relation WITH(NOLOCK) WHERE (SubHouseID=@RelationhouseID AND MainHouseID != @HouseID) OR MainHouseID=@RelationhouseID)");
            sb.AppendLine("BEGIN");
            // A negative sentinel in the single result cell is how rejection is told apart from a
            // new identity, which is positive.
            sb.AppendLine("     SELECT -100");
            sb.AppendLine("END");
            sb.AppendLine("ELSE");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     INSERT INTO CRM_HouseInfo_Relation(MainHouseID,SubHouseID)");
            sb.AppendLine("     Select @HouseID,@RelationhouseID ");
            sb.AppendLine("     SELECT SCOPE_IDENTITY()");
            sb.AppendLine("END");


            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseID);
            parameterList.addParameter("@RelationhouseID", System.Data.SqlDbType.BigInt, 0, relationhouseID);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sb.ToString(), parameterList,dt);
            // If the batch returns no row, result stays as DataSource.Query set it and relationID
            // stays 0.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    relationID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                    if (relationID < 0)
                    {
                        result.Code = -100;
                        result.Summary = "该房号已关联了其他房号!";                        
                    }
                    else
                    {
                        result.Code = 100;
                        result.Summary = relationID.ToString();
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Removes one relation row by its own ID; neither house record is touched.
        /// </summary>
        public ReturnCode DeleteHouseRelation(long relationID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("DELETE FROM CRM_HouseInfo_Relation WHERE ID = @RelationID");


            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@RelationID", System.Data.SqlDbType.BigInt, 0, relationID);
            return DataSource.Execute(sb.ToString(), parameterList);
        }

        /// <summary>
        /// Lists both directions of a house's links. Rows where the house is the main give its
        /// sub-houses with Relation 0, and rows where it is a sub give its main house with Relation
        /// 1. The combined list is sorted by the linked house's OrderStr.
        /// </summary>
        public DataTable GetHouseRelation(long houseID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT d.RelationID,d.HouseID,d.HouseName,d.Relation FROM(");
            sb.AppendLine("SELECT a.ID AS RelationID,a.SubHouseID AS HouseID,b.HouseName,0 AS Relation,b.OrderStr");
            sb.AppendLine("FROM CRM_HouseInfo_Relation a WITH(NOLOCK) ");
            sb.AppendLine("LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.SubHouseID=b.ID");
            // Only the main-side branch drops relation rows whose SubHouseID is NULL or 0. The
            // LEFT JOIN keeps a relation even when the linked house record is missing, with a NULL
            // HouseName.
            sb.AppendLine("WHERE ISNULL(a.SubHouseID,0)>0 AND a.MainHouseID=@HouseID");
            sb.AppendLine("UNION ALL");
            sb.AppendLine("SELECT a.ID AS RelationID,a.MainHouseID AS HouseID,b.HouseName,1 AS Relation,b.OrderStr");
            sb.AppendLine("FROM CRM_HouseInfo_Relation a WITH(NOLOCK) ");
            sb.AppendLine("LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.MainHouseID=b.ID");
            sb.AppendLine("WHERE a.SubHouseID=@HouseID");
            sb.AppendLine(") d ORDER BY d.OrderStr");

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseID);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), parameterList, dt);
            return dt;
        }
    }
}

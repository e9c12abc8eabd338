/*
 * Reads and writes patrol points in UnderTake_Point and their links to check items in
 * UnderTake_PointItem, all through DataSource. Entity-based Insert and Update hand fixed
 * parameters to stored procedures. The Hashtable-based Insert and Update build column lists from
 * key/value pairs. The point and point-item methods edit the link table, and UpdatePointInfo picks
 * one of them from two lookups on the point name and the item's current links. Comma-separated id
 * strings go through ToIdList before being placed into IN lists, and readers return DataTables,
 * with GetEntity mapping a single row through ConvertEntity.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Holds no state; each call builds its own SQL and parameters and returns the DataSource
    /// result.
    /// </summary>
    public class UnderTakePoint
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="underTakePoint"></param>
        /// <returns></returns>
        public ReturnCode Insert(UnderTakePointEntity underTakePoint)
        {
            // No ID is sent because the procedure creates the row; the sizes given here (50 and
            // 1000 characters) are the lengths the parameters are declared with.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakePoint.PrecinctID);
            parameterList.addParameter("@IsExamin", SqlDbType.BigInt, 8, underTakePoint.IsExamin);
            parameterList.addParameter("@PointName", SqlDbType.NVarChar, 50, underTakePoint.PointName);
            parameterList.addParameter("@PointAddr", SqlDbType.NVarChar, 50, underTakePoint.PointAddr);
            parameterList.addParameter("@NewsaveStr", SqlDbType.NVarChar, 1000, underTakePoint.NewsaveStr);
            parameterList.addParameter("@OldsaveStr", SqlDbType.NVarChar, 1000, underTakePoint.OldsaveStr);
            parameterList.addParameter("@PointType", SqlDbType.Int, 4, underTakePoint.PointType);
            parameterList.addParameter("@PointStatus", SqlDbType.Int, 4, underTakePoint.PointStatus);
            ReturnCode returnCode = DataSource.RunProc("UnderTake_Point_Save", parameterList);
            return returnCode;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="underTakePoint"></param>
        /// <returns></returns>
        public ReturnCode Update(UnderTakePointEntity underTakePoint)
        {
            ParameterList parameterList = new ParameterList();
            // Same parameter set as the entity-based Insert plus @ID, which picks the row the
            // procedure updates.
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, underTakePoint.ID);
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakePoint.PrecinctID);
            parameterList.addParameter("@IsExamin", SqlDbType.BigInt, 8, underTakePoint.IsExamin);
            parameterList.addParameter("@PointName", SqlDbType.NVarChar, 50, underTakePoint.PointName);
            parameterList.addParameter("@PointAddr", SqlDbType.NVarChar, 50, underTakePoint.PointAddr);
            parameterList.addParameter("@NewsaveStr", SqlDbType.NVarChar, 1000, underTakePoint.NewsaveStr);
            parameterList.addParameter("@OldsaveStr", SqlDbType.NVarChar, 1000, underTakePoint.OldsaveStr);
            parameterList.addParameter("@PointType", SqlDbType.Int, 4, underTakePoint.PointType);
            parameterList.addParameter("@PointStatus", SqlDbType.Int, 4, underTakePoint.PointStatus);
            ReturnCode returnCode = DataSource.RunProc("UnderTake_Point_Update", parameterList);
            return returnCode;
        }

        /// <summary>
        /// 巡更点位新增
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="PointName"></param>
        /// <param name="PointAddr"></param>
        /// <param name="PItemID"></param>
        /// <param name="ItemID"></param>
        /// <returns></returns>
        public ReturnCode InsertPoint(int PrecinctID, string PointName, string PointAddr, string PItemID, long ItemID)
        {
            // The new point's id is taken with SCOPE_IDENTITY into @PointID inside the same batch,
            // so the link statement appended below can use it; PrecinctID is an int and is
            // formatted straight into the text.
            string str = string.Format(@"declare @PointID int;
                           insert into UnderTake_Point(PrecinctID,PointName,PointAddr)
                           values ({0},@PointName,@PointAddr);set @PointID=SCOPE_IDENTITY();"
                           , PrecinctID);
            // Any PItemID other than "0" re-points every existing link row of ItemID to the new
            // point; "0" adds a new link row instead, e.g. ItemID 15 gives a row (newPointID, 15).
            if (PItemID != "0")
            {
                str += string.Format(@"update UnderTake_PointItem set PointID=@PointID 
                         where ItemID={0} ;", ItemID);
            }
            else
            {
                str += string.Format(@"insert into UnderTake_PointItem(PointID,ItemID) values(@PointID,{0}) ;", ItemID);
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName);
            pl.addParameter("@PointAddr", SqlDbType.NVarChar, 50, PointAddr);
            // The insert and the link statement run as one batch in a single Execute call, so
            // @PointID is still in scope.
            ReturnCode code = DataSource.Execute(str.ToString(), pl);
            return code;
        }

        /// <summary>
        /// 巡更点位修改
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="PointName"></param>
        /// <param name="PointAddr"></param>
        /// <returns></returns>
        public ReturnCode UpdatePoint(string ID, string PointName, string PointAddr)
        {
            // ID is bound as NVarChar and compared against the ID column, so it must hold a
            // numeric id.
            string str = @"update UnderTake_Point set PointName=@PointName,PointAddr=@PointAddr
                           where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.NVarChar, 50, ID);
            pl.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName);
            pl.addParameter("@PointAddr", SqlDbType.NVarChar, 50, PointAddr);
            ReturnCode code = DataSource.Execute(str.ToString(), pl);
            return code;
        }

        /// <summary>
        /// 巡更点位项点新增
        /// </summary>
        /// <param name="ItemID"></param>
        /// <param name="PointID"></param>
        /// <returns></returns>
        public ReturnCode InsertPointItem(long ItemID,string PointID)
        {
            ReturnCode code = new ReturnCode();
            // ItemID is a long and is concatenated into the text, while PointID is bound as a
            // parameter.
            string sql = "Insert into UnderTake_PointItem(PointID,ItemID) values(@PointID,"
                              + ItemID + ") ;";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PointID", SqlDbType.NVarChar, 50, PointID);
            code = DataSource.Execute(sql.ToString(), pl);
            return code;
        }

        /// <summary>
        /// 巡更点位项点修改
        /// </summary>
        /// <param name="ItemID"></param>
        /// <param name="PointID"></param>
        /// <returns></returns>
        public ReturnCode UpdatePointItem(long ItemID, string PointID)
        {
            // Every link row with this ItemID is moved to PointID, not just one row.
            string str = string.Format(@"update UnderTake_PointItem set PointID=@PointID
                         where ItemID={0} ;", ItemID);
            ParameterList pl = new ParameterList();
            pl.addParameter("@PointID", SqlDbType.NVarChar, 50, PointID);
            ReturnCode code = DataSource.Execute(str.ToString(), pl);
            return code;
        }

        /// <summary>
        /// 巡更点位删除
        /// </summary>
        /// <param name="CpointID"></param>
        /// <returns></returns>
        public ReturnCode DeletePoint(string CpointID)
        {
            // Only point rows are removed; link rows in UnderTake_PointItem that refer to them are
            // left as they are. The list needs at least one numeric id for the IN clause to have
            // content.
            string str = "delete UnderTake_Point where ID in (" + ToIdList(CpointID) + ")";
            ReturnCode code = DataSource.Execute(str.ToString(), null);
            return code;
        }

        /// <summary>
        /// 巡更点位项点删除
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode DeletePointItem(string IDs)
        {
            // Matches on ItemID rather than on the link row's own ID, so all links of the listed
            // items are removed.
            string str = "delete UnderTake_PointItem where ItemID in (" + ToIdList(IDs) + ")";
            ReturnCode code = DataSource.Execute(str.ToString(), null);
            return code;
        }

        /// <summary>
        /// 返回勾选绑定情况
        /// </summary>
        /// <param name="ItemID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="PointName"></param>
        /// <param name="PointAddr"></param>
        /// <returns></returns>
        public ReturnCode UpdatePointInfo(long ItemID, int PrecinctID, string PointName,string PointAddr)
        {
            // First lookup: points in the same precinct with exactly this name; Count is the
            // number found, and only the first row is used later.
            string str = "select * from UnderTake_Point with(nolock) where PrecinctID=" + PrecinctID + " and PointName=@PointName";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName);
            DataTable dt = new DataTable();
            DataSource.Query(str, pl, dt);
            int Count = (dt==null?0:dt.Rows.Count);
            // Second lookup: the item's current links joined to points that still exist, with PID
            // being the linked point's id; Count1 is 0, 1 or more.
            string str1 = "select a.ID PID,b.* from UnderTake_Point a with(nolock) inner join UnderTake_PointItem b with(nolock) on b.PointID=a.ID and b.ItemID=" + ItemID;
            DataTable dt1 = new DataTable();
            DataSource.Query(str1, null, dt1);
            int Count1 = (dt1 == null ? 0 : dt1.Rows.Count);
            // The six branches cover Count zero or positive crossed with Count1 being 0, 1 or more
            // than 1.
            if (Count > 0 && Count1 > 1)
            {
                //点位在巡更点位中存在，但该状态下项点已经在其他点位中被关联过，项点状态存在不能修改
                return UpdatePointItem(ItemID, dt.Rows[0]["ID"].ToString());
            }
            else if (Count > 0 && Count1 == 1)
            {
                //点位在巡更点位中存在，但该状态下项点已经在其他点位中被关联过，更新项点情况下，对应项点删除对应关联的点位数据
                ReturnCode rCode = UpdatePointItem(ItemID, dt.Rows[0]["ID"].ToString());
                // Trace: a point named alike has ID 10 and the single link points to PID 12, so
                // the link is moved to 10 and point 12 is deleted next; if PID were already 10,
                // the update result is returned and nothing is deleted.
                if (dt.Rows[0]["ID"].ToString() == dt1.Rows[0]["PID"].ToString())
                    return rCode;
                // The old point row is deleted after its link has been moved, so no link row of
                // this item still refers to it.
                return DeletePoint(dt1.Rows[0]["PID"].ToString());
            }
            else if (Count > 0 && Count1 < 1)
            {
                //点位在巡更点位中存在，该状态下项点未被关联过，状态存在可修改
                return InsertPointItem(ItemID,dt.Rows[0]["ID"].ToString());
            }
            else if (Count <= 0 && Count1 > 1)
            {
                //点位在巡更点位中不存在，状态下的项点已经在其他点位中被关联过，更新项点需要关联点位数据的新增
                return InsertPoint(PrecinctID, PointName, PointAddr, "0", ItemID);
            }
            else if (Count <= 0 && Count1 == 1)
            {
                //点位在巡更点位中不存在，状态下的项点已经在其他点位中被关联过,需要删除这一行后续无项点关联的点位数据
                return UpdatePoint(dt1.Rows[0]["PID"].ToString(), PointName, PointAddr);     
            }
            else
            {
                //点位在巡更点位中不存在，状态下项点未被关联过，状态存在可修改,需要关联点位数据的新增
                return InsertPoint(PrecinctID, PointName, PointAddr, "0", ItemID);
            }
        }

        /// <summary>
        /// 删除巡更点位
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // ids is normalised once and reused in all three statements below.
            ReturnCode code = new ReturnCode();
            ids = ToIdList(ids);
            //删除点位
            string sql = "select count(1) from UnderTake_Plan with(nolock) ";
            sql += "where PointItemID in (select ID from UnderTake_PointItem with(nolock) ";
            sql += "where PointID in (" + ids + ") )";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            // The count query returns one row with one column, so Rows[0][0] is the number of
            // plans that reference links of these points.
            int a = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (a > 0)
            {
                // Returns Code -1 and a message without changing any data when plans still
                // reference the points.
                code.Code = -1;
                code.Message = "要删除的检查点还存在关联的检查记录";
                return code;
            }
            else
            {
                // Second guard: deleting is refused while any link rows remain, so links have to
                // be removed first, for example with DeletePointItem.
                ds = new DataSet();
                sql = "select count(1) from UnderTake_PointItem with(nolock) where PointID in("+ids+")";
                DataSource.Query(sql, ds);
                a = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
                if (a > 0)
                {
                    code.Code = -1;
                    code.Message = "请先删除绑定的检查项目";
                    return code;
                }else{
                    // Links are deleted before points within the same batch.
                    string cmdText = "Delete from UnderTake_PointItem where PointID in("+ids+") ;";
                    cmdText += "Delete UnderTake_Point where ID in (" + ids + ");";
                    code = DataSource.Execute(cmdText, null);
                    return code;
                }
                
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Passes a single id as a one-element list to the string overload, so the same plan
            // and link checks apply.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 返回是否删除绑定
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public int DeleteItemInfo(string id,string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            
            // Counts schedule rows that reach a plan on the link row matching both PointID and
            // ItemID; the filter on d columns drops unmatched left-join rows. The second argument
            // is compared with equality, so it has to hold one item id, not a list.
            string str = @"select COUNT(1) from UnderTake_Schdule a with(nolock)
                                    left join UnderTake_Plan b with(nolock) on b.SchduleID=a.ID
                                    left join UnderTake_PointItem d with(nolock) on d.ID=b.PointItemID
                                    left join UnderTake_Point e with(nolock) on e.ID=d.PointID
                                    where d.PointID=@PointID and d.ItemID=@ItemID
                                    ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PointID", SqlDbType.NVarChar, 50, id);
            pl.addParameter("@ItemID", SqlDbType.NVarChar, 50, ids);
            DataTable dt = new DataTable();
            DataSource.Query(str.ToString(), pl, dt);
            // Returns the raw count and not a ReturnCode; a result above zero means the link is in
            // use by schedules.
            int count = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return count;
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UnderTakePointEntity GetEntity(long id)
        {
            // The id must exist, because Rows[0] on an empty table throws.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 获取巡更点位列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <param name="isShowItem"></param>
        /// <returns></returns>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int isShowItem)
        {
            // Paged form; totalCount is taken from the second result set read in GetByQuery.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount,isShowItem);
            return dt;
        }

        /// <summary>
        /// 获取巡更点位列表-统计项点
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="isShowItem"></param>
        /// <returns></returns>
        public DataTable GetListByQuery(string condition, string orderby, int isShowItem)
        {
            // Unpaged form; no total is read.
            DataTable dt = GetByQuery(condition, orderby, isShowItem);
            return dt;
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys become bracketed column names with spaces removed and ] doubled, and values are
            // quoted after CStrToSqlStr, with an empty string stored as Null. Keys and values are
            // appended during the same enumeration, so their positions match even though Hashtable
            // order is arbitrary.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sqlString = new StringBuilder();
            StringBuilder sqlKey = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            while (enumerator.MoveNext())
            {
                sqlKey.Append("[" + PublicFuction.CStrToSqlStr((enumerator.Key.ToString())).Replace(" ", "").Replace("]", "]]") + "],");
                if (!enumerator.Value.ToString().Equals(""))
                {
                    sqlValue.Append("'"+PublicFuction.CStrToSqlStr((enumerator.Value.ToString())) + "',");
                }
                else
                {
                    sqlValue.Append("Null,");
                }
            }
            
            // With an empty Hashtable no statement text is built, and id falls back to 0 below.
            if (sqlKey.Length > 0)
            {
                sqlString.AppendLine("Insert into UnderTake_Point ");
                sqlString.AppendLine("(");
                sqlString.AppendLine(sqlKey.ToString().Substring(0, sqlKey.ToString().Length - 1));
                sqlString.AppendLine(")");
                sqlString.AppendLine("values");
                sqlString.AppendLine("(");
                sqlString.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                sqlString.AppendLine(")");
                // SCOPE_IDENTITY is returned as a result set so Query can read the new id into dt.
                sqlString.AppendLine("select SCOPE_IDENTITY()");
            }

            
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sqlString.ToString(), null, dt);
            // When no row comes back, id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return returnCode;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sqlString = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();

            sqlString.AppendLine("Update UnderTake_Point Set");
            // i marks the first pair: it gets no leading comma, and later pairs get one, e.g. keys
            // A and B give "[A]='x',[B]=Null".
            int i = 1;
            while (enumerator.MoveNext())
            {
                if (i > 1)
                {
                    sqlString.Append(",");
                }
                else
                {
                    i++;
                }
                sqlString.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only to test for emptiness; when not blank, the untrimmed
                // text is stored with single quotes doubled.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    sqlString.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlString.Append("Null");
                }
            }
            string condition = string.Empty;
            if (sqlString.Length > 0)
            {
                // The Hashtable cannot pick the row: the target is always the single row matching
                // id.
                sqlString.AppendLine(" where ID=" + id);//如果这里的条件不修改为动态的，要在逻辑层自行校验
            }
            
            ReturnCode returnCode = DataSource.Execute(sqlString.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// 获取巡更点位
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetPointList(long id)
        {
            StringBuilder sqlString = new StringBuilder();
            // The STUFF over FOR XML PATH('') joins the point's item ids into one string, e.g.
            // items 4 and 9 give ",4,9" and STUFF removes the first character to give "4,9"; the
            // result is NULL when the point has no items.
            sqlString.AppendLine(" select a.*,c.HouseName,stuff((select ',' +convert(varchar(3000),ItemID) from UnderTake_PointItem b with(nolock) where b.PointID=a.ID for xml path('') ),1,1,'' ) as ItemIDs ");
            sqlString.AppendLine(" from  UnderTake_Point a  with(nolock)");
            // The left join keeps points without a matching Crm_HouseInfo row, with HouseName
            // NULL.
            sqlString.AppendLine(" left join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID ");
            sqlString.AppendLine(" where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sqlString.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取巡更点位项点信息
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetPointItemList(string where)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine(" select a.*,b.ItemName,c.Name+'->'+b.AncestorName AncestorName from UnderTake_PointItem a with(nolock) ");
            sqlString.AppendLine(" left join UnderTake_CheckStandardItem b with(nolock) on b.ID=a.ItemID ");
            sqlString.AppendLine(" left join UnderTake_CheckStandard c with(nolock) on c.ID=b.CheckStandardID ");
            // where is appended after "1=1" exactly as given, so it must be empty or start with
            // "and"; it can use the aliases a, b and c.
            sqlString.AppendLine(" where 1=1 " + where);
            DataTable dt = new DataTable();
            DataSource.Query(sqlString.ToString(), null, dt);
            return dt;
        }

        /// <param name="IdList"></param>
        /// <returns></returns>
        public DataTable GetPointByIdList(string[] IdList)
        {
            // A null or empty array returns an empty table without querying; each entry is trimmed
            // and parsed as a long, so a non-numeric entry throws FormatException.
            DataTable dt = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string idsStr = "";
                foreach (string id in IdList)
                {
                    idsStr = idsStr + long.Parse(id.Trim()) + ",";
                }
                // Removes the trailing comma left by the loop.
                idsStr = idsStr.Remove(idsStr.Length - 1);
                string sql = "SELECT * FROM UnderTake_Point with(nolock) WHERE ID IN (" + idsStr + ")";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取巡更点位打印表头
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetPointPrintList(string where)
        {
            StringBuilder sqlString = new StringBuilder();
            // DISTINCT folds the extra rows produced when a point joins to several items back into
            // one row per point. The caller's where can filter on any joined alias from a to g,
            // and must start with "and".
            sqlString.AppendLine(" SELECT distinct A.*,c.HouseName ");
            sqlString.AppendLine(" FROM UnderTake_Point a with(nolock) ");
            sqlString.AppendLine(" left join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID ");
            sqlString.AppendLine(" left join UnderTake_PointItem d with(nolock) on d.PointID=a.ID ");
            sqlString.AppendLine(" left join UnderTake_CheckStandardItem e with(nolock) on e.ID=d.ItemID ");
            sqlString.AppendLine(" left join UnderTake_CheckStandard f with(nolock) on f.ID=e.CheckStandardID ");
            sqlString.AppendLine(" left join UnderTake_CheckClass g with(nolock) on g.ID=f.CheckClassID ");
            sqlString.AppendLine(" where 1=1 " + where);
            DataTable dt = new DataTable();
            DataSource.Query(sqlString.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Skips blank pieces and parses each remaining one as a long, e.g. " 3, 5,,7" gives
        /// "3,5,7"; null or blank input gives an empty string, and a non-numeric piece throws
        /// FormatException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder list = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                if (part.Trim().Length == 0) continue;
                if (list.Length > 0) list.Append(",");
                list.Append(long.Parse(part.Trim()));
            }
            return list.ToString();
        }

        private DataTable Get(long id)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine("select a.* from UnderTake_Point a with(nolock) ");
            sqlString.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sqlString.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Column values are tested against "" because DBNull.ToString() returns an empty string,
        /// so NULL leaves the numeric property at its default. Only ID, PrecinctID, IsExamin,
        /// PointName and PointAddr are filled.
        /// </summary>
        private UnderTakePointEntity ConvertEntity(DataRow dr)
        {
            UnderTakePointEntity underTakePoint = new UnderTakePointEntity();
            if (dr["ID"].ToString() != "")
            {
                underTakePoint.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                underTakePoint.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["IsExamin"].ToString() != "")
            {
                underTakePoint.IsExamin = long.Parse(dr["IsExamin"].ToString());
            }
            underTakePoint.PointName = dr["PointName"].ToString();
            underTakePoint.PointAddr = dr["PointAddr"].ToString();
            return underTakePoint;

        }

        /// <summary>
        /// The procedure is expected to return page rows in Tables[0] and the total row count in
        /// Tables[1]; the current user's id from SystemUsers is sent with every call.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int isShowItem)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameterList.addParameter("@ItemShow", SqlDbType.Int, 4, isShowItem);
            parameterList.addParameter("@UserID", SqlDbType.NVarChar, 20, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("UnderTake_Point_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(string condition, string orderby, int isShowItem)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameterList.addParameter("@ItemShow", SqlDbType.Int, 4, isShowItem);
            parameterList.addParameter("@UserID", SqlDbType.NVarChar, 20, SystemUsers.UserID);
            parameterList.addParameter("@ShowKind", SqlDbType.Int, 4, 1);
            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("UnderTake_Point_GetByQuery", parameterList, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 验证二维码是否唯一
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQueryForQRCode(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // A separate procedure with the same two-table shape as the paged GetByQuery, sending
            // no item or user parameters.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("UnderTake_Point_GetByQueryForQRCode", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
    }
}

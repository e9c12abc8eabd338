/*
 * Reads and writes quality check points and their links to check items, going through
 * BelleRia.DataSource to run stored procedures or SQL text and returning a ReturnCode or a
 * DataTable. The entity-based Insert and Update pass every field to stored procedures. The small
 * statements InsertPoint, UpdatePoint, InsertPointItem, UpdatePointItem and DeletePoint are what
 * UpdatePointInfo chooses between, after it counts the points that share a name and the links an
 * item already has. Delete refuses to remove points that still have plan records or bound items.
 * Comma-separated ID strings pass through ToIdList, which parses each entry as a long before it
 * goes into an IN list. The class keeps no fields, so its calls share no state;
 * QualityPointExaminEntity is a separate property holder.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
namespace WyglClass.Quality
{
    /// <summary>
    /// Holds no fields, so any instance behaves the same and every method goes straight to the
    /// database through BelleRia.DataSource.
    /// </summary>
    public class QualityPoint
    {
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="qualityPoint">检查点实体类的对象</param>
        /// <returns>BelleRia.Base.ReturnCode</returns>
        public BelleRia.Base.ReturnCode Insert(QualityPointEntity qualityPoint)
        {
            // @ID is not sent here, unlike Update, so the Save procedure gets only the point's own
            // fields. IsExamin is typed as BigInt to match the long on the entity.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPoint.PrecinctID);
            paramList.addParameter("@IsExamin", SqlDbType.BigInt, 8, qualityPoint.IsExamin);
            paramList.addParameter("@PointName", SqlDbType.NVarChar, 50, qualityPoint.PointName);
            paramList.addParameter("@PointAddr", SqlDbType.NVarChar, 50, qualityPoint.PointAddr);
            paramList.addParameter("@NewsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.NewsaveStr);
            paramList.addParameter("@OldsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.OldsaveStr);
            paramList.addParameter("@PointType", SqlDbType.Int, 4, qualityPoint.PointType);
            paramList.addParameter("@PointStatus", SqlDbType.Int, 4, qualityPoint.PointStatus);
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.RunProc("Quality_QualityPoint_Save", paramList);
            return rCode;
        }
        /// <summary>
        /// 修改检查点
        /// </summary>
        /// <param name="qualityPoint">检查点实体类的对象</param>
        /// <returns>BelleRia.Base.ReturnCode</returns>
        public BelleRia.Base.ReturnCode Update(QualityPointEntity qualityPoint)
        {
            // Same field list as Insert plus @ID, which the Update procedure uses to pick the row.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, qualityPoint.ID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPoint.PrecinctID);
            paramList.addParameter("@IsExamin", SqlDbType.BigInt, 8, qualityPoint.IsExamin);
            paramList.addParameter("@PointName", SqlDbType.NVarChar, 50, qualityPoint.PointName);
            paramList.addParameter("@PointAddr", SqlDbType.NVarChar, 50, qualityPoint.PointAddr);
            paramList.addParameter("@NewsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.NewsaveStr);
            paramList.addParameter("@OldsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.OldsaveStr);
            paramList.addParameter("@PointType", SqlDbType.Int, 4, qualityPoint.PointType);
            paramList.addParameter("@PointStatus", SqlDbType.Int, 4, qualityPoint.PointStatus);
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.RunProc("Quality_QualityPoint_Update", paramList);
            return rCode;
        }

        public BelleRia.Base.ReturnCode InsertPoint(int PrecinctID,string PointName,string PointAddr,string PItemID,long ItemID)
        {
            // PrecinctID is an int, so formatting it into the text yields only digits. Name and
            // address go in as parameters.
            string sql = string.Format(@"declare @PointID int;
                           insert into Quality_QualityPoint(PrecinctID,PointName,PointAddr)
                           values ({0},@PointName,@PointAddr);set @PointID=SCOPE_IDENTITY();",
                                            PrecinctID);

            // Any PItemID other than "0" repoints existing link rows for ItemID to the new point;
            // "0" adds a new link row instead. Both calls from UpdatePointInfo pass "0".
            if (PItemID != "0")
            {
                // Changes every link row with this ItemID, whichever point it belonged to.
                sql += string.Format(@"update Quality_QualityPointItem set PointID=@PointID 
                         where ItemID={0} ;",
                                                ItemID);
            }
            else
            {
                sql += string.Format(@"insert into Quality_QualityPointItem(PointID,ItemID) values(@PointID,{0}) ;",
                                                ItemID);
            }

            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            // A null name or address becomes an empty string, so the parameter always carries a
            // value.
            paramList.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName ?? "");
            paramList.addParameter("@PointAddr", SqlDbType.NVarChar, 50, PointAddr ?? "");
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Execute(sql.ToString(), paramList);

            return rCode;
        }

        /// <summary>
        /// ID is sent as NVarChar text, and SQL Server converts it when comparing it with the ID
        /// column.
        /// </summary>
        public BelleRia.Base.ReturnCode UpdatePoint(string ID,string PointName,string PointAddr)
        {
            string sql = @"update Quality_QualityPoint set PointName=@PointName,PointAddr=@PointAddr
                           where ID=@ID";

            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@ID", SqlDbType.NVarChar, 50, ID ?? "");
            paramList.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName ?? "");
            paramList.addParameter("@PointAddr", SqlDbType.NVarChar, 50, PointAddr ?? "");
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Execute(sql.ToString(), paramList);
            return rCode;
        }

        /// <summary>
        /// PointID is trimmed and parsed as a long before the text is built. A non-numeric or empty
        /// string throws FormatException and a null throws NullReferenceException, so no SQL runs
        /// in either case.
        /// </summary>
        public BelleRia.Base.ReturnCode InsertPointItem(long ItemID,string PointID)
        {
            BelleRia.Base.ReturnCode rCode = new BelleRia.Base.ReturnCode();
            string sql = @"Insert into Quality_QualityPointItem(PointID,ItemID) values(" + long.Parse(PointID.Trim()) + "," + ItemID + ") ;";

            rCode = BelleRia.DataSource.Execute(sql.ToString());
            return rCode;
        }


        /// <summary>
        /// Moves every link row for ItemID onto PointID, with the same parsing rule as
        /// InsertPointItem. UpdatePointInfo calls this whenever a point with the wanted name
        /// already exists and the item already has links.
        /// </summary>
        public BelleRia.Base.ReturnCode UpdatePointItem(long ItemID, string PointID)
        {
            string sql = string.Format(@"update Quality_QualityPointItem set PointID={0}
                         where ItemID={1} ;",
                                            long.Parse(PointID.Trim()), ItemID);
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Execute(sql.ToString());
            return rCode;
        }

        /// <summary>
        /// CpointID may hold one ID or a comma list. Only point rows are deleted; link rows in
        /// Quality_QualityPointItem are left as they are.
        /// </summary>
        public BelleRia.Base.ReturnCode DeletePoint(string CpointID)
        {
            string sql = "delete Quality_QualityPoint where ID in (" + ToIdList(CpointID) + ")";
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Execute(sql.ToString());
            return rCode;
        }

        /// <summary>
        /// The IDs here are matched against ItemID, not the link row's own ID, so every link to
        /// those items is removed from every point.
        /// </summary>
        public BelleRia.Base.ReturnCode DeletePointItem(string IDs)
        {
            string sql = "delete Quality_QualityPointItem where ItemID in (" + ToIdList(IDs) + ")";
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Execute(sql.ToString());
            return rCode;
        }

        /// <summary>
        /// Attaches ItemID to a point named PointName in PrecinctID, reusing, renaming or creating
        /// points as needed. RecordCount counts points in the precinct with that name. RecordCount1
        /// counts existing links for the item that join to a point. The branches below cover each
        /// combination of those two counts.
        /// </summary>
        public BelleRia.Base.ReturnCode UpdatePointInfo(long ItemID, int PrecinctID, string PointName, string PointAddr)
        {
            // PrecinctID is concatenated as digits and the name is sent as a parameter. When
            // several points share the name, the branches below use only the first row.
            string sql = "select * from Quality_QualityPoint where PrecinctID=" + PrecinctID + " and PointName=@PointName";
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName ?? "");
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, paramList, dt);
            int RecordCount = dt == null ? 0 : dt.Rows.Count;

            // Each row pairs a link of ItemID with its point's ID as PID. An item can be linked to
            // more than one point, so this can return several rows.
            string sql1 = "select a.ID PID,b.* from Quality_QualityPoint a inner join Quality_QualityPointItem b on b.PointID=a.ID and b.ItemID=" + ItemID;
            DataTable dt1 = new DataTable();
            BelleRia.DataSource.Query(sql1, null, dt1);
            int RecordCount1 = dt1 == null ? 0 : dt1.Rows.Count;
            // The name exists and the item has several links, so all of those links are moved onto
            // the first matching point.
            if (RecordCount > 0 && RecordCount1 > 1)
            {
                return UpdatePointItem(ItemID, dt.Rows[0]["ID"].ToString());
            }
            else if (RecordCount > 0 && RecordCount1 == 1)
            {
                // Example: item 7 is linked only to point 3 and the name matches point 5. The link
                // moves to 5, then DeletePoint("3") runs and its ReturnCode is returned. If the
                // matching point is 3 itself, only the update's code is returned and nothing is
                // deleted.
                BelleRia.Base.ReturnCode rCode = UpdatePointItem(ItemID, dt.Rows[0]["ID"].ToString());
                if (dt.Rows[0]["ID"].ToString() == dt1.Rows[0]["PID"].ToString())
                    return rCode;
                return DeletePoint(dt1.Rows[0]["PID"].ToString());
            }
            else if (RecordCount > 0 && RecordCount1 < 1)
            {
                // The name exists but the item has no link yet, so only a link row is added.
                return InsertPointItem(ItemID, dt.Rows[0]["ID"].ToString());
            }
            else if (RecordCount <= 0 && RecordCount1 > 1)
            {
                // No point has the name and the item has several links, so a new point and a new
                // link are created and the earlier links stay.
                return InsertPoint(PrecinctID, PointName, PointAddr, "0", ItemID);
            }
            else if (RecordCount <= 0 && RecordCount1 == 1)
            {
                // No point has the name and the item has exactly one link, so that linked point is
                // renamed and re-addressed in place instead of creating a point.
                return UpdatePoint(dt1.Rows[0]["PID"].ToString(), PointName, PointAddr);
            }
            else
            {
                // Neither a named point nor a link exists, so a new point and its link are
                // created.
                return InsertPoint(PrecinctID, PointName, PointAddr, "0", ItemID);
            }
        }


        /// <summary>
        /// 根据id记录删除
        /// </summary>
        /// <param name="ids">ids</param>
        /// <returns>BelleRia.Base.ReturnCode</returns>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            // Checks run in two stages, each returning Code -1 with a message. Rows are deleted
            // only when both counts are zero.
            BelleRia.Base.ReturnCode rCode = new BelleRia.Base.ReturnCode();
            ids = ToIdList(ids);
            // Counts plan rows that reference any link belonging to the given points.
            string sql = "select count(1) from Quality_QualityPlan where PointItemID in (select ID from Quality_QualityPointItem where PointID in (" + ids + ") )";
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(sql, ds);
            // CNullToInt reads the single count cell. A positive count stops the delete with the
            // message that linked check records still exist.
            int num = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (num > 0)
            {
                rCode.Code = -1;
                rCode.Message = "要删除的检查点还存在关联的检查记录";
                return rCode;
            }
            else
            {
                ds = new DataSet();
                // Even links with no plans block the delete, so a caller must remove bound items
                // first, for example with DeletePointItem.
                sql = "select count(1)  from Quality_QualityPointItem where PointID in(" + ids + ")";
                BelleRia.DataSource.Query(sql, ds);
                num = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
                if (num > 0)
                {
                    rCode.Code = -1;
                    rCode.Message = "请先删除绑定的检查项目";
                    return rCode;
                }
                else
                {
                    // Links and points are removed in one batch, links first.
                    string strSql = "Delete from Quality_QualityPointItem where PointID in(" + ids + ") ;";
                    strSql += "Delete Quality_QualityPoint where ID in (" + ids + ");";
                    rCode = BelleRia.DataSource.Execute(strSql);
                    return rCode;
                }
            }
        }

        /// <summary>
        /// Formats the id as text and goes through the same two checks as the string overload.
        /// </summary>
        public BelleRia.Base.ReturnCode Delete(long id)
        {
            return this.Delete(id.ToString());
        }

        /// <summary>
        /// Deletes nothing and only returns a count of schedule rows reached through plans and the
        /// link between point id and item ids. Both arguments are parsed as single longs, so a
        /// comma list throws FormatException. The WHERE on d drops rows where that join found no
        /// link.
        /// </summary>
        public int DeleteItemInfo(string id, string ids)
        {
            string sql = string.Format(@"select COUNT(1) from Quality_QualitySchdule a
                                    left join Quality_QualityPlan b on b.SchduleID=a.ID
                                    left join Quality_QualityPointItem d on d.ID=b.PointItemID
                                    left join Quality_QualityPoint e on e.ID=d.PointID
                                    where d.PointID={0} and d.ItemID={1}
                                    ", long.Parse(id.Trim()), long.Parse(ids.Trim()));
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(sql.ToString(), ds);
            int num = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return num;
        }

        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>QualityPointEntity</returns>
        public QualityPointEntity GetEntity(long id)
        {
            // Rows[0] throws IndexOutOfRangeException when no point has this id.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 得到DataTable
        /// </summary>
        /// <param name="pageSize">每页记录的条数</param>
        /// <param name="currentPage">当前的页数</param>
        /// <param name="condition">查寻条条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">记录总数</param>
        /// <returns>DataTable</returns>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int isShowItem)
        {
            // Passes straight to the private paged GetByQuery; totalCount comes from that
            // procedure's second result table.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount, isShowItem);
            return dt;
        }

        public DataTable GetListByQuery(string condition, string orderby, int isShowItem)
        {
            // Unpaged variant with no total count.
            DataTable dt = GetByQuery(condition, orderby, isShowItem);
            return dt;
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ht">Hashtable Key,字段名，Value字段值</param>
        /// <param name="id">返回新增记录的ID</param>
        /// <returns>BelleRia.Base.ReturnCode</returns>
        public BelleRia.Base.ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds a column list and a value list in the same pass over the Hashtable. That
            // keeps each column aligned with its value even though Hashtable order is not fixed.
            // Keys become bracketed names with spaces removed and ] doubled. Values are quoted
            // after CStrToSqlStr, and empty strings become NULL. A null value throws on ToString.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strKeys = new StringBuilder();
            StringBuilder strVals = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                strKeys.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strVals.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strVals.Append("Null,");
                }
            }
            // With an empty Hashtable no statement is built, and empty text is passed to Query.
            if (strKeys.Length > 0)
            {
                strSql.AppendLine("Insert into Quality_QualityPoint ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the same is done for the
                // values below.
                strSql.AppendLine(strKeys.ToString().Substring(0, strKeys.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");

                strSql.AppendLine(strVals.ToString().Substring(0, strVals.ToString().Length - 1));
                strSql.AppendLine(")");
                // The identity is read back as a one-row result. If Query returns 42, id becomes
                // 42; if no row comes back, id is 0.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rCode;
        }

        /// <summary>
        /// 根据id更新记录
        /// </summary>
        /// <param name="ht">Hashtable Key,字段名，Value字段值</param>
        /// <param name="id">id</param>
        /// <returns>BelleRia.Base.ReturnCode</returns>
        public BelleRia.Base.ReturnCode Update(Hashtable ht, long id)
        {
            // The counter i only marks the first pair, so no comma comes before it. Values are
            // trimmed before the empty test, so whitespace-only values become NULL here, while
            // Insert stores them as text. Single quotes are doubled inside the values.
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_QualityPoint Set");
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                    strSql.Append(",");
                else
                    i++;

                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            // The length is always positive because the header line was appended first, so the ID
            // condition is always added.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.Execute(strSql.ToString());
            return rCode;
        }
        #region 得到相关检查点
        /// <summary> 
        /// 得到检查点及其相关检查项
        /// </summary> 
        /// <returns>DataTable</returns> 
        public DataTable GetPointList(long id)
        {
            // Returns the point with its precinct's HouseName and an ItemIDs column. FOR XML PATH
            // builds ",4,9" for items 4 and 9, and STUFF removes the first character to give
            // "4,9". with(nolock) reads without taking shared locks.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select a.*,c.HouseName,stuff((select ',' +convert(varchar(3000),ItemID) from Quality_QualityPointItem b with(nolock) where b.PointID=a.ID for xml path('') ),1,1,'' ) as ItemIDs ");
            strSql.AppendLine(" from  Quality_QualityPoint a  with(nolock)");
            strSql.AppendLine(" left join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID ");
            strSql.AppendLine(" where a.Id=" + id);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary> 
        /// 得到得到相关检查项
        /// </summary> 
        /// <returns>DataTable</returns> 
        public DataTable GetPointItemList(string where)
        {
            // The where text is appended after "1=1" as given, so callers start it with "and".
            // AncestorName joins the standard name and the item's ancestor name with "->"; under
            // SQL Server's default setting it is NULL when either part is NULL.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select a.*,b.ItemName,c.Name+'->'+b.AncestorName AncestorName from Quality_QualityPointItem a with(nolock) ");
            strSql.AppendLine(" left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID ");
            strSql.AppendLine(" left join Quality_QualityCheckStandard c with(nolock) on c.ID=b.QualityCheckStandardID ");
            strSql.AppendLine(" where 1=1 " + where);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 根据ID列表获取信息
        /// </summary>
        /// <param name="IdList"></param>
        /// <returns></returns>
        public DataTable GetPointByIdList(string[] IdList)
        {
            // A null or empty array returns an empty table without querying.
            DataTable dt = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string Id = "";
                foreach (string str in IdList)
                {
                    Id = Id + str + ",";
                }
                // Removes the trailing comma. ToIdList then parses each entry and skips blank
                // ones.
                Id = Id.Remove(Id.Length - 1);

                string sql = "SELECT * FROM Quality_QualityPoint with(nolock) WHERE ID IN (" + ToIdList(Id) + ")";
                BelleRia.DataSource.Query(sql, null, dt);
            }
            return dt;
        }



        /// <summary>
        /// The joins through items, standards and classes let the where text filter on aliases d,
        /// e, f and g. DISTINCT collapses the repeats caused by a point having several items.
        /// </summary>
        public DataTable GetPointPrintList(string where)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" SELECT \tdistinct A.*,c.HouseName ");
            strSql.AppendLine(" FROM\tQuality_QualityPoint a with(nolock) ");
            strSql.AppendLine(" left join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID ");
            strSql.AppendLine(" left join Quality_QualityPointItem d with(nolock) on d.PointID=a.ID ");
            strSql.AppendLine(" left join Quality_QualityCheckStandardItem e with(nolock) on e.ID=d.ItemID ");
            strSql.AppendLine(" left join Quality_QualityCheckStandard f with(nolock) on f.ID=e.QualityCheckStandardID ");
            strSql.AppendLine(" left join Quality_QualityClass g with(nolock) on g.ID=f.QualityClassID ");
            strSql.AppendLine(" where 1=1 " + where);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Example: " 12, ,7" gives "12,7", and "007" becomes "7". Null or all-blank input gives an
        /// empty string, and any non-numeric entry throws FormatException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                string value = part.Trim();
                if (value.Length > 0)
                    list.Add(long.Parse(value).ToString());
            }
            return string.Join(",", list);
        }

        /// <summary> 
        /// 根据id获取记录
        /// </summary> 
        /// <param name="id">id</param> 
        /// <returns>DataTable</returns> 
        private DataTable Get(long id)
        {
            // Returns an empty table when no row matches.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Quality_QualityPoint a ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary> 
        /// 转换成实体
        /// </summary> 
        /// <param name="dr">dr</param> 
        /// <returns>QualityPointEntity</returns> 
        private QualityPointEntity ConvertEntity(DataRow dr)
        {
            // DBNull.ToString() gives an empty string, so null ID, PrecinctID or IsExamin columns
            // leave the entity's default of 0. NewsaveStr, OldsaveStr, PointType and PointStatus
            // are not set here.
            QualityPointEntity info = new QualityPointEntity();
            if (dr["ID"].ToString() != "")
            {
                info.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                info.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["IsExamin"].ToString() != "")
            {
                info.IsExamin = long.Parse(dr["IsExamin"].ToString());
            }
            info.PointName = dr["PointName"].ToString();
            info.PointAddr = dr["PointAddr"].ToString();

            return info;
        }

        /// <summary> 
        /// 按查寻条件查寻数据,返回DataTable
        /// </summary> 
        /// <param name="pageSize">每页记录的条数</param> 
        /// <param name="currentPage">当前的页数</param> 
        /// <param name="condition">条件</param> 
        /// <param name="orderby">排序</param> 
        /// <param name="totalCount">记录总数</param> 
        /// <returns>DataTable</returns> 
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int isShowItem)
        {
            // The procedure's first result table holds the page of rows and its second holds the
            // total count. UserID is taken from the current system user.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            paramList.addParameter("@ItemShow", SqlDbType.Int, 4, isShowItem);
            paramList.addParameter("@UserID", SqlDbType.NVarChar, 20, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.RunProc("Quality_QualityPoint_GetByQuery", paramList, ds);
            // Reads the total from the first cell of the second table.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(string condition, string orderby, int isShowItem)
        {
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            paramList.addParameter("@ItemShow", SqlDbType.Int, 4, isShowItem);
            paramList.addParameter("@UserID", SqlDbType.NVarChar, 20, BelleRia.Ado.SystemUsers.UserID);
            paramList.addParameter("@ShowKind", SqlDbType.Int, 4, 1);

            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.RunProc("Quality_QualityPoint_GetByQuery", paramList, ds);
            return ds.Tables[0];
        }

        /// <summary> 
        /// 按查寻条件分页查寻二维码数据,返回DataTable
        /// </summary> 
        /// <param name="pageSize">每页记录的条数</param> 
        /// <param name="currentPage">当前的页数</param> 
        /// <param name="condition">条件</param> 
        /// <param name="orderby">排序</param> 
        /// <param name="totalCount">记录总数</param> 
        /// <returns>DataTable</returns> 
        public DataTable GetByQueryForQRCode(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same two-table shape as the paged GetByQuery, but it sends neither ItemShow nor
            // UserID.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.RunProc("Quality_QualityPoint_GetByQueryForQRCode", paramList, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary> 
        /// 按查寻条件查寻数据,只返回记录总数
        /// </summary> 
        /// <param name="condition">条件</param> 
        /// <returns>int</returns> 
        private int GetByQueryCount(string condition)
        {
            // Returns the first cell of the first result table as the count.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rCode = BelleRia.DataSource.RunProc("Quality_QualityPoint_GetByQueryCount", paramList, ds);
            return BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

    }
    /// <summary>
    /// Plain holder for a precinct, position, file and name. Its setters store values with no
    /// checks.
    /// </summary>
    public class QualityPointExaminEntity
    {
        private long _ID;
        private long _PrecinctID;
        private string _PExaminName;
        private string _Position;
        private long _FileID;

        #region 相关实体
        /// <summary>
        /// Filled only through the properties; neither constructor sets them.
        /// </summary>
        private string _HouseName;
        private string _PositionName;
        #endregion

        #region 构造方法
        public QualityPointExaminEntity()
        { }
        /// <summary>
        /// Parameter order differs from the field order, with PExaminName last, so check the order
        /// when calling it.
        /// </summary>
        public QualityPointExaminEntity(long iD, long PrecinctID, string Position, long FileID, string PExaminName)
        {
            _ID = iD;
            _PExaminName = PExaminName;
            _PrecinctID = PrecinctID;
            _Position = Position;
            _FileID = FileID;
        }
        #endregion
        #region 属性
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }

        public string Position
        {
            set { _Position = value; }
            get { return _Position; }
        }

        public long FileID
        {
            set { _FileID = value; }
            get { return _FileID; }
        }

        public string HouseName
        {
            set { _HouseName = value; }
            get { return _HouseName; }
        }

        public string PositionName
        {
            set { _PositionName = value; }
            get { return _PositionName; }
        }
        public string PExaminName
        {
            set { _PExaminName = value; }
            get { return _PExaminName; }
        }
        #endregion
    }
}

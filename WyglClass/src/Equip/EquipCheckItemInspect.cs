/*
 * Reads and writes rows of the Wygl_Equip_EquipCheckItemInspect table. Some methods take a typed
 * EquipCheckItemInspectEntity and bind named parameters. Others take a Hashtable of column/value
 * pairs and build the SQL text directly. Multi-row insert, delete and paged listing go to stored
 * procedures. Single-row reads go through Get, and ConvertEntity turns each row into an entity;
 * GetEntity and GetListByQuery chain these steps. No state is kept between calls, so the methods
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BelleRia;

namespace WyglClass.Equip
{
    /// <summary>
    /// Has no fields: every method builds its own parameter list and SQL, so one instance can run
    /// any number of calls.
    /// </summary>
    public class EquipCheckItemInspect
    {
        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="EquipCheckItemInspect">设备检查项巡检记录对象</param>
        /// <param name="id">返回主键标识</param>
        /// <returns>=True insert success，else fail </returns>
        public BelleRia.Base.ReturnCode Insert(EquipCheckItemInspectEntity EquipCheckItemInspect, out long id)
        {
            // ItemValue and RecheckStatus are not in this parameter list or the column list below,
            // so this insert never writes those two columns.
            BelleRia.Base.ParameterList plist = new BelleRia.Base.ParameterList();
            plist.addParameter("@CheckItemID", SqlDbType.BigInt, 8, EquipCheckItemInspect.CheckItemID);
            plist.addParameter("@EquipInspectPlanID", SqlDbType.BigInt, 8, EquipCheckItemInspect.EquipInspectPlanID);
            plist.addParameter("@ItemResult", SqlDbType.TinyInt, 1, EquipCheckItemInspect.ItemResult);
            plist.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, EquipCheckItemInspect.ItemRemark);
            plist.addParameter("@FileID", SqlDbType.BigInt, 8, EquipCheckItemInspect.FileID);
            plist.addParameter("@OpUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.OpUserID);
            plist.addParameter("@OpDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.OpDate);
            plist.addParameter("@CreateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.CreateUserID);
            plist.addParameter("@CreateDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.CreateDate);
            plist.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.UpdateUserID);
            plist.addParameter("@UpdateDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.UpdateDate);
            plist.addParameter("@ServicesID", SqlDbType.BigInt, 8, EquipCheckItemInspect.ServicesID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  Wygl_Equip_EquipCheckItemInspect(CheckItemID,EquipInspectPlanID,ItemResult,ItemRemark,FileID,OpUserID,OpDate,CreateUserID,CreateDate,UpdateUserID,UpdateDate,ServicesID)");
            strSql.AppendLine("     values(@CheckItemID,@EquipInspectPlanID,@ItemResult,@ItemRemark,@FileID,@OpUserID,@OpDate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@ServicesID)");
            // Runs in the same batch as the insert, so SCOPE_IDENTITY returns the identity of the
            // row just inserted as a one-row, one-column result that fills dt.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = DataSource.Query(strSql.ToString(), plist, dt);   
            // If the batch returned no row, id is set to 0, so callers should check rc as well as
            // id. If the new row got ID 57, dt.Rows[0][0] is 57 and id becomes 57.
            if (dt.Rows.Count > 0)
            {
                 id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        /// <summary>
        /// 批量添加设备检查记录
        /// </summary>
        /// <param name="EquipCheckItemInspect">设备检查项巡检记录对象</param>
        /// <param name="checkItemIDs">检查项主键列表</param>
        public BelleRia.Base.ReturnCode InsertMulti(EquipCheckItemInspectEntity EquipCheckItemInspect,string checkItemIDs)
        {
            // One entity supplies the values shared by every new row, and checkItemIDs carries all
            // the check item keys in one string of up to 4000 characters; the procedure does the
            // per-item work.
            BelleRia.Base.ParameterList plist = new BelleRia.Base.ParameterList();
            // Added first and with no value so it sits at index 0, which is where the code after
            // the procedure call reads it back; keep it first if parameters are reordered.
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            plist.addParameter("@CheckItemIDs", SqlDbType.NVarChar, 4000, checkItemIDs);
            plist.addParameter("@EquipInspectPlanID", SqlDbType.BigInt, 8, EquipCheckItemInspect.EquipInspectPlanID);
            plist.addParameter("@ItemResult", SqlDbType.TinyInt, 1, EquipCheckItemInspect.ItemResult);
            plist.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, EquipCheckItemInspect.ItemRemark);
            plist.addParameter("@FileID", SqlDbType.BigInt, 8, EquipCheckItemInspect.FileID);
            plist.addParameter("@OpUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.OpUserID);
            plist.addParameter("@OpDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.OpDate);
            plist.addParameter("@CreateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.CreateUserID);
            plist.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.UpdateUserID);
            plist.addParameter("@ItemValue", SqlDbType.Decimal, 18, EquipCheckItemInspect.ItemValue);
            plist.addParameter("@RecheckStatus", SqlDbType.BigInt, 8, EquipCheckItemInspect.RecheckStatus);
            BelleRia.Base.ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_InsertMulti", plist);
            // For a result code of -9010 or lower, the Summary is replaced with the @ErrMsg text.
            // For example, -9011 takes the procedure's message, while -9009 keeps the Summary that
            // RunProc set.
            if (rc.Code <= -9010)
            {
                rc.Summary = plist.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="EquipCheckItemInspect">设备检查项巡检记录对象</param>
        /// <returns>=True update success，else fail</returns>
        public BelleRia.Base.ReturnCode Update(EquipCheckItemInspectEntity EquipCheckItemInspect)
        {
            // Every column in the SET list is overwritten from the entity, CreateUserID and
            // CreateDate included, so the caller must pass a fully loaded entity (for example from
            // GetEntity) or stored values get replaced by the entity's defaults.
            BelleRia.Base.ParameterList plist = new BelleRia.Base.ParameterList();
            plist.addParameter("@ID", SqlDbType.BigInt, 8, EquipCheckItemInspect.ID);
            plist.addParameter("@CheckItemID", SqlDbType.BigInt, 8, EquipCheckItemInspect.CheckItemID);
            plist.addParameter("@EquipInspectPlanID", SqlDbType.BigInt, 8, EquipCheckItemInspect.EquipInspectPlanID);
            plist.addParameter("@ItemResult", SqlDbType.TinyInt, 1, EquipCheckItemInspect.ItemResult);
            plist.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, EquipCheckItemInspect.ItemRemark);
            plist.addParameter("@FileID", SqlDbType.BigInt, 8, EquipCheckItemInspect.FileID);
            plist.addParameter("@OpUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.OpUserID);
            plist.addParameter("@OpDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.OpDate);
            plist.addParameter("@CreateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.CreateUserID);
            plist.addParameter("@CreateDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.CreateDate);
            plist.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.UpdateUserID);
            plist.addParameter("@UpdateDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.UpdateDate);
            plist.addParameter("@ItemValue", SqlDbType.Decimal, 18, EquipCheckItemInspect.ItemValue);
            plist.addParameter("@RecheckStatus", SqlDbType.BigInt, 8, EquipCheckItemInspect.RecheckStatus);
            // This test must match the one on the SQL text below: the four recheck parameters are
            // bound only when the SET clause refers to them. With RecheckStatus of 0 or less, the
            // stored recheck columns keep their values.
            if (EquipCheckItemInspect.RecheckStatus > 0)
            {
                plist.addParameter("@RecheckFileID", SqlDbType.BigInt, 8, EquipCheckItemInspect.RecheckFileID);
                plist.addParameter("@RecheckRemark", SqlDbType.NVarChar, 200, EquipCheckItemInspect.RecheckRemark);
                plist.addParameter("@RecheckUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.RecheckUserID);
                plist.addParameter("@RecheckDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.RecheckDate);
            }

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Wygl_Equip_EquipCheckItemInspect set CheckItemID=@CheckItemID,EquipInspectPlanID=@EquipInspectPlanID,ItemResult=@ItemResult,ItemRemark=@ItemRemark,FileID=@FileID,OpUserID=@OpUserID,OpDate=@OpDate,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,ItemValue=@ItemValue,RecheckStatus=@RecheckStatus");
            if (EquipCheckItemInspect.RecheckStatus > 0)
            {
                // The leading comma continues the SET list built on the line above.
                strSql.AppendLine(",RecheckFileID=@RecheckFileID,RecheckRemark=@RecheckRemark,RecheckUserID=@RecheckUserID,RecheckDate=@RecheckDate ");
            }
            strSql.AppendLine("where ID=@ID");
            // Runs in the same batch, after the update, and receives the EquipInspectPlanID just
            // written. It runs even if no row matched the ID.
            strSql.AppendLine("exec Wygl_Equip_EquipInspectPlan_CalcRate @EquipInspectPlanID=@EquipInspectPlanID ");
            BelleRia.Base.ReturnCode rc = DataSource.Execute(strSql.ToString(), plist);
            return rc;
        }
        /// <summary>
        /// 删除一条记录
        /// </summary>
        ///<param name="ids">主键数组</param>
        ///<param name="planID">计划主键</param>
        /// <param name="userID">操作人标示</param>
        /// <returns>=True delete success,else fail</returns>
        public BelleRia.Base.ReturnCode Delete(string ids, long planID, long userID)
        {
            // All keys go to the procedure as one string of up to 2000 characters; the procedure
            // decides how to split it and how to use planID and userID.
            BelleRia.Base.ParameterList plist = new BelleRia.Base.ParameterList();
            plist.addParameter("@DelIDs", SqlDbType.NVarChar, 2000, ids);
            plist.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            plist.addParameter("@userID", SqlDbType.BigInt, 8, userID);

            BelleRia.Base.ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_Delete", plist);
            return rc;

        }

        /// <summary>
        /// 删除单条记录
        /// </summary>
        /// <param name="id">主键标识</param>
        public BelleRia.Base.ReturnCode Delete(long id)
        {
            // Turns the key into text (42 becomes "42") and passes 0 for both planID and userID;
            // what the procedure does with those zeros is up to the procedure.
            return Delete(id.ToString(), 0, 0);
        }

        /// <summary>
        /// 编辑状态
        /// </summary>
        /// <param name="id">主键标识</param>
        /// <param name="value">复查状态</param>
        public BelleRia.Base.ReturnCode EditStatus(string id,string value)
        {
            // Both values are bound as text of up to 50 characters, so any conversion to the
            // column types happens in the database. Unlike the entity Update, this statement does
            // not run the plan rate procedure.
            BelleRia.Base.ParameterList plist = new BelleRia.Base.ParameterList();
            plist.addParameter("@RecheckStatus", SqlDbType.NVarChar, 50, value);
            plist.addParameter("@ID", SqlDbType.NVarChar, 50, id);
            string strSql = "update Wygl_Equip_EquipCheckItemInspect set RecheckStatus=@RecheckStatus where ID=@ID";
            BelleRia.Base.ReturnCode rc = DataSource.Execute(strSql.ToString(), plist);
            return rc;
        }

        /// <summary>
        /// 获取单条记录
        /// </summary>
        /// <param name="id">索引</param>
        /// <returns>设备检查项巡检记录对象</returns>
        public EquipCheckItemInspectEntity GetEntity(long id)
        {
            // Takes Rows[0] without checking the count, so an id with no matching row makes the
            // row indexer throw instead of returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件获取实体集合
        /// </summary>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">页面查询条件</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="totalCount">总记录数</param>
        public List<EquipCheckItemInspectEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Rows are converted in the order the procedure returns them; totalCount comes from
            // the procedure's second result set.
            DataTable dt = GetByQuery(pageSize, currentPage,condition,orderby,out totalCount);

            List<EquipCheckItemInspectEntity> list = new List<EquipCheckItemInspectEntity>();
            EquipCheckItemInspectEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 增加一条设备检查项巡检记录
        /// </summary>
        /// <param name="ht">设备检查项巡检记录哈希表</param>
        /// <param name="id">返回主键标识</param>
        /// <returns>=True insert success，else fail </returns>
        public BelleRia.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Keys are column names and values become quoted string literals. Hashtable order is
            // not fixed, but the column list and value list are built in the same loop, so each
            // value stays at the same position as its column.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder strfiled = new System.Text.StringBuilder();
            System.Text.StringBuilder strvalue = new System.Text.StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // The key goes through CStrToSqlStr, has all spaces removed, and is then wrapped
                // in brackets by QuoteColumnName; a comma is added after every column and trimmed
                // later.
                strfiled.Append(QuoteColumnName(BelleRia.Base.PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "")) + ",");
                // The value is not trimmed before this emptiness test, so a value of only spaces
                // is stored as that text; only an exact empty string becomes NULL.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strvalue.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strvalue.Append("Null,");
                }
            }
            if (strfiled.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Equip_EquipCheckItemInspect ");
                strSql.AppendLine("(");
                // Substring removes the final trailing comma from the column list; the values list
                // below is trimmed the same way.
                strSql.AppendLine(strfiled.ToString().Substring(0, strfiled.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strvalue.ToString().Substring(0, strvalue.ToString().Length - 1));
                strSql.AppendLine(")");
                // After the insert, the batch looks up the new ID and that row's FileID. It then
                // sets that FileID on System_File rows that were created by the session user and
                // still have FileID <= 0.
                strSql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                strSql.AppendLine("select @ID= SCOPE_IDENTITY()");
                // Reads UserID from the current web session, so this overload needs
                // HttpContext.Current with a session that holds UserID; anywhere else this access
                // throws.
                strSql.AppendLine("select @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Wygl_Equip_EquipCheckItemInspect  where ID=@ID");
                strSql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                // The last SELECT makes the new ID the batch's result, which is the cell read into
                // id below.
                strSql.AppendLine("select @ID");

            }
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }
        /// <summary>
        /// 更新一条设备检查项巡检记录
        /// </summary>
        /// <param name="ht">设备检查项巡检记录哈希表</param>
        /// <param name="id">主键标识</param>
        /// <returns>=True update success，else fail</returns>
        public BelleRia.Base.ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update Wygl_Equip_EquipCheckItemInspect Set");
            // i only decides whether a comma goes before a pair. For example, {A:"1", B:""} gives
            // "[A]='1',[B]=Null", in whatever order the Hashtable yields the keys.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    ++i;
                }
                // Unlike the Hashtable Insert, the key here does not pass through CStrToSqlStr and
                // keeps its spaces; it is only bracket-quoted.
                strSql.Append(QuoteColumnName(myEnumerator.Key.ToString()) + "=");
                // Whitespace-only values count as empty and become NULL. Other values are stored
                // untrimmed, with every single quote doubled inside the literal.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string Condition = string.Empty;
            // strSql always holds the UPDATE header at this point, so the WHERE clause is always
            // appended.
            if (strSql.Length > 0)
            {
                // The numeric id is put into the SQL text as a number, so only the row with that
                // ID is targeted.
                strSql.AppendLine(" where ID=" + id);
            }
            BelleRia.Base.ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 将列名包装为带方括号的SQL标识符
        /// </summary>
        /// <param name="name">列名</param>
        private static string QuoteColumnName(string name)
        {
            // Doubles every closing bracket so the whole name stays one bracketed identifier; for
            // example, "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取一条设备检查项巡检记录详细信息DataRow对象
        /// </summary>
        /// <param name="id">主键标识</param>
        private DataTable Get(long id)
        {
            // The left joins keep the inspection row even when the check item, plan, equipment or
            // user rows are missing; their columns then come back NULL. WITH (NOLOCK) reads
            // without shared locks, so uncommitted changes may be seen. The aliased columns match
            // names that ConvertEntity reads without a Contains check.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,b.InputType,b.ItemName CheckItemName,b.ItemContent CheckItemContent,d.EquipID EquipNo,d.EquipName,a6.UserName as OpUserName,a8.UserName as CreateUserName,a10.UserName as UpdateUserName from Wygl_Equip_EquipCheckItemInspect a with(nolock) ");
            strSql.AppendLine("          left join Wygl_Equip_EquipCheckItem b with(nolock) on b.ID=a.CheckItemID");
            strSql.AppendLine("          left join Wygl_Equip_EquipInspectPlan c with(nolock) on a.EquipInspectPlanID=c.ID ");
            strSql.AppendLine("          left join Wygl_Equip_Equip d with(nolock) on c.EquipID=d.ID ");
            strSql.AppendLine("          left join System_Users a6 with(nolock) on a.OpUserID=a6.UserID ");
            strSql.AppendLine("          left join System_Users a8 with(nolock) on a.CreateUserID=a8.UserID ");
            strSql.AppendLine("          left join System_Users a10 with(nolock) on a.UpdateUserID=a10.UserID ");
            // The numeric id is put into the SQL text as a number; the result has at most the rows
            // whose Id equals it.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 将DataRow转换为设备检查项巡检记录对象
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>设备检查项巡检记录对象</returns>
        private EquipCheckItemInspectEntity ConvertEntity(DataRow dr)
        {
            // Columns read without a Contains check must exist in every table passed in (from Get
            // and from the paging procedure), or the indexer throws. A database NULL turns into ""
            // through ToString, so NULL columns leave the entity's default values. Dates and
            // decimals are parsed from text using the current culture.
            EquipCheckItemInspectEntity entity = new EquipCheckItemInspectEntity();
            
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckItemID"].ToString() != "")
            {
                entity.CheckItemID = long.Parse(dr["CheckItemID"].ToString());
            }
            if (dr["CheckItemName"].ToString() != "")
            {
                entity.CheckItemName = dr["CheckItemName"].ToString();
            }
            if (dr["CheckItemContent"].ToString() != "")
            {
                entity.CheckItemContent = dr["CheckItemContent"].ToString();
            }
            if (dr["EquipInspectPlanID"].ToString() != "")
            {
                entity.EquipInspectPlanID = long.Parse(dr["EquipInspectPlanID"].ToString());
            }
            if (dr.Table.Columns.Contains("EquipName") && dr["EquipName"].ToString() != "")
            {
                entity.EquipName = dr["EquipName"].ToString();
            }
            if (dr.Table.Columns.Contains("EquipNo") && dr["EquipNo"].ToString() != "")
            {
                entity.EquipNo = dr["EquipNo"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            if (dr["ItemResult"].ToString() != "")
            {
                entity.ItemResult = long.Parse(dr["ItemResult"].ToString());
            }
             // ItemRemark and the three user-name fields are assigned without a test, so a NULL
             // becomes an empty string instead of leaving the default.
             entity.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                entity.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                entity.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
             entity.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                entity.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
             entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
             entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["ItemValue"].ToString() != "")
            {
                entity.ItemValue = decimal.Parse(dr["ItemValue"].ToString());
            }
            if(dr["ItemStrValue"].ToString()!="")
            {
                entity.ItemStrValue = dr["ItemStrValue"].ToString();
            }
            if (dr["RecheckStatus"].ToString() != "")
            {
                entity.RecheckStatus = long.Parse(dr["RecheckStatus"].ToString());
            }
            if (dr["RecheckFileID"].ToString() != "")
            {
                entity.RecheckFileID = long.Parse(dr["RecheckFileID"].ToString());
            }
            if (dr["RecheckRemark"].ToString() != "")
            {
                entity.RecheckRemark = dr["RecheckRemark"].ToString();
            }
            if (dr["RecheckUserID"].ToString() != "")
            {
                entity.RecheckUserID = long.Parse(dr["RecheckUserID"].ToString());
            }
            if (dr["RecheckDate"].ToString() != "")
            {
                entity.RecheckDate = DateTime.Parse(dr["RecheckDate"].ToString());
            }
            if(dr.Table.Columns.Contains("InputType") &&dr["InputType"].ToString()!="")
            {
                entity.InputType = long.Parse(dr["InputType"].ToString());
            }
            // Set whenever the column exists, even when it is empty.
            if(dr.Table.Columns.Contains("ItemResultName"))
            {
                entity.ItemResultName = dr["ItemResultName"].ToString();
            }
            // If the column exists but is NULL, the bound falls back to 9999999.9999 here and to
            // -9999999.9999 for MinValue below. If the column is absent, as in Get's result, the
            // entity's default is left as it is.
            if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() != "")
            {
                entity.MaxValue = decimal.Parse(dr["MaxValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() == "")
            {
                entity.MaxValue = decimal.Parse("9999999.9999");
            }
            if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() != "")
            {
                entity.MinValue = decimal.Parse(dr["MinValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() =="")
            {
                entity.MinValue = decimal.Parse("-9999999.9999");
            }
            // PlanDate, ServicesID and ServicesNo are not among Get's columns, so only tables that
            // carry them, such as a result from the paging procedure, fill these fields.
            if (dr.Table.Columns.Contains("PlanDate") && dr["PlanDate"].ToString() != "")
            {
                entity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if(dr.Table.Columns.Contains("ServicesID")&&dr["ServicesID"].ToString()!="")
            {
                entity.ServicesID = long.Parse(dr["ServicesID"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesNo"))
            {
                entity.ServicesNo = dr["ServicesNo"].ToString();
            }

            return entity;
        }

        /// <summary>
        /// 获取分页数据集
        /// </summary>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">页面查询条件</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>页记录数据集</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,out int totalCount)
        {
            // The procedure receives the paging values and the condition and order text as given;
            // how it reads them is decided inside the procedure.
            BelleRia.Base.ParameterList plist = new BelleRia.Base.ParameterList();
            plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            
            
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_GetByQuery", plist, ds);
            // Needs the procedure to return two result sets: page rows in the first, and the total
            // count in the first cell of the second. If either is missing, this line throws.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取分页数据集（带条件）
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>页记录数据集</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // Runs the same procedure and discards the total count.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// 获取符合条件的记录数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>记录数</returns>
        public int GetByQueryCount(string condition)
        {
            // The condition is appended right after "WHERE 1=1" with no separator, so it must
            // start with a space and AND and use alias A, for example " AND A.RecheckStatus=1".
            string strSql = "SELECT COUNT(*) FROM Wygl_Equip_EquipCheckItemInspect A with(nolock) WHERE 1=1" + condition;
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = DataSource.Query(strSql, null, dt);
            // COUNT(*) always yields one row, and its first cell is returned as the count.
            return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
        }


    }
}

/*
 * Reads and writes check-item inspection results for empty-house inspection plans, stored in the
 * table Wygl_Tenement_EmptyHouseCheckItemInspect, through the DataSource helper. The typed Insert,
 * InsertMulti and Update bind fixed entity fields as SQL parameters. The Hashtable overloads build
 * their column lists from the keys at run time and bind the values as numbered NVarChar
 * parameters. Reads go either through Get, a single-row join that adds item, house and user names,
 * or through the paged stored procedure behind GetByQuery. Both read paths hand DataRow objects to
 * ConvertEntity to build entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;
using System.Collections;
using System.Web;
using System.Web.SessionState;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Tenement_EmptyHouseCheckItemInspect 的摘要说明
    /// </summary>
    public class EmptyHouseCheckItemInspect
    {
        #region /**************加入数据***********************/
        // <summary>
        // 插入
        // </summary>
        // <param name="emptyHouseCheckItemInspect"></param>
        // <param name="id"></param>
        // <returns></returns>
        public ReturnCode Insert(EmptyHouseCheckItemInspectEntity emptyHouseCheckItemInspect, out long id)
        {
            // Binds every entity field except ID, so the table's identity column supplies the key.
            // The sizes are SQL Server widths: 8 for bigint and datetime, 1 for tinyint and 500
            // characters for the remark.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CheckItemID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.CheckItemID);
            parameters.addParameter("@EmptyHouseInspectPlanID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.EmptyHouseInspectPlanID);
            parameters.addParameter("@ItemResult", SqlDbType.TinyInt, 1, emptyHouseCheckItemInspect.ItemResult);
            parameters.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, emptyHouseCheckItemInspect.ItemRemark);
            parameters.addParameter("@FileID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.FileID);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.OpUserID);
            parameters.addParameter("@OpDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.OpDate);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.CreateUserID);
            parameters.addParameter("@CreateDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.CreateDate);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.UpdateUserID);
            parameters.addParameter("@UpdateDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.UpdateDate);
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.AppendLine("Insert into  Wygl_Tenement_EmptyHouseCheckItemInspect(CheckItemID,EmptyHouseInspectPlanID,ItemResult,ItemRemark,FileID,OpUserID,OpDate,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sBuilder.AppendLine("     values(@CheckItemID,@EmptyHouseInspectPlanID,@ItemResult,@ItemRemark,@FileID,@OpUserID,@OpDate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY() returns the identity created by this insert in the same batch, so
            // the result row carries the new ID back.
            sBuilder.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sBuilder.ToString(), parameters, dt);
            // If no row comes back, id is set to 0. The return code from Query is passed on
            // unchanged either way, so a caller has to check both rc and id.
            if (dt.Rows.Count > 0)
            {
                // The first cell of the first row holds the new identity value, converted to a
                // long.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;

        }

        /// <summary>
        /// 插入,多条记录
        /// </summary>
        /// <param name="emptyHouseCheckItemInspect"></param>
        /// <param name="checkItemIDs"></param>
        /// <returns></returns>
        public ReturnCode InsertMulti(EmptyHouseCheckItemInspectEntity emptyHouseCheckItemInspect, string checkItemIDs)
        {
            // Hands the checkItemIDs string and the shared result, remark, file and user fields to
            // a stored procedure that does the multi-row insert. The entity's CheckItemID,
            // CreateDate and UpdateDate are not passed.
            ParameterList parameters = new ParameterList();
            // @ErrMsg must stay the first parameter added, because the error path below reads it
            // back by index 0. It is added without a value, and its value is read after the call.
            parameters.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            parameters.addParameter("@CheckItemIDs", SqlDbType.NVarChar, 4000,checkItemIDs);
            parameters.addParameter("@EmptyHouseInspectPlanID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.EmptyHouseInspectPlanID);
            parameters.addParameter("@ItemResult", SqlDbType.TinyInt, 1, emptyHouseCheckItemInspect.ItemResult);
            parameters.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, emptyHouseCheckItemInspect.ItemRemark);
            parameters.addParameter("@FileID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.FileID);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.OpUserID);
            parameters.addParameter("@OpDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.OpDate);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.CreateUserID);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.UpdateUserID);
            
            ReturnCode rc= DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItemInspect_InsertMulti", parameters);
            // Return codes of -9010 or lower (for example -9010 or -9015, but not -9009) copy the
            // @ErrMsg text into rc.Summary. Higher codes keep whatever summary RunProc set.
            if (rc.Code<=-9010)
            {
                rc.Summary = parameters.getParameter(0).Value.ToString();
            }
            return rc;

        }

        #endregion

        #region /**************更新数据***********************/

       

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="emptyHouseCheckItemInspect"></param>
        /// <returns></returns>
        public ReturnCode Update(EmptyHouseCheckItemInspectEntity emptyHouseCheckItemInspect)
        {
            // All twelve fields, including ID, are passed to the update procedure. No output
            // parameter is read back afterwards.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.ID);
            parameters.addParameter("@CheckItemID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.CheckItemID);
            parameters.addParameter("@EmptyHouseInspectPlanID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.EmptyHouseInspectPlanID);
            parameters.addParameter("@ItemResult", SqlDbType.TinyInt, 1, emptyHouseCheckItemInspect.ItemResult);
            parameters.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, emptyHouseCheckItemInspect.ItemRemark);
            parameters.addParameter("@FileID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.FileID);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.OpUserID);
            parameters.addParameter("@OpDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.OpDate);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.CreateUserID);
            parameters.addParameter("@CreateDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.CreateDate);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, emptyHouseCheckItemInspect.UpdateUserID);
            parameters.addParameter("@UpdateDate", SqlDbType.DateTime, 8, emptyHouseCheckItemInspect.UpdateDate);
       
        
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItemInspect_Update", parameters);
            

            return rc;

        }
        #endregion

        #region /**********删除数据****************/
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList parameters = new ParameterList();
            // ids travels as one NVarChar(4000) string, so several records can be removed in one
            // call; splitting the string is left to the procedure.
            parameters.addParameter("@IDs",SqlDbType.NVarChar,4000,ids);
            rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItemInspect_Delete",parameters);
            return rc;
        }

        public ReturnCode Delete(long id)
        {
            // The single-row delete reuses the string form, so id 42 is sent as the string "42".
            return this.Delete(id.ToString());
        }
        #endregion

        #region /*********获取数据************************/
        /// <summary>
        ///  获取实体
        /// </summary>
        /// <returns></returns>
        public EmptyHouseCheckItemInspectEntity GetEntity(long id)
        {
            // When no row has this ID, Get returns an empty table and the method returns null
            // rather than an empty entity, so callers must check for null.
            DataTable dt = this.Get(id);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // Only the first row of the join result is converted.
            EmptyHouseCheckItemInspectEntity emptyHouseCheckItemInspect = this.ConvertEntity(dt.Rows[0]);
            return emptyHouseCheckItemInspect;
        }

        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<EmptyHouseCheckItemInspectEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is read from the procedure's second result table and counts every match
            // for the condition. It can therefore exceed the number of entities in the returned
            // page.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EmptyHouseCheckItemInspectEntity> emptyHouseCheckItemInspects = new List<EmptyHouseCheckItemInspectEntity>();
            EmptyHouseCheckItemInspectEntity emptyHouseCheckItemInspect;
            // An empty page yields an empty list, not null.
            foreach (DataRow dr in dt.Rows)
            {
                emptyHouseCheckItemInspect = ConvertEntity(dr);
                emptyHouseCheckItemInspects.Add(emptyHouseCheckItemInspect);
            }
            return emptyHouseCheckItemInspects;
        }

        #endregion
        #region /***************插入更新方法***********************/

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds an INSERT whose columns are the Hashtable keys. Hashtable order is not fixed,
            // so key and value are appended in the same pass to keep each column paired with its
            // value.
            IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();
            StringBuilder sbkey = new StringBuilder(), sbValue = new StringBuilder();
            ParameterList parameters = new ParameterList();
            int paramIndex = 0;

            while (ide.MoveNext())
            {
                
                // After CStrToSqlStr, spaces are removed and any ']' is doubled so the key stays
                // one bracketed identifier. For example, a key "Item Remark" ends as [ItemRemark].
                sbkey.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                string value = ide.Value.ToString();
                // An empty string is written as SQL Null instead of a parameter. The counter
                // advances only for non-empty values, so the values "a", "", "b" give @P0, Null,
                // @P1.
                if (!value.Equals(""))
                {
                    string paramName = "@P" + paramIndex++;
                    // Every value is sent as NVarChar sized to its string length, and SQL Server
                    // converts it to the column's type.
                    parameters.addParameter(paramName, SqlDbType.NVarChar, value.Length, value);
                    sbValue.Append(paramName + ",");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            // Substring drops the trailing comma that the loop leaves on both the column list and
            // the value list.
            if (sbkey.Length > 0)
            {    
                sql.AppendLine("Insert into Wygl_Tenement_EmptyHouseCheckItemInspect ");
                sql.AppendLine("(");
                sql.AppendLine(sbkey.ToString().Substring(0, sbkey.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sql.AppendLine(")");
                // After the insert, the batch reads the new row's FileID. It then writes that
                // FileID onto System_File rows created by the session user whose FileID is still 0
                // or negative. This needs a current HTTP request with UserID in its session.
                sql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                sql.AppendLine("select @ID= SCOPE_IDENTITY()");
                sql.AppendLine("select @UserID=" + HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Wygl_Tenement_EmptyHouseCheckItemInspect  where ID=@ID");
                sql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                // The last select makes the new ID the first cell of the result, which is then
                // read into id.
                sql.AppendLine("select @ID");
            }

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql.ToString(), parameters, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;

        }


        /// <summary>
        /// 按id更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>

        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds SET column=value pairs from the Hashtable. The counter i only serves to put a
            // comma before every pair except the first.
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            sql.AppendLine("Update Wygl_Tenement_EmptyHouseCheckItemInspect Set");
            ParameterList parameters = new ParameterList();
            int paramIndex = 0;
            int i = 1;
            while (ide.MoveNext())
            {
                if (i > 1) { sql.Append(","); } else { i++; }
                sql.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                string value = ide.Value.ToString();
                // Unlike the Hashtable insert, the test trims, so whitespace-only values also
                // become Null. Other values are bound untrimmed.
                if (!value.Trim().Equals(""))
                {

                    string paramName = "@P" + paramIndex++;
                    parameters.addParameter(paramName, SqlDbType.NVarChar, value.Length, value);
                    sql.Append(paramName);
                }
                else
                {
                    sql.Append("Null");
                }
            }
            if (sql.Length > 0)
            {
                // The row to change is chosen by the numeric id appended to the WHERE clause.
                sql.AppendLine(" where ID="+id);
            }
            // Execute runs the statement without reading a result set, and its return code is
            // passed back.
            ReturnCode rc = DataSource.Execute(sql.ToString(), parameters);
            return rc;
        }

        #endregion
        #region /***********获取数据***********************/
        private DataTable Get(long id)
        {
            StringBuilder sql = new StringBuilder();
            // Left joins keep the inspection row even when the check item, plan, house or user
            // rows are missing. In that case the name columns come back as DBNull, which
            // ConvertEntity turns into empty strings or skips. The house name is reached through
            // the plan (c), because the inspection row holds only the plan ID.
            sql.AppendLine("select a.*,b.ItemName CheckItemName,b.ItemContent CheckItemContent,d.HouseName,a6.UserName as OpUserName,a8.UserName as CreateUserName,a10.UserName as UpdateUserName from Wygl_Tenement_EmptyHouseCheckItemInspect a ");
            sql.AppendLine("          left join Wygl_Tenement_EmptyHouseCheckItem b on b.ID=a.CheckItemID");
            sql.AppendLine("          left join Wygl_Tenement_EmptyHouseItemInspectPlan c on a.EmptyHouseInspectPlanID=c.ID ");
            sql.AppendLine("          left join CRM_HouseInfo d on c.HouseID=d.ID ");
            sql.AppendLine("          left join System_Users a6 on a.OpUserID=a6.UserID ");
            sql.AppendLine("          left join System_Users a8 on a.CreateUserID=a8.UserID ");
            sql.AppendLine("          left join System_Users a10 on a.UpdateUserID=a10.UserID ");
            sql.AppendLine("where a.Id="+id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 数据转成实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private EmptyHouseCheckItemInspectEntity ConvertEntity(DataRow dr)
        {
            // Every column is read through ToString(), and DBNull gives "". So a null numeric or
            // date column skips its Parse and leaves that property as the new entity holds it.
            // ItemRemark and the three user names are copied unconditionally, so they become ""
            // when null. A row missing any of these columns, including the joined name columns,
            // makes the DataRow indexer throw.
            EmptyHouseCheckItemInspectEntity emptyHouseCheckItemInspect = new EmptyHouseCheckItemInspectEntity();
            if (dr["ID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckItemID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.CheckItemID = long.Parse(dr["CheckItemID"].ToString());
            }
            if (dr["CheckItemName"].ToString() != "")
            {
                emptyHouseCheckItemInspect.CheckItemName = dr["CheckItemName"].ToString();  
            }
            if (dr["CheckItemContent"].ToString() != "")
            {
                emptyHouseCheckItemInspect.CheckItemContent = dr["CheckItemContent"].ToString();
            }
            if (dr["EmptyHouseInspectPlanID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.EmptyHouseInspectPlanID = long.Parse(dr["EmptyHouseInspectPlanID"].ToString());
            }
            if (dr["HouseName"].ToString() != "")
            {
                emptyHouseCheckItemInspect.HouseName = dr["HouseName"].ToString();
            }
            if (dr["ItemResult"].ToString() != "")
            {
                // ItemResult is parsed as a byte, matching the tinyint column, so stored values
                // run from 0 to 255.
                emptyHouseCheckItemInspect.ItemResult = byte.Parse(dr["ItemResult"].ToString());
            }
            emptyHouseCheckItemInspect.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            emptyHouseCheckItemInspect.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                emptyHouseCheckItemInspect.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            emptyHouseCheckItemInspect.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                emptyHouseCheckItemInspect.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                emptyHouseCheckItemInspect.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            emptyHouseCheckItemInspect.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                emptyHouseCheckItemInspect.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
           
            return emptyHouseCheckItemInspect;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging, filtering and ordering all happen in the stored procedure. condition and
            // orderby are passed as text of up to 1000 and 250 characters.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItemInspect_GetByQuery", parameters, ds);
            // The procedure returns two result sets: table 0 holds the page rows, and table 1
            // holds a single cell with the total number of matches.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// This overload is for callers that do not need the total; the count is still fetched and
        /// then dropped.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int recordCount = 0;
            return this.GetByQuery(pageSize, currentPage, condition, orderby, out recordCount);
             
        }



        /// <summary>
        /// Returns only the number of rows that match condition, read from the first cell of the
        /// procedure's first result table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItemInspect_GetByQueryCount", parameters, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

      
       

        #endregion

       

    }
}

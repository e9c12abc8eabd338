  /*
   * Reads and writes overdue-time settings: limits in days, hours and minutes for the acceptance,
   * dispatch, handling and review stages, per style, service type and service level. Insert hands
   * an entity's values to a stored procedure, while Edit and Del run inline SQL against
   * SR_OverTimeSet. GetList pages through a stored procedure that returns rows plus a total count.
   * GetByID queries one row with joined type and level names and maps it through the private
   * ConvertEntity. Every call builds a fresh ParameterList and goes through DataSource, so the
   * class keeps no state between calls.
   */
  using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    #region 服务模块 — 服务业务定义 — 服务工作业务-超期时间设置处理类
    public class ServiceOverTimeSet
    {
        #region 添加服务超期时间设置
        /// <summary>
        /// 添加服务超期时间设置（此表插入数据必须和SR_Style表配合使用 ）
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(ServiceOverTimeSetEntity timeset)
        {
            // Insert binds the multi-value ServiceTypeIDs string rather than the single
            // ServiceTypeID used by Edit and GetList, so the procedure receives the whole list in
            // one @ServiceTypeID parameter.
            ParameterList _parameter = new ParameterList();
            _parameter.addParameter("@StyleID", SqlDbType.VarChar, 20, timeset.StyleID);
            // In ADO.NET a size of -1 on a VarChar parameter means varchar(max), so the list is
            // not cut to a fixed length, provided addParameter passes the size straight through.
            _parameter.addParameter("@ServiceTypeID", SqlDbType.VarChar, -1, timeset.ServiceTypeIDs);
            _parameter.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, timeset.ServiceLevelID);
            _parameter.addParameter("@AcceptanceDay", SqlDbType.Int, 4, timeset.AcceptanceDay);
            _parameter.addParameter("@AcceptanceHour", SqlDbType.Int, 4, timeset.AcceptanceHour);
            _parameter.addParameter("@AcceptanceMin", SqlDbType.Int, 4, timeset.AcceptanceMin);
            _parameter.addParameter("@DispatchDay", SqlDbType.Int, 4, timeset.DispatchDay);
            _parameter.addParameter("@DispatchHour", SqlDbType.Int, 4, timeset.DispatchHour);
            _parameter.addParameter("@DispatchMin", SqlDbType.Int, 4, timeset.DispatchMin);
            _parameter.addParameter("@HandleDay", SqlDbType.Int, 4, timeset.HandleDay);
            _parameter.addParameter("@HandleHour", SqlDbType.Int, 4, timeset.HandleHour);
            _parameter.addParameter("@HandleMin", SqlDbType.Int, 4, timeset.HandleMin);
            _parameter.addParameter("@ReviewDay", SqlDbType.Int, 4, timeset.ReviewDay);
            _parameter.addParameter("@ReviewHour", SqlDbType.Int, 4, timeset.ReviewHour);
            _parameter.addParameter("@ReviewMin", SqlDbType.Int, 4, timeset.ReviewMin);
            // Only the creator ID is sent; no creation time is passed from here.
            _parameter.addParameter("@CreateUserID", SqlDbType.BigInt, 8, timeset.CreateUserID);

            DataTable dt = new DataTable();
            // The DataTable only receives whatever the procedure returns; the caller gets just the
            // ReturnCode.
            ReturnCode rc = DataSource.RunProc("SR_OverTimeSetAdd", _parameter, dt);
            return rc;
        }
        #endregion

        #region 修改超期时间设置
        /// <summary>
        /// 修改超期时间设置
        /// </summary>
        /// <param name="timeset"></param>
        /// <returns></returns>
        public ReturnCode Edit(ServiceOverTimeSetEntity timeset)
        {
            ParameterList _parameter = new ParameterList();
            // ID selects the row to overwrite, and every other column in the SET list is replaced
            // with the entity's current value, so a stage limit left at 0 in the entity is written
            // as 0.
            _parameter.addParameter("@ID", SqlDbType.BigInt, 8, timeset.ID);
            _parameter.addParameter("@StyleID", SqlDbType.VarChar, 20,timeset.StyleID);
            _parameter.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8,timeset.ServiceTypeID);
            _parameter.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, timeset.ServiceLevelID);
            _parameter.addParameter("@AcceptanceDay", SqlDbType.Int, 4, timeset.AcceptanceDay);
            _parameter.addParameter("@AcceptanceHour", SqlDbType.Int, 4, timeset.AcceptanceHour);
            _parameter.addParameter("@AcceptanceMin", SqlDbType.Int, 4, timeset.AcceptanceMin);
            _parameter.addParameter("@DispatchDay", SqlDbType.Int, 4, timeset.DispatchDay);
            _parameter.addParameter("@DispatchHour", SqlDbType.Int, 4, timeset.DispatchHour);
            _parameter.addParameter("@DispatchMin", SqlDbType.Int, 4, timeset.DispatchMin);
            _parameter.addParameter("@HandleDay", SqlDbType.Int, 4, timeset.HandleDay);
            _parameter.addParameter("@HandleHour", SqlDbType.Int, 4, timeset.HandleHour);
            _parameter.addParameter("@HandleMin", SqlDbType.Int, 4, timeset.HandleMin);
            _parameter.addParameter("@ReviewDay", SqlDbType.Int, 4, timeset.ReviewDay);
            _parameter.addParameter("@ReviewHour", SqlDbType.Int, 4, timeset.ReviewHour);
            _parameter.addParameter("@ReviewMin", SqlDbType.Int, 4, timeset.ReviewMin);
            _parameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, timeset.UpdateUserID);
            // The update time comes from the application server clock at call time and is
            // formatted by ToString with the current culture; timeset.UpdateDateTime is never
            // read.
            _parameter.addParameter("@UpdateDateTime", SqlDbType.VarChar, 50, DateTime.Now.ToString());

            StringBuilder sqltxt = new StringBuilder();
            // CreateUserID is not in the SET list, so an edit leaves the original creator
            // untouched.
            sqltxt.AppendLine("UPDATE SR_OverTimeSet SET StyleID=@StyleID,ServiceTypeID=@ServiceTypeID,ServiceLevelID=@ServiceLevelID,AcceptanceDay=@AcceptanceDay,");
            sqltxt.AppendLine(" AcceptanceHour=@AcceptanceHour,AcceptanceMin=@AcceptanceMin,DispatchDay=@DispatchDay,DispatchHour=@DispatchHour,");
            sqltxt.AppendLine(" DispatchMin=@DispatchMin,HandleDay=@HandleDay,HandleHour=@HandleHour,HandleMin=@HandleMin,ReviewDay=@ReviewDay,");
            sqltxt.AppendLine(" ReviewHour=@ReviewHour,ReviewMin=@ReviewMin,UpdateUserID=@UpdateUserID,UpdateDateTime=@UpdateDateTime");
            sqltxt.AppendLine(" where ID=@ID");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sqltxt.ToString(), _parameter, dt);
            return rc;
        }
        #endregion

        #region 删除超期时间设置
        /// <summary>
        /// 删除超期时间设置
        /// </summary>
        /// <returns></returns>
        public ReturnCode Del(string ids)
        {
            // Each comma-separated part is trimmed of spaces, then of single quotes, and kept only
            // if it parses as a long, so only re-formatted numbers reach the SQL text. For "12,
            // '34',x" the parts become 12 and 34, x is dropped, and the statement is delete from
            // SR_OverTimeSet where ID in(12,34). A null ids leaves the list empty.
            List<string> idList = new List<string>();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(part.Trim().Trim('\''), out id))
                    {
                        idList.Add(id.ToString());
                    }
                }
            }
            StringBuilder sqltxt = new StringBuilder();
            sqltxt.AppendLine(" delete from SR_OverTimeSet where ID in(" + string.Join(",", idList.ToArray()) + ")");
            DataTable dt = new DataTable();
            // No parameters are passed because the IDs are already written into the statement
            // text.
            ReturnCode rc = DataSource.Query(sqltxt.ToString(),null, dt);
            return rc;
        }
        #endregion

        #region 
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="timeset">查询条件</param>
        /// <param name="totalCount">符合条件的总条数</param>
        /// <returns></returns>
        public DataTable GetList(int pageSize, int currentPage, ServiceOverTimeSetEntity timeset, out int totalCount)
        {
            // StyleID goes through CNullToStr, so a null style in the filter entity is converted
            // before binding. The two ID filters are passed as they are, so 0 is sent when the
            // caller leaves them unset.
            ParameterList _parameter = new ParameterList();
            _parameter.addParameter("@StyleID", SqlDbType.VarChar, 20,PublicFuction.CNullToStr(timeset.StyleID));
            _parameter.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8, timeset.ServiceTypeID);
            _parameter.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, timeset.ServiceLevelID);
            _parameter.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            _parameter.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);

            DataSet ds = new DataSet();
            // The code reads two result sets from this procedure: table 0 holds the requested page
            // of rows, and table 1 holds a row whose num column is the total match count used for
            // paging.
            ReturnCode rc = DataSource.RunProc("SR_GetOverTimeSetList", _parameter, ds);
            // Only the first row of table 1 is read, and its num value is converted with
            // CNullToInt.
            totalCount = ds.Tables[1] == null ? 0 : PublicFuction.CNullToInt(ds.Tables[1].Rows[0]["num"]);
            return ds.Tables[0];
        }
        #endregion

        #region 返回实体
        /// <summary>
        /// 查找单条数据，返回实体类
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ServiceOverTimeSetEntity GetByID(long ID)
        {
            ServiceOverTimeSetEntity entity = new ServiceOverTimeSetEntity();
            ParameterList parameter = new ParameterList();
            // The long ID is bound as a 20-character string rather than as a BigInt.
            parameter.addParameter("@ID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ID));

            StringBuilder sqlTxt = new StringBuilder();
            // Left joins keep the setting row even when its service type, style or level is
            // missing. The level is matched on both the style catalog, reached through the service
            // type, and the level ID, so a level ID from another style yields null names.
            sqlTxt.Append(" select a.*,b.ServiceTypeName,b.AncestorName,d.LevelName from SR_OverTimeSet a with(nolock)");
            sqlTxt.Append(" left join SR_ServiceType b with(nolock) on a.ServiceTypeID=b.ServiceTypeID");
            sqlTxt.Append(" left join System_Style c with(nolock) on b.StyleID=c.StyleCatalog ");
            sqlTxt.Append(" left join SR_ServiceLevel d with(nolock) on c.StyleCatalog=d.StyleID and a.ServiceLevelID=d.LevelID");
            sqlTxt.Append(" where a.id=@ID ");
            DataTable dt = new DataTable();
            DataSource.Query(sqlTxt.ToString(), parameter, dt);
            // If several rows come back, the loop keeps the last one; if none come back, the
            // caller gets the default entity with ID 0 rather than null.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    entity = ConvertEntity(dr);
                }
            }
            return entity;
        }
        /// <summary>
        /// 转为实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private ServiceOverTimeSetEntity ConvertEntity(DataRow dr)
        {
            // Each column is read by name, so the row must carry ID through ReviewMin plus
            // AncestorName and ServiceTypeName, as GetByID's select does; DataRow throws
            // ArgumentException for a missing column. ServiceTypeIDs and the create and update
            // audit fields are left at their defaults.
            ServiceOverTimeSetEntity entity = new ServiceOverTimeSetEntity()
            {
                ID = PublicFuction.CNullToInt64(dr["ID"]),
                StyleID = PublicFuction.CNullToStr(dr["StyleID"]),
                ServiceTypeID = PublicFuction.CNullToInt64(dr["ServiceTypeID"]),
                ServiceLevelID = PublicFuction.CNullToInt64(dr["ServiceLevelID"]),
                AcceptanceDay = PublicFuction.CNullToInt(dr["AcceptanceDay"]),
                AcceptanceHour = PublicFuction.CNullToInt(dr["AcceptanceHour"]),
                AcceptanceMin = PublicFuction.CNullToInt(dr["AcceptanceMin"]),
                DispatchDay = PublicFuction.CNullToInt(dr["DispatchDay"]),
                DispatchHour = PublicFuction.CNullToInt(dr["DispatchHour"]),
                DispatchMin = PublicFuction.CNullToInt(dr["DispatchMin"]),
                HandleDay = PublicFuction.CNullToInt(dr["HandleDay"]),
                HandleHour = PublicFuction.CNullToInt(dr["HandleHour"]),
                HandleMin = PublicFuction.CNullToInt(dr["HandleMin"]),
                ReviewDay = PublicFuction.CNullToInt(dr["ReviewDay"]),
                ReviewHour = PublicFuction.CNullToInt(dr["ReviewHour"]),
                ReviewMin = PublicFuction.CNullToInt(dr["ReviewMin"]),
                AncestorName = PublicFuction.CNullToStr(dr["AncestorName"]),
                ServiceTypeName = PublicFuction.CNullToStr(dr["ServiceTypeName"])
            };
            return entity;
        }
        #endregion
    }
    #endregion
}

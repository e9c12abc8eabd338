/*
 * Reads and writes rows of the System_Publish table through the BusinessBase helpers it inherits.
 * Queries build SQL text directly: text values go through sqlQuote and numeric ids through sqlId,
 * and several queries join System_ParamValue rows with ParamTypeID '23' to add a TypeName column.
 * The add, update and delete methods first load values or conditions into the inherited Parameters
 * object and then call submit. Those calls therefore belong together and in that order. New
 * publish ids come from getMaxBusinessId plus one.
 */
using System;
using System.Data;
using BelleRia.Base;
namespace BelleRia.Ado
{
    /// <summary>
    /// 发布信息查询
    /// </summary>
    public class SystemPublish : BusinessBase
    {
        //构造函数
        public SystemPublish()
              : base("System_Publish")
        { }

        /// <summary>
        /// 获取业务最大的编号
        /// </summary>
        /// <returns></returns>
        public Int64 getMaxBusinessId()
        {
            // ISNULL turns the MAX of an empty table into 0, so the first publish gets id 1 in
            // add.
            string select = " SELECT ISNULL(MAX(PublishId),0) AS MaxID FROM " + TableName;

            DataTable dt = new DataTable();
            DataSource.Query(select,null,dt);
            // The MAX query always yields one row, so the base class fallback below runs only if
            // the query filled nothing.
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }

        /// <summary>
        /// 根据条件查找
        /// </summary>
        /// <param name="type"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public int find(string type, string title)
        {
            // "WHERE 1=1" lets each optional filter be appended with a leading AND. A null type or
            // title drops that filter, and with both null the whole table is selected.
            string select = "SELECT * FROM " + TableName + " WHERE 1=1";
            if (type != null)
            {
                select = select + " AND type = " + sqlQuote(type) + " ";
            }
            if (title != null)
            {
                // The title is wrapped in % on both sides before quoting, so "news" becomes
                // '%news%' and matches any title containing it.
                select = select + " AND title LIKE " + sqlQuote("%" + title + "%") + " ";
            }
            // The assembled SELECT is passed to the inherited submit as a query, and its int
            // result is returned as is.
            return submit(select, OperatorType.Query);
        }

        /// <summary>
        /// 首页查询
        /// </summary>
        public DataTable findByDay()
        {
            //获取当前一周的信息，如果没有，最近5条
            string sql = " SELECT TOP 8 A.*,substring(Convert(VARCHAR(10),A.StartData,120),3,8) as Start,B.ParamValueName AS TypeName From System_Publish A \n" +
                         "Left Join System_ParamValue B ON A.Type = B.ParamValue AND B.ParamTypeID='23' \n" +
                         " Where Convert(VARCHAR(10),DATEADD(day,A.ValidData,A.StartData),120)>=Convert(VARCHAR(10),getDate(),120) \n" +
                         " Order By StartData  Desc \n";

            // Keeps a row while StartData plus ValidData days, compared as yyyy-mm-dd text, is on
            // or after today. A row starting on day D with ValidData 3 is listed through D+3. At
            // most 8 rows are returned, newest start first. Start drops the first two year digits
            // of style 120 to give yy-mm-dd. The LEFT JOIN keeps rows whose Type has no parameter
            // entry, leaving their TypeName null.
            DataTable table = new DataTable();
            DataSource.Query(sql, null,table);
            return table;
        }

        /// <summary>
        /// 判断发布信息是否存在
        /// </summary>
        /// <param name="pType">父菜单类型</param>
        /// <param name="path">菜单路径</param>
        /// <returns>datatable</returns>
        public DataTable juge(string pType, string path)
        {
            // Matches rows whose pType and path equal the given values exactly. A null argument
            // removes its filter, so both null returns every row.
            string sql = "SELECT * FROM "+TableName+" WHERE 1=1";
            if (pType != null)
            {
                sql = sql + " AND pType = " + sqlQuote(pType) + " ";
            }

            if (path != null)
            {
                sql = sql + " AND path = " + sqlQuote(path) + " ";
            }
            DataTable table = new DataTable();
            DataSource.Query(sql,null,table);
            return table;
        }

        /// <summary>
        /// 增加发布信息
        /// </summary>
        /// <param name="type">发布信息类型</param>
        /// <param name="title">标题</param>
        /// <param name="content">发布内容</param>
        /// <param name="startData">发布时间</param>
        /// <param name="validData">发布信息有效天数</param>
        /// <returns></returns>
        public long add(string type, string title, string content, string startData, string validData,
            out long outFileId)
        {
            // The new id is the current maximum plus one, read just before the insert.
            long publishId = getMaxBusinessId() + 1;
            // A file id is taken up front from SystemFile and stored with the row. The caller only
            // receives it through outFileId after a successful insert.
            long fileId = new SystemFile().getFileId();
            // outFileId stays -1 when the insert result is negative.
            outFileId = -1;
            Parameters.addParameter("@publishId", PublicFuction.CNullToStr(publishId));
            Parameters.addParameter("@type", type);
            Parameters.addParameter("@title", title);
            Parameters.addParameter("@content", content);
            Parameters.addParameter("@publishDateTime", PublicFuction.CDateToStr(DateTime.Now));
            Parameters.addParameter("@startData", startData);
            Parameters.addParameter("@validData", validData);
            Parameters.addParameter("@fileId", PublicFuction.CNullToStr(fileId));
            long rc = 0;
            // The Insert submit uses the parameters queued above. A non-negative result is
            // replaced by the new publish id, and a negative result is returned unchanged.
            rc = submit(OperatorType.Insert);
            if (!(rc < 0))
            {
                outFileId = fileId;
                rc = publishId;
            }
            return rc;
        }

        /// <summary>
        /// 增加发布信息
        /// </summary>
        /// <param name="type">发布信息类型</param>
        /// <param name="title">标题</param>
        /// <param name="startData">发布时间</param>
        /// <param name="validData">发布信息有效天数</param>
        /// <param name="pType">父菜单类型</param>
        /// <param name="path">菜单路径</param>
        /// <returns></returns>
        public long add(string type, string title, string startData, string validData,string pType,string path)
        {

            // Same id scheme as the other add overload, but there is no content and no file id.
            long publishId = getMaxBusinessId() + 1;
            Parameters.addParameter("@publishId", PublicFuction.CNullToStr(publishId));
            Parameters.addParameter("@type", type);
            Parameters.addParameter("@title", title);
            Parameters.addParameter("@publishDateTime", PublicFuction.CDateToStr(DateTime.Now));
            Parameters.addParameter("@startData", startData);
            Parameters.addParameter("@validData", validData);
            // pType and path are queued only when non-null.
            if (pType!=null)
            {
                Parameters.addParameter("@pType", pType);
            }

            if (path != null)
            {
                Parameters.addParameter("@path", path);
            }
            long rc = 0;

            rc = submit(OperatorType.Insert);
            // On success the caller gets the new publish id rather than the submit result.
            if (!(rc < 0))
            {
                rc = publishId;
            }
            return rc;
        }

        /// <summary>
        /// 根据id删除此发布信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns>操作状态</returns>
        public int delete(string id)
        {
            // sqlId turns a non-numeric id into NULL, giving "id=NULL". Under SQL Server's default
            // null comparison that condition matches no row.
            Parameters.addConditions("AND", "id=" + sqlId(id));
            return submit(OperatorType.Delete);
        }

        /// <summary>
        /// 更新发布信息
        /// </summary>
        /// <param name="type">发布信息类型</param>
        /// <param name="title">标题</param>
        /// <param name="content">发布内容</param>
        /// <param name="startData">发布时间</param>
        /// <param name="validData">发布信息有效天数</param>
        /// <param name="id">编号</param>
        /// <returns></returns>
        public int update(string type, string title, string content, string startData, string validData,string id)
        {
            // Only non-null arguments are queued, so a null argument leaves that column out of the
            // queued update values.
            if (type != null)
            {
                Parameters.addParameter("@type", type);
            }
            if (title != null)
            {
                Parameters.addParameter("@title", title);
            }
            if (content != null)
            {
                Parameters.addParameter("@content", content);
            }
            // PublishDateTime is set to the current time on every update, whichever fields change.
            Parameters.addParameter("@publishDateTime", PublicFuction.CDateToStr(DateTime.Now));
            if (startData != null)
            {
                Parameters.addParameter("@startData", startData);
            }
            if (validData != null)
            {
                Parameters.addParameter("@validData", validData);
            }
            // The condition is queued last, and the Update submit is called with LoggerType.Log.
            Parameters.addConditions("AND", "id=" + sqlId(id));
            return submit(OperatorType.Update, LoggerType.Log);
        }

        /// <summary>
        /// 根据条件查询发布信息
        /// </summary>
        /// <returns>影响行数</returns>
        public override int findAll()
        {

            // The INNER JOIN drops publishes whose Type has no System_ParamValue row with
            // ParamTypeID '23'. findByDay keeps those rows through its LEFT JOIN. Both dates are
            // cut to yyyy-mm-dd by style 120.
            string select = " SELECT A.*,CONVERT(VARCHAR(10),A.PublishDateTime,120) AS FPublishDateTime,CONVERT(VARCHAR(10),A.StartData,120) AS FStartData, B.ParamValueName AS TypeName FROM "+TableName+" A "+
                            "  INNER JOIN System_ParamValue B ON A.Type = B.ParamValue AND B.ParamTypeID='23' "+
                            " Order By StartData  Desc ";
          
           return submit(select, OperatorType.Query);
        }

        /// <summary>
        /// 根据条件查询发布信息
        /// </summary>
        /// <returns>影响行数</returns>
        public override ReturnCode find(string condition)
        {
            string select = " SELECT A.*,CONVERT(VARCHAR(10),A.PublishDateTime,120) AS FPublishDateTime,CONVERT(VARCHAR(10),A.StartData,120) AS FStartData, B.ParamValueName AS TypeName FROM " + TableName + " A " +
                            "  INNER JOIN System_ParamValue B ON A.Type = B.ParamValue AND B.ParamTypeID='23'";
            // The condition text is inserted after WHERE as given, so it must be a valid SQL
            // predicate written against alias A.
            if (condition != null && !condition.Equals(""))
            {
                // ORDER BY is added only together with a condition, so with a null or empty
                // condition the rows come back in no set order.
                select = select + " WHERE " + condition + " Order By A.StartData Desc ";
            }
            // The result is loaded into the inherited dataSet, not returned as a table.
            return DataSource.Query(select,null, dataSet);
        }

        /// <summary>
        /// 查询发布信息
        /// </summary>
        /// <param name="ID">编号</param>
        /// <returns>影响行数</returns>
        public override ReturnCode findById(string ID)
        {
            string select = " SELECT A.*,CONVERT(VARCHAR(10),A.PublishDateTime,120) AS FPublishDateTime,CONVERT(VARCHAR(10),A.StartData,120) AS FStartData, B.ParamValueName AS TypeName FROM " + TableName + " A " +
                            "  INNER JOIN System_ParamValue B ON A.Type = B.ParamValue AND B.ParamTypeID='23'";

            // With a null or empty ID no WHERE is added, and every joined row is loaded.
            if (ID != null && !ID.Equals(""))
            {
                // A non-numeric ID becomes "A.Id=NULL" through sqlId.
                select = select + " WHERE A.Id=" + sqlId(ID);
            }
            return DataSource.Query(select, null, dataSet);
        }

        /// <summary>
        /// 生成转义后的SQL字符串常量
        /// </summary>
        private static string sqlQuote(string value)
        {
            // Doubling each single quote keeps the value inside one SQL string literal, so O'Neil
            // becomes 'O''Neil'.
            return "'" + PublicFuction.CNullToStr(value).Replace("'", "''") + "'";
        }

        /// <summary>
        /// 生成SQL数字编号，非数字时返回NULL
        /// </summary>
        private static string sqlId(string id)
        {
            long value;
            // Spaces are trimmed, then surrounding quotes, so " '42' " becomes 42. Text such as
            // "abc" or "4.5" fails long.TryParse.
            if (id != null && long.TryParse(id.Trim().Trim('\''), out value))
            {
                return value.ToString();
            }
            // The literal NULL is returned for unparsable input and is inserted into the SQL as
            // is.
            return "NULL";
        }
    }
}

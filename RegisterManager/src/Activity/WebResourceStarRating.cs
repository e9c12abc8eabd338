/*
 * Serves star-rating declarations for whatever table name the constructor receives. Most SQL here
 * is built against TableName, while city-audit records and honour lists use fixed tables. The
 * paged query runs a stored procedure and reads the row count from a second result set. Audit,
 * ReverseAudit and Publish are direct UPDATE statements on the declaration table. Multi-ID
 * operations take a comma-separated string and pass it through IdList before it is spliced into an
 * IN clause. City-audit changes build a new ActivityBase on their own table for each call, so they
 * share no state with this instance.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 星级评定申报（页面给表名：Register_WebResourceActivity_StarRating_Comprehensive、Register_WebResourceActivity_LevelAssessment 等；城市审核 Register_StarRating_CityAudit）
    /// </summary>
    public class WebResourceStarRating : ActivityBase
    {
        /// <summary>
        /// The table name goes to the base class, and every TableName-based statement below runs
        /// against that table.
        /// </summary>
        public WebResourceStarRating(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// 等级评定申报分页查询（按用户的审核权限）
        /// </summary>
        public DataTable StarRatingLevelAssessmentByQuery(int pageSize, int currentPage, string condition, string userID, ref int totalCount)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // A null filter is sent as an empty string, and the parameter size caps it at 4000
            // characters.
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            // The user ID text is converted with CNullToInt64 and passed to the procedure, which
            // scopes rows by that user.
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            DataSet ds = new DataSet();
            DataSource.RunProc("Register_StarRating_LevelAssessment_GetByQuery", p, ds);
            // The total comes from the first cell of the second result table. For example, if the
            // procedure returns the page rows plus a one-row table holding 57, totalCount is 57.
            // If there are fewer than two tables, or the second is empty, totalCount is 0.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            // When no result set comes back, an empty DataTable is returned instead of null.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 反审核：申报回到已提交状态，ids 逗号分隔
        /// </summary>
        public ReturnCode ReverseAudit(string ids)
        {
            // Sets Status back to 1 and clears CheckerUserID and CheckerDate, the same columns
            // Audit fills. IsPublish and AuditRemark are not touched.
            return DataSource.Execute("Update " + TableName + " Set Status=1,CheckerUserID=Null,CheckerDate=Null Where ID In(" + IdList(ids) + ")", null);
        }

        /// <summary>
        /// 发布评定结果，ids 逗号分隔
        /// </summary>
        public ReturnCode Publish(string ids, string userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            // Only the publish columns change, with PublishDate taken from the database server
            // clock. Status is left as it is.
            return DataSource.Execute("Update " + TableName + " Set IsPublish=1,PublishUserID=@UserID,PublishDate=getdate() Where ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 城市审核记录分页查询（别名 a）
        /// </summary>
        public DataTable GetCityAuditByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Delegates to the base PageProc, which fills totalCount through its out parameter.
            return PageProc("Register_StarRating_CityAudit_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 新增城市审核记录
        /// </summary>
        public ReturnCode InsertCityAudit(Hashtable ht, out long id)
        {
            // A new ActivityBase bound to the city-audit table does the insert, and id receives
            // the key it reports.
            return new ActivityBase("Register_StarRating_CityAudit").Insert(ht, out id);
        }

        /// <summary>
        /// 修改城市审核记录
        /// </summary>
        public ReturnCode UpdateCityAudit(Hashtable ht, long id)
        {
            return new ActivityBase("Register_StarRating_CityAudit").Update(ht, id);
        }

        /// <summary>
        /// 删除城市审核记录，ids 逗号分隔
        /// </summary>
        public ReturnCode DeleteCityAudit(string ids)
        {
            return new ActivityBase("Register_StarRating_CityAudit").Delete(ids);
        }

        /// <summary>
        /// 审核申报（status 为新的状态，remark 为审核意见）
        /// </summary>
        public ReturnCode Audit(string id, int status, string remark, string userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@Status", SqlDbType.Int, 0, status);
            // A null remark is stored as an empty string.
            p.addParameter("@AuditRemark", SqlDbType.NVarChar, 0, remark ?? "");
            p.addParameter("@CheckerUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            // CheckerDate uses the server time via getdate(). ReverseAudit clears these same
            // checker columns.
            return DataSource.Execute("Update " + TableName + " Set Status=@Status,AuditRemark=@AuditRemark,CheckerUserID=@CheckerUserID,CheckerDate=getdate() Where ID=@ID", p);
        }

        /// <summary>
        /// 按申报ID取申报信息（本表）
        /// </summary>
        public DataTable GetInfoByResourceActivityIDNew(string id)
        {
            // The ID text is converted with CNullToInt64 before the base Get runs on this
            // instance's table.
            return Get(PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 按申报ID及类别取申报信息（本表，类别 TypeID）
        /// </summary>
        public DataTable GetInfoByTypeID(string id, string typeID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // TypeID is bound as text, and a null value becomes an empty string before the
            // comparison.
            p.addParameter("@TypeID", SqlDbType.NVarChar, 0, typeID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From " + TableName + " A WITH(NOLOCK) Where A.ID=@ID And A.TypeID=@TypeID", p, dt);
            return dt;
        }

        /// <summary>
        /// 等级评定申报的荣誉（kind 1 项目荣誉、2 企业荣誉）
        /// </summary>
        public DataTable GetStarRating_HonorByLevelAssessmentID(string levelAssessmentID, int kind)
        {
            return Honor("Register_StarRating_Honor", "LevelAssessmentID", levelAssessmentID, kind);
        }

        /// <summary>
        /// 住宅项目申报的荣誉（kind 1 项目荣誉、2 企业荣誉）
        /// </summary>
        public DataTable GetStarRating_ResidentialHonorByResidentialID(string residentialID, int kind)
        {
            return Honor("Register_StarRating_ResidentialHonor", "ResidentialID", residentialID, kind);
        }

        /// <summary>
        /// 非住宅项目申报的荣誉（kind 1 项目荣誉、2 企业荣誉）
        /// </summary>
        public DataTable GetStarRating_NonResidentialHonorByResidentialID(string residentialID, int kind)
        {
            return Honor("Register_StarRating_NonResidentialHonor", "ResidentialID", residentialID, kind);
        }

        /// <summary>
        /// Shared body of the three honour getters. The table and key column are concatenated into
        /// the SQL, and every caller passes fixed literals for them. The ID and kind are bound as
        /// parameters, and the rows come back ordered by ID.
        /// </summary>
        private static DataTable Honor(string table, string keyField, string id, int kind)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@Kind", SqlDbType.Int, 0, kind);
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From " + table + " A WITH(NOLOCK) Where A." + keyField + "=@ID And A.Kind=@Kind Order By A.ID", p, dt);
            return dt;
        }
    }
}

/*
 * Reads and writes the problem records of house deliveries in Crm_HouseDeliveryProblem, each
 * linked to a delivery through DeliveryID. Single-row and per-delivery reads build SQL text with
 * the ID appended. Inserts, updates, deletes and the house-wide query pass their values as
 * parameters. The summaries and the paged search call stored procedures, and the search returns a
 * page and a total count as two result sets.
 */
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Delivery
{
    public class HouseDeliveryDetail
    {
        /// <summary>
        /// Returns the problem row with the given ID, or an empty table when none matches.
        /// </summary>
        public DataTable Get(long id)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("select a.* from Crm_HouseDeliveryProblem a ");
            str.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(str.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Overwrites the type, type name, content, solution and status of the problem chosen by
        /// id, and stamps it with the server time and UserID.
        /// </summary>
        public ReturnCode Update(long deliveryID,string problemContent, string problemSolution,string problemType,string problemTypeName, int problemStatus,long UserID,long id)
        {
            string strSql = " update Crm_HouseDeliveryProblem set ProblemType=@ProblemType,ProblemTypeName=@ProblemTypeName,ProblemContent=@ProblemContent,ProblemSolution=@ProblemSolution,ProblemStatus=@ProblemStatus,UpdateDate=getdate(),UpdateUserID=@UserID where ID=@ID";

            BelleRia.Base.ParameterList pl = new ParameterList();
            pl.addParameter("@ProblemType", System.Data.SqlDbType.VarChar, 50, problemType);
            // problemContent and problemSolution must not be null, because their lengths size the
            // parameters; a text of 10 characters gets a size of 11.
            pl.addParameter("@ProblemContent", System.Data.SqlDbType.NVarChar, problemContent.Length + 1, problemContent);
            pl.addParameter("@ProblemSolution", System.Data.SqlDbType.NVarChar, problemSolution.Length + 1, problemSolution);
            pl.addParameter("@ProblemTypeName", System.Data.SqlDbType.NVarChar, 500, problemTypeName);
            pl.addParameter("@ProblemStatus", System.Data.SqlDbType.Int, 0, problemStatus);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);

            return DataSource.Execute(strSql, pl);
        }

        /// <summary>
        /// Inserts a problem for a delivery and returns through id the identity read back with
        /// SCOPE_IDENTITY, or 0 when no row is returned.
        /// </summary>
        public ReturnCode Insert(long deliveryID, string problemContent, string problemSolution, string problemType, string problemTypeName, int problemStatus, long UserID, out long id)
        {
            // CreateDate comes from the server clock, not from the caller.
            string strSql = "insert Crm_HouseDeliveryProblem (DeliveryID,ProblemType,ProblemTypeName,ProblemContent,ProblemSolution,ProblemStatus,CreateDate,CreateUserID) values(@DeliveryID,@ProblemType,@ProblemTypeName,@ProblemContent,@ProblemSolution,@ProblemStatus,getdate(),@UserID) select SCOPE_IDENTITY()";

            BelleRia.Base.ParameterList pl = new ParameterList();
            pl.addParameter("@ProblemType", System.Data.SqlDbType.VarChar, 50, problemType);
            pl.addParameter("@ProblemContent", System.Data.SqlDbType.NVarChar, problemContent.Length + 1, problemContent);
            pl.addParameter("@ProblemSolution", System.Data.SqlDbType.NVarChar, problemSolution.Length + 1, problemSolution);
            pl.addParameter("@ProblemTypeName", System.Data.SqlDbType.NVarChar, 500, problemTypeName);
            pl.addParameter("@ProblemStatus", System.Data.SqlDbType.Int, 0, problemStatus);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@DeliveryID", System.Data.SqlDbType.BigInt, 0, deliveryID);

            DataTable dt = new DataTable();

            ReturnCode rtn = DataSource.Query(strSql, pl, dt);

            // The new identity arrives as the first cell of the single result row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rtn;
        }

        /// <summary>
        /// Returns all problems of one delivery, with no order set.
        /// </summary>
        public DataTable QueryByDeliveryID(long id)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("select a.* from Crm_HouseDeliveryProblem a ");
            // The delivery ID is a long, so only a number is appended to the text.
            str.AppendLine("where a.DeliveryID=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(str.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Deletes one problem by its ID; the delivery it belongs to is not touched.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            string strSql = "delete Crm_HouseDeliveryProblem where ID=@ID";

            BelleRia.Base.ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);

            return DataSource.Execute(strSql,pl);
        }

        /// <summary>
        /// Returns the problems of every delivery on the given house, or on any house whose
        /// ancestorid path contains it. They are ordered by delivery, then by problem ID.
        /// </summary>
        public DataTable QueryByHouse(long HouseID)
        {
            string strSql = "select * from Crm_HouseDeliveryProblem where DeliveryID in(select ID from Crm_HouseDelivery  hd where hd.HouseID = @HouseID or hd.HouseID in (Select ID From Crm_HouseInfo y  Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|'+ convert(varchar,@HouseID)+'|%' )) order by DeliveryID,ID";
            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, para, dt);

            return dt; 
        }

        /// <summary>
        /// Maps problem status 1 to 3 to its label; any other value gives the fallback label.
        /// </summary>
        public static string GetProblemStatusName(int value)
        {
            string retStr = "";
            switch (value)
            {
                case 1: retStr = "待处理"; break;
                case 2: retStr = "处理中"; break;
                case 3: retStr = "已完成"; break;
                default: retStr = "其他"; break;
            }
            return retStr;
        }

        /// <summary>
        /// 验房问题统计
        /// </summary>
        public DataTable SummaryProblemType(long houseID, string beginDate, string endDate, long sid)
        {

            // Hands the date range, the house and the service type ID to
            // CRM_HouseDeliveryProblem_SummaryType. The parameter names must match those of the
            // procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, beginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, endDate);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@ServicesTypeID", SqlDbType.BigInt, 0, sid);

            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_HouseDeliveryProblem_SummaryType", pl, dt);

            return dt;
        }

        /// <summary>
        /// 验房问题统计
        /// </summary>
        public DataTable SummaryProblemStatus(long houseID,string beginDate, string endDate, string sid, string sname)
        {

            // Unlike SummaryProblemType, the house ID is sent as VarChar text, and the service
            // type is given both as an ID string and as a name.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, beginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, endDate);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, houseID);
            pl.addParameter("@ServiceTypeID", SqlDbType.VarChar, 100, sid);
            pl.addParameter("@ServiceTypeName", SqlDbType.NVarChar, 100, sname);

            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_HouseDeliveryProblem_SummaryStatus", pl, dt);

            return dt;
        }


        /// <summary>
        /// Pages problems through CRM_HouseDeliveryProblem_Search with the same zero-based
        /// arithmetic as the delivery search: pageSize 10 and currentPage 3 ask for rows 31 to 40.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, long houseID, string beginDeliveryCheckDate, string endDeliveryCheckDate, string problemType, string problemStatus, string orderby, out int totalCount)
        {
            DataSet ds = new DataSet();

            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@BeginIndex", System.Data.SqlDbType.VarChar, 10, pageSize * currentPage + 1);
            pl.addParameter("@EndIndex", System.Data.SqlDbType.VarChar, 10, pageSize * (currentPage + 1));
            pl.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 10, houseID);
            // Null check dates are sent as empty strings, while problemType, problemStatus and
            // orderby are passed as given.
            pl.addParameter("@BeginDeliveryCheckDate", System.Data.SqlDbType.VarChar, 50, beginDeliveryCheckDate == null ? "" : beginDeliveryCheckDate);
            pl.addParameter("@EndDeliveryCheckDate", System.Data.SqlDbType.VarChar, 50, endDeliveryCheckDate == null ? "" : endDeliveryCheckDate);
            pl.addParameter("@ProblemType", System.Data.SqlDbType.VarChar, 100, problemType);
            pl.addParameter("@ProblemStatus", System.Data.SqlDbType.VarChar, 10, problemStatus);
            pl.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 50, orderby);

            DataSource.RunProc("CRM_HouseDeliveryProblem_Search", pl, ds);
            // The procedure's second result set holds the total count, which is read into
            // totalCount.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
    }
}

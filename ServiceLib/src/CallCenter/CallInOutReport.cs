/*
 * Fetches call-center report data by running stored procedures with a shared filter set: precinct
 * ids, a date range sent as strings, an agent id where the report takes one, the requesting user
 * and, for the detail and precinct reports, a sort order. Each result is wrapped as an entity list
 * or a single entity. The two detail reports page their rows and read the total count from a
 * second result table.
 */
namespace ServiceLib.CallCenter
{
    using BelleRia;
    using BelleRia.Base;
    using ServiceLib.CallCenter.Entity;
    using System;
    using System.Data;

    public class CallInOutReport : NSDAOBase
    {
        /// <summary>
        /// Turns the zero-based PageIndex into inclusive 1-based row bounds. For example, PageSize
        /// 20 with PageIndex 2 gives rows 41 to 60, and PageIndex 0 gives rows 1 to 20.
        /// </summary>
        public NSList<CallInDetailE> CallInDetail(string PrecinctIDs, DateTime BeginDateTime, DateTime EndDateTime, long AgentUserID, int PageSize, int PageIndex, string OrderBy, string UserID)
        {
            int BeginIndex = (PageSize * PageIndex) + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList parms = new ParameterList();
            parms.addParameter("@PrecinctIDs", SqlDbType.VarChar, 0x1f40, PrecinctIDs);
            parms.addParameter("@BeginDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(BeginDateTime));
            parms.addParameter("@EndDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(EndDateTime));
            parms.addParameter("@AgentUserID", SqlDbType.VarChar, 20, AgentUserID);
            parms.addParameter("@BeginIndex", SqlDbType.VarChar, 10, BeginIndex);
            parms.addParameter("@EndIndex", SqlDbType.VarChar, 10, EndIndex);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parms.addParameter("@OrderBy", SqlDbType.VarChar, 0x3e8, OrderBy);
            DataSet dSet = new DataSet();
            DataSource.RunProc("CallCenter_CallInDetail", parms, dSet);
            // Whenever any table comes back, at least two are expected: rows come from Tables[0]
            // and the total from the first cell of Tables[1].
            if (dSet.Tables.Count > 0)
                return new NSList<CallInDetailE>(dSet.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(dSet.Tables[1].Rows[0][0]) };
            else
                return null;
        }

        /// <summary>
        /// Returns the unpaged per-precinct summary, sorted by OrderBy.
        /// </summary>
        public NSList<CallInSummaryPrecinctE> CallInSummaryPrecinct(string PrecinctIDs, DateTime BeginDateTime, DateTime EndDateTime, string OrderBy, string UserID)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@PrecinctIDs", SqlDbType.VarChar, 0x1f40, PrecinctIDs);
            parms.addParameter("@BeginDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(BeginDateTime));
            parms.addParameter("@EndDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(EndDateTime));
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parms.addParameter("@OrderBy", SqlDbType.VarChar, 0x3e8, OrderBy);
            DataTable dt = new DataTable();
            DataSource.RunProc("CallCenter_CallInSummaryPrecinct", parms, dt);
            if (dt != null)
                return new NSList<CallInSummaryPrecinctE>(dt);
            else
                return null;
        }

        /// <summary>
        /// Uses the same paging as CallInDetail: PageSize 10 with PageIndex 0 gives rows 1 to 10.
        /// It runs the outbound detail procedure.
        /// </summary>
        public NSList<CallOutDetailE> CallOutDetail(string PrecinctIDs, DateTime BeginDateTime, DateTime EndDateTime, long AgentUserID, int PageSize, int PageIndex, string OrderBy, string UserID)
        {
            int BeginIndex = (PageSize * PageIndex) + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList parms = new ParameterList();
            parms.addParameter("@PrecinctIDs", SqlDbType.VarChar, 0x1f40, PrecinctIDs);
            parms.addParameter("@BeginDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(BeginDateTime));
            parms.addParameter("@EndDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(EndDateTime));
            parms.addParameter("@AgentUserID", SqlDbType.VarChar, 20, AgentUserID);
            parms.addParameter("@BeginIndex", SqlDbType.VarChar, 10, BeginIndex);
            parms.addParameter("@EndIndex", SqlDbType.VarChar, 10, EndIndex);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parms.addParameter("@OrderBy", SqlDbType.VarChar, 0x3e8, OrderBy);
            DataSet dSet = new DataSet();
            DataSource.RunProc("CallCenter_CallOutDetail", parms, dSet);
            // As with the inbound detail, the total count is read from Tables[1] whenever
            // Tables[0] exists.
            if (dSet.Tables.Count > 0)
            {
                return new NSList<CallOutDetailE>(dSet.Tables[0])
                {
                    RecodeCount = PublicFuction.CNullToInt(dSet.Tables[1].Rows[0][0])
                };
            }
            else
                return null;
        }

        /// <summary>
        /// Returns one aggregate entity rather than a list.
        /// </summary>
        public CallInOutRateE CallInOutRate(string PrecinctIDs, DateTime BeginDateTime, DateTime EndDateTime, long AgentUserID, string UserID)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@PrecinctIDs", SqlDbType.VarChar, 0x1f40, PrecinctIDs);
            parms.addParameter("@BeginDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(BeginDateTime));
            parms.addParameter("@EndDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(EndDateTime));
            parms.addParameter("@AgentUserID", SqlDbType.VarChar, 20, AgentUserID);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("CallCenter_CallInOutRate", parms, dt);
            if (dt != null)
            {
                CallInOutRateE item = new CallInOutRateE();
                // Only the first row is used, so the procedure must return at least one row.
                NSEntityBase.Fill(item, dt.Rows[0]);
                return item;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns one summary entity per result row, filtered by the same precinct, date, agent
        /// and user values as the other reports.
        /// </summary>
        public NSList<AgentCallInOutSummaryE> AgentCallInOutSummary(string PrecinctIDs, DateTime BeginDateTime, DateTime EndDateTime, long AgentUserID, string UserID)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@PrecinctIDs", SqlDbType.VarChar, 0x1f40, PrecinctIDs);
            parms.addParameter("@BeginDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(BeginDateTime));
            parms.addParameter("@EndDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(EndDateTime));
            parms.addParameter("@AgentUserID", SqlDbType.VarChar, 20, AgentUserID);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("CallCenter_AgentCallInOutSummary", parms, dt);
            if (dt != null)
                return new NSList<AgentCallInOutSummaryE>(dt);
            else
                return null;
        }
    }
}

/*
 * Reads, saves and audits weekly and monthly sales plans in Sales_Plan, with their per-day rows in
 * Sales_PlanDetail. It also decides whether the logged-in user may audit another user's plans.
 * Get, GetPrev and GetDetail first turn the date into a period with PlanPeriod.Get. They then
 * query with the user and plan type from GetParameters plus the period bounds, and Get and GetPrev
 * map one row through QueryOne. Save writes the plan row first, then deletes and reinserts the
 * details under the resulting ID, so the stored details match the list passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Service
{
    /// <summary>
    /// 销售周计划、月计划（表Sales_Plan，明细表Sales_PlanDetail）
    /// </summary>
    public class PlanService
    {
        private const string Columns = "ID,UserID,PrecinctID,PlanDate,PlanType,ItemJson,FileID,Sta,Leader,Opinion";

        /// <summary>
        /// 当前登录用户能否审核该用户的计划（该用户是当前用户的下属）
        /// </summary>
        public bool ChecUser(String userid)
        {
            // The current user's subordinates come back as one comma-separated UnderLings text in
            // the first row.
            DataTable dt = new SystemUsers().FindUnderLingById((int)SystemUsers.UserID);
            // No row, or an empty userid, means no permission.
            if (dt.Rows.Count == 0 || String.IsNullOrEmpty(userid))
            {
                return false;
            }
            // Spaces are removed and the list is wrapped in commas, so only a whole ID matches.
            // Example: UnderLings "3, 15" becomes ",3,15,". userid "15" finds ",15,", but "5"
            // fails because ",5," is absent.
            String underLings = "," + PublicFuction.CNullToStr(dt.Rows[0]["UnderLings"]).Replace(" ", "") + ",";
            return underLings.Contains("," + userid.Trim() + ",");
        }

        /// <summary>
        /// 取日期所在周（月）的计划，没有时为null
        /// </summary>
        /// <param name="myplan">本人计划：按项目取；查看他人计划时未指定项目则不限项目</param>
        public Plan Get(String userid, String precinctid, DateTime date, PlanType type, bool myplan)
        {
            DateTime begin, end;
            // The period comes from the plan type, so any date within the same week or month finds
            // the same plan.
            PlanPeriod.Get(date, type, out begin, out end);
            ParameterList pl = GetParameters(userid, type);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, begin);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, end);
            String sql = "select top 1 " + Columns + " from Sales_Plan with(nolock) where UserID=@UserID and PlanType=@PlanType and PlanDate>=@BeginDate and PlanDate<@EndDate";
            // The project filter is skipped only when another user's plan is viewed with no
            // project given.
            if (myplan || !String.IsNullOrEmpty(precinctid))
            {
                pl.addParameter("@PrecinctID", SqlDbType.Int, 4, PublicFuction.CStrToInt(precinctid));
                sql += " and PrecinctID=@PrecinctID";
            }
            // When several plans fall in the period, the highest ID wins.
            return QueryOne(sql + " order by ID desc", pl);
        }

        /// <summary>
        /// 取上一期的计划，没有时为null
        /// </summary>
        public Plan GetPrev(String userid, String precinctid, DateTime date, PlanType type)
        {
            DateTime begin, end;
            // Only the start of the current period is used. The result is the newest plan of the
            // same type and project dated before that start. Example for a week plan: any date
            // gives that week's Monday, and the latest plan dated earlier is returned even when it
            // lies several weeks back.
            PlanPeriod.Get(date, type, out begin, out end);
            ParameterList pl = GetParameters(userid, type);
            pl.addParameter("@PrecinctID", SqlDbType.Int, 4, PublicFuction.CStrToInt(precinctid));
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, begin);
            String sql = "select top 1 " + Columns + " from Sales_Plan with(nolock) where UserID=@UserID and PlanType=@PlanType and PrecinctID=@PrecinctID and PlanDate<@BeginDate order by PlanDate desc,ID desc";
            return QueryOne(sql, pl);
        }

        /// <summary>
        /// 周计划明细
        /// </summary>
        public DataTable GetWeekInfo(String userid, String precinctid, DateTime date, bool myplan)
        {
            // Detail rows of the week plan whose week contains date.
            return GetDetail(userid, precinctid, date, PlanType.周计划, myplan);
        }

        /// <summary>
        /// 月计划明细
        /// </summary>
        public DataTable GetMonthInfo(String userid, String precinctid, DateTime date, bool myplan)
        {
            // Detail rows of the month plan whose month contains date.
            return GetDetail(userid, precinctid, date, PlanType.月计划, myplan);
        }

        /// <summary>
        /// 保存计划及明细，返回计划ID
        /// </summary>
        public Int32 Save(Plan plan, List<PlanDetail> detail)
        {
            // Every parameter is built for the insert. The update changes only ItemJson, FileID
            // and Sta, so user, project, date and type keep their first saved values.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, plan.UserID);
            pl.addParameter("@PrecinctID", SqlDbType.Int, 4, plan.PrecinctID);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, plan.PlanDate);
            pl.addParameter("@PlanType", SqlDbType.Int, 4, (int)plan.PlanType);
            pl.addParameter("@ItemJson", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(plan.ItemJson));
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, plan.FileID);
            pl.addParameter("@Sta", SqlDbType.Int, 4, plan.Sta);
            Int32 id = plan.ID;
            if (id > 0)
            {
                pl.addParameter("@ID", SqlDbType.Int, 4, id);
                DataSource.Execute("Update Sales_Plan set ItemJson=@ItemJson,FileID=@FileID,Sta=@Sta where ID=@ID", pl);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Insert into Sales_Plan(UserID,PrecinctID,PlanDate,PlanType,ItemJson,FileID,Sta)");
                sb.AppendLine("     values(@UserID,@PrecinctID,@PlanDate,@PlanType,@ItemJson,@FileID,@Sta)");
                sb.AppendLine("select SCOPE_IDENTITY()");
                DataTable dt = new DataTable();
                DataSource.Query(sb.ToString(), pl, dt);
                // SCOPE_IDENTITY gives the new row's identity; 0 is used if no row came back.
                id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
            }

            //明细：先删后插
            ParameterList dpl = new ParameterList();
            // Details are bound to the final ID, so a new plan's details attach to the row just
            // inserted.
            dpl.addParameter("@PlanID", SqlDbType.Int, 4, id);
            // All existing details are deleted first, so the passed list replaces them entirely. A
            // null or empty list leaves the plan with no details.
            DataSource.Execute("delete from Sales_PlanDetail where PlanID=@PlanID", dpl);
            if (detail != null)
            {
                foreach (PlanDetail d in detail)
                {
                    // Each detail row gets its own parameter list and its own insert command.
                    ParameterList ipl = new ParameterList();
                    ipl.addParameter("@PlanID", SqlDbType.Int, 4, id);
                    ipl.addParameter("@PlanDate", SqlDbType.DateTime, 8, d.PlanDate);
                    ipl.addParameter("@CallPlan", SqlDbType.Int, 4, d.CallPlan);
                    ipl.addParameter("@VisitPlan", SqlDbType.Int, 4, d.VisitPlan);
                    ipl.addParameter("@Remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(d.Remark));
                    DataSource.Execute("Insert into Sales_PlanDetail(PlanID,PlanDate,CallPlan,VisitPlan,Remark) values(@PlanID,@PlanDate,@CallPlan,@VisitPlan,@Remark)", ipl);
                }
            }
            // For an update this is the ID passed in; for an insert it is the identity read back.
            return id;
        }

        /// <summary>
        /// 审核计划
        /// </summary>
        /// <param name="leader">审核人</param>
        /// <param name="opinion">审核意见</param>
        /// <param name="sta">审核状态</param>
        public void Audit(String leader, String opinion, Int32 id, Int32 sta)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            pl.addParameter("@Leader", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(leader));
            pl.addParameter("@Opinion", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(opinion));
            pl.addParameter("@Sta", SqlDbType.Int, 4, sta);
            // Does the same as the daily audit, on Sales_Plan; AuditDate again comes from
            // getdate().
            DataSource.Execute("Update Sales_Plan set Sta=@Sta,Leader=@Leader,Opinion=@Opinion,AuditDate=getdate() where ID=@ID", pl);
        }

        /// <summary>
        /// Selects the detail rows of every plan in the period that matches the user and type, and
        /// the project under the same rule as Get. Rows are ordered by day, then ID. Unlike Get,
        /// which takes one plan, this returns the details of all matching plans together in one
        /// table.
        /// </summary>
        private DataTable GetDetail(String userid, String precinctid, DateTime date, PlanType type, bool myplan)
        {
            DateTime begin, end;
            PlanPeriod.Get(date, type, out begin, out end);
            ParameterList pl = GetParameters(userid, type);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, begin);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, end);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select D.ID,D.PlanID,D.PlanDate,D.CallPlan,D.VisitPlan,D.Remark from Sales_PlanDetail D with(nolock)");
            sb.AppendLine("inner join Sales_Plan P with(nolock) on P.ID=D.PlanID");
            sb.AppendLine("where P.UserID=@UserID and P.PlanType=@PlanType and P.PlanDate>=@BeginDate and P.PlanDate<@EndDate");
            if (myplan || !String.IsNullOrEmpty(precinctid))
            {
                pl.addParameter("@PrecinctID", SqlDbType.Int, 4, PublicFuction.CStrToInt(precinctid));
                sb.AppendLine("and P.PrecinctID=@PrecinctID");
            }
            sb.AppendLine("order by D.PlanDate,D.ID");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Common start of each lookup's parameter list: the user ID converted with CStrToInt and
        /// the plan type as its int value.
        /// </summary>
        private ParameterList GetParameters(String userid, PlanType type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CStrToInt(userid));
            pl.addParameter("@PlanType", SqlDbType.Int, 4, (int)type);
            return pl;
        }

        /// <summary>
        /// Returns null when there is no row. The PlanType column is cast to the enum without a
        /// range check, so an unknown number gives an enum value with no name.
        /// </summary>
        private Plan QueryOne(String sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            return new Plan()
            {
                ID = PublicFuction.CNullToInt(row["ID"]),
                UserID = PublicFuction.CNullToInt(row["UserID"]),
                PrecinctID = PublicFuction.CNullToInt(row["PrecinctID"]),
                PlanDate = PublicFuction.CNullToDate(row["PlanDate"]),
                PlanType = (PlanType)PublicFuction.CNullToInt(row["PlanType"]),
                ItemJson = PublicFuction.CNullToStr(row["ItemJson"]),
                FileID = PublicFuction.CNullToInt64(row["FileID"]),
                Sta = PublicFuction.CNullToInt(row["Sta"]),
                Leader = PublicFuction.CNullToStr(row["Leader"]),
                Opinion = PublicFuction.CNullToStr(row["Opinion"])
            };
        }
    }
}

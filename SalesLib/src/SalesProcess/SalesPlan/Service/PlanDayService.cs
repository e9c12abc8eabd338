/*
 * Reads, saves and audits daily sales plans in Sales_PlanDay. Get and GetPrev build parameterised
 * queries and share QueryOne, which maps the first row to a PlanDay or returns null. Save inserts
 * when ID is zero or less and returns the new identity. Otherwise it updates the changeable
 * columns and returns the same ID. Audit writes the reviewer, opinion and status in a separate
 * statement.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Service
{
    /// <summary>
    /// 销售日计划（表Sales_PlanDay）
    /// </summary>
    public class PlanDayService
    {
        /// <summary>
        /// Both queries use this column list, and QueryOne reads the columns by name. A column
        /// added here also needs mapping there.
        /// </summary>
        private const string Columns = "ID,UserID,PrecinctID,PlanDate,CallPlan,VisitPlan,PlanResultJson,NextCall,NextCustomer,NextVisitJson,Sta,Leader,Opinion";

        /// <summary>
        /// 取当日的日计划，没有时为null
        /// </summary>
        /// <param name="myplan">本人计划：按项目取；查看他人计划时未指定项目则不限项目</param>
        public PlanDay Get(String userid, String precinctid, DateTime date, bool myplan)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CStrToInt(userid));
            // The day is matched by the range from midnight of date up to, but not including, the
            // next midnight. A PlanDate with any time of day therefore falls inside it.
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, date.Date);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, date.Date.AddDays(1));
            String sql = "select top 1 " + Columns + " from Sales_PlanDay with(nolock) where UserID=@UserID and PlanDate>=@BeginDate and PlanDate<@EndDate";
            // The project filter is skipped only when someone else's plan is viewed with no
            // project given. The newest plan of that day across all projects is then returned.
            if (myplan || !String.IsNullOrEmpty(precinctid))
            {
                // precinctid is converted by CStrToInt. With myplan true and an empty precinctid,
                // the filter still applies with whatever that conversion yields.
                pl.addParameter("@PrecinctID", SqlDbType.Int, 4, PublicFuction.CStrToInt(precinctid));
                sql += " and PrecinctID=@PrecinctID";
            }
            // ID desc makes top 1 pick the most recently inserted plan when several match.
            return QueryOne(sql + " order by ID desc", pl);
        }

        /// <summary>
        /// 取之前最近一天的日计划，没有时为null
        /// </summary>
        public PlanDay GetPrev(String userid, String precinctid, DateTime date)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CStrToInt(userid));
            // Unlike Get, this method always applies the project filter.
            pl.addParameter("@PrecinctID", SqlDbType.Int, 4, PublicFuction.CStrToInt(precinctid));
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, date.Date);
            // PlanDate desc picks the nearest earlier day, and ID desc breaks ties between plans
            // on that same day.
            String sql = "select top 1 " + Columns + " from Sales_PlanDay with(nolock) where UserID=@UserID and PrecinctID=@PrecinctID and PlanDate<@BeginDate order by PlanDate desc,ID desc";
            return QueryOne(sql, pl);
        }

        /// <summary>
        /// 新日计划的默认值：空的事项列表
        /// </summary>
        public void SetDefaultValue(PlanDay plan)
        {
            // Only null is replaced; an existing empty string is left unchanged.
            if (plan.PlanResultJson == null)
            {
                plan.PlanResultJson = "[]";
            }
            if (plan.NextVisitJson == null)
            {
                plan.NextVisitJson = "[]";
            }
        }

        /// <summary>
        /// 保存日计划，返回日计划ID
        /// </summary>
        public Int32 Save(PlanDay plan)
        {
            // Every parameter is built for the insert. The update uses only some of them, so
            // UserID, PrecinctID and PlanDate never change after the first save.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, plan.UserID);
            pl.addParameter("@PrecinctID", SqlDbType.Int, 4, plan.PrecinctID);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, plan.PlanDate);
            pl.addParameter("@CallPlan", SqlDbType.Int, 4, plan.CallPlan);
            pl.addParameter("@VisitPlan", SqlDbType.Int, 4, plan.VisitPlan);
            pl.addParameter("@PlanResultJson", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(plan.PlanResultJson));
            pl.addParameter("@NextCall", SqlDbType.Int, 4, plan.NextCall);
            pl.addParameter("@NextCustomer", SqlDbType.Int, 4, plan.NextCustomer);
            pl.addParameter("@NextVisitJson", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(plan.NextVisitJson));
            pl.addParameter("@Sta", SqlDbType.Int, 4, plan.Sta);
            // An ID above zero means an existing row; 0 or a negative ID inserts a new one.
            if (plan.ID > 0)
            {
                pl.addParameter("@ID", SqlDbType.Int, 4, plan.ID);
                StringBuilder usb = new StringBuilder();
                usb.AppendLine("Update Sales_PlanDay set CallPlan=@CallPlan,VisitPlan=@VisitPlan,PlanResultJson=@PlanResultJson,NextCall=@NextCall,NextCustomer=@NextCustomer,NextVisitJson=@NextVisitJson,Sta=@Sta");
                usb.AppendLine("where ID=@ID");
                DataSource.Execute(usb.ToString(), pl);
                return plan.ID;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into Sales_PlanDay(UserID,PrecinctID,PlanDate,CallPlan,VisitPlan,PlanResultJson,NextCall,NextCustomer,NextVisitJson,Sta)");
            sb.AppendLine("     values(@UserID,@PrecinctID,@PlanDate,@CallPlan,@VisitPlan,@PlanResultJson,@NextCall,@NextCustomer,@NextVisitJson,@Sta)");
            // SCOPE_IDENTITY in the same batch returns the identity this insert created, and it is
            // read as the first cell of the result.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            // 0 is returned when no identity row came back.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 审核日计划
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
            // AuditDate takes the database server's clock through getdate(), not the
            // application's. Leader is bound as NVarChar(100).
            DataSource.Execute("Update Sales_PlanDay set Sta=@Sta,Leader=@Leader,Opinion=@Opinion,AuditDate=getdate() where ID=@ID", pl);
        }

        private PlanDay QueryOne(String sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // null tells callers that no plan exists. The caller's order by decides which row
            // comes first.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // Each column goes through a PublicFuction conversion helper instead of a direct cast.
            DataRow row = dt.Rows[0];
            return new PlanDay()
            {
                ID = PublicFuction.CNullToInt(row["ID"]),
                UserID = PublicFuction.CNullToInt(row["UserID"]),
                PrecinctID = PublicFuction.CNullToInt(row["PrecinctID"]),
                PlanDate = PublicFuction.CNullToDate(row["PlanDate"]),
                CallPlan = PublicFuction.CNullToInt(row["CallPlan"]),
                VisitPlan = PublicFuction.CNullToInt(row["VisitPlan"]),
                PlanResultJson = PublicFuction.CNullToStr(row["PlanResultJson"]),
                NextCall = PublicFuction.CNullToInt(row["NextCall"]),
                NextCustomer = PublicFuction.CNullToInt(row["NextCustomer"]),
                NextVisitJson = PublicFuction.CNullToStr(row["NextVisitJson"]),
                Sta = PublicFuction.CNullToInt(row["Sta"]),
                Leader = PublicFuction.CNullToStr(row["Leader"]),
                Opinion = PublicFuction.CNullToStr(row["Opinion"])
            };
        }
    }
}

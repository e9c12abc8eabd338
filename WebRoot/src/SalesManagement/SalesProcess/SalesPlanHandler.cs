/*
 * Serves plan requests over HTTP. It reads query or form values, picks a branch by the "method"
 * value, and writes the branch's string to the response with a JSON content type. The day, week
 * and month loads build one JSON object by string concatenation: GetInfo opens it with the "audit"
 * flag, and GetDayInfo or GetWeekInfo appends "head" (and "detail" for week and month) and writes
 * the closing brace. Both saves turn negative file ids into fresh ids through SystemFile before
 * handing the plan to the services. The serializer field is assigned at the start of
 * ProcessRequest, so every helper relies on ProcessRequest having run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using BelleRia.Ado;
using BelleRia.Tools.Json;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;
using ObteLix.Sales.SalesProcess.SalesPlan.Service;

namespace webroot.SalesManagement.SalesProcess
{
	/// <summary>
	/// Because it implements IRequiresSessionState, the handler gets session access. Because
	/// IsReusable returns false, each instance serves one request, so the per-request serializer
	/// field is not shared.
	/// </summary>
	public class SalesPlanHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
	{
        /// <summary>
        /// These service instances are created with the handler and used by both the load helpers
        /// and the save helpers.
        /// </summary>
        private PlanService service = new PlanService();
        private PlanDayService dayService = new PlanDayService();
        private System.Web.Script.Serialization.JavaScriptSerializer serializer;
		public void ProcessRequest(HttpContext context)
		{
            System.String json = "";
            // This must be set before any branch runs, because every helper below uses the field.
            serializer = SerializerFactory.Create();
            System.String method = context.Request["method"];
            System.String userid = context.Request["userid"];
            System.String precinctid = context.Request["precinctid"];
            System.DateTime date;
            // If parsing fails, date stays DateTime.MinValue. The same goes for myplan below,
            // which stays false, so a missing myPlan value is handled as a view of someone else's
            // plan.
            DateTime.TryParse(context.Request["date"], out date);
            System.Boolean myplan;
            Boolean.TryParse(context.Request["myPlan"], out myplan);
            switch (method)
            {
                case "day":
                    {
                        json = GetInfo(userid, precinctid, date, myplan, PlanType.日计划);
                    }
                    break;
                case "week":
                    {
                        json = GetInfo(userid, precinctid, date, myplan, PlanType.周计划);
                    }
                    break;
                case "month":
                    {
                        json = GetInfo(userid, precinctid, date, myplan, PlanType.月计划);
                    }
                    break;
                // The plan and detail values are URL-decoded again here, on top of the decoding
                // ASP.NET already applies to request values.
                case "save":
                    {
                        System.String plan = context.Server.UrlDecode(context.Request["plan"]);
                        System.String detail = context.Server.UrlDecode(context.Request["detail"]);
                        json = Save(plan, detail);
                    }
                    break;
                case "daysave":
                    {
                        System.String plan = context.Server.UrlDecode(context.Request["plan"]);
                        json = DaySave(plan);
                    }
                    break;
                case "audit":
                    {
                        System.String leader = context.Request["leader"];
                        System.String opinion = context.Server.UrlDecode(context.Request["opinion"]);
                        // Int32.Parse throws if id or sta is missing or not numeric, so the audit
                        // branch needs both values.
                        System.Int32 id = Int32.Parse(context.Request["id"]);
                        // Any audittype value other than "day" audits a week or month plan from
                        // Sales_Plan.
                        System.Boolean isDay = (context.Request["audittype"] == "day");
                        System.Int32 sta = Int32.Parse(context.Request["sta"]);
                        json = Audit(leader, opinion, id, userid, isDay, sta);
                    }
                    break;
                // When the method is unknown, json stays empty and the response body is an empty
                // string with the JSON content type.
                default:
                    {

                    }
                    break;
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(json);
		}
        private System.String GetInfo(System.String userid, System.String precinctid, System.DateTime date, bool myplan, PlanType type)
        {
            // Opens the JSON object without closing it. For example, a week request ends up as
            // {"audit":1,"head":{...},"detail":[...]}, and the helper that is called appends the
            // closing brace.
            System.String json = "{\"audit\":" + (service.ChecUser(userid) ? 1 : 0) + ",";
            SystemFile systemFile = new SystemFile();
            systemFile.DelInvalidFiles();
            // Only the day type goes to the PlanDay tables. Week and month both share the Plan
            // path.
            if (type == PlanType.日计划)
            {
                json += GetDayInfo(userid, precinctid, date, myplan, systemFile);
            }
            else
            {
                json += GetWeekInfo(userid, precinctid, date, myplan, type, systemFile);
            }
            return json;
        }
        private System.String GetDayInfo(System.String userid, System.String precinctid, System.DateTime date, bool myplan, SystemFile systemFile)
        {
            // When myplan is false and no plan is found, plan stays null and "head" is serialized
            // as null.
            PlanDay plan = dayService.Get(userid, precinctid, date, myplan);
            if (plan == null)
            {
                if (myplan)
                {
                    // The new plan has no database id and has Sta -1. It is only returned to the
                    // client and is written only when the client saves it through daysave.
                    plan = new PlanDay() { UserID = Int32.Parse(userid), PrecinctID = Int32.Parse(precinctid), PlanDate = date, Sta = -1 };
                    dayService.SetDefaultValue(plan);
                    PlanDay prev = dayService.GetPrev(userid, precinctid, date);
                    if (prev != null)
                    {
                        // The new day plan is seeded from the previous day plan. Its call and
                        // customer counts come from the previous plan's next values, and each
                        // previous next-visit entry becomes a ValueItem in the plan results.
                        plan.CallPlan = prev.NextCall;
                        plan.VisitPlan = prev.NextCustomer;
                        IEnumerable<ValueItem<String>> visit = serializer.Deserialize<List<PlanNextVisit>>(prev.NextVisitJson)
                            .Select(a => new ValueItem<String>(a.nextplan));
                        plan.PlanResultJson = serializer.Serialize(visit);
                    }
                }
            }
            else
            {
                List<PlanResult> result = serializer.Deserialize<List<PlanResult>>(plan.PlanResultJson);
                foreach (PlanResult item in result)
                {
                    if (item.fileid > 0)
                    {
                        // The plan owner gets the editable file list, and other viewers get the
                        // download list. Entries with fileid 0 or below get no files.
                        item.files = myplan ? systemFile.GetEditList(item.fileid) : systemFile.GetDowloadList(item.fileid);
                    }
                }
                plan.PlanResultJson = serializer.Serialize(result);
            }
            String json = "\"head\":" + serializer.Serialize(plan) + "}";
            return json;
        }
        private System.String GetWeekInfo(System.String userid, System.String precinctid, System.DateTime date, bool myplan, PlanType type, SystemFile systemFile)
        {
            Plan plan = service.Get(userid, precinctid, date, type, myplan);
            if (plan == null)
            {
                if (myplan)
                {
                    plan = new Plan() { UserID = Int32.Parse(userid), PrecinctID = Int32.Parse(precinctid), PlanDate = date, PlanType = type, Sta = -1 };
                    Plan prev = service.GetPrev(userid, precinctid, date, type);
                    List<PlanItem> item = null;
                    if (prev != null)
                    {
                        // Only items from the previous period that have both finish dates and a
                        // weight set are carried forward, and each one keeps just its name. If
                        // there is no previous plan, ItemJson becomes "null".
                        item = serializer.Deserialize<List<PlanItem>>(prev.ItemJson)
                            .Where(p => !String.IsNullOrEmpty(p.finishDate1) && !String.IsNullOrEmpty(p.finishDate2) && !String.IsNullOrEmpty(p.weight))
                            .Select(a => new PlanItem() { name = a.name })
                            .ToList();
                    }
                    plan.ItemJson = serializer.Serialize(item);
                }
            }
            else
            {
                List<PlanItem> item = serializer.Deserialize<List<PlanItem>>(plan.ItemJson);
                foreach (PlanItem p in item)
                {
                    if (p.fileid > 0)
                    {
                        p.files = myplan ? systemFile.GetEditList(p.fileid) : systemFile.GetDowloadList(p.fileid);
                    }
                }
                plan.ItemJson = serializer.Serialize(item);
            }
            // The detail table comes from the week query or the month query; no other type reaches
            // this method.
            System.Data.DataTable dt = (type == PlanType.周计划) ?
                service.GetWeekInfo(userid, precinctid, date, myplan) :
                service.GetMonthInfo(userid, precinctid, date, myplan);
            String json = "\"head\":" + serializer.Serialize(plan) + ",\"detail\":" + JsonHelper.DataTable2Json(dt) + "}";
            return json;
        }
        private System.String Save(System.String plan, System.String detail)
        {
            Plan p;
            List<PlanDetail> d;
            try
            {
                p = serializer.Deserialize<Plan>(plan);
                d = serializer.Deserialize<List<PlanDetail>>(detail);
            }
            catch
            {
                return "数据格式错误！";
            }
            SystemFile file = new SystemFile();
            Int64 id;
            // FileID 0 means the plan has no attachment group yet. A new id is claimed, and rows
            // stored today with FileID 0 are rebound to it through the SQL Server DATEDIFF
            // same-day filter.
            if (p.FileID == 0)
            {
                id = file.getFileId();
                p.FileID = id;
                file.SetFileID(id, " And FileID=0 And DATEDIFF(DD,GETDATE(),DateTime)=0");
            }
            List<PlanItem> item = null;
            try
            {
                item = serializer.Deserialize<List<PlanItem>>(p.ItemJson);
            }
            catch
            {
                return "数据格式错误！";
            }
            foreach (PlanItem pi in item)
            {
                // A negative fileid marks an item whose uploads were stored today under that
                // temporary id. Those rows are moved to a newly issued id, and the item keeps the
                // new id so later loads can list its files.
                if (pi.fileid < 0)
                {
                    id = file.getFileId();
                    file.SetFileID(id, " And FileID=" + pi.fileid + " And DATEDIFF(DD,GETDATE(),DateTime)=0");
                    pi.fileid = id;
                }
            }
            p.ItemJson = serializer.Serialize(item);
            // The service's integer result is returned as text. An error message string is
            // returned instead if either JSON payload fails to deserialize.
            Int32 re = service.Save(p, d);
            return re.ToString();
        }
        private System.String DaySave(System.String plan)
        {
            PlanDay p;
            try
            {
                // Unlike Save, the day plan itself gets no file id assigned. Only result rows with
                // negative file ids are remapped.
                p = serializer.Deserialize<PlanDay>(plan);
            }
            catch
            {
                return "数据格式错误！";
            }
            SystemFile file = new SystemFile();
            List<PlanResult> result = null;
            try
            {
                result = serializer.Deserialize<List<PlanResult>>(p.PlanResultJson);
            }
            catch
            {
                return "数据格式错误！";
            }
            foreach (PlanResult r in result)
            {
                if (r.fileid < 0)
                {
                    Int64 id = file.getFileId();
                    file.SetFileID(id, " And FileID=" + r.fileid + " And DATEDIFF(DD,GETDATE(),DateTime)=0");
                    r.fileid = id;
                }
            }
            p.PlanResultJson = serializer.Serialize(result);
            Int32 re = dayService.Save(p);
            return re.ToString();
        }
        private System.String Audit(System.String leader, System.String opinion, System.Int32 id, System.String userid, System.Boolean isDay, Int32 sta)
        {
            // 审核权限按所审计划的本人判断（不按请求所报的userid）
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            DataTable dt = new DataTable();
            // The table is picked by isDay, and the plan's owner is looked up by the audited ID.
            BelleRia.DataSource.Query("select UserID from " + (isDay ? "Sales_PlanDay" : "Sales_Plan") + " where ID=@ID", pl, dt);
            // If no row matches, userid becomes an empty string, and the permission check runs on
            // that.
            userid = dt.Rows.Count > 0 ? BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["UserID"]) : "";
            if (service.ChecUser(userid))
            {
                if (isDay)
                {
                    // The sta value from the request is passed on to the service unchanged, along
                    // with the leader and opinion.
                    dayService.Audit(leader, opinion, id, sta);
                }
                else
                {
                    service.Audit(leader, opinion, id, sta);
                }
                return "审核成功！";
            }
            return "无权审核！";
        }
        public Boolean IsReusable
        {
            get
            {
                return false;
            }
        }
	}
}

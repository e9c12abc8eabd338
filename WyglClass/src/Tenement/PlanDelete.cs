/*
 * Records and reports deletions of inspection plan items for empty houses, fitments, parking
 * spaces and equipment. AddDeleteInfo copies a snapshot of the chosen plan rows into
 * Wygl_Tenement_SchedulePlan_DeleteInfo, and GetDeleteInfo pages through those records for one
 * schedule and kind. DeletePlanByHouseID calls Wygl_Tenement_DeletePlanWhenHouseStatusChanged for
 * a house and packs the two rows it returns into a DeleteInfo. IDs given as text are filtered
 * through ToSafeIdList before they enter SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Data;
using System.Data.SqlClient;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Result of DeletePlanByHouseID: a count with begin and end date strings for empty-house plans
    /// and the same for fitment plans; the default value has zero counts and null strings.
    /// </summary>
    public struct DeleteInfo
    {
        public int EmptyHouseCount { get; set; }
        public string EmptyHouseBeginDate { get; set; }
        public string EmptyHouseEndDate { get; set; }
        public int FitmentCount { get; set; }
        public string FitmentBeginDate { get; set; }
        public string FitmentEndDate { get; set; }
    }

    /// <summary>
    /// Holds no state; the user recorded on each deletion comes from SystemUsers.UserID at call
    /// time.
    /// </summary>
    public class PlanDeleteService
    {
        /// <summary>
        /// 分页返回指定计划的删除记录
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="scheduleID"></param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="totalCount"></param>
        /// <returns>计划项目,备注,操作员,计划时间,周期周围,误差开始时间,误差结束时间,操作时间</returns>
        public DataTable GetDeleteInfo(PlanKind kind, Int64 scheduleID, int pageSize, int currentPage, out int totalCount)
        {
            // currentPage is zero-based: with pageSize 10 and currentPage 2 the BETWEEN range is
            // rows 21 to 30 of the list sorted by DeleteDate descending. The LEFT JOIN keeps
            // records whose DeleteBy has no matching user, with UserName null.
            string sql = @"
SELECT * FROM 
(
    SELECT  ItemName,Reason,UserName,PlanDate,CycleTypeID,CycErrBeginDate,CycErrEndDate,DeleteDate,ROW_NUMBER() OVER(ORDER BY a.DeleteDate desc) RowIndex 
    FROM    Wygl_Tenement_SchedulePlan_DeleteInfo a LEFT JOIN dbo.System_Users b ON a.DeleteBy = b.UserID
    WHERE ScheduleID=@scheduleID AND Kind=@kind
) t
WHERE   RowIndex BETWEEN @CurrentPage * @PageSize + 1 AND @PageSize * (@CurrentPage + 1)
";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@kind", SqlDbType.Int, 1, (int)kind);
            pl.addParameter("@scheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@pageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@currentPage", SqlDbType.Int, 4, currentPage);
            DataSource.Query(sql, pl, dt);

            // The count uses the same ScheduleID and Kind filter without paging, so totalCount
            // covers all pages.
            sql = @"SELECT  COUNT(1) FROM Wygl_Tenement_SchedulePlan_DeleteInfo WHERE ScheduleID=@scheduleID AND Kind=@kind";
            pl = new ParameterList();
            pl.addParameter("@kind", SqlDbType.Int, 1, (int)kind);
            pl.addParameter("@scheduleID", SqlDbType.BigInt, 8, scheduleID);
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, pl, dt1); ;
            totalCount = PublicFuction.CNullToInt(dt1.Rows[0][0]);
            return dt;
        }

        /// <summary>
        /// 添加删除记录
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="ids"></param>
        /// <param name="reason"></param>
        public void AddDeleteInfo(PlanKind kind,string ids,string reason)
        {
            // {0} is the item-name column, {1} the plan table joined to its item table under
            // aliases a and b, and {2} the filtered ID list. The SELECT reads the plan rows
            // themselves, so this must run while those rows still exist.
            string sql = 
@"
insert into Wygl_Tenement_SchedulePlan_DeleteInfo ( ScheduleID,ItemName,Kind,PlanDate,CycleTypeID,CycErrBeginDate,CycErrEndDate,DeleteBy,DeleteDate,Reason )
SELECT a.ScheduleID,{0},@kind,PlanDate,CycleTypeID,CycErrBeginDate,CycErrEndDate,@userid,@date,@reason from {1} where a.ID in({2});";
            string itemName = "";
            string table = "";
            // Each kind picks its plan table and the column that names the item; any kind not
            // listed returns without writing anything.
            switch (kind)
            {
                case PlanKind.EmptyHouse:
                    itemName = "HouseName";
                    table = "Wygl_Tenement_EmptyHouseItemInspectPlan a JOIN dbo.CRM_HouseInfo b ON a.HouseID=b.ID";
                    break;

                case PlanKind.Fitment:
                    itemName = "HouseName";
                    table = "Wygl_Tenement_FitmentInspectPlan a JOIN dbo.CRM_HouseInfo b ON a.HouseID=b.ID";
                    break;

                case PlanKind.Parking:
                    itemName = "ParkingName";
                    table = "Wygl_Tenement_ParkingItemInspectPlan a JOIN dbo.Wygl_Tenement_Parking b ON a.ParkingID=b.ID";
                    break;

                case PlanKind.Equip:
                    itemName = "EquipName";
                    table = "Wygl_Equip_EquipInspectPlan a JOIN dbo.Wygl_Equip_Equip b ON a.EquipID=b.ID";
                    break;

                default:
                    return;
            }

            // Only the IDs are placed into the text; kind, user, time and reason stay parameters,
            // and DeleteDate is taken from DateTime.Now.
            sql = string.Format(sql, itemName,table,ToSafeIdList(ids));
            ParameterList pl = new ParameterList();
            pl.addParameter("@kind", SqlDbType.Int, 1, (int)kind);
            pl.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@date", SqlDbType.DateTime, 0, DateTime.Now);
            pl.addParameter("@reason", SqlDbType.VarChar, 200, reason);
            DataSource.Execute(sql, pl);
        }
        /// <summary>
        /// 根据户间状态修改删除计划
        /// </summary>
        /// <param name="houseid"></param>
        /// <param name="date"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public DeleteInfo DeletePlanByHouseID(Int64 houseid,DateTime date,string reason)
        {
            // When system parameter 772301 does not read "1", the procedure is not called and a
            // default DeleteInfo with zero counts is returned.
            if (new SystemParamValue().getParamValue("772301", "7") != "1")
                return new DeleteInfo();

            ParameterList pl = new ParameterList();
            pl.addParameter("@houseID", SqlDbType.BigInt, 8, houseid);
            pl.addParameter("@emptyHouseKind", SqlDbType.Int, 1, 1);
            pl.addParameter("@fitmentKind", SqlDbType.Int, 1, 2);
            pl.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // date.Date strips the time, so the procedure receives midnight of that day; the
            // reason gets 自动删除 appended.
            pl.addParameter("@date", SqlDbType.DateTime, 0, date.Date);
            pl.addParameter("@reason", SqlDbType.VarChar, 200, reason + "自动删除");
            DataTable returnTable = new DataTable();
            DataSource.RunProc("Wygl_Tenement_DeletePlanWhenHouseStatusChanged", pl, returnTable);

            // The result must have at least two rows: the first is read as the empty-house result
            // and the second as the fitment result.
            DataRow dr = returnTable.Rows[0];
            DataRow dr1 = returnTable.Rows[1];

            DeleteInfo result = new DeleteInfo()
            {
                EmptyHouseCount = PublicFuction.CNullToInt(dr["dleteCount"]),
                EmptyHouseBeginDate = PublicFuction.CNullToDateString(dr["beginDate"]),
                EmptyHouseEndDate = PublicFuction.CNullToDateString(dr["endDate"]),
                FitmentCount = PublicFuction.CNullToInt(dr1["dleteCount"]),
                FitmentBeginDate = PublicFuction.CNullToDateString(dr1["beginDate"]),
                FitmentEndDate = PublicFuction.CNullToDateString(dr1["endDate"])
            };
            return result;
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            // Same filtering as in ParkingSchedule: null or empty input is returned unchanged,
            // otherwise only parts that parse as long after trimming spaces and single quotes
            // remain, so "4,'9',abc" gives "4,9".
            if (string.IsNullOrEmpty(ids))
                return ids;

            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list.ToArray());
        }
    }
}

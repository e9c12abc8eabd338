/*
 * Reads and writes change records in Project_WeekPlan_ChangeHistory. GetList returns one plan's
 * changes newest first and can leave out the automatic ones. Add writes a single change, but skips
 * the write entirely when the old and new text are equal.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using ProjectManagerLib.WeekPlan.Common;
using ProjectManagerLib.WeekPlan.Entity;

namespace ProjectManagerLib.WeekPlan.Service
{
	public class ChangeHistoryService
	{
		public List<ChangeHistoryEntity> GetList(long planID, bool hasAuto)
		{
			string sql = @"SELECT * FROM Project_WeekPlan_ChangeHistory WHERE  PlanID = " + planID;

			if (!hasAuto)
			{
				// With hasAuto false, only rows whose IsAuto bit is 0 remain, so only manual
				// changes are returned.
				sql += " AND IsAuto =0";
			}

			sql += " ORDER BY ChangeDateTime DESC";

			DataTable dt = new DataTable();
			DataSource.Query(sql, null, dt);
			// dt.Select() with no filter returns every row in table order, which keeps the ORDER
			// BY of the query. PlanID and IsAuto are not copied into the entities.
			var list = dt.Select().Select(row => new ChangeHistoryEntity()
			{
				ChangeType = (PlanChangeType)row["ChangeType"].CNullToInt(),
				OriginalValue = row["OriginalValue"].ToString(),
				NewValue = row["NewValue"].ToString(),
				ChangeDateTime = row["ChangeDateTime"].CNullToDate()
			}).ToList();

			return list;
		}

		public ReturnCode Add(ChangeHistoryEntity entity)
		{
			// Equal values, including both null, return Code 100 without a database call. That is
			// the same code the services in this document check after a successful write, so an
			// unchanged value looks like a completed one.
			if (entity.OriginalValue == entity.NewValue)//无修改
			{
				return new ReturnCode() { Code = 100 };
			}

			string sql = @"
INSERT INTO dbo.Project_WeekPlan_ChangeHistory ( PlanID,ChangeType,OriginalValue,NewValue,IsAuto )
VALUES ( @PlanID,@ChangeType,@OriginalValue,@NewValue,@IsAuto )
";

			var parList = new ParameterList();
			parList.addParameter("@PlanID", SqlDbType.BigInt, 0, entity.PlanID);
			parList.addParameter("@ChangeType", SqlDbType.Int, 0, ((int)entity.ChangeType));
			parList.addParameter("@OriginalValue", SqlDbType.VarChar, 0, entity.OriginalValue);
			parList.addParameter("@NewValue", SqlDbType.VarChar, 0, entity.NewValue);
			parList.addParameter("@IsAuto", SqlDbType.Bit, 0, entity.IsAuto);

			return DataSource.Execute(sql, parList);
		}
	}
}

/*
 * Manages comments on week plans in Project_WeekPlan_Comment. Save sends an entity with ID 0 to
 * Add, which inserts the row, recounts the parent plan's CommentCount and returns the new
 * identity; any other ID goes to Update. Update and Delete first reload the stored comment through
 * the inherited Query call. They stop with a message if the comment is gone or its stored UserID
 * differs from SystemUsers.UserID. Delete also recounts CommentCount after removing the row.
 */
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using ProjectManagerLib.WeekPlan.Entity;

namespace ProjectManagerLib.WeekPlan.Service
{
	public class CommentService : NSDAOBase
	{
		public CommentService()
		{
			TableName = "Project_WeekPlan_Comment";
		}

		public List<CommentEntity> GetListByPlanID(long planID)
		{
			// NOLOCK hints read without waiting on locks. The inner JOIN drops comments whose
			// UserID has no System_Users row. There is no ORDER BY, so comment order is not fixed.
			string sql = "SELECT a.*,b.UserName FROM Project_WeekPlan_Comment a  WITH(NOLOCK) JOIN dbo.System_Users b  WITH(NOLOCK) ON a.UserID = b.UserID WHERE a.PlanID = @ID";

			var parList = new ParameterList();
			parList.addParameter("@ID", SqlDbType.BigInt, 0, planID);

			var dt = new DataTable();
			DataSource.Query(sql, parList, dt);
			var list = new NSList<CommentEntity>(dt);
			return list;
		}

		public ReturnCode Save(CommentEntity entity)
		{
			ReturnCode retCode;
			if (entity.ID == 0)
			{
				long id;
				retCode = Add(entity, out id);
				// The new id is copied back only on Code 100. A failed insert leaves entity.ID at
				// 0, so a later Save inserts again.
				if (retCode.Code == 100)
				{
					entity.ID = id;
				}
			}
			else
			{
				retCode = Update(entity);
			}

			return retCode;
		}

		private ReturnCode Add(CommentEntity entity, out long id)
		{
			// One batch with three statements. It inserts the comment, rebuilds the parent plan's
			// CommentCount by counting rather than incrementing, and then returns the new
			// comment's identity as the only result row.
			string sql = @"
INSERT INTO dbo.Project_WeekPlan_Comment (PlanID,UserID,Content)
VALUES (@PlanID,@UserID,@Content)
UPDATE Project_WeekPlan
SET CommentCount = (SELECT COUNT(1) FROM Project_WeekPlan_Comment WHERE PlanID = @PlanID)
WHERE ID = @PlanID
SELECT @@IDENTITY";

			var parList = new ParameterList();
			parList.addParameter("@PlanID", SqlDbType.BigInt, 0, entity.PlanID);
			parList.addParameter("@UserID", SqlDbType.BigInt, 0, entity.UserID);
			parList.addParameter("@Content", SqlDbType.VarChar, 0, entity.Content);

			var dt = new DataTable();
			ReturnCode retCode = DataSource.Query(sql, parList, dt);
			// The out parameter must be set on every path; it stays 0 when the query fails.
			id = 0L;
			if (retCode.Code == 100)
			{
				id = dt.Rows[0][0].CNullToInt64();
            }
            return retCode;
		}

		private ReturnCode Update(CommentEntity entity)
		{
			CommentEntity existing = Query<CommentEntity>(entity.ID);
			if (existing == null)
			{
                return new ReturnCode() { Summary = "该评论已被删除！" };
			}

			// Ownership is decided by the stored row's UserID. The caller's entity.UserID plays no
			// part, and the UPDATE below changes only Content and the update time.
			if (existing.UserID != SystemUsers.UserID)
			{
                return new ReturnCode() { Summary = "不能修改他人的评论！" };
			}

			string sql = @"
UPDATE dbo.Project_WeekPlan_Comment
SET Content = @Content,
    UpdateDateTime = GETDATE()
WHERE ID = @ID";

			var parList = new ParameterList();
			parList.addParameter("@Content", SqlDbType.VarChar, 0, entity.Content);
			parList.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);

			ReturnCode retCode = DataSource.Execute(sql, parList);
			return retCode;
		}

		public ReturnCode Delete(long id)
		{
			// The stored row is loaded because only the id is passed in, and the recount below
			// needs its PlanID.
			CommentEntity entity = Query<CommentEntity>(id);
			if (entity == null)
			{
                return new ReturnCode() { Summary = "该评论已被删除！" };
			}

			if (entity.UserID != SystemUsers.UserID)
			{
                return new ReturnCode() { Summary = "不能删除他人的评论！" };
			}

			// The recount uses the PlanID read before the delete, so removing a plan's last
			// comment sets its CommentCount to 0.
			string sql = @"
DELETE FROM Project_WeekPlan_Comment WHERE ID = @ID
UPDATE Project_WeekPlan
SET CommentCount = (SELECT COUNT(1) FROM Project_WeekPlan_Comment WHERE PlanID = @PlanID)
WHERE ID = @PlanID";

			var parList = new ParameterList();
			parList.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
			parList.addParameter("@PlanID", SqlDbType.BigInt, 0, entity.PlanID);

			ReturnCode retCode = DataSource.Execute(sql, parList);
			return retCode;
		}
	}
}

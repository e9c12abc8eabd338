/*
 * Records and reads the handling history of a workflow progress in WF_SubProgress, with one row
 * per handler action, joined to WF_FlowStep for step names and to users and departments for
 * display. add numbers each new row by taking the highest SubProgressID for the progress from
 * getMaxBusinessId and adding one, so rows get 1, 2, 3 in insert order. Inserts, updates and
 * deletes queue parameters and conditions on base.Parameters before calling submit.
 */
using System;
using System.Data;
using System.Globalization;
using BelleRia;
using BelleRia.Base;

namespace WorkFlowLib
{
	/// <summary>
	/// 名称：处理进程
	/// </summary>
	public class WorkFlowSubProgress : BusinessBase
	{
		public WorkFlowSubProgress() : base("WF_SubProgress")
		{
		}

		/// <summary> 
		/// 根据步骤ID查询所有历史
		/// </summary>
		public DataTable queryHistory(long ProgressID )
		{
			// ProgressID is a long, so only its digits and sign go into the SQL text. Rows come
			// back in SubProgressID order, which for rows created by add is insert order.
			string sqlStr="Select S.*,FS.InterfaceID,Fs.StepName from WF_SubProgress S  WITH(NOLOCK) "+
				"\nLeft Join WF_FlowStep FS   WITH(NOLOCK) On S.FlowID=FS.FlowID And S.StepID=FS.StepID "+ 
				"\nWhere S.ProgressID ="+ProgressID.ToString()+"\nOrder By S.SubProgressID ";
			DataTable dt=new DataTable();
			DataSource.Query(sqlStr,null,dt);
			return dt;
		}

		public bool  IsAttend(long ProgressID,long UserID)
		{
			// The result is true when the user has at least one row with OperatorStatus 4 in this
			// progress.
			string sqlStr="Select S.* from WF_SubProgress S   WITH(NOLOCK) \n Where S.ProgressID=@ProgressID And UserID=@UserID And OperatorStatus=4 ";
			ParameterList pm=new ParameterList();
			pm.addParameter("@ProgressID",SqlDbType.BigInt,0,ProgressID);
			pm.addParameter("@UserID",SqlDbType.BigInt,0,UserID);
			DataTable dt=new DataTable();
			DataSource.Query(sqlStr,pm,dt);
			pm.clareParameters();
			return dt.Rows.Count>0;
		}

		public DataTable Query(string Condition)
		{
			string strSQL="Select A.*,FS.InterfaceID,FS.StepName,U.UserName ,D.DepartmentName,D.AncestorName from WF_SubProgress A  WITH(NOLOCK) "+
			"\nLeft Join WF_FlowStep FS   WITH(NOLOCK) On A.FlowID=FS.FlowID And A.StepID=FS.StepID "+
			"\nLeft Join System_Users U   WITH(NOLOCK) On A.UserID=U.UserID "+
			"\nLeft Join System_Department D   WITH(NOLOCK) On U.DepartmentID=D.DepartmentID "+
			"\nWhere 1=1 \n";
			// Condition is appended as is after 'Where 1=1', so it must start with a connective
			// such as AND. It must also end in whitespace, because 'Order By' follows with no
			// separator: ' AND A.ProgressID=5 ' works. A null or empty Condition leaves only 1=1
			// and returns every row.
			if (!string.IsNullOrEmpty(Condition))
				strSQL+=Condition;
			strSQL+="Order By A.SubProgressID ";
			DataTable dt=new DataTable();
			DataSource.Query(strSQL,null,dt);
			return dt;
		}

		/// <summary> 
		/// 根据步骤ID查询所有历史
		/// </summary>
		public DataTable queryHistory(long ProgressID,long SubProgressID)
		{
			// Builds the same query as the one-argument overload.
			string sqlStr="Select S.*,FS.InterfaceID,Fs.StepName from WF_SubProgress S  WITH(NOLOCK) "+
				"\nLeft Join WF_FlowStep FS   WITH(NOLOCK) On S.FlowID=FS.FlowID And S.StepID=FS.StepID "+ 
				"\nWhere S.ProgressID ="+ProgressID.ToString()+" "+
				"\nOrder By S.SubProgressID ";
			DataTable dt=new DataTable();
			DataSource.Query(sqlStr,null,dt);
			return dt;
		}

		/// <summary>
		/// 获取最大的SubProgressID
		/// </summary>
		public long getMaxBusinessId(string progressID)
		{
			// ISNULL turns a progress with no rows into 0, so add gives the first row 1. With rows
			// numbered 1, 2 and 5, this returns 5 and the next add uses 6.
			string strSQL = " SELECT ISNULL(MAX(SubProgressID),0) AS MaxID FROM " + base.TableName + "   WITH(NOLOCK) WHERE ProgressID = @ProgressID";
			ParameterList pm = new ParameterList();
			pm.addParameter("@ProgressID", SqlDbType.VarChar, 50, (object)progressID ?? DBNull.Value);
			DataTable dt =new DataTable ();
			DataSource.Query(strSQL,pm, dt);
			if (dt != null && dt.Rows.Count > 0)
			{
				return System.Convert.ToInt64(dt.Rows[0].ItemArray[0]);
			}
			return 1;
		}
		/// <summary>
		/// 新增流程进程记录
		/// </summary>
		public int add(string progressId, string flowId, string stepId, string userId, string operatorStatus,
			string startDate, string dealDate, string advice, string messageId)
		{
			long value = getMaxBusinessId(progressId) + 1;
			base.Parameters.addParameter("@subProgressId", PublicFuction.CNullToStr(value));
			base.Parameters.addParameter("@progressID", progressId);

			base.Parameters.addParameter("@flowId", flowId);

			base.Parameters.addParameter("@stepId", stepId);

			base.Parameters.addParameter("@userId", userId);

			base.Parameters.addParameter("@operatorStatus", operatorStatus);

			base.Parameters.addParameter("@startDate", startDate);

			// dealDate, advice and messageId are bound only when non-null; a null leaves that name
			// out of the parameter list.
			if(dealDate != null)
				base.Parameters.addParameter("@dealDate", dealDate);

			if(advice != null)
				base.Parameters.addParameter("@advice", advice);

			if(messageId != null)
				base.Parameters.addParameter("@messageId", messageId);

			return base.submit(OperatorType.Insert,LoggerType.Msg);
		}

        //代理任务处理时删除跟踪
        public int delete(long Id)
        {
            // Deletes by the row's ID column, not by SubProgressID.
            base.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return base.submit(OperatorType.Delete);
        }

		/// <summary>
		/// 更新业务记录
		/// </summary>
		public int update(string operatorStatus, string startDate, string dealDate, string advice, string messageId,long id)
		{	
			// Each field is bound only when non-null, and the ID condition below selects the
			// single row to update.
			if(startDate != null)
				base.Parameters.addParameter("@startDate", startDate);

			if(dealDate != null)
				base.Parameters.addParameter("@dealDate", dealDate);

			if(advice != null)
				base.Parameters.addParameter("@advice", advice);

			if(messageId != null)
				base.Parameters.addParameter("@messageId", messageId);

			base.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
			return base.submit(OperatorType.Update,LoggerType.Msg);
		}

		public int find(string progressID)
		{
			string strParam = "";
			if (progressID != null)
			{
				// A non-null progressID is parsed as a long and printed back, so non-integer text
				// throws before the query runs. A null progressID adds no filter and selects every
				// row in the table.
				strParam = strParam + "  AND progressID = " + long.Parse(progressID, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + "\n";
			}

			string strSQL = "SELECT * FROM " + base.TableName + "\n" +
				"  WHERE \t1 = 1 " + strParam;
			return base.submit(strSQL, OperatorType.Select);
        }

        /// <summary>
        /// 代理工作流接口专用
        /// </summary>
        public DataTable getInfo(string progressId, string subProgressId,string userId)
        {
            // All three ids are bound as VarChar(50) text, with null passed as DBNull.
            string strSQL = "SELECT * FROM WF_SubProgress   WITH(NOLOCK) WHERE progressId = @ProgressID AND subProgressId = @SubProgressID AND userId = @UserID";
            ParameterList pm = new ParameterList();
            pm.addParameter("@ProgressID", SqlDbType.VarChar, 50, (object)progressId ?? DBNull.Value);
            pm.addParameter("@SubProgressID", SqlDbType.VarChar, 50, (object)subProgressId ?? DBNull.Value);
            pm.addParameter("@UserID", SqlDbType.VarChar, 50, (object)userId ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL,pm, dt);
            return dt;
        }
    }
}

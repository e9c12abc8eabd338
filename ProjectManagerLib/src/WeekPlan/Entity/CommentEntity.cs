/*
 * Data holder for one comment on a plan: its ID, the plan and author IDs, the text and two
 * timestamps. CommentService builds these from rows of Project_WeekPlan_Comment. Its Save treats
 * ID 0 as a new comment. UserName is not a column of that table; GetListByPlanID supplies it by
 * joining System_Users on UserID.
 */
using System;
using BelleRia.Base;

namespace ProjectManagerLib.WeekPlan.Entity
{
	public class CommentEntity : NSEntityBase
	{
		private long _ID;
		private long _PlanID;
		private long _UserID;
		private string _Content;
		private DateTime _UpdateDateTime;
		private DateTime _CreateDateTime;
		
		public long ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		
		public long PlanID
		{
			get { return _PlanID; }
			set { _PlanID = value; }
		}
		
		public long UserID
		{
			get { return _UserID; }
			set { _UserID = value; }
		}
		
		public string Content
		{
			get { return _Content; }
			set { _Content = value; }
		}
		
		public DateTime UpdateDateTime
		{
			get { return _UpdateDateTime; }
			set { _UpdateDateTime = value; }
		}
		
		public DateTime CreateDateTime
		{
			get { return _CreateDateTime; }
			set { _CreateDateTime = value; }
		}
		
		#region ext
		private string _UserName;

		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}
		#endregion ext
	}
}

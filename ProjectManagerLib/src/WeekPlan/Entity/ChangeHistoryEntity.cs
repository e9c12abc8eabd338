/*
 * Data holder for one change record of a plan: the plan, the kind of change, the text before and
 * after, whether it was automatic, and when it happened. ChangeHistoryService.Add reads PlanID,
 * ChangeType, both values and IsAuto. GetList fills only ChangeType, both values and
 * ChangeDateTime, so PlanID stays 0 and IsAuto stays false on listed entries.
 */
using System;
using ProjectManagerLib.WeekPlan.Common;

namespace ProjectManagerLib.WeekPlan.Entity
{
	public class ChangeHistoryEntity
	{
		private long _PlanID;
		private PlanChangeType _ChangeType;
		private string _OriginalValue;
		private string _NewValue;
		private bool _IsAuto;
		private DateTime _ChangeDateTime;
		
		public long PlanID
		{
			get { return _PlanID; }
			set { _PlanID = value; }
		}
		
		public PlanChangeType ChangeType
		{
			get { return _ChangeType; }
			set { _ChangeType = value; }
		}
		
		public string OriginalValue
		{
			get { return _OriginalValue; }
			set { _OriginalValue = value; }
		}
		
		public string NewValue
		{
			get { return _NewValue; }
			set { _NewValue = value; }
		}
		
		public bool IsAuto
		{
			get { return _IsAuto; }
			set { _IsAuto = value; }
		}
		
		public DateTime ChangeDateTime
		{
			get { return _ChangeDateTime; }
			set { _ChangeDateTime = value; }
		}
	}
}

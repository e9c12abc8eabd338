/*
 * Data holder that groups a department, a user, a plan status and a viewed flag. PlanStatus here
 * is a plain int, not the PlanStatus enum, so it must be cast, as in
 * (PlanStatus)entity.PlanStatus, before EnumHelper.ToDescript can label it.
 */
using ProjectManagerLib.WeekPlan.Common;

namespace ProjectManagerLib.WeekPlan.Entity
{
    public class ShareUserEntity
    {
        private string _DepartmentID;
        private string _DepartmentName;
        private long _UserID;
        private string _UserName;
        private int _PlanStatus;
		private bool _HasView;
		
		public string DepartmentID
		{
			get { return _DepartmentID; }
			set { _DepartmentID = value; }
		}
		
		public string DepartmentName
		{
			get { return _DepartmentName; }
			set { _DepartmentName = value; }
		}
		
		public long UserID
		{
			get { return _UserID; }
			set { _UserID = value; }
		}
		
		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}
		
		public int PlanStatus
		{
			get { return _PlanStatus; }
			set { _PlanStatus = value; }
		}
		
		public bool HasView
		{
			get { return _HasView; }
			set { _HasView = value; }
		}
    }
}

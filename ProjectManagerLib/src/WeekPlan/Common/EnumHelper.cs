/*
 * Extension methods that turn PlanStatus and PlanChangeType values into fixed Chinese display
 * labels. Any value not named in a switch, such as a cast integer outside the enum, yields an
 * empty string instead of throwing.
 */
namespace ProjectManagerLib.WeekPlan.Common
{
	public static class EnumHelper
	{
		public static string ToDescript(this PlanStatus status)
		{
			switch (status)
			{
				case PlanStatus.None:
					return "未填写";
				case PlanStatus.Draft:
					return "草稿";
				case PlanStatus.Published:
					return "发布";
				default:
					return "";
			}
		}

		public static string ToDescript(this PlanChangeType changeType)
		{
			switch (changeType)
			{
				case PlanChangeType.Content:
					return "计划";
				case PlanChangeType.Summary:
					return "总结";
				case PlanChangeType.Status:
					return "状态";
				default:
					return "";
			}
		}
	}
}

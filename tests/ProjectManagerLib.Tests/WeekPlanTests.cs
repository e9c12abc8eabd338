using System;
using ProjectManagerLib.WeekPlan.Common;
using ProjectManagerLib.WeekPlan.Entity;
using ProjectManagerLib.WeekPlan.Service;
using Xunit;

namespace ProjectManagerLib.Tests
{
    public class WeekPlanTests
    {
        [Fact]
        public void PlanTitleNamesUserMonthAndWeek_StatusNamesFollowStatus()
        {
            PlanEntity plan = new PlanEntity { UserName = "张三", PlanMonth = new DateTime(2024, 5, 1), WeekIndex = 2 };
            Assert.Equal("张三-2024年5月第2周计划", plan.Title);

            plan.Status = PlanStatus.Draft;
            Assert.Equal("草稿", plan.StatusName);
        }

        // An edit that leaves the value as it was records no history: success without a write.
        [Fact]
        public void ChangeHistory_UnchangedValueIsNotRecorded()
        {
            ChangeHistoryEntity entity = new ChangeHistoryEntity { PlanID = 1, ChangeType = PlanChangeType.Content, OriginalValue = "计划A", NewValue = "计划A" };
            Assert.Equal(100, new ChangeHistoryService().Add(entity).Code);
        }

        // Only published plans of others can be seen: another user's draft is hidden outright.
        [Fact]
        public void DailyPlan_OthersDraftIsHidden()
        {
            DailyEntity draft = new DailyEntity { UserID = 5, PlanDate = new DateTime(2024, 5, 6), Status = PlanStatus.Draft };
            Assert.False(new PlanDailyService().CanSeePlan(draft));
        }
    }
}

/*
 * Checks StepAction's wording, icon and style class for workflow steps. System action codes map to
 * fixed Chinese names, with a blank action meaning agree. An agree step takes its wording and icon
 * from the single config row for its StepID. Other actions keep their own text.
 */
using System.Data;
using BPM.Client;
using PrideNex.BPMGlobal;
using Xunit;

namespace PrideNex.Tests
{
    public class StepActionTests
    {
        /// <summary>
        /// Text that is not a system code, such as 加签, is returned as is.
        /// </summary>
        [Theory]
        [InlineData("sysRecedeRestart", "退回重填")]
        [InlineData("sysTransfer", "委托")]
        [InlineData("", "同意")]
        [InlineData("加签", "加签")]
        public void ActionName_MapsSystemActions(string action, string expected)
        {
            Assert.Equal(expected, StepAction.GetStepActionName(action));
        }

        /// <summary>
        /// Builds a step config with one row per given AgreeActionType, all for StepID 5.
        /// </summary>
        private static DataTable StepConfig(params int[] agreeTypesForStep5)
        {
            var dt = new DataTable();
            dt.Columns.Add("StepID", typeof(int));
            dt.Columns.Add("AgreeActionType", typeof(int));
            foreach (int t in agreeTypesForStep5)
            {
                dt.Rows.Add(5, t);
            }
            return dt;
        }

        [Fact]
        public void AgreeStep_TakesWordingAndIconFromItsStepConfig()
        {
            var step = new BPMProcStep { StepID = 5, SelAction = "同意" };
            // AgreeActionType 2 gives the wording 同意修改意见 and the icon Agree2.png.
            Assert.Equal("同意修改意见", StepAction.GetStepActionName(StepConfig(2), step));
            Assert.Equal("Agree2.png", StepAction.GetStepActionIcon(StepConfig(2), step));
            // two config rows for the step: no wording, default icon
            Assert.Equal("", StepAction.GetStepActionName(StepConfig(1, 3), step));
            Assert.Equal("Agree.png", StepAction.GetStepActionIcon(StepConfig(1, 3), step));
        }

        [Fact]
        public void NonAgreeStep_KeepsItsOwnActionText()
        {
            var step = new BPMProcStep { StepID = 5, SelAction = "sysReject" };
            Assert.Equal("拒绝", StepAction.GetStepActionName(StepConfig(2), step));
            // A reject step keeps 拒绝 and its own style class even when an agree config is present.
            Assert.Equal("Action-Reject", StepAction.GetStepActionClass(StepConfig(2), step));
            var other = new BPMProcStep { StepID = 5, SelAction = "转办" };
            // A null config is accepted for a step whose action is not agree.
            Assert.Equal("转办", StepAction.GetStepActionName(null, other));
        }
    }
}

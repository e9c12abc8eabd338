/*
 * Turns workflow step action codes into display labels, icon file names and class names for
 * approval history. Every method switches over the same ten sys-prefixed codes. The overloads that
 * take a step table and a BPMProcStep also refine the 同意 action: they find the step's row by
 * StepID and read its AgreeActionType column. The string overloads need no table. Name lookups
 * fall back to the raw action text or 同意, while icon and class lookups fall back to the Agree
 * variants.
 */
using System.Xml.Serialization;
using System.Xml.Xsl;
using System;
using XFormDesigner.Framework;
using System.Data;
using BPM.Client;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json.Linq;
namespace PrideNex.BPMGlobal
{
    public class StepAction
    {
        /// <summary>
        /// 审批动作名称
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static string GetStepActionName(string action)
        {
            string value = string.Empty;
            // Maps the ten sys codes to labels. A null or empty action yields 同意, and any other
            // unknown code is returned unchanged; for example "sysReject" gives 拒绝 and "Custom"
            // gives "Custom". The five switches in this class list their codes independently, so a
            // new code must be added to each of them.
            switch (action)
            {
                case "sysAssignOwner":
                    value = "改变处理人";
                    break;
                case "sysDelete":
                    value = "删除";
                    break;
                case "sysRecedeRestart":
                    value = "退回重填";
                    break;
                case "sysRecedeBack":
                    value = "退回某步";
                    break;
                case "sysReject":
                    value = "拒绝";
                    break;
                case "sysJump":
                    value = "调度";
                    break;
                case "sysContinue":
                    value = "恢复";
                    break;
                case "sysPickBackRestart":
                    value = "取回";
                    break;
                case "sysAbort":
                    value = "撤销";
                    break;
                case "sysTransfer":
                    value = "委托";
                    break;
                default:
                    value = string.IsNullOrEmpty(action) ? "同意" : action;
                    break;
            }

            return value;
        }


        /// <summary>
        /// Handles the same codes as the string overload, but reads the action from step.SelAction,
        /// and dtStep rows must have StepID and AgreeActionType columns. Unlike the string
        /// overload, a null SelAction returns null. A 同意 action returns an empty string when no
        /// single row matches or AgreeActionType is outside 0 to 3.
        /// </summary>
        public static string GetStepActionName(DataTable dtStep, BPMProcStep step)
        {
            string value = string.Empty;
            switch (step.SelAction)
            {
                case "sysAssignOwner":
                    value = "改变处理人";
                    break;
                case "sysDelete":
                    value = "删除";
                    break;
                case "sysRecedeRestart":
                    value = "退回重填";
                    break;
                case "sysRecedeBack":
                    value = "退回某步";
                    break;
                case "sysReject":
                    value = "拒绝";
                    break;
                case "sysJump":
                    value = "调度";
                    break;
                case "sysContinue":
                    value = "恢复";
                    break;
                case "sysPickBackRestart":
                    value = "取回";
                    break;
                case "sysAbort":
                    value = "撤销";
                    break;
                case "sysTransfer":
                    value = "委托";
                    break;
                default:
                    // Only a SelAction exactly equal to 同意 reaches the table lookup. With a null
                    // dtStep, 同意 skips both the lookup and the else branch, which leaves the label
                    // empty.
                    if ("同意".Equals(step.SelAction) && dtStep != null)
                    {
                        //查询步骤配置
                        DataRow[] drs = dtStep.Select("StepID=" + step.StepID);
                        // Zero rows or several rows for the StepID leave the label empty; only a
                        // unique row is used.
                        if (drs.Length == 1)
                        {
                            // The column value is converted with CNullToInt before matching; for
                            // example, a row with AgreeActionType 2 gives 同意修改意见.
                            switch (PublicFuction.CNullToInt(drs[0]["AgreeActionType"]))
                            {
                                case 0:
                                    value = "同意";
                                    break;
                                case 1:
                                    value = "同意原文意见";
                                    break;
                                case 2:
                                    value = "同意修改意见";
                                    break;
                                case 3:
                                    value = "我有修改意见";
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Any other non-sys action text, including null, is shown as written.
                        value = step.SelAction;
                    }
                    break;
            }
            return value;
        }
        /// <summary>
        /// Gives icon file names for the string form. Every unknown, null or empty action falls
        /// back to Agree.png.
        /// </summary>
        public static string GetStepActionIcon(string action)
        {
            string value = string.Empty;
            switch (action)
            {
                case "sysAssignOwner":
                    value = "AssignOwner.png";
                    break;
                case "sysDelete":
                    value = "Delete.png";
                    break;
                case "sysRecedeRestart":
                    value = "RecedeRestart.png";
                    break;
                case "sysRecedeBack":
                    value = "RecedeBack.png";
                    break;
                case "sysReject":
                    value = "Reject.png";
                    break;
                case "sysJump":
                    value = "Jump.png";
                    break;
                case "sysContinue":
                    value = "Continue.png";
                    break;
                case "sysPickBackRestart":
                    value = "PickBackRestart.png";
                    break;
                case "sysAbort":
                    value = "Abort.png";
                    break;
                case "sysTransfer":
                    value = "Transfer.png";
                    break;
                default:
                    value = "Agree.png";
                    break;
            }
            return value;
        }
        /// <summary>
        /// Gives icons for the step form. The 同意 lookup mirrors GetStepActionName, but only types 1
        /// to 3 have icons. Type 0, a missing or duplicate row, and any other SelAction all leave
        /// value empty and end at Agree.png.
        /// </summary>
        public static string GetStepActionIcon(DataTable dtStep, BPMProcStep step)
        {
            string value = string.Empty;
            switch (step.SelAction)
            {
                case "sysAssignOwner":
                    value = "AssignOwner.png";
                    break;
                case "sysDelete":
                    value = "Delete.png";
                    break;
                case "sysRecedeRestart":
                    value = "RecedeRestart.png";
                    break;
                case "sysRecedeBack":
                    value = "RecedeBack.png";
                    break;
                case "sysReject":
                    value = "Reject.png";
                    break;
                case "sysJump":
                    value = "Jump.png";
                    break;
                case "sysContinue":
                    value = "Continue.png";
                    break;
                case "sysPickBackRestart":
                    value = "PickBackRestart.png";
                    break;
                case "sysAbort":
                    value = "Abort.png";
                    break;
                case "sysTransfer":
                    value = "Transfer.png";
                    break;
                default:
                    if ("同意".Equals(step.SelAction) && dtStep != null)
                    {
                        //查询步骤配置
                        DataRow[] drs = dtStep.Select("StepID=" + step.StepID);
                        if (drs.Length == 1)
                        {
                            // For example, AgreeActionType 3 gives Agree3.png, while type 1 gives
                            // the same Agree.png as the fallback.
                            switch (PublicFuction.CNullToInt(drs[0]["AgreeActionType"]))
                            {
                                case 1:
                                    value = "Agree.png";
                                    break;
                                case 2:
                                    value = "Agree2.png";
                                    break;
                                case 3:
                                    value = "Agree3.png";
                                    break;
                            }
                        }
                    }
                    break;
            }
            // Covers every path that set nothing, so the result is never empty.
            if (string.IsNullOrEmpty(value))
            {
                value = "Agree.png";
            }
            return value;
        }
        /// <summary>
        /// Gives class names for the step form, built like GetStepActionIcon. Each sys code has an
        /// Action-prefixed name, and 同意 with AgreeActionType 2 gives Action-Agree2.
        /// </summary>
        public static string GetStepActionClass(DataTable dtStep, BPMProcStep step)
        {
            string value = string.Empty;
            switch (step.SelAction)
            {
                case "sysAssignOwner":
                    value = "Action-AssignOwner";
                    break;
                case "sysDelete":
                    value = "Action-Delete";
                    break;
                case "sysRecedeRestart":
                    value = "Action-RecedeRestart";
                    break;
                case "sysRecedeBack":
                    value = "Action-RecedeBack";
                    break;
                case "sysReject":
                    value = "Action-Reject";
                    break;
                case "sysJump":
                    value = "Action-Jump";
                    break;
                case "sysContinue":
                    value = "Action-Continue";
                    break;
                case "sysPickBackRestart":
                    value = "Action-PickBackRestart";
                    break;
                case "sysAbort":
                    value = "Action-Abort";
                    break;
                case "sysTransfer":
                    value = "Action-Transfer";
                    break;
                default:
                    if ("同意".Equals(step.SelAction) && dtStep != null)
                    {
                        //查询步骤配置
                        DataRow[] drs = dtStep.Select("StepID=" + step.StepID);
                        if (drs.Length == 1)
                        {
                            switch (PublicFuction.CNullToInt(drs[0]["AgreeActionType"]))
                            {
                                case 1:
                                    value = "Action-Agree";
                                    break;
                                case 2:
                                    value = "Action-Agree2";
                                    break;
                                case 3:
                                    value = "Action-Agree3";
                                    break;
                            }
                        }
                    }
                    break;
            }
            // Defaults to Action-Agree, so, like the icon method, this method never returns an
            // empty string and treats unknown actions as agreement.
            if (string.IsNullOrEmpty(value))
            {
                value = "Action-Agree";
            }
            return value;
        }
    }
}

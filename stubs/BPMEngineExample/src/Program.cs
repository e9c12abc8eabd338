// Example of the workflow engine's part (the engine is an outside server and is not rebuilt here): it creates a
// process's handler (a BelleRia.BPMWorkFlow.CustomBPMHandler of PrideNex/src/Process) as the engine would, with
// the task and step it acts on, and calls its hooks in the engine's order: the Before* check first, the action only
// where the check returns true, printing what each hook returns. No engine logic beyond that order: the task, its
// steps and the form data are the rows and the XML given to it.
//
//   mono BPMEngineExample.exe CLASS TASKID STEPID ACTION [--method M] [--finished 0|1] [--saved 0|1] [--form FILE]
//                             [--to STEPID,...] [--jumpto NAME] [--stepname NAME]
//   CLASS    the handler class, e.g. PrideNex.Process.MaterialBuyBill
//   ACTION   save        DoCustomBusiness (Method Save)
//            approve     BeforeStepApproved, then DoCustomBusiness and StepBtachApproved (--finished 1: the last step)
//            reject      BeforeReject, Reject
//            recedeback  BeforeRecedeBack, RecedeBack (--to: the steps it goes back to)
//            recederestart, abort, continue, pickback    Before..., then the hook
//            jump        BeforeJump, Jump (--jumpto: the step name)
//            delete      BeforeDelete, TaskDelete
//   --form   the form's data as the engine hands it to DoCustomBusiness (<XForm><FormData><Table><Field>...)
// Database settings: App.config (the site's).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;

namespace BPMEngineExample
{
    public class HookCall
    {
        public string Hook;
        public object Result;
        public override string ToString() { return Hook + " -> " + (Result is string ? "\"" + Result + "\"" : Convert.ToString(Result)); }
    }

    public static class Engine
    {
        /// <summary>The handler of a process class, made as the engine makes it: the parameterless constructor, then the task and step.</summary>
        public static CustomBPMHandler Create(string className, int taskID, int stepID, string stepName = "")
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? Type.GetType(className + ", PrideNex", true);
            CustomBPMHandler handler = (CustomBPMHandler)Activator.CreateInstance(type);
            handler.TaskID = taskID;
            handler.StepID = stepID;
            handler.StepName = stepName;
            handler.FromBPM = true;
            return handler;
        }

        /// <summary>
        /// Calls the hooks of one action in the engine's order and gives each call with its result; a Before* check
        /// that returns false, or a hook that throws, stops the action there.
        /// </summary>
        public static List<HookCall> Run(CustomBPMHandler h, string action, string method = "Post", bool finished = false,
            bool saved = true, XmlDocument form = null, int[] toSteps = null, string jumpTo = "")
        {
            var calls = new List<HookCall>();
            Func<string, object, object> call = (hook, result) => { calls.Add(new HookCall { Hook = hook, Result = result }); return result; };
            try { Hooks(h, action, method, finished, saved, form, toSteps, jumpTo, call); }
            catch (Exception ex)
            {
                // a hook that throws (NSBPMException with its message) stops the action there, as the engine stops it
                calls.Add(new HookCall { Hook = "error", Result = (ex.InnerException ?? ex).Message });
            }
            return calls;
        }

        static void Hooks(CustomBPMHandler h, string action, string method, bool finished, bool saved, XmlDocument form, int[] toSteps,
            string jumpTo, Func<string, object, object> call)
        {
            form = form ?? new XmlDocument();
            toSteps = toSteps ?? new int[0];
            string task = h.TaskID.ToString(), step = h.StepID.ToString(), fin = finished ? "1" : "0";
            switch (action.ToLowerInvariant())
            {
                case "save":
                    h.ActionType = Enums.BPMActionType.Save;
                    call("DoCustomBusiness", h.DoCustomBusiness(task, step, "Save", fin, form, saved ? "1" : "0"));
                    break;
                case "approve":
                    h.ActionType = Enums.BPMActionType.Approved;
                    if ((bool)call("BeforeStepApproved", h.BeforeStepApproved(false, method, form)))
                    {
                        call("DoCustomBusiness", h.DoCustomBusiness(task, step, method, fin, form, saved ? "1" : "0"));
                        call("StepBtachApproved", h.StepBtachApproved(finished, h.StepID));
                    }
                    break;
                case "reject":
                    if ((bool)call("BeforeReject", h.BeforeReject(true))) call("Reject", h.Reject(true));
                    break;
                case "recedeback":
                    if ((bool)call("BeforeRecedeBack", h.BeforeRecedeBack(h.StepID, toSteps))) call("RecedeBack", h.RecedeBack(true, h.StepID, toSteps));
                    break;
                case "recederestart":
                    if ((bool)call("BeforeRecedeRestart", h.BeforeRecedeRestart(true))) call("RecedeRestart", h.RecedeRestart(true));
                    break;
                case "abort":
                    if ((bool)call("BeforeAbort", h.BeforeAbort(true))) call("Abort", h.Abort(true));
                    break;
                case "continue":
                    if ((bool)call("BeforeContinue", h.BeforeContinue(true))) call("Continue", h.Continue(true));
                    break;
                case "pickback":
                    if ((bool)call("BeforePickBackRestart", h.BeforePickBackRestart(true))) call("PickBackRestart", h.PickBackRestart(true));
                    break;
                case "jump":
                    if ((bool)call("BeforeJump", h.BeforeJump(true, new[] { h.StepID }, jumpTo))) call("Jump", h.Jump(true, new[] { h.StepID }, jumpTo));
                    break;
                case "delete":
                    if ((bool)call("BeforeDelete", h.BeforeDelete(true))) call("TaskDelete", h.TaskDelete(true));
                    break;
                default:
                    throw new ArgumentException("unknown action " + action);
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: BPMEngineExample.exe CLASS TASKID STEPID ACTION [--method M] [--finished 0|1] [--saved 0|1] [--form FILE] [--to STEPID,...] [--jumpto NAME] [--stepname NAME]");
                return 2;
            }
            var opt = new Dictionary<string, string>();
            for (int i = 4; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
            Func<string, string, string> get = (k, d) => opt.ContainsKey(k) ? opt[k] : d;
            SysConfig.OnApplicationStart(AppDomain.CurrentDomain.BaseDirectory);
            XmlDocument form = new XmlDocument();
            if (opt.ContainsKey("form")) form.LoadXml(File.ReadAllText(opt["form"]));
            CustomBPMHandler handler = Engine.Create(args[0], int.Parse(args[1]), int.Parse(args[2]), get("stepname", ""));
            var calls = Engine.Run(handler, args[3], get("method", "Post"), get("finished", "0") == "1", get("saved", "1") == "1", form,
                get("to", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray(), get("jumpto", ""));
            foreach (var c in calls) Console.WriteLine(c);
            return 0;
        }
    }
}

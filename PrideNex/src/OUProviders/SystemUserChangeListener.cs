/*
 * Keeps workflow records in line with account renames. The constructor subscribes to a SystemUsers
 * instance's UserChangeEvent, and each event rewrites every stored occurrence of the old account
 * to the new one. This covers the owner and agent accounts on BPMInstTasks, and the owner, agent
 * and handler accounts on BPMInstProcSteps.
 */
using System;
using System.Linq;
using System.Text;

using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using System.Data;
using BelleRia;

namespace PrideNex.OUProviders
{
    /// <summary>
    /// 监听组织数据变化的工作流监听器
    /// </summary>
    public class SystemUserChangeListener
    {
        public SystemUserChangeListener(SystemUsers user)
        {
            user.UserChangeEvent += new EventHandler<BelleRia.Ado.UserChangeEventArgs>(UserChangeHandle);
        }

        void UserChangeHandle(object sender, BelleRia.Ado.UserChangeEventArgs args)
        {
            // The database name is prefixed with "..", so the updates target tables in the
            // workflow database rather than the current one.
            string dbName = BPMUtility.GetDbName(false);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update ").Append(dbName).Append("..BPMInstTasks set OwnerAccount=@NewAccount where OwnerAccount=@OldAccount ");    
            strSql.Append("update ").Append(dbName).Append("..BPMInstTasks set AgentAccount=@NewAccount where AgentAccount=@OldAccount ");
            strSql.Append("update ").Append(dbName).Append("..BPMInstProcSteps set OwnerAccount=@NewAccount where OwnerAccount=@OldAccount ");
            strSql.Append("update ").Append(dbName).Append("..BPMInstProcSteps set AgentAccount=@NewAccount where AgentAccount=@OldAccount ");
            strSql.Append("update ").Append(dbName).Append("..BPMInstProcSteps set HandlerAccount=@NewAccount where HandlerAccount=@OldAccount ");
            ParameterList parList = new ParameterList();
            parList.addParameter("@NewAccount", System.Data.SqlDbType.VarChar, 200, args.NewAccount);
            parList.addParameter("@OldAccount", System.Data.SqlDbType.VarChar, 200, args.OldAccount);
            // All five UPDATE statements share the two parameters and run as one batch in a single
            // Execute call.
            DataSource.Execute(strSql.ToString(), parList);
        }
    }
}

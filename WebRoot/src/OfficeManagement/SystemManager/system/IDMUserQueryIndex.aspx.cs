/*
 * Hosts a page whose Page_Load does nothing, so no server logic runs beyond what BasePage
 * provides.
 */
using System;
using BelleRia.Base;
using System.Data.SqlClient;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// IDMUserQueryIndex 的摘要说明。
    /// </summary>
    public class IDMUserQueryIndex : BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

    }
}

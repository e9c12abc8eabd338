/*
 * Blocks deletion of a sales contract task while its BCRM_Sales_ContractInfo row still has
 * DelState 0, throwing NSBPMException so the workflow shows the message. With no row, or any other
 * DelState in the first row, BeforeDelete returns true and the delete goes on.
 */
using BelleRia;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;

namespace PrideNex.Process.OA
{
    /// <summary>
    /// 合同相关
    /// </summary>
    public class ContractBusiness : CustomBPMHandler
    {
        /// <summary>
        /// 删除销售合同时, 禁止操作
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeDelete(bool fromBPM )
        { 
            // 不能删除
            string sql = string.Empty;
            sql = @"select DelState from BCRM_Sales_ContractInfo  with(nolock) where TaskID=" + TaskID;  
            System.Data.DataSet ds = new System.Data.DataSet();  
            ReturnCode jcode = DataSource.Query(sql, ds);
            if (ds.Tables[0].Rows.Count > 0) 
            {
                if (PublicFuction.CNullToInt (ds.Tables[0].Rows[0][0]).Equals(0)) 
                {
                    throw new NSBPMException("请先删除对应的合同管理信息!");

                }
            }
            
            return true;
        }
    }
}

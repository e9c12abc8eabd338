/*
 * Reads and changes the SR_ServiceIDSet settings through BusinessBase helpers. find submits a
 * plain select, and update fills the inherited Parameters collection with the ID type, length and
 * flag before submitting an update.
 */
using System.Data.SqlClient;
using System.Web;

using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// SR_ServiceIDSet
    /// </summary>
    public class ServiceIDType : BusinessBase
    {
        #region 方法
        public ServiceIDType() : base("SR_ServiceIDSet") { }

        /// <summary>
        /// 查询所有记录
        /// </summary>
        /// <returns></returns>
        public int find()
        {
            // NOLOCK reads without waiting on row locks, so uncommitted changes can show up in the
            // result.
            string sql = " SELECT * From SR_ServiceIDSet  WITH(NOLOCK) ";
            return this.submit(sql, OperatorType.Query);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ServiceIDType"></param>
        /// <param name="ServiceIDLen"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public int update(string ServiceIDType, string ServiceIDLen,string Flag)
        {
            this.Parameters.addParameter("@ServiceIDType", ServiceIDType);
            this.Parameters.addParameter("@ServiceIDLen", ServiceIDLen);
            this.Parameters.addParameter("@Flag", Flag);

            return this.submit(OperatorType.Update);
        }
        #endregion
    }
}

/*
 * Reads and updates the service-number settings in SR_ServiceIDSet through BusinessBase. find
 * reads every row of the table. update binds the number type, length and flag as parameters and
 * submits an Update. Both return the int that submit returns.
 */
using BelleRia;
using BelleRia.Base;
using ServiceLib.Entity;
using BelleRia.Ado;

///<summary>
///服务编号类型
///</summary>
namespace ServiceLib
{
    /// <summary>
    /// 服务单编号类型
    /// </summary>
    public class ServiceIDType : BusinessBase
    {
        public ServiceIDType() : base("SR_ServiceIDSet") { }

        public int find()
        {
            string sql = " SELECT * From SR_ServiceIDSet  WITH(NOLOCK) ";
            return submit(sql, OperatorType.Read);
        }

        public int update(string ServiceIDType, string ServiceIDLen,string Flag)
        {
            this.Parameters.addParameter("@ServiceIDType", ServiceIDType);
            this.Parameters.addParameter("@ServiceIDLen", ServiceIDLen);
            this.Parameters.addParameter("@Flag", Flag);
            return submit(OperatorType.Update);
        }

    }
}

using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// 系统参数类别（System_ParamType）
    /// </summary>
    public class SystemParamType : BusinessBase
    {
        public SystemParamType()
            : base("System_ParamType")
        {
        }

        /// <summary>
        /// 取参数类别下启用的参数值：返回的 SystemParamValue.Data.Tables[0] 为参数值（按 OrderID、ParamValueID 排序）
        /// </summary>
        /// <param name="ParamTypeID">参数类别编号</param>
        /// <returns></returns>
        public SystemParamValue getValues(string ParamTypeID)
        {
            SystemParamValue values = new SystemParamValue();
            values.Parameters.addParameter("@ParamTypeID", SqlDbType.VarChar, 100, ParamTypeID);
            values.submit("Select A.* From System_ParamValue A WITH(NOLOCK) Where A.ParamTypeID=@ParamTypeID And A.Status=1 Order By A.OrderID,A.ParamValueID");
            return values;
        }
    }
}

/*
 * Reads sections from WEB_ResourceKind, either by a free condition or by parent KindId.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// 信息发布栏目（表 WEB_ResourceKind，上级栏目 Parent 为上级的 KindId）
    /// </summary>
    public class Kind : BusinessBase
    {
        public Kind()
            : base("WEB_ResourceKind")
        {
        }

        /// <summary>
        /// 按条件查询栏目（别名 A）
        /// </summary>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            // Condition is appended raw after Where 1=1, so it must begin with And; rows come back
            // ordered by Layer, then ID.
            DataSource.Query("Select A.* From WEB_ResourceKind A WITH(NOLOCK) Where 1=1 " + Condition + " Order By A.Layer,A.ID", null, dt);
            return dt;
        }

        /// <summary>
        /// 栏目的下级栏目
        /// </summary>
        public DataTable QueryKind(string KindID)
        {
            ParameterList p = new ParameterList();
            // A null KindID is sent as an empty string, so it matches rows whose Parent is empty.
            p.addParameter("@KindID", SqlDbType.VarChar, 100, KindID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From WEB_ResourceKind A WITH(NOLOCK) Where A.Parent=@KindID Order By A.ID", p, dt);
            return dt;
        }
    }
}

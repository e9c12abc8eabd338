/*
 * Lists room-change detail rows with the house name and the operator's user name for one house and
 * for any house whose AncestorID path contains it, newest first.
 */
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.House
{
    public class CRM_RoomInfoChangeDetail
    {
        public DataTable Query(string strWhere,string houseID)
        {
            ParameterList p = new ParameterList();
            p.addParameter(@"@HouseID", SqlDbType.NVarChar, 100, houseID);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select a.HouseName,b.*,c.UserName from CRM_HouseInfo a WITH(NOLOCK)");
            sb.AppendLine(@"  inner join CRM_RoomInfoChangeDetail b WITH(NOLOCK) on a.ID=b.houseID");
            sb.AppendLine(@"  left join system_users c WITH(NOLOCK) on b.operatorUserID=c.UserID");
            sb.AppendLine(@"where  Isnull(a.isDelete,0)= 0 "+ strWhere + "");
            // houseID is bound as a parameter, while strWhere is inserted as raw SQL after the
            // isDelete filter, so it must start with and.
            sb.AppendLine(" and (   A.AncestorID like '%|' + @HouseID + '|%'  or A.ID=@HouseID )");
            sb.AppendLine(@"order by b.id desc");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), p, dt);

            return dt;

        }
    }
}

/*
 * Reads and writes equipment message settings through the BelleRia DataSource. The two read
 * methods each build fixed SQL text, fill a new DataTable and return it. Save copies an
 * EquipMessageEntity, plus the current user's ID, into parameters for one stored-procedure call.
 * The methods share no state and can be called in any order.
 */
using System.Text;
using BelleRia.Base;
using System.Data;
using BelleRia;
using BelleRia.Ado;

namespace WyglClass.Equip
{
    public class EquipMessage
    {
        public DataTable GetData()
        {
            DataTable dt = new DataTable();

            StringBuilder sb = new StringBuilder();
            // With TOP 1 the table holds zero or one row, so a caller must check Rows.Count before
            // reading row 0.
            sb.AppendLine("select top 1 a.* from Wygl_Equip_EquipMessageSetting a with(nolock) ");

            DataSource.Query(sb.ToString(), null, dt);

            return dt;
        }

        public DataTable GetUserIDs()
        {
            DataTable dt = new DataTable();

            StringBuilder sb = new StringBuilder();
            // The LEFT JOIN keeps each message-user row even when SendUserID matches no
            // System_Users row; SendUserName is then DBNull.
            sb.AppendLine("select a.*,s.UserName SendUserName from Wygl_Equip_EquipMessageUser a with(nolock) left join System_Users s with(nolock) on a.SendUserID=s.UserID ");

            DataSource.Query(sb.ToString(), null, dt);

            return dt;
        }

        public ReturnCode Save(EquipMessageEntity e)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, e.ID);
            param.addParameter("@MessageContent", System.Data.SqlDbType.NVarChar, 0, e.MessageContent);
            param.addParameter("@SendUserIDs", System.Data.SqlDbType.NVarChar, 0, e.SendUserIDs);
            param.addParameter("@RegularSendTime", System.Data.SqlDbType.NVarChar, 0, e.RegularSendTime);
            param.addParameter("@RegularJobStatus", System.Data.SqlDbType.Int, 4, e.RegularJobStatus);
            // The acting user comes from SystemUsers.UserID, not from the entity.
            param.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rtn = DataSource.RunProc("Equip_MessageSetting_Save", param);
            return rtn;
        }
    }
}

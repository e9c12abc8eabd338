/*
 * Stores, deletes and reads the target rows of SR_Service_RemindUsers, which are linked to a
 * remind through RemindID. Insert adds one target row, Delete removes all targets of the given
 * reminds, and GetEntity returns every target of one remind. In those reads the target name is
 * resolved by SQL joins and mapped by ConvertEntity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务提醒设置
    /// </summary>
    public class ServiceRemindUsers
    {

        /// <summary>
        /// 增加服务提醒
        /// </summary>
        /// <param name="remind"></param>
        /// <returns></returns>
        public ReturnCode Insert(ServiceRemindUsersEntity remind)
        {
            ParameterList param = new ParameterList();

            // RemindID ties the target row to its parent remind, and Delete and Get both filter on
            // it.
            param.addParameter("@RemindID", SqlDbType.BigInt, 8, remind.RemindID);
            param.addParameter("@RemindTargetType", SqlDbType.Int, 4, remind.RemindTargetType);
            param.addParameter("@RemindTargetID", SqlDbType.BigInt, 8, remind.RemindTargetID);
            param.addParameter("@CreateDateTime", SqlDbType.VarChar, 20, remind.CreateDateTime.ToDateTimeString());
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, remind.CreateUserID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  SR_Service_RemindUsers(RemindID,RemindTargetType,RemindTargetID,CreateDateTime,CreateUserID)");
            strSql.AppendLine("     values(@RemindID,@RemindTargetType,@RemindTargetID,@CreateDateTime,@CreateUserID)");
            // SCOPE_IDENTITY is selected, but the result table is never read. Only the ReturnCode
            // reaches the caller.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(strSql.ToString(), param, dt);
            return rs;

        }

        /// <summary>
        /// 删除服务提醒
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rs = new ReturnCode();

            // Deletes by RemindID, not by row id, so every target of each listed remind is
            // removed. For example, "4,9" clears the targets of reminds 4 and 9.
            rs = DataSource.Execute("Delete from SR_Service_RemindUsers where RemindID in(" + ToIdList(ids) + ")");

            return rs;
        }
        /// <summary>
        /// 删除服务提醒
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
        /// <summary>
        /// 获取服务提醒
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<ServiceRemindUsersEntity> GetEntity(long id)
        {
            // Returns an empty list, never null, when the remind has no targets.
            DataTable dt = Get(id);
            List<ServiceRemindUsersEntity> list = new List<ServiceRemindUsersEntity>();
            ServiceRemindUsersEntity entity;
            foreach (DataRow dr in dt.Rows) {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }



        /// <summary>
        /// Only these four columns are mapped, and each one must exist in the row.
        /// </summary>
        ServiceRemindUsersEntity ConvertEntity(DataRow dr)
        {
            return new ServiceRemindUsersEntity
            {
                RemindID = PublicFuction.CNullToInt64(dr["RemindID"]),
                RemindTargetID = PublicFuction.CNullToInt64(dr["RemindTargetID"]),
                RemindTargetType = PublicFuction.CNullToInt(dr["RemindTargetType"]),
                RemindTargetName = PublicFuction.CNullToStr(dr["RemindTargetName"])


            };
        }



        private DataTable Get(long remindID)
        {
            StringBuilder sbsql = new StringBuilder();
            // Here type 4 resolves a user name and type 1 a parameter value name, which is not the
            // numbering that ServiceRemind.Get uses. NOLOCK reads without taking shared locks, so
            // uncommitted rows can be returned.
            sbsql.AppendLine("select A.*,"
                            + "case RemindTargetType "
                            + "when 4 then uo.UserName "
                            + "when 1 then pv.ParamValueName "
                            + "else '' end as RemindTargetName "
                            + "from SR_Service_RemindUsers a   WITH(NOLOCK) "
                            + "left join System_Users uo   WITH(NOLOCK) on a.RemindTargetID=uo.UserID and a.RemindTargetType=4 " 
                            + "left join System_ParamValue pv   WITH(NOLOCK) on a.RemindTargetID=pv.ParamValue and pv.ParamTypeID='10400501' and a.RemindTargetType=1 ");
            sbsql.AppendLine(" where RemindID=" + remindID);

            DataTable dt = new DataTable();
            DataSource.Query(sbsql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as long, after trimming spaces and
        /// single quotes. For example, "'3', x" becomes "3".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\''), out value)) list.Add(value.ToString());
                }
            }
            return string.Join(",", list);
        }





    }
}

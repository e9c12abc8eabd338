/*
 * Keeps soft locks in Wygl_Charge_OperatorLock so one user at a time works on a given lock type
 * and data ID. A lock counts only for LockMinutes after it is taken, and only against other users.
 * Callers check IsDataLock, take the lock with InsertLock and release it with UnLock; nothing in
 * this class enforces that order.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 收费数据操作锁（表 Wygl_Charge_OperatorLock）：同一类型、同一数据同时只许一人操作，
    /// 锁五分钟后失效（页面提示"请在五分钟后重试"）
    /// LockType：2 开发商缴费（charge/Develop 页面）
    /// </summary>
    public class ChargeOperatorLock
    {
        /// <summary>
        /// 锁的有效分钟数
        /// </summary>
        public const int LockMinutes = 5;

        /// <summary>
        /// 数据是否被其他人锁定（五分钟内加的锁）
        /// </summary>
        /// <param name="lockType">锁类型</param>
        /// <param name="dataID">数据ID</param>
        public bool IsDataLock(int lockType, long dataID)
        {
            // LockMinutes is a constant and is concatenated into the SQL; a lock is live while
            // LockTime falls within the last five minutes by the database clock.
            string strSql = @"select count(1) from Wygl_Charge_OperatorLock with(nolock)
                              where LockType=@LockType and DataID=@DataID and UserID<>@UserID
                              and LockTime>dateadd(minute,-" + LockMinutes + @",getdate())";
            ParameterList pl = new ParameterList();
            pl.addParameter("@LockType", SqlDbType.Int, 0, lockType);
            pl.addParameter("@DataID", SqlDbType.BigInt, 0, dataID);
            // Leaving out the caller's own user lets people reopen data they locked themselves.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 加锁（先去掉该数据原有的锁）
        /// </summary>
        /// <param name="lockType">锁类型</param>
        /// <param name="dataID">数据ID</param>
        /// <param name="operateType">操作类型（0：默认）</param>
        public ReturnCode InsertLock(int lockType, long dataID, int operateType = 0)
        {
            // Any existing lock on the same data is deleted whoever holds it, so InsertLock takes
            // the lock over and refreshes LockTime; call IsDataLock first.
            string strSql = @"delete from Wygl_Charge_OperatorLock where LockType=@LockType and DataID=@DataID
                              insert into Wygl_Charge_OperatorLock(LockType,DataID,OperateType,UserID,LockTime)
                              values(@LockType,@DataID,@OperateType,@UserID,getdate())";
            ParameterList pl = new ParameterList();
            pl.addParameter("@LockType", SqlDbType.Int, 0, lockType);
            pl.addParameter("@DataID", SqlDbType.BigInt, 0, dataID);
            pl.addParameter("@OperateType", SqlDbType.Int, 0, operateType);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute(strSql, pl);
        }

        /// <summary>
        /// 解锁
        /// </summary>
        public ReturnCode UnLock(int lockType, long dataID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LockType", SqlDbType.Int, 0, lockType);
            pl.addParameter("@DataID", SqlDbType.BigInt, 0, dataID);
            // Removes the lock no matter which user holds it.
            return DataSource.Execute("delete from Wygl_Charge_OperatorLock where LockType=@LockType and DataID=@DataID", pl);
        }
    }
}

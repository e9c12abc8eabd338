/*
 * Records a delay request for a service case. DelayEntity carries the request fields. SetDelay
 * checks them locally, then sends one SQL batch that inserts a row into SR_ServiceDelay,
 * recomputes the case's total delay and moves its deadline columns in SR_Services forward. The new
 * total comes back through SetDelay's ref argument. DelayDay is a separate holder with only a day
 * count.
 */
using System;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 延时实体类
    /// </summary>
    public class DelayEntity : NSEntityBase
    {
        #region 构造方法

        /// <summary>
        /// 构造类
        /// </summary>
        public DelayEntity() { }
        #endregion

        #region Property

        private Int64 _id = 0;
        /// <summary>
        /// 主键ID
        /// </summary>
        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private Int64 _servicesid = 0;
        /// <summary>
        /// 事件ID
        /// </summary>
        public Int64 ServicesID
        {
            get { return _servicesid; }
            set { _servicesid = value; }
        }

        private Int64 _delaydays = 0;
        /// <summary>
        /// 延期天数
        /// </summary>
        public Int64 DelayDays
        {
            get { return _delaydays; }
            set { _delaydays = value; }
        }

        private String _delayreason = "";
        /// <summary>
        /// 延期理由
        /// </summary>
        public String DelayReason
        {
            get { return _delayreason; }
            set { _delayreason = value; }
        }

        private Int64 _delayuserid = 0;
        /// <summary>
        /// 操作人员ID
        /// </summary>
        public Int64 DelayUserID
        {
            get { return _delayuserid; }
            set { _delayuserid = value; }
        }

        private String _delayusername = "";
        /// <summary>
        /// 操作人员名称
        /// </summary>
        public String DelayUserName
        {
            get { return _delayusername; }
            set { _delayusername = value; }
        }

        /// <summary>
        /// Set to the time the object is created; SetDelay does not send it, because the batch
        /// stores the database's getdate() instead.
        /// </summary>
        private DateTime _operationdate = System.DateTime.Now;
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperationDate
        {
            get { return _operationdate; }
            set { _operationdate = value; }
        }
        #endregion

        #region 用户延期申请
        /// <summary>
        /// 用户延期申请
        /// </summary>
        /// <param name="days">输出：累计延期天数</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode SetDelay(ref Int64 days)
        {
            ReturnCode rc = new ReturnCode();
            // The checks run in this order and stop at the first failure: a non-positive
            // ServicesID gives -1, a non-positive DelayDays gives -2 and an empty DelayReason
            // gives -3. None of them changes days or touches the database.
            if (this.ServicesID <= 0)
            {
                rc.Code = -1;
                rc.Message = "ServicesID有误";
                return rc;
            }
            if (this.DelayDays <= 0)
            {
                rc.Code = -2;
                rc.Message = "延时天数不得小于等于0！";
                return rc;
            }
            if (this.DelayReason.Length <= 0)
            {
                rc.Code = -3;
                rc.Message = "延时理由不得为空！";
                return rc;
            }
            // Single quotes in the reason are doubled so the text stays inside its SQL literal. If
            // the service row is missing, the batch raises an error and stops. Otherwise the total
            // is summed after the insert, so it includes this request, while the date columns move
            // by this request's days only. Example: earlier delays of 3 days plus a new 2-day
            // request set DelayDays to 5 but shift FinishDate by 2.
            string strSQL = "declare @DelayDays bigint =" + DelayDays.ToString() + "; \n" +
                            "declare @DelayReason varchar(max)='" + this.DelayReason.Replace("'", "''") + "'; \n" +
                            "declare @ServicesID bigint=" + this.ServicesID + "; \n" +
                            "declare @DelayUserID bigint=" + this.DelayUserID + "; \n" +
                            "declare @AllDelayDays bigint=0 \n" +
                            "if not exists(select 1 from SR_Services where ID=@ServicesID) \n"  +
                            "begin \n " +
                            " RAISERROR ('事务编号不存在!', 16, 1) \n " +
                            " return \n" +
                            "end \n" +
                            "insert into SR_ServiceDelay (ServicesID,DelayDays,DelayReason,DelayUserID,OperationDate) values"+
                            "(@ServicesID,@DelayDays,@DelayReason,@DelayUserID ,getdate())"+
                            "select @AllDelayDays=sum(DelayDays) from SR_ServiceDelay where ServicesID=@ServicesID \n" +
                            "update SR_Services set  DelayDays=@AllDelayDays ,FinishDate=DATEADD(day,@DelayDays,FinishDate), \n" +
                            "  DelayTime=DATEADD(day,@DelayDays,GETDATE()),\n" +
                            " NextAccomplishDelayTime=DATEADD(day,@DelayDays,NextAccomplishDelayTime),\n" +
                            " AccomplishWarnTime=DATEADD(day,@DelayDays,AccomplishWarnTime), \n" +
                            " NextAccomplishWarnTime=DATEADD(day,@DelayDays,NextAccomplishWarnTime)   \n" +
                            " where ID=@ServicesID \n" +
                            " select @AllDelayDays as DelayDays \n";
            DataTable dt = new DataTable();
            // The query's ReturnCode replaces the local one, so its Code and Message are what the
            // caller sees when the batch fails.
            rc = DataSource.Query(strSQL, null,dt);
            if (rc != null && rc.Code > 0)
            {
                rc.Message = "处理成功";
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The batch's last select returns the total in the first column. When the
                    // query fails or returns no row, days keeps the value the caller passed in.
                    days = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }
            return rc;
        }
        #endregion
    }
    /// <summary>
    /// 延时天数实体
    /// </summary>
    public class DelayDay : NSEntityBase
    {
        /// <summary>
        /// Holds only a delay day count, with the same name as DelayEntity.DelayDays; nothing in
        /// this class fills it.
        /// </summary>
        private Int64 _delaydays = 0;
        //延时天数
        public Int64 DelayDays
        {
            get { return _delaydays; }
            set { _delaydays = value; }
        }
    }
}

/*
 * Holds one maintenance acceptance schedule as a plain entity and moves it to and from the
 * Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule table. The DAO writes from a typed entity with
 * SQL parameters, from a Hashtable of column names to values turned into literal SQL, or through a
 * save procedure. New IDs come back in the first cell of the result. Reads go through Get or a
 * paging procedure, and ConvertEntity turns each row into an entity, so any query feeding it must
 * return every column it reads. Delete removes schedules and unlinks their maintenance records in
 * one transaction, unless a linked record is already rechecked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;

namespace WyglClass.Build
{
    /// <summary>
    /// 维修验收单主实体类
    /// </summary>
    public class MaintainPlanCheckScheduleEntity
    {
        /// <summary>
        /// Backing fields for the properties below. With the parameterless constructor they keep
        /// their defaults, 0 and DateTime.MinValue, and ConvertEntity leaves them that way for any
        /// blank column.
        /// </summary>
        private long _ID;
        private long _BuildClassID;
        private DateTime _MaintainPlanBeginDate;
        private DateTime _MaintainPlanEndDate;
        private long _ChargeUserID;
        private string _ChargeUserName;
        private long _HouseID;
        private int _Number;
        private string _Remark;
        private DateTime _CreateTime;
        private long _CreateUserID;
        private string _CreateUserName;
        private long _ToUserID;
        private string _ToUserName;
        private DateTime _SendTime;
        public MaintainPlanCheckScheduleEntity()
        { }
        /// <summary>
        /// Copies all sixteen arguments into fields, with checkScheduleName last. HouseName and
        /// BuildClassName are not taken here; only the DAO's readers fill them.
        /// </summary>
        public MaintainPlanCheckScheduleEntity(
            long iD,
            long buildClassID,
            DateTime maintainPlanBeginDate,
            DateTime maintainPlanEndDate,
            long chargeUserID,
            string chargeUserName,
            long houseID,
            int number,
            string remark,
            DateTime createTime,
            long createUserID,
            string createUserName,
            long toUserID,
            string toUserName,
            DateTime sendTime,
            string checkScheduleName
        )
        {
            this._ID = iD;
            this._BuildClassID = buildClassID;
            this._MaintainPlanBeginDate = maintainPlanBeginDate;
            this._MaintainPlanEndDate = maintainPlanEndDate;
            this._ChargeUserID = chargeUserID;
            this._ChargeUserName = chargeUserName;
            this._HouseID=  houseID ;
            this._Number=  number ;
            this._Remark=  remark ;
            this._CreateTime=  createTime ;
            this._CreateUserID=  createUserID ;
            this._CreateUserName=  createUserName ;
            this._ToUserID=  toUserID ;
            this._ToUserName=  toUserName ;
            this._SendTime=  sendTime ;
            this._CheckScheduleName = checkScheduleName;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public long BuildClassID
        {
            set { _BuildClassID = value; }
            get { return _BuildClassID; }
        }
        public DateTime MaintainPlanBeginDate
        {
            set { _MaintainPlanBeginDate = value; }
            get { return _MaintainPlanBeginDate; }
        }
        public DateTime MaintainPlanEndDate
        {
            set { _MaintainPlanEndDate = value; }
            get { return _MaintainPlanEndDate; }
        }
        public long ChargeUserID
        {
            set { _ChargeUserID = value; }
            get { return _ChargeUserID; }
        }
        public string ChargeUserName
        {
            get { return _ChargeUserName; }
            set { _ChargeUserName = value; }
        }
        public long HouseID
        {
            set { _HouseID = value; }
            get { return _HouseID; }
        }

        public int Number
        {
            set { _Number = value; }
            get { return _Number; }
        }
        public string Remark
        {
            set { _Remark = value; }
            get { return _Remark; }
        }
        public DateTime CreateTime
        {
            set { _CreateTime = value; }
            get { return _CreateTime; }
        }
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        public long ToUserID
        {
            set { _ToUserID = value; }
            get { return _ToUserID; }
        }
        public string ToUserName
        {
            set { _ToUserName = value; }
            get { return _ToUserName; }
        }
        public DateTime SendTime
        {
            set { _SendTime = value; }
            get { return _SendTime; }
        }
        #region 新增
        /// <summary>
        /// HouseName and BuildClassName are display values from joined tables. The typed Insert and
        /// Update never send them, while Save passes both to its procedure.
        /// </summary>
        private string houseName;

        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }
        private string buildClassName;

        public string BuildClassName
        {
            get { return buildClassName; }
            set { buildClassName = value; }
        }
        /// <summary>
        /// Sent as VarChar(200) by Insert, Update and Save, and read back by ConvertEntity from the
        /// CheckScheduleName column.
        /// </summary>
        private string _CheckScheduleName;

        public string CheckScheduleName
        {
            get { return _CheckScheduleName; }
            set { _CheckScheduleName = value; }
        }
        #endregion
    }


    /// <summary>
    /// 维修验收单DAO类
    /// </summary>
    public class MaintainPlanCheckSchedule
    {
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="maintainPlanCheckSchedule">实体类</param>
        /// <param name="id">返回的实体主键ID</param>
        /// <returns>成功/失败</returns>
        public ReturnCode Insert(MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule, out long id)
        {
            // Binds every stored field except ID as a typed parameter. The user name properties
            // are not written; only the user IDs are stored. The DateTime fields must be set,
            // because a default DateTime (year 1) is below the datetime type's lower bound of
            // 1753.
            ParameterList ps = new ParameterList();
            ps.addParameter("@CheckScheduleName", SqlDbType.VarChar,200, maintainPlanCheckSchedule.CheckScheduleName);
            ps.addParameter("@BuildClassID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.BuildClassID);
            ps.addParameter("@MaintainPlanBeginDate", SqlDbType.DateTime,8, maintainPlanCheckSchedule.MaintainPlanBeginDate);
            ps.addParameter("@MaintainPlanEndDate", SqlDbType.DateTime,8, maintainPlanCheckSchedule.MaintainPlanEndDate);
            ps.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ChargeUserID);            
            ps.addParameter("@HouseID", SqlDbType.BigInt,8, maintainPlanCheckSchedule.HouseID);
            ps.addParameter("@Number", SqlDbType.Int,4, maintainPlanCheckSchedule.Number);
            ps.addParameter("@Remark", SqlDbType.VarChar, 1000, maintainPlanCheckSchedule.Remark);
            ps.addParameter("@CreateTime", SqlDbType.DateTime,8, maintainPlanCheckSchedule.CreateTime);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt,8, maintainPlanCheckSchedule.CreateUserID);
            ps.addParameter("@ToUserID", SqlDbType.BigInt,8, maintainPlanCheckSchedule.ToUserID);
            ps.addParameter("@SendTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.SendTime);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule(CheckScheduleName,BuildClassID,MaintainPlanBeginDate,MaintainPlanEndDate,ChargeUserID,HouseID,Number,Remark,CreateTime,CreateUserID,ToUserID,SendTime)");
            sb.AppendLine("     values(@CheckScheduleName,@BuildClassID,@MaintainPlanBeginDate,@MaintainPlanEndDate,@ChargeUserID,@HouseID,@Number,@Remark,@CreateTime,@CreateUserID,@ToUserID,@SendTime)");
            // SCOPE_IDENTITY() in the same batch returns the identity made by this insert, and
            // that value becomes id.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), ps, dt);
            if(dt.Rows.Count>0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                // No row came back, so id is 0 while rc still carries the query's own result.
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="maintainPlanCheckSchedule">实体类</param>
        /// <returns>成功/失败</returns>
        public ReturnCode Update(MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule)
        {
            // Overwrites every stored column, CreateTime and CreateUserID included, with the
            // entity's values. The entity should be loaded first, for example through GetEntity,
            // or those columns receive default values.
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ID);
            ps.addParameter("@CheckScheduleName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.CheckScheduleName);
            ps.addParameter("@BuildClassID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.BuildClassID);
            ps.addParameter("@MaintainPlanBeginDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanBeginDate);
            ps.addParameter("@MaintainPlanEndDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanEndDate);
            ps.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ChargeUserID);            
            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.HouseID);
            ps.addParameter("@Number", SqlDbType.Int, 4, maintainPlanCheckSchedule.Number);
            ps.addParameter("@Remark", SqlDbType.VarChar, 1000, maintainPlanCheckSchedule.Remark);
            ps.addParameter("@CreateTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.CreateTime);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.CreateUserID);
            ps.addParameter("@ToUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ToUserID);
            ps.addParameter("@SendTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.SendTime);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule set CheckScheduleName=@CheckScheduleName,  BuildClassID=@BuildClassID,MaintainPlanBeginDate=@MaintainPlanBeginDate,MaintainPlanEndDate=@MaintainPlanEndDate,ChargeUserID=@ChargeUserID,HouseID=@HouseID,Number=@Number,Remark=@Remark,CreateTime=@CreateTime,CreateUserID=@CreateUserID,ToUserID=@ToUserID,SendTime=@SendTime");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sb.ToString(), ps);
            return rc;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="ids">主键列表</param>
        /// <returns>成功/失败</returns>
        public ReturnCode Delete(string ids)
        {
            // A fresh ReturnCode is returned untouched when no id in the list parses as a number.
            ReturnCode rc=new ReturnCode();
            ids = ToIdList(ids);
            if (string.IsNullOrEmpty(ids))
            {
                return rc;
            }
           
            StringBuilder sb = new StringBuilder();
            // With XACT_ABORT ON, a runtime error anywhere in the batch rolls back the whole
            // transaction, including the trigger disable, so the deletes and resets land together
            // or not at all.
            sb.AppendLine("SET XACT_ABORT ON BEGIN TRAN");
            // This select is the only statement that returns rows. Any row means at least one
            // listed schedule has a maintenance record with ReCheckStatus=1.
            sb.AppendLine("select 1 from  Wygl_Build_Maintenance where ReCheckScheduleID in(" + ids +")and ReCheckStatus=1 ");
            // The not exists guard checks the whole list, not each schedule. If any schedule is
            // blocked, none are deleted; for example, ids 5,6 with only 6 rechecked deletes
            // neither.
            sb.AppendLine("Delete from Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule where id in(" + ids + ") and  not exists( select 1 from  Wygl_Build_Maintenance where ReCheckScheduleID in(" + ids + ")and ReCheckStatus=1 )");
            // TR_Wygl_Build_Maintenance is switched off only around the following update, so that
            // update does not fire it, and it is switched on again before the commit.
            sb.AppendLine(" ALTER TABLE Wygl_Build_Maintenance DISABLE TRIGGER [TR_Wygl_Build_Maintenance]");
            // Unlinks maintenance rows from these schedules by zeroing ReCheckScheduleID,
            // ReCheckFileID and MonitorUserID and clearing MonitorContent and MonitorDate, under
            // the same all-or-nothing guard as the delete.
            sb.AppendLine("Update Wygl_Build_Maintenance set ReCheckScheduleID=0,ReCheckFileID=0,MonitorUserID=0,MonitorContent='',MonitorDate=null where ReCheckScheduleID in(" + ids + ") and  not exists( select 1 from  Wygl_Build_Maintenance where ReCheckScheduleID in(" + ids + ")and ReCheckStatus=1 )");
            sb.AppendLine("   ALTER TABLE Wygl_Build_Maintenance ENABLE TRIGGER [TR_Wygl_Build_Maintenance]");
            sb.AppendLine("COMMIT TRAN");
            DataTable dt = new DataTable();
            rc = DataSource.Query(sb.ToString(), null, dt);
            if (dt!=null&&dt.Rows.Count>0)
            {
                // The blocked batch still completes without error, so -9010 replaces the query's
                // code to tell this case apart from a real delete.
                rc.Code = -9010;
            }
            return rc;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id">实体主键</param>
        /// <returns>成功/失败</returns>
        public ReturnCode Delete(long id)
        {
            // A single id passes through ToIdList unchanged as its digits.
            return Delete(id.ToString());
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as long once spaces and single quotes
        /// around them are trimmed, so the IN lists built from its result hold nothing but numbers.
        /// For example "1,'2',a" gives "1,2".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// 获取单个实体
        /// </summary>
        /// <param name="id">实体主键</param>
        /// <returns>维修验收单实体</returns>
        public MaintainPlanCheckScheduleEntity GetEntity(long id)
        {
            // Get filters on the primary key, so there is at most one row. The id must exist,
            // because an empty table makes Rows[0] throw IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="pageSize">单页记录数</param>
        /// <param name="currentPage">当前页(从1开始)</param>
        /// <param name="condition">查询条件，如"[StructureType] like '%框架%'"</param>
        /// <param name="orderby">如"[Id] asc"</param>
        /// <param name="totalCount">总记录数(输出参数)</param>
        /// <returns></returns>
        public List<MaintainPlanCheckScheduleEntity> GetListByQuery(int pageSize,int currentPage,string condition,string orderby,out int totalCount)
        {
            // currentPage goes unchanged to the procedure's @PageIndex, so its base is whatever
            // that procedure expects. totalCount comes from the procedure's second result set.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<MaintainPlanCheckScheduleEntity> list = new List<MaintainPlanCheckScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule = ConvertEntity(dr);
                list.Add(maintainPlanCheckSchedule);
            }          
            return list;
        }

        //根据Hashtable添加记录
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys become bracketed column names with spaces removed. Values become quoted
            // literals passed through CStrToSqlStr, and an empty string becomes NULL. Columns and
            // values are appended in the same loop, so they stay paired whatever order the
            // Hashtable yields; for example, Number "3" and Remark "" give ([Number],[Remark])
            // values ('3',Null).
            IDictionaryEnumerator em = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbParam = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (em.MoveNext())
            {
                sbParam.Append("[" + PublicFuction.CStrToSqlStr(em.Key.ToString()).Replace(" ", "") + "],");
                if (!em.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(em.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            if (sbParam.Length > 0)
            {
                sb.AppendLine("Insert into Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule ");
                sb.AppendLine("(");
                // Substring drops the trailing comma that the loop leaves on each list.
                sb.AppendLine(sbParam.ToString().Substring(0, sbParam.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sb.AppendLine(")");
                // As in the typed Insert, the identity selected here becomes id.
                sb.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rc= DataSource.Query(sb.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;

        }

        //根据Hashtable更新记录
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator em = ht.GetEnumerator();
            sb.AppendLine("Update Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule Set");
            // iNo only switches the separator: the first pair gets no leading comma and every
            // later pair gets one. For example, A "x" and B "" give Set [A]='x',[B]=Null.
            int iNo = 1;
            while (em.MoveNext())
            {
                if (iNo > 1)
                {
                    sb.Append(",");
                }
                else
                {
                    iNo++;
                }
                sb.Append("[" + em.Key.ToString() + "]=");
                // Unlike Insert(Hashtable), a value that is only whitespace also becomes NULL
                // here, because it is trimmed first. Single quotes inside a value are doubled.
                if (!em.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + em.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }
            }
            string where = String.Empty;
            // sb already holds the "Update ... Set" line, so this is always true and the ID filter
            // is always added.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
            }
            ReturnCode rc= DataSource.Execute(sb.ToString(), null);
            return rc;
        }

        //保存维修验收单
        public ReturnCode Save(MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule, out long id)
        {
            // Unlike Insert and Update, it also sends @ID and the two display names. Whether the
            // procedure inserts or updates is decided inside it.
            ParameterList ps = new ParameterList();
            string strSql = string.Empty;
            ps.addParameter("@ID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ID);
            ps.addParameter("@CheckScheduleName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.CheckScheduleName);
            ps.addParameter("@BuildClassID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.BuildClassID);
            ps.addParameter("@BuildClassName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.BuildClassName);
            ps.addParameter("@MaintainPlanBeginDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanBeginDate);
            ps.addParameter("@MaintainPlanEndDate", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.MaintainPlanEndDate);
            ps.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ChargeUserID);
            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.HouseID);
            ps.addParameter("@HouseName", SqlDbType.VarChar, 200, maintainPlanCheckSchedule.HouseName);
            ps.addParameter("@Number", SqlDbType.Int, 4, maintainPlanCheckSchedule.Number);
            ps.addParameter("@Remark", SqlDbType.VarChar, 1000, maintainPlanCheckSchedule.Remark);
            ps.addParameter("@CreateTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.CreateTime);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.CreateUserID);
            ps.addParameter("@ToUserID", SqlDbType.BigInt, 8, maintainPlanCheckSchedule.ToUserID);
            ps.addParameter("@SendTime", SqlDbType.DateTime, 8, maintainPlanCheckSchedule.SendTime);
            DataTable dt = new DataTable();
            ReturnCode rc= DataSource.RunProc("Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule_Save", ps, dt);
            if (dt.Rows.Count>0)
            {
                // id is the first cell of the procedure's first result row, or 0 when it returns
                // no rows.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="id">实体主键</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // Joins System_Users three times under aliases a4, a9 and a10 to get the charge,
            // creator and recipient names. It also adds the house name and the build class's
            // AncestorName as BuildClassName, matching the columns ConvertEntity reads.
            sb.AppendLine("select a.*,a4.UserName as ChargeUserName,a9.UserName as CreateUserName,a10.UserName as ToUserName,b.HouseName,c.AncestorName BuildClassName from Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule a ");
            sb.AppendLine("          left join System_Users a4 on a.ChargeUserID=a4.UserID ");
            sb.AppendLine("          left join System_Users a9 on a.CreateUserID=a9.UserID ");
            sb.AppendLine("          left join System_Users a10 on a.ToUserID=a10.UserID ");
            sb.AppendLine(" left join CRM_HouseInfo b on a.HouseID=b.ID");
            sb.AppendLine(" left join Wygl_Build_BuildClass c on c.ID=a.BuildClassID");
            // id is a long, so only digits enter the SQL.
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 将DataRow进行实体转换
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private MaintainPlanCheckScheduleEntity ConvertEntity(DataRow dr)
        {
            // A typed column is parsed only when its text is non-empty. DBNull gives empty text,
            // so a null SendTime, for example, stays DateTime.MinValue. Name columns are copied as
            // text, with DBNull becoming an empty string. The row must contain every column named
            // here, or the indexer throws.
            MaintainPlanCheckScheduleEntity maintainPlanCheckSchedule = new MaintainPlanCheckScheduleEntity();
            if (dr["ID"].ToString() != "")
            {
                maintainPlanCheckSchedule.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["BuildClassID"].ToString() != "")
            {
                maintainPlanCheckSchedule.BuildClassID = long.Parse(dr["BuildClassID"].ToString());
            }
            if (dr["MaintainPlanBeginDate"].ToString() != "")
            {
                // DateTime.Parse reads back the value's own ToString text, and both use the
                // current culture.
                maintainPlanCheckSchedule.MaintainPlanBeginDate = DateTime.Parse(dr["MaintainPlanBeginDate"].ToString());
            }
            if (dr["MaintainPlanEndDate"].ToString() != "")
            {
                maintainPlanCheckSchedule.MaintainPlanEndDate = DateTime.Parse(dr["MaintainPlanEndDate"].ToString());
            }
            if (dr["ChargeUserID"].ToString() != "")
            {
                maintainPlanCheckSchedule.ChargeUserID = long.Parse(dr["ChargeUserID"].ToString());
            }
            maintainPlanCheckSchedule.ChargeUserName = dr["ChargeUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                maintainPlanCheckSchedule.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["Number"].ToString() != "")
            {
                maintainPlanCheckSchedule.Number = int.Parse(dr["Number"].ToString());
            }
            maintainPlanCheckSchedule.Remark = dr["Remark"].ToString();
            if (dr["CreateTime"].ToString() != "")
            {
                maintainPlanCheckSchedule.CreateTime = DateTime.Parse(dr["CreateTime"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                maintainPlanCheckSchedule.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            maintainPlanCheckSchedule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["ToUserID"].ToString() != "")
            {
                maintainPlanCheckSchedule.ToUserID = long.Parse(dr["ToUserID"].ToString());
            }
            maintainPlanCheckSchedule.ToUserName = dr["ToUserName"].ToString();
            if (dr["SendTime"].ToString() != "")
            {
                maintainPlanCheckSchedule.SendTime = DateTime.Parse(dr["SendTime"].ToString());
            }
            maintainPlanCheckSchedule.HouseName=dr["HouseName"].ToString();
            maintainPlanCheckSchedule.BuildClassName = dr["BuildClassName"].ToString();
            maintainPlanCheckSchedule.CheckScheduleName = dr["CheckScheduleName"].ToString();
            return maintainPlanCheckSchedule;
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="pageSize">单页记录数</param>
        /// <param name="currentPage">当前页(从0开始)</param>
        /// <param name="condition">查询条件，类似"[GradeName] like '%高一%'";或者是存储过程中的Sql语句"AND ( Description LIKE N'%asp.net%' )"</param>
        /// <param name="orderby">如"[GradeName] asc";或者是存储过程中的Sql语句"ID ASC "</param>
        /// <param name="totalCount">总记录数(输出参数)</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            //执行存储过程
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // SystemUsers.UserID is passed as well, so the same condition can return different
            // rows for different signed-in users.
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule_GetByQuery", ps, ds);
            // The procedure must return two result sets: the page of rows in table 0, and the
            // total count in the first cell of table 1.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="pageSize">单页记录数</param>
        /// <param name="currentPage">当前页(从1开始)</param>
        /// <param name="condition">查询条件，类似"[GradeName] like '%高一%'";或者是存储过程中的Sql语句"AND ( Description LIKE N'%asp.net%' )"</param>
        /// <param name="orderby">如"[GradeName] asc";或者是存储过程中的Sql语句"ID ASC "</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same call with the total count discarded.
            int totalCount = 0;
            return GetByQuery( pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取实体列表的记录数
        /// </summary>
        /// <param name="condition">查询条件，类似"AND ( Description LIKE N'%asp.net%' )"</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            // Unlike GetByQuery, no @UserID is sent, so the count is taken over the condition
            // alone.
            ReturnCode rc = DataSource.RunProc("Wygl_Build_MaintainPlan_MaintainPlanCheckSchedule_GetByQueryCount", ps, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}

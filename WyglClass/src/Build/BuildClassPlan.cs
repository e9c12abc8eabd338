/*
 * Reads and writes inspection plan templates and the check items linked to each one. Listing goes
 * through GetList(string), which passes a SQL condition fragment and the current user's ID to a
 * stored procedure and maps the rows into BuildClassPlanEntity objects; Get then fills the
 * comma-joined check item IDs and names with a second query. Save sends entities whose ID is 0 to
 * Add and all others to Update, and both rebuild the link rows from the comma-separated
 * CheckItemIDs. Delte refuses while any inspection plan row still references the template, and
 * otherwise removes the links before the template row.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Build
{
    /// <summary>
    /// 巡检计划
    /// </summary>
    public class BuildClassPlan
    {
        /// <summary>
        /// Each filter is skipped when it is 0 or empty, so GetList(0, 0, null) passes an empty
        /// condition. Every piece begins with " AND" and uses alias a, the same form Get passes to
        /// GetList(string).
        /// </summary>
        public NSList<BuildClassPlanEntity> GetList(long precinctid, long classid, string planName)
        {
            string query = "";
            if (classid != 0)
            {
                query += " AND a.BuildClassID=" + classid;
            }
            if (precinctid != 0)
            {
                query += " AND a.PrecinctID=" + precinctid;
            }
            if (!string.IsNullOrEmpty(planName))
            {
                // Single quotes are doubled so the value stays inside the quoted pattern; for
                // example, A'B becomes A''B. The % on both sides matches the text anywhere in
                // ClassPlanName.
                query += " AND a.ClassPlanName like '%" + planName.Replace("'", "''") + "%'";
            }
            return GetList(query);
        }

        /// <summary>
        /// Returns null when no row matches. Otherwise it takes the first row and fills
        /// CheckItemIDs and CheckItemNames, which the list queries leave unset.
        /// </summary>
        public BuildClassPlanEntity Get(long id)
        {
            BuildClassPlanEntity item = null;
            NSList<BuildClassPlanEntity> itemList = GetList("AND a.ID = " + id);
            if (itemList.Count > 0)
            {
                item = itemList[0];
                SetCheckItemIDsAndNames(item);
            }
            return item;
        }

        /// <summary>
        /// An ID of 0 marks a new entity. Add inserts it and the new key is written back into
        /// entity.ID; that key stays 0 when the insert is not reported as successful. Any other ID
        /// is updated in place.
        /// </summary>
        public ReturnCode Save(BuildClassPlanEntity entity)
        {
            if (entity.ID == 0)
            {
                long id;
                ReturnCode ret = Add(entity, out id);
                entity.ID = id;
                return ret;
            }
            else
            {
                return Update(entity);
            }
        }

        /// <summary>
        /// The condition goes in as a parameter of up to 1000 characters, together with the current
        /// user's ID. The procedure's rows land in a DataTable, which NSList turns into entities.
        /// </summary>
        public NSList<BuildClassPlanEntity> GetList(string query)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, query);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Build_BuildClassPlan_GetByQuery", paraList, dt);
            return new NSList<BuildClassPlanEntity>(dt);
        }

        /// <summary>
        /// Runs in two steps. First it checks for any inspection plan row whose ClassPlanID is this
        /// id. If there is none, one batch deletes the template's check item links and then the
        /// template row, so no link row is left behind for a removed template.
        /// </summary>
        public ReturnCode Delte(long id)
        {
            string sql = "SELECT 1 WHERE EXISTS (SELECT 1 FROM dbo.Wygl_Build_BuildInspectPlan with(nolock) WHERE ClassPlanID = " + id.ToString() + ")";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paraList, dt);
            // Any returned row means the template is in use. The method stops here, before any
            // delete runs, and returns a ReturnCode whose Summary says the template has already
            // produced inspection plans and cannot be deleted.
            if (dt.Rows.Count > 0) return new ReturnCode() { Summary = "该巡检模板已经生成过巡检计划，无法删除！" };

            sql = @"
DELETE FROM Wygl_Build_BuildClassPlanCheckItem WHERE ClassPlanID=@ID
DELETE FROM Wygl_Build_BuildClassPlan WHERE ID=@ID";
            paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(sql, paraList);
        }

        private ReturnCode Add(BuildClassPlanEntity entity, out long id)
        {
            string command = @"
INSERT INTO Wygl_Build_BuildClassPlan
(PrecinctID,BuildClassID,ClassPlanName,CycleType,CycErrSpan,CycErrDays,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
VALUES(@PrecinctID,@BuildClassID,@ClassPlanName,@CycleType,@CycErrSpan,@CycErrDays,@UserID,GETDATE(),@UserID,GETDATE());
DECLARE @planid BIGINT
SET @planid = @@IDENTITY
INSERT INTO Wygl_Build_BuildClassPlanCheckItem(ClassPlanID,CheckItemID)
SELECT @planid,A.F1 From dbo.f_splitstr(@CheckItemIDs,',') A
SELECT @planid
";

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            paraList.addParameter("@BuildClassID", SqlDbType.BigInt, 8, entity.BuildClassID);
            paraList.addParameter("@ClassPlanName", SqlDbType.VarChar, 80, entity.ClassPlanName);
            paraList.addParameter("@CycleType", SqlDbType.Int, 0, entity.CycleType);
            paraList.addParameter("@CycErrSpan", SqlDbType.Int, 8, entity.CycErrSpan);
            paraList.addParameter("@CycErrDays", SqlDbType.Int, 8, entity.CycErrDays);
            // @UserID fills both CreateUserID and UpdateUserID, and both dates come from
            // GETDATE(), so a new template starts with the same creator and updater.
            paraList.addParameter("@UserID", SqlDbType.Int, 8, SystemUsers.UserID);
            paraList.addParameter("@CheckItemIDs", SqlDbType.VarChar, 0, entity.CheckItemIDs);

            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(command, paraList, dt);
            // id stays 0 unless ret.Code is 100, which is the only code this method reads as
            // success. The new ID is then taken from the first cell of the result.
            id = 0;
            if (ret.Code == 100)
            {
                id = Convert.ToInt32(dt.Rows[0][0]);
            }
            return ret;
        }

        private ReturnCode Update(BuildClassPlanEntity entity)
        {
            string command = @"
UPDATE Wygl_Build_BuildClassPlan
    SET PrecinctID = @PrecinctID
      ,BuildClassID =  @BuildClassID
      ,ClassPlanName =  @ClassPlanName
      ,CycleType =  @CycleType
      ,CycErrSpan =  @CycErrSpan
      ,CycErrDays =  @CycErrDays
      ,UpdateUserID =  @UpdateUserID
      ,UpdateDate =  GETDATE()
WHERE ID = @ID
DELETE FROM Wygl_Build_BuildClassPlanCheckItem WHERE ClassPlanID = @ID
INSERT INTO Wygl_Build_BuildClassPlanCheckItem(ClassPlanID,CheckItemID)
SELECT @ID,A.F1 From dbo.f_splitstr(@CheckItemIDs,',') A
";

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            paraList.addParameter("@BuildClassID", SqlDbType.BigInt, 8, entity.BuildClassID);
            paraList.addParameter("@ClassPlanName", SqlDbType.VarChar, 80, entity.ClassPlanName);
            paraList.addParameter("@CycleType", SqlDbType.Int, 0, entity.CycleType);
            paraList.addParameter("@CycErrSpan", SqlDbType.Int, 8, entity.CycErrSpan);
            paraList.addParameter("@CycErrDays", SqlDbType.Int, 8, entity.CycErrDays);
            paraList.addParameter("@UpdateUserID", SqlDbType.Int, 8, SystemUsers.UserID);
            paraList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            paraList.addParameter("@CheckItemIDs", SqlDbType.VarChar, 0, entity.CheckItemIDs);

            return DataSource.Execute(command, paraList);
        }

        /// <summary>
        /// Joins the link table to the check item table and appends each column with a trailing
        /// comma, which is then trimmed. For example, rows (5, Roof) and (9, Drain) give "5,9" and
        /// "Roof,Drain", and no rows give two empty strings. The IDs and names stay paired by
        /// position because both come from the same row.
        /// </summary>
        private void SetCheckItemIDsAndNames(BuildClassPlanEntity entity)
        {
            string sql = @"
SELECT CheckItemID,ItemName
FROM Wygl_Build_BuildClassPlanCheckItem a with(nolock) JOIN Wygl_Build_BuildCheckItem b with(nolock)
ON a.CheckItemID = b.ID
WHERE ClassPlanID=@ClassPlanID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ClassPlanID", SqlDbType.BigInt, 8, entity.ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paraList, dt);
            string ids = "";
            string names = "";
            foreach (DataRow dr in dt.Rows)
            {
                ids += dr["CheckItemID"] + ",";
                names += dr["ItemName"] + ",";
            }
            entity.CheckItemIDs = ids.TrimEnd(',');
            entity.CheckItemNames = names.TrimEnd(',');
        }
    }

    /// <summary>
    /// Data holder for one template row, plus extension fields taken from joined tables and the
    /// comma-separated check item lists. GetList builds it from rows through NSList.
    /// </summary>
    public class BuildClassPlanEntity : NSEntityBase
    {
        #region -------字段-------
        private long m_ID;

        /// <summary>
        /// 巡检模板ID
        /// </summary>
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        /// <summary>
        /// PrecinctID is backed by the field named m_ProjectID.
        /// </summary>
        private long m_ProjectID;

        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get { return m_ProjectID; }
            set { m_ProjectID = value; }
        }
        private long m_BuildClassID;

        /// <summary>
        /// 建筑物分类
        /// </summary>
        public long BuildClassID
        {
            get { return m_BuildClassID; }
            set { m_BuildClassID = value; }
        }
        private string m_ClassPlanName;

        /// <summary>
        /// 模板名称
        /// </summary>
        public string ClassPlanName
        {
            get { return m_ClassPlanName; }
            set { m_ClassPlanName = value; }
        }
        private int m_CycleType;

        /// <summary>
        /// 周期类型
        /// </summary>
        public int CycleType
        {
            get { return m_CycleType; }
            set { m_CycleType = value; }
        }
        private int m_CycErrSpan;

        /// <summary>
        /// 可提前天数
        /// </summary>
        public int CycErrSpan
        {
            get { return m_CycErrSpan; }
            set { m_CycErrSpan = value; }
        }
        private int m_CycErrDays;

        /// <summary>
        /// 可延后天数
        /// </summary>
        public int CycErrDays
        {
            get { return m_CycErrDays; }
            set { m_CycErrDays = value; }
        }

        private long m_CreateUserID;

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return m_CreateUserID; }
            set { m_CreateUserID = value; }
        }
        /// <summary>
        /// CreateDate and UpdateDate are held as long values, not DateTime.
        /// </summary>
        private long m_CreateDate;

        /// <summary>
        /// 创建时间
        /// </summary>
        public long CreateDate
        {
            get { return m_CreateDate; }
            set { m_CreateDate = value; }
        }
        private long m_UpdateUserID;

        /// <summary>
        /// 修改人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return m_UpdateUserID; }
            set { m_UpdateUserID = value; }
        }
        private long m_UpdateDate;

        /// <summary>
        /// 修改时间
        /// </summary>
        public long UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }
        #endregion

        #region -------扩展字段-------
        private string m_PrecinctName;
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            get { return m_PrecinctName; }
            set { m_PrecinctName = value; }
        }
        private string m_BuildClassName;
        /// <summary>
        /// 建筑物分类名称
        /// </summary>
        public string BuildClassName
        {
            get { return m_BuildClassName; }
            set { m_BuildClassName = value; }
        }
        /// <summary>
        /// Add and Update split this comma-separated text into link rows, and Get writes the linked
        /// IDs back into it in the same comma-joined form.
        /// </summary>
        private string m_CheckItemIDs;
        /// <summary>
        /// 巡检项ID(用逗号分)
        /// </summary>
        public string CheckItemIDs
        {
            get { return m_CheckItemIDs; }
            set { m_CheckItemIDs = value; }
        }
        private string m_CheckItemNames;
        /// <summary>
        /// 巡检项(用逗号分隔的名称)
        /// </summary>
        public string CheckItemNames
        {
            get { return m_CheckItemNames; }
            set { m_CheckItemNames = value; }
        }
        #endregion
    }
}

/*
 * Reads, pages, saves and deletes records that tie an outside department to the system department
 * tree, working against the database through BelleRia.DataSource. Reads for entity objects go
 * through the private GetByQuery stored-procedure call and then ConvertEntity, which turns each
 * returned row into a QualityRecordForeignEntity. Deleting by a single record ID removes the
 * linked department and all its descendants, their rights and management links, and writes a
 * history row for each removed department. Several calls pass the current user's ID from
 * BelleRia.Ado.SystemUsers.UserID, either as the @UserID parameter or written straight into the
 * SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// 部门设置
    /// (C程序自动生成于 2017/6/28.)
    /// </summary>
    public class QualityRecordForeign
    {
        /// <summary>
        /// 获取单位或部门节点
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public DataTable GetDepartmentTreeNode(long parentID)
        {
            // The recursive common table expression starts from every department the current user
            // has a right on and climbs the FatherDepartmentID chain, so ancestors of those
            // departments are returned too, even when the user holds no right on them directly.
            // Distinct removes the repeats that arise when two permitted departments share
            // ancestors. The outer filter keeps only active, not deleted departments whose parent
            // equals @FatherDepartmentID, and HasChild is 1 when any department, of any status,
            // names this one as its parent.
            string sqlStr = @";With Dep As (
                             Select T.DepartmentID,T.FatherDepartmentID
                             From System_UserDepartmentRight TT WITH(NOLOCK)
                             Left Join  System_Department T WITH(NOLOCK) On TT.DepartmentID = T.DepartmentID
                             Where TT.UserID = @UserID And T.ID > 0
                             Union All
                             Select T.DepartmentID,T.FatherDepartmentID From Dep A
                             inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID = T.DepartmentID)

                             Select Distinct
                             A.DepartmentID,A.DepartmentName,A.Layer,IsNull(A.FatherDepartmentID,'') as FatherDepartmentID,A.AncestorName,A.AncestorID,A.Status,A.OrderStr,
                             Case When Exists(Select Top 1 1 From System_Department B WITH(NOLOCK) Where B.FatherDepartmentID=A.DepartmentID) Then 1 Else 0 End As HasChild 
                             From Dep T Left Join System_Department A WITH(NOLOCK) On T.DepartmentID = A.DepartmentID
                             Where IsNull(A.IsDelete,0)= 0 and A.Status = 1 AND IsNull(A.FatherDepartmentID,'')=@FatherDepartmentID
                             Order By A.OrderStr,A.DepartmentID ";
            DataTable dt = new DataTable();
            BelleRia.Base.ParameterList paralist = new BelleRia.Base.ParameterList();
            paralist.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

            // A parentID of 0 is sent as an empty string, which matches root departments because
            // the query compares IsNull(FatherDepartmentID,'') against it; for example 0 gives ''
            // and the top level, while 1024 gives '1024' and that department's children.
            paralist.addParameter("@FatherDepartmentID", SqlDbType.VarChar, 16, parentID.ToString() == "0" ? string.Empty : parentID.ToString());
            BelleRia.DataSource.Query(sqlStr, paralist, dt);
            return dt;
        }

        /// <summary>
        /// 获取部门设置部门
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetForeignDepartmentByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Uses the private overload without the total count, so the caller gets only the rows
            // of the requested page.
            return this.GetByQuery(pageSize, currentPage, condition, orderby);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="QualityRecordForeign"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Save(QualityRecordForeignEntity QualityRecordForeign)
        {
            BelleRia.Base.ParameterList paralist = new ParameterList();
            paralist.addParameter("@ID", SqlDbType.BigInt, 8, QualityRecordForeign.ID);
            paralist.addParameter("@PrecinctID", SqlDbType.BigInt, 8, QualityRecordForeign.PrecinctID);
            // FatherDepartmentID is held as text on the entity but sent as a bigint; long.Parse
            // throws when the text is null, empty or not a whole number, before the procedure is
            // called.
            paralist.addParameter("@FatherDepartmentID", SqlDbType.BigInt, 8, long.Parse(QualityRecordForeign.FatherDepartmentID));
            paralist.addParameter("@ForeignDepartmentName", SqlDbType.NVarChar, 200, QualityRecordForeign.ForeignDepartmentName);
            paralist.addParameter("@Abbreviation", SqlDbType.VarChar, 20, QualityRecordForeign.Abbreviation);
            paralist.addParameter("@ManagerUserID", SqlDbType.BigInt, 8, QualityRecordForeign.ManagerID);
            paralist.addParameter("@ForeignLinkMan", SqlDbType.NVarChar, 50, QualityRecordForeign.ForeignLinkMan);
            paralist.addParameter("@ForeignLinkPhone", SqlDbType.NVarChar, 50, QualityRecordForeign.ForeignLinkPhone);
            paralist.addParameter("@ServeType", SqlDbType.Int, 4, QualityRecordForeign.ServeType);
            paralist.addParameter("@ServeArea", SqlDbType.NVarChar, 100, QualityRecordForeign.ServeArea);
            paralist.addParameter("@ServeSpace", SqlDbType.NVarChar, 50, QualityRecordForeign.ServeSpace);
            paralist.addParameter("@BeginServeDate", SqlDbType.DateTime, 8, QualityRecordForeign.BeginServeDate);
            paralist.addParameter("@EndServeDate", SqlDbType.DateTime, 8, QualityRecordForeign.EndServeDate);
            paralist.addParameter("@FileID", SqlDbType.BigInt, 8, QualityRecordForeign.FileID);
            paralist.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // The stored procedure receives every entity field plus the current user's ID, and its
            // ReturnCode is passed back unchanged to the caller.
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_QualityRecordForeign_Save", paralist);
            return rc;
        }

        /// <summary>
        /// 删除表数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            BelleRia.Base.ReturnCode rc = new ReturnCode();
            List<string> idList = new List<string>();
            // Null input is treated as an empty list; each comma-separated part is trimmed and
            // kept only if it parses as a long, so ' 5, x,12' yields the IDs 5 and 12 and 'x' is
            // dropped.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long idValue;
                if (long.TryParse(part.Trim(), out idValue))
                {
                    // The parsed number is written back as text, so only digits and a leading
                    // minus sign reach the IN list, and a part such as '007' becomes '7'.
                    idList.Add(idValue.ToString());
                }
            }
            // Only rows of Quality_QualityRecordForeign are removed here; unlike the single-ID
            // overload, linked departments, rights and history are left untouched.
            rc = BelleRia.DataSource.Execute("Delete from Quality_QualityRecordForeign where ID in(" + string.Join(",", idList.ToArray()) + ");", null);
            return rc;
        }

        public BelleRia.Base.ReturnCode Delete(long id)
        {
            // The script finds the layer of the department linked to the record and the highest
            // layer in the whole tree, then repeats the child lookup once per layer in between, so
            // even the deepest descendant is reached; a current layer of 2 and a maximum of 5 give
            // four passes. Each pass inserts the children of everything already in #temp1 again,
            // so rows are copied into @tb with DISTINCT before rights, management links in both
            // directions, the departments and the records sharing that ForeignDepartmentID are
            // deleted. Each removed department then gets a history entry with ChangeType '2'.
            string sqlstr =
              @" declare @curlayer int 
 declare @maxlayer int 
 select @curlayer=ISNULL(a.layer,0) from system_department a with(nolock) inner join Quality_QualityRecordForeign b with(nolock) on b.ForeignDepartmentID=a.DepartmentID where b.id=" + id.ToString() + @"
 select @maxlayer=ISNULL(max(layer),0) from system_department with(nolock) 
 select a.DepartmentID into #temp1 from system_department a with(nolock) inner join Quality_QualityRecordForeign b with(nolock) on b.ForeignDepartmentID=a.DepartmentID where b.id=" + id.ToString() + @"
 while @curlayer<=@maxlayer 
 begin 
 insert into #temp1 (departmentID) (select departmentID from system_department with(nolock) where fatherdepartmentID in(select departmentID from #temp1)) 
 select @curlayer=@curlayer+1 
 end 
 
                declare @tb table(
		            ID int identity,
		            DepartmentID varchar(16)
	            )
	            declare @RowCount int,
	            @Index	int=1,
	            @CurrDepartmentID	varchar(16)=''
	            insert into @tb
	            select DISTINCT DepartmentID from #temp1
	 Delete System_UserDepartmentRight Where DepartmentID IN(select departmentID from @tb)
 Delete System_Department_Manage Where DepartmentID IN(select departmentID from @tb)
 Delete System_Department_Manage Where ChildDepartmentID IN(select departmentID from @tb)
 delete system_department where departmentID in (select departmentID from @tb)
 delete Quality_QualityRecordForeign where ForeignDepartmentID in (select ForeignDepartmentID from Quality_QualityRecordForeign with(nolock) where id =" + id.ToString() + @")
 
                    select @RowCount = COUNT(*) from @tb
	                while @Index<=@RowCount
	                begin
		                select @CurrDepartmentID=DepartmentID from @tb where ID=@Index
		                exec System_Department_HistoryInsert
			                @DepartmentID = @CurrDepartmentID,
			                @FieldName='',
			                @FieldValue='',
			                @ChangeType='2',
			                @OpUserID = @UserID
		                select @Index = @Index+1
	                end
 DROP Table #temp1 ";
            BelleRia.Base.ParameterList paralist = new ParameterList();
            // @UserID is the only parameter and is consumed by System_Department_HistoryInsert as
            // @OpUserID; the record ID itself is written into the SQL text.
            paralist.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.Execute(sqlstr, paralist);
            return rc;
        }

        /// <summary>
        /// 检查是否有部门对应用户
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool CheckDel(long ID)
        {
            // Counts users in the record's linked department or any department below it: a
            // department matches when its AncestorID followed by its own ID and '|' contains
            // '|'+ID+'|'. With AncestorID '|1|5|', department 9 gives '|1|5|9|', which matches a
            // search for 5.
            string sqlstr = @"Declare @DepartmentID varchar(20) 
Select @DepartmentID=ForeignDepartmentID From Quality_QualityRecordForeign WITH(NOLOCK) Where ID=" + ID + @" 
 Select Count(*) As UserCount From System_Users A  WITH(NOLOCK) Where A.DepartmentID IN( 
  Select DepartmentID From System_Department  WITH(NOLOCK) Where AncestorID+Convert(varchar(20),DepartmentID)+'|' Like '%|'+@DepartmentID+'|%' 
  ) ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, null, dt);
            // Returns true when users were found and also when the query gives no row at all;
            // false comes back only when a count of zero is read.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["UserCount"]) > 0)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns the record's linked department off by calling System_Department_StatusSet with
        /// Status 0 under the current user's ID, which is written into the SQL text, and returns
        /// only the Code of the resulting ReturnCode.
        /// </summary>
        public int DelPower(long ID)
        {
            string sqlstr = " Declare @OldDepartmentID varchar(20) " + @"
 Select @OldDepartmentID=ForeignDepartmentID " +
            @" From Quality_QualityRecordForeign WITH(NOLOCK) " +
            @" Where ID=" + ID + @" " +
            @" exec System_Department_StatusSet @DepartmentID=@OldDepartmentID,@Status=0,@UserID=" + BelleRia.Ado.SystemUsers.UserID + @"
";
            return BelleRia.DataSource.Execute(sqlstr, null).Code;
        }

        /// <summary>
        /// 获得实体对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public QualityRecordForeignEntity GetEntity(long id)
        {
            // Rows[0] throws IndexOutOfRangeException when no record has this ID, so callers get
            // an exception rather than null.
            DataTable dt = this.Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 获得实体对象列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<QualityRecordForeignEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is filled from the procedure's second result table, while the list holds
            // only the current page's rows, converted one by one.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualityRecordForeignEntity> entlist = new List<QualityRecordForeignEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                QualityRecordForeignEntity ent = ConvertEntity(dr);
                entlist.Add(ent);
            }
            return entlist;
        }

        /// <summary>
        /// 获取服务类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetServeType()
        {
            // Returns the name and value pairs of one fixed parameter type, read through a
            // Database instance rather than BelleRia.DataSource.
            string qurstr = "select ParamValueName, ParamValue from System_ParamValue with(nolock) where ParamTypeID =30551556";
            DataTable dt = new DataTable();
            BelleRia.Base.Database da = new Database();
            da.ExecuteDataset(qurstr, null, dt);
            return dt;
        }
        /// <summary>
        /// 获得数据对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Requests a single row with page index 0 and filters on a.ID, so the procedure's
            // query has to expose the record table under the alias a.
            return this.GetByQuery(1, 0, " and a.ID=" + id, "");
        }
        /// <summary>
        /// 把DATA转化为实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private QualityRecordForeignEntity ConvertEntity(DataRow dr)
        {
            // A null database value gives an empty string through ToString, so ManagerID and the
            // four dates stay at their default values when empty, while ID, PrecinctID, ServeType,
            // CreateUserID and UpdateUserID are parsed without such a check and throw on an empty
            // value.
            QualityRecordForeignEntity Systems_Menu = new QualityRecordForeignEntity();
            Systems_Menu.ID = long.Parse(dr["ID"].ToString());
            Systems_Menu.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            Systems_Menu.PrecinctName = dr["PrecinctName"].ToString();
            Systems_Menu.FatherDepartmentID = dr["FatherDepartmentID"].ToString();
            Systems_Menu.FatherDepartmentName = dr["FatherDepartmentName"].ToString();
            Systems_Menu.ForeignDepartmentID = dr["ForeignDepartmentID"].ToString();
            Systems_Menu.ForeignDepartmentName = dr["ForeignDepartmentName"].ToString();
            Systems_Menu.ForeignAncestorName = dr["ForeignAncestorName"].ToString();
            Systems_Menu.Abbreviation = dr["Abbreviation"].ToString();
            if (dr["ManagerID"].ToString() != "")
            {
                Systems_Menu.ManagerID = long.Parse(dr["ManagerID"].ToString());
            }
            Systems_Menu.ManagerName = dr["ManagerName"].ToString();
            Systems_Menu.ForeignLinkMan = dr["ForeignLinkMan"].ToString();
            Systems_Menu.ForeignLinkPhone = dr["ForeignLinkPhone"].ToString();
            Systems_Menu.ServeType = int.Parse(dr["ServeType"].ToString());
            Systems_Menu.ServeTypeName = dr["ServeTypeName"].ToString();
            Systems_Menu.ServeArea = dr["ServeArea"].ToString();
            Systems_Menu.ServeSpace = dr["ServeSpace"].ToString();
            if (dr["BeginServeDate"].ToString() != "")
            {
                Systems_Menu.BeginServeDate = DateTime.Parse(dr["BeginServeDate"].ToString());
            }
            if (dr["EndServeDate"].ToString() != "")
            {
                Systems_Menu.EndServeDate = DateTime.Parse(dr["EndServeDate"].ToString());
            }
            Systems_Menu.FileID = BelleRia.Base.PublicFuction.CNullToInt64(dr["FileID"].ToString());
            Systems_Menu.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            Systems_Menu.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                Systems_Menu.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            Systems_Menu.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            Systems_Menu.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                Systems_Menu.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return Systems_Menu;
        }
        /// <summary>
        /// 通用查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure has to return two result tables: the first holds the rows of the
            // requested page, the second a single cell with the total number of matching rows;
            // reading Tables[1].Rows[0] throws if either is missing.
            BelleRia.Base.ParameterList paralist = new BelleRia.Base.ParameterList();
            paralist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paralist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paralist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paralist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            paralist.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Quality_QualityRecordForeign_GetByQuery", paralist, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // The count is filled but discarded, so this overload serves callers that need only
            // the rows.
            int totalCount = 0;
            return this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
    }
}

/*
 * Keeps a stamp category hierarchy and runs stamp lending tasks, all through SQL text sent to SQL
 * Server. StampTypeSet reads and changes category rows in the table named by its base class, and
 * StampTypeTree turns those rows into an in-memory tree under an empty root. Stamp_LendTask moves
 * a task from applied (TaskStatus 0) to lent (1) to returned (2). Before a task is applied or
 * lent, it checks stamp status in WF_StampManage. It writes one Stamp_LendHistory row per stamp
 * for each move and calls StampManage to link or unlink the task. On the BusinessBase objects,
 * values go into Parameters first and are used by the next submit call.
 */
namespace AdministrationLib.Stamp
{
    using BelleRia;
    using BelleRia.Base;
    using BelleRia.Ado;
    using System;
    using System.Data;
    using System.Collections;
    using System.Text;


    /// <summary>
    /// Data access for stamp category rows, where each row points to its parent through FatherID
    /// and has its depth in LayerID.
    /// </summary>
    public class StampTypeSet : BusinessBase
    {
        public StampTypeSet()
            : base("Administration_StampType")
        {
        }

        /// <summary>
        /// Doubles each single quote so the value can go inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; a null value stays null.
        /// </summary>
        internal static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// A T-SQL batch walks the subtree depth first, with #stack holding nodes waiting at each
        /// level. It takes a node at the current level, copies its row to #FileList with the
        /// current level as LayerID, removes it, and pushes its children one level deeper. If any
        /// children were pushed it goes down a level; when a level is empty it goes back up, and it
        /// stops at -1. The result is the start node at LayerID 0 plus all its descendants, each
        /// tagged with its depth relative to the start node.
        /// </summary>
        public DataTable findA(string StampTypeID)
        {
            //返回任意结点的下级节点
            string sqlStr = " DECLARE @lvl smallint          --层次关系 "
                          + "\n  DECLARE @c_ID int "
                          + "\n DECLARE @title varchar(250)    --标题 "
                          + "\n  DECLARE @Child_node varchar(50) "
                          + "\n  select @Child_node='" + EscapeSql(StampTypeID) + "' "
                          + "\n  --create temporary table  "
                          + "\n  CREATE TABLE #stack (Child_node varchar(50),Lvl smallint) "
                          + "\n  --create target table "
                          + "\n  CREATE TABLE #FileList( "
                          + "\n  LayerID smallint, "
                          + "\n  FatherID varchar(250), "
                          + "\n  StampTypeID int, "
                          + "\n  StampTypeName varchar(250)  "
                          + "\n  ) "
                          + "\n  --initial "
                          + "\n  INSERT INTO #stack VALUES(@Child_node,0) "
                          + "\n   "
                          + "\n  SELECT @Lvl = 0 "
                          + "\n  --main loop "
                          + "\n  WHILE @Lvl > -1 "
                          + "\n  BEGIN "
                          + "\n     IF EXISTS(SELECT * FROM #stack WHERE Lvl = @Lvl) "
                          + "\n     BEGIN "
                          + "\n  	SELECT @Child_node = Child_node "
                          + "\n  	FROM #stack "
                          + "\n  	WHERE Lvl = @Lvl "
                          + "\n  	INSERT INTO #FileList (LayerID,FatherID,StampTypeID,StampTypeName ) "
                          + "\n  	 ( SELECT @lvl,FatherID,StampTypeID,StampTypeName FROM "+ this.TableName 
                          + " WHERE StampTypeID = @Child_node ) "
                          + "\n  	 DELETE FROM #stack "
                          + "\n  	WHERE Lvl = @Lvl AND Child_node = @Child_node "
                          + "\n  	INSERT INTO #stack "
                          + "\n  	SELECT StampTypeID,@Lvl +1 "
                          + "\n  	FROM "+ this.TableName 
                          + "\n  	WHERE FatherID = @Child_node "
                          + "\n  	IF @@ROWCOUNT > 0 "
                          + "\n      	 SELECT @Lvl = @Lvl + 1 "
                          + "\n     END "
                          + "\n     ELSE "
                          + "\n     	SELECT @Lvl = @Lvl - 1 "
                          + "\n  END "
                          + "\n  SELECT * FROM #FileList "
                          + "\n   "
                          + "\n  DROP Table #FileList "
                          + "\n  DROP Table #stack "
                          + "\n ";
            // The last SELECT in the batch fills this table; both temp tables are dropped in the
            // same batch.
            DataTable sqlTable = new DataTable();
            DataSource.Query(sqlStr,null, sqlTable);
            return sqlTable;
        }

        public DataTable queryAll()
        {

            // Sorts as text on AncestorID plus the row's own ID plus '|', then on OrderID and ID.
            // Because this is text comparison, with equal AncestorID the key ending "10|" sorts
            // before the one ending "9|".
            string sqlStr =" SELECT * FROM " + this.TableName
                          +" \n ORDER BY [AncestorID]+CONVERT(VARCHAR(20),[StampTypeID])+'|',[OrderID],[StampTypeID] \n";
            DataTable sqlTable = new DataTable();
            DataSource.Query(sqlStr,null, sqlTable);
            return sqlTable;
        }
        /// <summary>
        /// Climbs from the given ID through FatherID links. It stops at the first row that has a
        /// non-empty ReportID or has no FatherID, and returns that row. For example, if row 5 has
        /// no ReportID and its father 3 has one, the result is row 3. An unknown ID skips the loop
        /// and returns no rows. ID is a long, so only digits reach the SQL.
        /// </summary>
        public DataTable GetReportSet(long ID)
        {
            string sqlStr = "Declare @ID bigint \n"
                            + "Set @ID=" + ID + " \n"
                            + "While Exists(select * from Administration_StampType Where StampTypeID= @ID And IsNull(FatherID,'')!='' \n"
                            + "\tAnd StampTypeID Not IN(Select StampTypeID From Administration_StampType Where StampTypeID= @ID And IsNull(ReportID,'')!='') ) \n"
                            + "Begin\n"
                            + "\tselect @ID=Convert(bigint,FatherID) from Administration_StampType Where StampTypeID=@ID\n"
                            + "End\n"
                            + "select * from Administration_StampType Where StampTypeID=@ID \n";
            DataTable sqlTable = new DataTable();
            DataSource.Query(sqlStr, null, sqlTable);
            return sqlTable;
        }
        /// <summary>
        /// Fills the base object's own Datatable. Ordering by LayerID puts every parent before its
        /// children, which StampTypeTree.load depends on.
        /// </summary>
        public override int findAll()
        {
            string sqlStr = " SELECT * FROM "+ this.TableName 
                          +" ORDER BY LayerID,OrderID";
            return submit(sqlStr,OperatorType.SELECT);

        }
        /// <summary>
        /// 查询所有记录
        /// </summary>
        public DataTable queryAll(string StyleCatalog)
        {
            // StyleCatalog holds values separated by the three characters quote-comma-quote. For
            // example, A','B is split, each part is escaped, and the parts are joined again into
            // IN('A','B'). A null or empty value means no filter.
            string sqlStr = " SELECT * FROM " + this.TableName + " \n";
            if (StyleCatalog != null && !StyleCatalog.Equals(""))
            {
                string[] styles = StyleCatalog.Trim().Split(new string[] { "','" }, StringSplitOptions.None);
                for (int i = 0; i < styles.Length; i++)
                {
                    styles[i] = EscapeSql(styles[i]);
                }
                sqlStr = sqlStr + " Where StyleID IN('" + string.Join("','", styles) + "') \n";
            }
            sqlStr += " ORDER BY LayerID,OrderID";

            DataTable sqlTable = new DataTable();
            DataSource.Query(sqlStr,null, sqlTable);
            return sqlTable;

        }

        /// <summary>
        /// Returns the row's LayerID, or 0 when the row is missing or its LayerID is null. add uses
        /// this, so an unknown or empty father gives a new row at layer 1.
        /// </summary>
        public int getLayer(String StampTypeID)
        {
            string sqlStr = " SELECT ISNULL(LayerID,0) AS LayerID FROM " + this.TableName 
                           +" WHERE StampTypeID = '"+EscapeSql(StampTypeID)+"'";  
            DataTable sqlTable = new DataTable();
            DataSource.Query(sqlStr,null, sqlTable);

            if (sqlTable != null && sqlTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(sqlTable.Rows[0].ItemArray[0]);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// 查询所有记录
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Condition is appended as is after "Where 1=1", so it must start with AND and do its
            // own quoting; the table can be referred to as A.
            string sqlStr = " SELECT A.* FROM " + this.TableName + " A  \n Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition)) sqlStr += Condition;
            sqlStr += " ORDER BY A.LayerID,A.OrderID";

            DataTable sqlTable = new DataTable();
            DataSource.Query(sqlStr,null, sqlTable);
            return sqlTable;
        }

        /// <summary>
        /// 按类别id 查找该类记录集
        /// </summary>
        /// <param name="StampTypeID"></param>
        public int findClass(String StampTypeID)
        {
            // Loads the matching row into the base object through submit and returns submit's
            // result.
            string sqlStr = " SELECT * From " + this.TableName  
                          +" Where StampTypeID = '"+ EscapeSql(StampTypeID) 
                          +"' order by OrderID";
            return this.submit(sqlStr, OperatorType.SELECT);
        }

        /// <summary>
        /// 按类别id 判断该类是否无子类
        /// </summary>
        public bool isLeaf(String StampTypeID)
        {
            // Returns true when no row names this ID as FatherID, and that includes an ID that
            // does not exist.
            string sqlStr = " SELECT * From " + this.TableName+" Where FatherID = '"+EscapeSql(StampTypeID)+"'";
            DataTable sqlTable = new DataTable();             
            DataSource.Query(sqlStr, null,sqlTable);            

            if (sqlTable.Rows.Count >0 )
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 增加记录
        /// </summary>
        /// 增加不处理[Flag]列
        public int add(String StampTypeName, String Remark,
                        String FatherID, String OrderID, String Flag)
        {
            // The new row's depth is one more than its father's. For example, a father at layer 2
            // gives layer 3, and a missing father gives 1. The Flag argument is not read; the
            // column always gets the fixed value below.
            int layerID =  getLayer(FatherID) + 1;

            this.Parameters.addParameter("@StampTypeName", StampTypeName);
            this.Parameters.addParameter("@Remark", Remark);
            this.Parameters.addParameter("@FatherID", FatherID);
            this.Parameters.addParameter("@LayerID", layerID.ToString());
            this.Parameters.addParameter("@OrderID", OrderID);
            this.Parameters.addParameter("@Flag","00000000");

            return this.submit(OperatorType.INSERT);
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        public int delete(long Id)
        {
            // Deletes the node and its whole subtree. Starting from the node's own layer up to the
            // largest LayerID, each pass adds to #temp1 the rows at that layer whose father is
            // already in #temp1. For example, deleting 7 at layer 2 with child 8 at layer 3 and
            // grandchild 9 at layer 4 adds nothing on pass 2, adds 8 on pass 3 and adds 9 on pass
            // 4, then deletes 7, 8 and 9. This only works when each child's LayerID is exactly one
            // more than its parent's.
            string sqlStr = "declare @inID int \ndeclare @curlayer int \ndeclare @maxlayer int \nset @inID=" + System.Convert.ToString(Id) + " \nselect @curlayer=ISNULL(LayerID,0) from " + this.TableName + " where  StampTypeID= @inID \nselect @maxlayer=ISNULL(max(LayerID),0) from " + this.TableName + "  \nCREATE TABLE  #temp1( \n\tStampTypeID bigint not null \n ) \ninsert into #temp1 (StampTypeID) values(@inID) \nwhile @curlayer<=@maxlayer \n\tbegin \n\tinsert into #temp1 (StampTypeID)  select StampTypeID from Administration_StampType where FatherID in(select StampTypeID from #temp1) and LayerID=@curlayer \n\tset @curlayer=@curlayer+1 \n\tend \nDelete  " + this.TableName + " where StampTypeID in (select DISTINCT  StampTypeID from #temp1) \nDROP Table #temp1 ";
            ReturnCode rc = DataSource.Execute(sqlStr, null);
            // A positive code counts as success. A message is shown either way, and the raw code
            // is returned.
            if (rc.Code > 0)
            {
                PublicFuction.PopMsg("处理成功!");
            }
            else
            {
                PublicFuction.PopMsg("处理失败!" + rc.Message);
            }
            return rc.Code;

        }
        public int update(String StampTypeName, String Remark,String OrderID,
                          long id)
        {
            this.Parameters.addParameter("@StampTypeName", StampTypeName);      
            this.Parameters.addParameter("@OrderID", OrderID); 
            this.Parameters.addParameter("@Remark", Remark); 
            // Only name, order and remark change. FatherID and LayerID stay the same, so this
            // cannot move a node in the tree.
            this.Parameters.addConditions("AND", "StampTypeID=" + Convert.ToString(id));
                
            return this.submit(OperatorType.UPDATE);
        }
    }
    /// <summary>
    /// Category rows arranged as a tree under an empty root item; the constructor fills the tree
    /// right away.
    /// </summary>
    public class StampTypeTree
    {
        /// <summary>
        /// Placeholder node that is not a table row; rows at layer 1 hang directly under it.
        /// </summary>
        StampTypeItem root = new StampTypeItem();
        /// <summary>
        /// 按树形加载所有印章分类记录
        /// </summary>
        public StampTypeTree()
        {
            load();
        }
        public StampTypeTree(string StyleCatalog)
        {
            load(StyleCatalog);
        }

        /// <summary>
        /// 返回根结点
        /// </summary>
        public StampTypeItem Root
        {
            get { return root; }
        }
        /// <summary>
        /// 加载所有印章分类记录,并按树形结构进行排列
        /// </summary>
        public void load()
        {
            // Rows come sorted by LayerID, so each parent is already in the tree when its child
            // looks it up from the root. Layer 1 rows attach straight to the root. If the set's
            // Datatable is null, the tree stays empty.
            StampTypeSet provClfSet = new StampTypeSet();
            provClfSet.findAll();
            StampTypeItem item = null;
            if (provClfSet.Datatable == null) return;
            for (int i = provClfSet.Datatable.Rows.Count, j = 0; j < i; j++)
            {
                DataRow row = provClfSet.Datatable.Rows[ j ];
                item = new StampTypeItem(row);
                if (item.LayerID == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    root.getChildById(row["FatherID"].ToString()).addChild(item);
                }
            }
        }
        /// <summary>
        /// 加载所有印章分类记录,并按树形结构进行排列
        /// </summary>
        public void load(string StyleCatalog)
        {
            // Same build from the StyleCatalog-filtered rows. For a child to be placed, its parent
            // must also pass the filter, because the parent lookup only searches rows already
            // added.
            StampTypeSet provClfSet = new StampTypeSet();
            DataTable table = provClfSet.queryAll(StyleCatalog);
            StampTypeItem item = null;
            if (table == null) return;
            for (int i = table.Rows.Count, j = 0; j < i; j++)
            {
                DataRow row = table.Rows[j];
                item = new StampTypeItem(row);
                if (item.LayerID == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    root.getChildById(row["FatherID"].ToString()).addChild(item);
                }
            }
        }
        /// <summary>
        /// 返回树形结构中指定ClassID的对应的分类结点TreeItem
        /// </summary>
        /// <param name="ClassID">结点对应的ClassID</param>
        public StampTypeItem findById(String ClassID)
        {
            return root.getChildById(ClassID);
        }
        /// <summary>
        /// 返回树形结构中指定ClassID的父结点
        /// </summary>
        /// <param name="ClassID">指定的结点ClassID</param>
        public StampTypeItem findParentById(String ClassID)
        {
            // Finds the node, then looks up its ParentId from the root; returns null when ClassID
            // is not in the tree.
            StampTypeItem current = root.getChildById(ClassID);
            if (current != null) return root.getChildById(current.ParentId);
            return null;
        }
      
    }
    /// <summary>
    /// 印章借出明细信息
    /// </summary>
    public class Stamp_LendTask : BusinessBase
    {
        /// <summary>
        /// Works on Stamp_LendTask rows; the task's stamps are kept as a comma-separated ID string
        /// in StampIDList.
        /// </summary>
        public Stamp_LendTask() : base("Stamp_LendTask") { }

        /// <summary>
        /// Parses each comma-separated part as a long and writes it back, so only numbers reach the
        /// SQL. For example, " 3, 04" becomes "3,4". An empty or non-numeric part, as in "3,,4",
        /// makes long.Parse throw.
        /// </summary>
        private static string ToIdList(string idList)
        {
            string[] parts = idList.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = long.Parse(parts[i].Trim()).ToString();
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// 校验申请的印章是否有申请中的
        /// </summary>
        public ReturnCode VerifyApply(string StampIDList)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SqlStr = new StringBuilder();
            // Blocks when any listed stamp has a status other than 0 (-1 disabled, 1 lent, 2
            // applied). Returns Code -100 with the stamp names, or 100 with an empty summary.
            SqlStr.Append("select StampName,Status from WF_StampManage Where id in (" + ToIdList(StampIDList) + ") And Status!=0");
            DataSet ds = new DataSet();
            DataSource.Query(SqlStr.ToString(),ds);
            if(ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                string Str = string.Empty;
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // A status outside -1, 1 and 2 shows empty parentheses.
                    Str += "\n - " + dr[0].ToString() + " (" + (dr[1].ToString() == "-1" ? "已禁用" : dr[1].ToString() == "1" ? "已借用" : dr[1].ToString() == "2" ? "已申请" : "") + ")";
                }
                rc.Code = -100;
                rc.Summary = "以下印章已被外借申请，请联系对应创建人进行协调" + Str;
            }
            else
            {
                rc.Code = 100;
                rc.Summary = "";
            }
            return rc;
        }

        /// <summary>
        /// 校验正在借用的印章是否有被借出或禁用
        /// </summary>
        public ReturnCode Verify(string StampIDList)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SqlStr = new StringBuilder();
            // Only status -1 or 1 blocks here, so stamps in status 2 pass, unlike in VerifyApply;
            // Lend relies on this check.
            SqlStr.Append("select StampName,Status from WF_StampManage Where id in (" + ToIdList(StampIDList) + ") And (Status =-1 OR Status=1)");
            DataSet ds = new DataSet();
            DataSource.Query(SqlStr.ToString(), ds);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                string Str = string.Empty;
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    Str += "\n - " + dr[0].ToString() + " (" + (dr[1].ToString() == "-1" ? "已禁用" : dr[1].ToString() == "1" ? "已借用" : "") + ")";
                }
                rc.Code = -100;
                rc.Summary = "以下印章已被借出或禁用，请在页面右上角点击“退回重填”" + Str;
            }
            else
            {
                rc.Code = 100;
                rc.Summary = "";
            }
            return rc;
        }

        /// <summary>
        /// 申请
        /// </summary>
        public ReturnCode Apply(long TaskID, string SerialNum, long UserID, string StampIDList)
        {
            ReturnCode rc = new ReturnCode();

            // Inserts the task with TaskStatus 0 and the current local time as text. Any positive
            // submit result counts as success.
            this.Parameters.addParameter("@TaskID", TaskID.ToString());
            this.Parameters.addParameter("@SerialNum", SerialNum);
            this.Parameters.addParameter("@LendUserID", UserID.ToString());
            this.Parameters.addParameter("@TaskStatus", "0");
            this.Parameters.addParameter("@StampIDList", StampIDList);
            this.Parameters.addParameter("@CreateDate", DateTime.Now.ToString());
            if (this.submit(OperatorType.INSERT, LoggerType.LOG) > 0)
            {
                rc.Code = 100;
                rc.Summary = "";
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "申请失败";
            }
            return rc;
        }
        /// <summary>
        /// 借出
        /// </summary>
        public ReturnCode Lend(string TaskID)
        {
            //获取用户ID,印章
            StringBuilder SqlStrStr = new StringBuilder();
            // The task row is read first. An unknown TaskID returns no row, and Rows[0] throws.
            SqlStrStr.AppendFormat("Select StampIDList,LendUserID,SerialNum From Stamp_LendTask(nolock) Where TaskId='{0}'", StampTypeSet.EscapeSql(TaskID));
            DataTable dt = new DataTable();
            DataSource.Query(SqlStrStr.ToString(), null, dt);
            string StampStr = dt.Rows[0]["StampIDList"].ToString();
            ArrayList stampids = new ArrayList(StampStr.Split(','));

            //校验印章
            ReturnCode rc = Verify(dt.Rows[0]["StampIDList"].ToString());
            string serialnum = dt.Rows[0]["SerialNum"].ToString();
            string UserID = dt.Rows[0]["LendUserID"].ToString();
            // Only when every stamp passes Verify are the status set to 1, the history rows
            // written and StampManage.SetTask called. Otherwise nothing changes and Verify's
            // failure code and list are returned.
            if (rc.Code == 100)
            {
                this.Parameters.addParameter("@TaskStatus", "1");
                this.Parameters.addParameter("@LendDate", DateTime.Now.ToString());
                this.Parameters.addConditions("AND", "TaskId='" + StampTypeSet.EscapeSql(TaskID) + "'");
                // The update's result is not checked; a task that passed Verify is reported as
                // success.
                this.submit(OperatorType.UPDATE, LoggerType.LOG);
                AddRelationLog(TaskID, serialnum, UserID, stampids, 1);
            }
            return rc;
        }
        /// <summary>
        /// 归还
        /// </summary>
        public ReturnCode Return(string TaskID)
        {
            // No stamp check is done here. The task is set to 2, with FinishUserID set to the
            // current user and the current time as ReturnDate.
            ReturnCode rc = new ReturnCode();
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.AppendFormat("Select StampIDList,LendUserID,SerialNum From Stamp_LendTask(nolock) Where TaskId='{0}'", StampTypeSet.EscapeSql(TaskID));
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr.ToString(), null, dt);
            string StampStr = dt.Rows[0]["StampIDList"].ToString();
            ArrayList stampids = new ArrayList(StampStr.Split(',')); 
            string serialnum = dt.Rows[0]["SerialNum"].ToString();
            string UserID = dt.Rows[0]["LendUserID"].ToString();

            this.Parameters.addParameter("@TaskStatus", "2");
            this.Parameters.addParameter("@ReturnDate", DateTime.Now.ToString());
            this.Parameters.addParameter("@FinishUserID", SystemUsers.UserID.ToString());
            this.Parameters.addConditions("AND", "TaskId='" + StampTypeSet.EscapeSql(TaskID) + "'");
            int i = this.submit(OperatorType.UPDATE, LoggerType.LOG);

            StampManage stampManager = new StampManage();
            // The lend count increase, the history rows and the task unlink run whatever the
            // update returned; only rc depends on the update result.
            stampManager.AddLendCount(string.Join(",", stampids.ToArray()));

            AddRelationLog(TaskID, serialnum, UserID, stampids, 2);

            if (i > 0)
            {
                rc.Code = 100;
                rc.Summary = "";
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "归还失败";
            }
            return rc;
        }
        /// <summary>
        /// 驳回
        /// </summary>
        public ReturnCode Reject(string TaskID)
        {
            // Passes StampManage.ClearStatus's code through as is; Summary is left unset.
            ReturnCode rc = new ReturnCode();
            StampManage stampManager = new StampManage();
            int code = stampManager.ClearStatus(TaskID);
            rc.Code = code;
            return rc;
        }

        /// <summary>
        /// 退回重申
        /// </summary>
        public ReturnCode RecedeRestart(string TaskID)
        {
            // Passes StampManage.RecedeRestart's code through as is; Summary is left unset.
            ReturnCode rc = new ReturnCode();
            StampManage stampManager = new StampManage();
            int code = stampManager.RecedeRestart(TaskID);
            rc.Code = code;
            return rc;
        }

        /// <summary>
        /// 列表
        /// </summary>
        public DataTable TaskList(Hashtable Ht, int PageSize, int PageNum, ref long AllTotalCount)
        {
            // A missing TaskStatus key becomes "-1" and other missing keys become empty strings.
            // The procedure returns the total count in its first table and the requested page in
            // its second. If it returns no tables, the count is 0 and an empty table comes back.
            DataSet ds = new DataSet();
            ParameterList al = new ParameterList();
            al.addParameter("@SerialNum", PublicFuction.CNullToStr(Ht["SerialNum"]));
            al.addParameter("@TaskStatus", Ht["TaskStatus"] == null ? "-1" : PublicFuction.CNullToStr(Ht["TaskStatus"]));
            al.addParameter("@CreateDateBegin", PublicFuction.CNullToStr(Ht["BeginDate"]));
            al.addParameter("@CreateDateEnd", PublicFuction.CNullToStr(Ht["EndDate"]));
            al.addParameter("@UserID", PublicFuction.CNullToStr(Ht["UserID"]));     
            al.addParameter("@DepartmentID", PublicFuction.CNullToStr(Ht["DepartmentID"]));     
            al.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            al.addParameter("@PageNum", SqlDbType.Int, 0, PageNum);
            DataSource.RunProc("Proc_Stamp_LendTask_List", al, ds);
            if (ds.Tables.Count == 0)
            {
                AllTotalCount = 0;
                return new DataTable();
            }
            else
            {
                AllTotalCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                return ds.Tables[1];
            }
           
        }

        /// <summary>
        /// Excel导出
        /// </summary>
        public DataTable ExcelTaskList(Hashtable Ht)
        {
            // Filters are added only for keys that are present and not empty. SerialNum matches as
            // a substring, TaskStatus is converted to an int, and the user and department lists go
            // through ToIdList. Dates are compared by whole days with DATEDIFF, so both ends are
            // inclusive: a row created at any time on EndDate passes. Newest IDs come first.
            DataSet ds = new DataSet();
            StringBuilder SqlStr = new StringBuilder();
            SqlStr.Append("select ct.*,su.UserName,su2.UserName FinishUserName,sd.AncestorName,sd.DepartmentName from Stamp_LendTask(nolock) ct ");
            SqlStr.Append(" Left Join system_users(nolock) su on su.UserID = ct.LendUserID");
            SqlStr.Append(" Left Join system_users(nolock) su2 on su2.UserID = ct.FinishUserID");
            SqlStr.Append(" Left join System_Department(nolock) sd on su.DepartmentID = sd.DepartmentID");
            SqlStr.Append(" Where 1=1 ");
            if (Ht["SerialNum"] != null && !string.IsNullOrEmpty(Ht["SerialNum"].ToString()))
                SqlStr.AppendFormat(" And SerialNum like '%{0}%' ", StampTypeSet.EscapeSql(Ht["SerialNum"].ToString()));
            if (Ht["TaskStatus"] != null && !string.IsNullOrEmpty(Ht["TaskStatus"].ToString()))
                SqlStr.AppendFormat(" And TaskStatus = {0} ", PublicFuction.CNullToInt(Ht["TaskStatus"]));
            if (Ht["LendUserID"] != null && !string.IsNullOrEmpty(Ht["LendUserID"].ToString()))
                SqlStr.AppendFormat(" And LendUserID in({0}) ", ToIdList(Ht["LendUserID"].ToString()));
            if (Ht["LendDepartmentID"] != null && !string.IsNullOrEmpty(Ht["LendDepartmentID"].ToString()))
                SqlStr.AppendFormat(" And LendDepartmentID in ({0})", ToIdList(Ht["LendDepartmentID"].ToString()));
            if (Ht["BeginDate"] != null && !string.IsNullOrEmpty(Ht["BeginDate"].ToString()))
                SqlStr.AppendFormat(" And Datediff(d,'{0}',CreateDate) >=0 ", StampTypeSet.EscapeSql(Ht["BeginDate"].ToString()));
            if (Ht["EndDate"] != null && !string.IsNullOrEmpty(Ht["EndDate"].ToString()))
                SqlStr.AppendFormat(" And Datediff(d,'{0}',CreateDate) <=0 ", StampTypeSet.EscapeSql(Ht["EndDate"].ToString()));
            SqlStr.Append(" Order By ct.ID desc");
            DataSource.Query(SqlStr.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取当前印章详单
        /// </summary>
        public DataTable TaskStampList(string TaskID, int PageSize, int PageNum, ref long AllTotalCount)
        {
            // The procedure must return two tables, the count first and the rows second; no check
            // is done before the indexing.
            DataSet ds = new DataSet();
            ParameterList al = new ParameterList();
            al.addParameter("@TaskID", TaskID);
            al.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            al.addParameter("@PageNum", SqlDbType.Int, 0, PageNum);
            DataSource.RunProc("Proc_Stamp_LendTaskStamp_List", al, ds);
            AllTotalCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// 增加关系表日志
        /// </summary>
        private void AddRelationLog(string TaskID, string SerialNum, string UserID, ArrayList StampIDs, int Status)
        {
            // Builds one INSERT per stamp and sends them as a single batch. Task, user and stamp
            // IDs are parsed as long first, so a non-numeric or empty value throws before any SQL
            // runs. Status 1 then links the task to its stamps through SetTask, and status 2
            // unlinks it through ClearTask.
            StringBuilder sb = new StringBuilder();
            foreach (string StampID in StampIDs)
            {
                sb.AppendFormat("insert into Stamp_LendHistory(TaskID,UserID,StampID,Status,adddate) values({0},{1},{2},{3},getdate());", long.Parse(TaskID.Trim()), long.Parse(UserID.Trim()), long.Parse(StampID.Trim()), Status);
            }
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);

            if (Status == 1)
            {
                StampManage stampManager = new StampManage();
                stampManager.SetTask(TaskID, SerialNum, StampIDs);
            }
            else if (Status == 2)
            {
                StampManage stampManager = new StampManage();
                stampManager.ClearTask(TaskID);
            }
        }
    }
}

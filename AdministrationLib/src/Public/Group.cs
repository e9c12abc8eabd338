/*
 * Reads and changes groups in System_Group and their member rows in System_GroupList, where
 * ContactID holds a user ID or an Office_Contact ID depending on the method. Listing, deleting and
 * creating groups by name use the UserID stored in the current HTTP session, so those methods need
 * a live request whose session holds UserID. The membership writers follow one pattern: collect
 * the wanted IDs, delete members that are not in that set, then insert the ones still missing, so
 * the group ends up holding exactly that set. ToIdList and QuoteName reshape caller text before it
 * is joined into SQL.
 */
using System;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;



/// <summary>
/// 社会关系类
/// </summary>
/// 
namespace AdministrationLib.Public
{
    public class Group :BusinessBase
    {
        /// <summary>
        /// Hands System_Group to the base class, whose Parameters collection and submit method are
        /// used by update and add.
        /// </summary>
        public Group():base("System_Group")
        {

        }
        /// <summary>
        /// 列出组
        /// </summary>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
           
            // The left join keeps groups that have no members, and Count(B.ID) counts only matched
            // rows, so an empty group gets GroupNum 0 rather than 1. Example: group 5 with members
            // 8 and 9 yields one row of 5, its name and 2.
            string sql = @"Select A.ID,A.[Name],Count(B.ID) As GroupNum From System_Group A  WITH(NOLOCK) 
Left Join System_GroupList B  WITH(NOLOCK)  
 ON A.ID=B.GroupID 
 Where  
 A.CreateUserID IN("+HttpContext.Current.Session["UserID"].ToString()+@") 
 
";
            // Condition is appended straight after the CreateUserID test and before Group By, so
            // it must be a fragment that continues the WHERE clause, such as one that starts with
            // And. A null Condition adds nothing.
            if (Condition != null)
            {
                sql += Condition;
            }
            sql += @" Group By A.ID,A.[Name] 
";
            DataTable List = new DataTable();
            BelleRia.DataSource.Query(sql, null, List);
            return List;
        }
        /// <summary>
        /// 列出DataTable类型的我的分组数据
        /// </summary>
        /// <param name="Condition">查询条件string类型默认为null</param>
        /// <returns>返回查询结果的DataTable</returns>
        public DataTable MyGroup(string Condition)
        {
    
            // Returns only the ID and Name of the session user's own groups, ordered by ID, with
            // no member count.
            string sql = @"Select A.ID,A.[Name] From System_Group A  WITH(NOLOCK) 
 Where A.CreateUserID =" + HttpContext.Current.Session["UserID"].ToString() + @" 
 
";
            // Same contract as Query: Condition continues the WHERE clause and is inserted before
            // Order By.
            if (Condition != null)
            {
                sql += Condition;
            }
            sql += @" Order By A.ID  
";
           DataTable List = new DataTable();
            BelleRia.DataSource.Query(sql,null, List);
            return List;
        }
        /// <summary>
        /// 返回我的分组的成员
        /// </summary>
        /// <returns></returns>
        public DataTable MyGroupUser(long userID)
        {
            // Yields one row per group and member pair, so a user who sits in two of the owner's
            // groups appears twice. Only groups whose TableName is System_Users are read. A user
            // passes when IsDifficulty is 0 and ShowState is 0 or null, or when IsDifficulty is
            // non-zero. Newest groups come first, with ties broken by the higher ID.
            string sql = @"
            SELECT A.UserID,A.UserName,a.Account,a.MobilePhone,a.Sex,
            D.DepartmentName,D.AncestorName,gl.GroupID,g.Name as GroupName,f.ParamValueName As BusinessName
	            FROM System_GroupList gl  WITH(NOLOCK)  
             left join System_Group g  WITH(NOLOCK) on g.ID = gl.GroupID 
             left join System_Users A  WITH(NOLOCK) on A.UserID = gl.ContactID
             Left join System_Department D  WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
             left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 

             WHERE g.TableName='System_Users' and gl.ContactID is not null
             and g.CreateUserID =@UserID AND ((a.IsDifficulty = 0 AND ISNULL(a.ShowState,0) = 0) OR ISNULL(A.IsDifficulty,'') <>0) 
             order by g.CreateDate desc,g.ID desc
            ";
            ParameterList pList = new ParameterList();
            // Unlike Query and MyGroup, the owner is passed in and bound as a BigInt parameter
            // rather than read from the session.
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userID);
            DataTable List = new DataTable();
            BelleRia.DataSource.Query(sql,pList, List);
            return List;
        }


        #region  原来的方法
        /// <summary>
        /// 
        /// <summary>
        /// 联系人保存到组
        /// <summary>
        /// <param name="GroupID">组ID</param>
        /// <param name="GroupID">组ID</param>
        /// <returns>返回 1</returns>
         public ReturnCode SaveGroup(long GroupID,string  UserID,string Account)
         {
              // Resolves the wanted members from two lists, IDs in UserID and logins in Account,
              // and keeps only IDs that exist in System_Users. Union removes duplicates across the
              // two lists, and an empty list is replaced by -1 or '-1' so that no IN clause is
              // empty. Example: UserID "3,5" and Account "" against current members 5 and 7
              // resolves to {3,5}, deletes 7 and inserts 3. A null UserID or Account throws before
              // any SQL runs.
              string  SQL="create table  #Table (UserID bigint)"+
	                      "\ncreate index idx_#Table_UserID on #Table (UserID) "+
                          "\nInsert Into  #Table(UserID) "+
                          "\nSelect A.UserID From (Select UserID From System_Users Where UserID IN("+(UserID.Length>0?PublicFuction.FormatIN(UserID):"-1")+") "+
                          "\nUnion "+
                          "\nSelect UserID From System_Users Where Account IN("+(Account.Length>0?PublicFuction.FormatStrIN(Account):"'-1'")+")  "+
                          "\n) A  "+
                          "\nDelete System_GroupList From System_GroupList A Where  GroupID=@GroupID And Not Exists(Select 1 From #Table T Where T.UserID=A.ContactID) "+
                          "\nInsert Into System_GroupList(GroupID,ContactID) "+
                          "\nSelect @GroupID,T.UserID From #Table T "+
                          "\n Where Not Exists(Select 1 From System_GroupList G Where GroupID=@GroupID And G.ContactID=T.UserID) "+
                          "\ndrop table #Table \n"; 
             ParameterList PList = new ParameterList();
             PList.addParameter("@GroupID",System.Data.SqlDbType.BigInt,0,GroupID);
             return BelleRia.DataSource.Execute(SQL, PList);    
         }
        #endregion    //更新

         /// <summary>
         /// Builds one UPDATE from ht, using each key as a bracketed column name and each value as
         /// a quoted string with its single quotes doubled. A blank or whitespace-only value is
         /// written as Null. Example: {Name: O'Neil, Remark: " "} gives [Name]='O''Neil',
         /// [Remark]=Null. A null value in ht throws when ToString is called on it.
         /// </summary>
         public ReturnCode Save(System.Collections.Hashtable ht, string ID)
         {
             System.Text.StringBuilder UpdateSQL = new System.Text.StringBuilder();
             string SQL = "Begin Transaction \n" + "Update System_Group Set ";
             System.Collections.IDictionaryEnumerator IE = ht.GetEnumerator();
             while (IE.MoveNext())
             {
                 UpdateSQL.Append("\n " + QuoteName(IE.Key.ToString()) + "=");
                 if (!IE.Value.ToString().Trim().Equals(""))
                 {
                     UpdateSQL.Append("'" + IE.Value.ToString().Replace("'", "''") + "',");
                 }
                 else
                 {
                     UpdateSQL.Append("Null,");
                 }
             }
             ReturnCode Result;
             // Substring drops the comma left after the last assignment. ID goes through ToIdList,
             // so a non-numeric ID becomes -1.
             if (!UpdateSQL.ToString().Equals(""))
             {
                 SQL += UpdateSQL.ToString().Substring(0, UpdateSQL.ToString().Length - 1) + " \n Where ID=" + ToIdList(ID) + " \n";
             }
             SQL += "Commit Transaction";
             Result = BelleRia.DataSource.Execute(SQL, null);
             return Result;
            
         }
        /// <summary>
         /// 
        /// 新联系人保存到组
        /// <summary>
        /// <param name="GroupID">组Name</param>       
        /// <param name="CID"></param>
        /// <returns>返回 1</returns>
        public ReturnCode SaveGroup(string GroupName, string UserID, string Account)
        {
            // Creates a new group owned by the session user, with TableName System_Users and
            // IsPublic 0, and takes its ID from SCOPE_IDENTITY so the later statements in the
            // batch target that row. Membership is then resolved as in the long overload, but into
            // a table variable. The string overload is chosen when the first argument is a name,
            // and a long ID selects the overload that edits an existing group.
            string SQL = "Declare @GroupID bigint\n" +
                          "Insert Into System_Group([Name],[TableName],IsPublic,CreateUserID) \n" +
                          "Select @GroupName,'System_Users',0,@UserID \n" +
                          "Select @GroupID=SCOPE_IDENTITY() \n" +
                         "Declare @Table Table(UserID bigint)"+
                          "\nInsert Into  @Table(UserID) "+
                          "\nSelect A.UserID From (Select UserID From System_Users Where UserID IN(" + (UserID.Length > 0 ? PublicFuction.FormatIN(UserID) : "-1") + ") " +
                          "\nUnion " +
                          "\nSelect UserID From System_Users Where Account IN(" + (Account.Length > 0 ? PublicFuction.FormatStrIN(Account) : "'-1'") + ")  " +
                          "\n) A  " +
                           "\nDelete System_GroupList From System_GroupList A Where  GroupID=@GroupID And Not Exists(Select 1 From @Table T Where T.UserID=A.ContactID) " +
                          "\nInsert Into System_GroupList(GroupID,ContactID) " +
                          "\nSelect @GroupID,T.UserID From @Table T " +
                          "\n Where Not Exists(Select 1 From System_GroupList G Where GroupID=@GroupID And G.ContactID=T.UserID) \n";  
            ParameterList PList = new ParameterList();
            PList.addParameter("@GroupName", System.Data.SqlDbType.VarChar, 0, GroupName);
            // The creator is bound as BigInt from the text of the session's UserID.
            PList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return BelleRia.DataSource.Execute(SQL,PList);
        }
        /// <summary>
        /// 行政组添加人员
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="GroupID"></param>
        /// <returns></returns>
          public long SetGroupAgentUsers(string CID, string GroupID)
        {
            // Sets a group's members to the System_Users IDs listed in CID and returns the member
            // count afterwards. That count comes from the final SELECT, the only statement that
            // yields a result set. A blank CID takes the else branch, empties the group and
            // returns 0. Example: CID "4,9,x" becomes "4,9" through ToIdList; if only user 4
            // exists, every other member is deleted, 4 is inserted if absent, and 1 is returned.
            string[] User = CID.Split(new char[] { ',' });
            string SQL = string.Empty;
            if (!CID.Trim().Equals("") && User.Length > 0)
            {
                SQL = "Declare @GroupID bigint \n" +
                "Set @GroupID=" + ToIdList(GroupID) + " \n" +
                "Create Table #Temp1(\n" +
                "ID bigint\n)\n" +
                "Insert Into #Temp1\n" +
               "Select UserID From System_Users \n" +
                "Where  UserID IN(" + ToIdList(CID) + ")\n" +
                "Delete System_GroupList \n" +
                "Where GroupID=@GroupID \n" +
                "And ContactID Not IN(\n" +
                "\tSelect ID From #Temp1\n" +
                ")\n\n" +
                "Insert Into System_GroupList(GroupID,ContactID)\n" +
                "Select @GroupID,A.ID From #Temp1 A\n" +
                "Left Join System_GroupList L On L.GroupID=@GroupID And A.ID=L.ContactID\n" +
                "Where L.ID Is Null\n\n" +
                "Select Count(ContactID) As GroupNum From System_GroupList Where GroupID=@GroupID\n" +
                "Drop Table #Temp1\n\n";
            }
            else
            {
                SQL += "Declare @GroupID bigint \n" +
                "Set @GroupID=" + ToIdList(GroupID) + " \n" +
                "Delete System_GroupList Where  GroupID=@GroupID \n" +
                "Select Count(ContactID) As GroupNum From System_GroupList Where GroupID=@GroupID\n\n";
            }
            DataTable List = new DataTable();
            BelleRia.DataSource.Query(SQL,null, List);
            return PublicFuction.CNullToInt64(List.Rows[0][0]);

        }
        /// <summary>
        /// 联系人保存到组
        /// <summary>
        /// <param name="GroupID">组ID</param>       
        /// <param name="CID"></param>
        /// <returns>返回 1</returns>
        public long SetGroupAgent(string CID, string GroupID)
        {
            // Same steps and return value as SetGroupAgentUsers, but the listed IDs are checked
            // against Office_Contact instead of System_Users, so ContactID here holds contact IDs.
            string[] User = CID.Split(new char[] { ',' });
            string SQL = string.Empty;
            if (!CID.Trim().Equals("") && User.Length>0)
            {
                SQL = "Declare @GroupID bigint \n" +
                "Set @GroupID=" + ToIdList(GroupID) + " \n" +
                "Create Table #Temp1(\n" +
                "ID bigint\n)\n" +
                "Insert Into #Temp1\n" +
                "Select ID From Office_Contact \n" +
                "Where  ID IN(" + ToIdList(CID) + ")\n" +
                "Delete System_GroupList \n" +
                "Where GroupID=@GroupID \n" +
                "And ContactID Not IN(\n" +
                "\tSelect ID From #Temp1\n" +
                ")\n\n" +
                "Insert Into System_GroupList(GroupID,ContactID)\n" +
                "Select @GroupID,A.ID From #Temp1 A\n" +
                "Left Join System_GroupList L On L.GroupID=@GroupID And A.ID=L.ContactID\n" +
                "Where L.ID Is Null\n\n" +
                "Select Count(ContactID) As GroupNum From System_GroupList Where GroupID=@GroupID\n" +
                "Drop Table #Temp1\n\n";
            }
            else
            {
                SQL += "Declare @GroupID bigint \n" +
                "Set @GroupID=" + ToIdList(GroupID) + " \n" +
                "Delete System_GroupList Where  GroupID=@GroupID \n" +
                "Select Count(ContactID) As GroupNum From System_GroupList Where GroupID=@GroupID\n\n";
            }
            DataTable List = new DataTable();
            BelleRia.DataSource.Query(SQL, null, List);
            return PublicFuction.CNullToInt64(List.Rows[0][0]);
        }
         /// <summary>
        ///删除分组
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public int Delete(string CID)
        {

            // Member rows are removed first and are selected through the group rows, so the group
            // rows must still exist when the first statement runs. Both statements touch only
            // groups whose CreateUserID is the session user, so IDs in CID that belong to other
            // owners are ignored. Returns the Code of the ReturnCode from Execute.
            string SQL = " Delete System_GroupList Where GroupID In (\n Select ID From System_Group Where ID IN(" + ToIdList(CID) + ") And CreateUserID IN(" + HttpContext.Current.Session["UserID"].ToString() + ") \n) " + 
                "\nDelete System_Group Where ID IN("+ToIdList(CID)+") And CreateUserID IN("+HttpContext.Current.Session["UserID"].ToString()+") \n\n";
            return BelleRia.DataSource.Execute(SQL,null).Code ;
        }
    
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="Name">组名</param>
        /// <param name="ID">组ID</param>
        /// <returns> int></returns>
          public int update(string GroupName, string TableName, string IsPublic,string ID)
        {
            // Adds the name, table name and public flag to the inherited Parameters with an ID
            // condition built by ToIdList, then lets submit run the update without logging and
            // returns its result.
            Parameters.addParameter("@Name",GroupName);
            Parameters.addParameter("@TableName", TableName);
            Parameters.addParameter("@IsPublic", IsPublic);
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return submit(OperatorType.Update, LoggerType.NotLogging);

        }
        /// <summary>
          /// 增加管理组信息
        /// </summary>
        /// <returns>int</returns>
        public int add(string GroupName, string TableName, string IsPublic)
        {
            // Inserts through submit and stamps the session user and the current time to the
            // minute.
            Parameters.addParameter("@Name", GroupName);
            Parameters.addParameter("@TableName", TableName);
            Parameters.addParameter("@IsPublic", IsPublic);
            Parameters.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            Parameters.addParameter("@CreateDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            int s = submit(OperatorType.Insert, LoggerType.NotLogging);
            // On a positive result, add returns an ID looked up afterwards rather than submit's
            // value. It is the largest ID among the caller's groups with that name, which for a
            // new name is the row just added. A zero or negative result is passed back unchanged.
            if (s > 0)
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                pList.addParameter("@Name", System.Data.SqlDbType.NVarChar, 0, GroupName);
                DataTable List = new DataTable();
                BelleRia.DataSource.Query("Select Max(ID) From System_Group WITH(NOLOCK) Where CreateUserID=@UserID And [Name]=@Name", pList, List);
                return PublicFuction.CNullToInt(List.Rows[0][0]);
            }
            else
            {
                return s;
            }
        }

        /// <summary>
        /// 将逗号分隔的ID串整理为只含数字的列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Keeps each comma-separated piece that parses as a long, rewritten in plain form, and
            // drops the rest; null is treated as empty. Example: " 12, x,007" gives "12,7".
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            foreach (string item in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                    list.Add(value.ToString());
            }
            // With nothing left, ToIdList returns "-1" so that IN(...) and ID= still form valid
            // SQL.
            return list.Count > 0 ? string.Join(",", list) : "-1";
        }

        /// <summary>
        /// 将列名用方括号括起
        /// </summary>
        private static string QuoteName(string name)
        {
            // Doubles any closing bracket so the name stays one identifier: a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

    }
}

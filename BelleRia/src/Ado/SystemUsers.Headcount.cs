/*
 * Updates a user record and checks departmental headcount limits, all through SQL run against
 * System_Users, System_Department and related tables. update fills the Parameters collection and a
 * history map from its arguments. It reads the current row before calling submit, then writes
 * history, raises UserChangeEvent when the account text changed, and clears department-user cache
 * keys. The two OverDeptFixed overloads and GetDeptFixed share one pattern: read settings through
 * SystemParamValue, possibly replace the department with a level-3 ancestor, walk the department
 * and its ancestors with a recursive query, and count users beneath a department with optional SQL
 * filters appended. OverDeptFatherFixed compares summed FixedPersons of descendant departments
 * against ancestor quotas. CheckExcludePost tests a post against the configured exclusion list.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia.Base;
using BelleRia.Tools.NSCache;
using System.Collections.Generic;
using BelleRia.Tools.NSCache.CacheKey;

namespace BelleRia.Ado
{
    public partial class SystemUsers : BusinessBase
    {
        /// <summary>
        /// 修改密码方法
        /// </summary>
        /// <param name="account">帐号</param>
        /// <param name="password">密码</param>
        /// <param name="userName">名称</param>
        /// <param name="postTitle">岗位名称</param>
        /// <param name="departmentID">部门ID</param>
        ///<param name="userStatus">用户状态</param>
        ///<param name="ValidityDate">离职日期</param>
        ///<param name="underlings">下属</param>
        ///<param name="underlingName">下属名称</param>
        ///<param name="accountForThirdSystem">第三方系统账号</param>
        ///<param name="ShowState">工作状态</param>
        ///<param name="IsCrossModal">是否跨标段</param>
        ///<param name="Email">电子邮箱地址</param>
        ///<param name="Isdifficulty">是否为再职1:是，2:否</param>
        ///<param name="id">ID</param>
        ///<param name="OwnerCompanyID">施工企业ID</param>
        ///<param name="OwnerGroupID">施工单位ID</param>
        ///<param name="IDType">身份证类型</param>
        ///<param name="DocSendUserNames">有资料收发权限的人</param>
        ///<param name="DocSendUserID">有资料收发权限的人的用户ID</param>
        ///<param name="DisCountQuota">折扣额度</param>
        /// <param name="CertificateName">证书账号</param>
        /// <param name="MobilePhone">手机号码</param>
        /// <param name="EHRID">EHRID</param>
        /// <returns>是 返回1  否 返回0</returns>
        /// <remarks>2017/4/18</remarks>
        public int update(string account, string password, string userName, string postTitle, string departmentID, string userStatus, string ValidityDate, string underlings, string underlingName, string accountForThirdSystem, string ShowState, string Isdifficulty, string id, string OwnerCompanyID, string OwnerGroupID, string IDType, string DocSendUserNames, string DocSendUserID, string DisCountQuota, string CertificateName, string MobilePhone, string IsCrossModal,string EHRID,string Email = "")
        {
            #region 更新操作
            //添加修改日志
            Hashtable hs = new Hashtable();
            // hs collects the values handed to HistoryInsert and is kept apart from Parameters.
            // Several fields, such as Isdifficulty, OwnerCompanyID and MobilePhone, go only into
            // Parameters and never reach the history map. Hashtable.Add throws on a duplicate key,
            // so each key may be added only once in this method.
            hs.Add("Account", account);
            hs.Add("Password", password);
            hs.Add("UserName", userName);
            hs.Add("postTitle", postTitle);
            //添加参数 修改用户表
            Parameters.addParameter("@Account", account);
            Parameters.addParameter("@Password", password);
            Parameters.addParameter("@UserName", userName);
            Parameters.addParameter("@postTitle", postTitle);
            // A null departmentID adds neither a parameter nor a history entry, while an empty
            // string is still added as a value. This null check also decides later which cache
            // keys are cleared.
            if (departmentID != null)
            {
                Parameters.addParameter("@DepartmentID", departmentID);
                hs.Add("DepartmentID", departmentID);
            }
            Parameters.addParameter("@UserStatus", userStatus);
            hs.Add("UserStatus", userStatus);
            // Null and empty both end up as an explicit null parameter and a null history value,
            // so "" and null behave the same. Any non-empty text is passed on unchanged.
            if (ValidityDate != null && !ValidityDate.Equals(""))
            {
                Parameters.addParameter("@ValidityDate", ValidityDate);
                hs.Add("ValidityDate", ValidityDate);
            }
            else
            {
                Parameters.addParameter("@ValidityDate", null);
                hs.Add("ValidityDate", null);
            }
            // underlings and underlingName follow the departmentID rule: null skips both the
            // parameter and the history entry, and any other value, including "", is added.
            if(underlings !=null)
            {
                Parameters.addParameter("@underlings", underlings);
                hs.Add("underlings", underlings);
            }
            if (underlingName != null)
            {
                Parameters.addParameter("@underlingName", underlingName);
                hs.Add("underlingName", underlingName);
            }
            // AccountForThirdSystem and ShowState are the only fields in this block that are
            // written to both the history map and the parameters.
            hs.Add("AccountForThirdSystem", accountForThirdSystem);
            hs.Add("ShowState", ShowState);
            Parameters.addParameter("@AccountForThirdSystem", accountForThirdSystem);
            Parameters.addParameter("@ShowState", ShowState);
            // The fields from here to Email are added with no null check and are not recorded in
            // history. Email falls back to "" when the caller leaves it out.
            Parameters.addParameter("@Isdifficulty", Isdifficulty);
            Parameters.addParameter("@OwnerCompanyID", OwnerCompanyID);
            Parameters.addParameter("@OwnerGroupID", OwnerGroupID);
            Parameters.addParameter("@IDType", IDType);
            Parameters.addParameter("@DocSendUserNames", DocSendUserNames);
            Parameters.addParameter("@DocSendUserID", DocSendUserID);
            Parameters.addParameter("@DisCountQuota", DisCountQuota);
            Parameters.addParameter("@CertificateName", CertificateName);
            Parameters.addParameter("@MobilePhone", MobilePhone);
            Parameters.addParameter("@IsCrossModal", IsCrossModal);
            Parameters.addParameter("@EHRID", EHRID);
            Parameters.addParameter("@Email", Email);
            // CertificateName is the one field from the block above that is also copied into the
            // history map.
            hs.Add("CertificateName", CertificateName);
            // The update is restricted to the row whose ID equals id converted by CNullToInt64.
            // The same converted value is then used for the pre-update read and for HistoryInsert.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            //更新操作前 获取操作对象 UserID，用来和更新后比对，判断是否更新了账户名称，是的话，就记录日志
            DataTable dt = FindUserIDById(PublicFuction.CNullToInt64(id));
            //操作
            int code = this.submit(OperatorType.Update, LoggerType.BusinessLogger);
            //添加修改历史
            ReturnCode historyCode = this.HistoryInsert(PublicFuction.CNullToInt64(id), hs);

            // Logging, the event and cache clearing run only when the pre-update read found the
            // row. If it did not, the method still returns submit's code without doing any of
            // them.
            if (dt != null && dt.Rows.Count > 0)
            {
                // These values come from the snapshot taken before submit, so they hold the old
                // account and the old department, not the new ones.
                long UserID = PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
                string oldUseraccount = dt.Rows[0]["Account"].ToString();
                string oldDepartmentId = dt.Rows[0]["DepartmentID"].ToString();
                // The comparison uses string.Equals, so it is ordinal and case-sensitive: "Abc" to
                // "abc" counts as a change. An empty old account skips logging entirely. If
                // account is null while the old account is not empty, the Equals call throws a
                // NullReferenceException.
                if (!string.IsNullOrEmpty(oldUseraccount) && !account.Equals(oldUseraccount))
                {//账户名称不为空，并且更新过账户名称，记录日志
                    //这里是修改记录日志
                    UpdateAccountLog(UserID, oldUseraccount, account);
                    //转移用户格式化
                    UserChangeEventArgs arg = new UserChangeEventArgs();
                    // Handlers receive both the old and new account and department.
                    // NewDepartmentID is null when the caller did not pass departmentID, even
                    // though the department itself was not cleared.
                    arg.NewAccount = account;
                    arg.NewDepartmentID = departmentID;
                    arg.OldAccount = oldUseraccount;
                    arg.OldDepartmentID = oldDepartmentId;
                    arg.UserID = UserID;
                    //执行event事件
                    UserChangeEvent?.Invoke(this, arg);
                }
                // Cache clearing runs on every successful read, whether or not the account
                // changed, because department membership lists may hold the edited user's data.
                List<string> keys = new List<string>();
                // The new department's key is added only when supplied, and the old department's
                // key is always added. Moving a user from department 10 to 20 yields keys for 20
                // and 10; passing null yields only the key for 10.
                if (departmentID != null)
                {
                    string newkey = KeyRule.GenKey(SystemCacheKey.DepartmentUser, departmentID);
                    keys.Add(newkey);
                }
                string oldkey = KeyRule.GenKey(SystemCacheKey.DepartmentUser, oldDepartmentId);
                keys.Add(oldkey);
                // Both keys are passed to DeleteLike in a single call. When the department is
                // unchanged, the list holds the same key twice.
                CacheManage.DeleteLike(keys);
            }

            // The result comes from submit alone. The history insert's outcome does not change
            // what the caller receives.
            return code;
            #endregion
        }
        /// <summary>
        /// 根据id查询用户ID
        /// </summary>
        /// <param name="id">主键ID</param>
        /// <returns>结果集</returns>
        public DataTable FindUserIDById(long id)
        {
            // TableName comes from the base class. SELECT * is needed because update reads UserID,
            // Account and DepartmentID from the first row. When nothing matches, the table comes
            // back with no rows and update skips its follow-up steps.
            string sql = " SELECT * FROM " + TableName + " WHERE ID=@ID";
            DataTable dt = new DataTable();
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        #region 部门上级(公司级)定编超额
        /// <summary>
        /// 部门(城轨公司)定编超额检测
        /// </summary>
        /// <param name="DepartmentID">用户所在部门</param>
        /// <param name="UserID">用户ID</param>
        /// <returns>true:超额，false:无超额</returns>
        public bool OverDeptFixed(string DepartmentID, string UserID)
        {
            // These settings all sit under "10400561". Value 3 equal to "1" excludes waiting-join
            // users from the quota count. Value 4 equal to "1", together with a non-empty text for
            // key 5, turns on post exclusion.
            string scalar = new SystemParamValue().getParamValue("10400561", "3");
            string postCount = new SystemParamValue().getParamValue("10400561", "4");
            string excludePostId = new SystemParamValue().getParamText("10400561", "5");
            string sql = string.Empty;
            DataTable dt = new DataTable();

            // When setting "1040051406"/"6" is "1" and a department is given, a department whose
            // LevelID is below 3 is swapped for a level-3 ancestor before counting.
            if (new SystemParamValue().getParamValue("1040051406", "6").Equals("1") && !string.IsNullOrEmpty(DepartmentID))
            {
                sql = "SELECT * from System_Department A with(nolock) where A.Status=1 and A.DepartmentID = " + PublicFuction.CNullToInt64(DepartmentID);
                DataSource.Query(sql, null, dt);
                // levid falls back to 0 when no row exists, but the condition also requires a row.
                // A missing or inactive department therefore keeps its original ID. LevelID 2
                // triggers the swap; LevelID 3 or 4 does not.
                var levid = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["LevelID"]) : 0;
                if (dt.Rows.Count > 0 && levid < 3)
                {
                    dt = new DataTable();
                    // Among the rows FN_System_Department_Father returns for this department, this
                    // picks the active one with LevelID 3 and the highest Layer.
                    sql = @"SELECT Top 1 * from System_Department A with(nolock) where A.Status=1 
                            and A.DepartmentID in (SELECT DepartmentID FROM  FN_System_Department_Father('" + PublicFuction.CNullToInt64(DepartmentID) + @"'))
                            and LevelID = 3 
                            Order By Layer Desc";
                    DataSource.Query(sql, null, dt);
                    if (dt.Rows.Count > 0)
                    {
                        DepartmentID = dt.Rows[0]["DepartmentID"].ToString();
                        dt = new DataTable();
                    }
                    else
                    {
                        // Without a level-3 ancestor the check reports no excess instead of
                        // counting on the original department.
                        return false;
                    }
                }
                // This gives the ancestor query below a fresh table rather than one that still
                // holds rows from the level lookup.
                dt = new DataTable();
            }

            //根据组织ID 查询组织以及上级组织
            sql = @" with Father_Department AS ( 
                   SELECT * from System_Department A with(nolock) where A.Status=1 ";
            // With an empty DepartmentID the anchor has no ID filter. Every active department then
            // seeds the recursion, so the result covers all active departments plus their
            // ancestors, and UNION ALL can repeat rows.
            if (!string.IsNullOrEmpty(DepartmentID))
            {
                sql = sql + " and A.DepartmentID = " + PublicFuction.CNullToInt64(DepartmentID);
            }
            // The recursion climbs from each row to the department named by its
            // FatherDepartmentID. It continues only from Status=1 rows, and the final select keeps
            // only active ones, ordered by OrderStr descending.
            sql += @" UNION ALL SELECT sd.* from System_Department sd with(nolock)  
                   INNER JOIN Father_Department fs on fs.FatherDepartmentID= sd.DepartmentID where fs.Status=1) 
                   SELECT DepartmentID,FatherDepartmentID,DepartmentName,UserID,Layer,FixedPersons,
                   TypeID,AncestorID,AncestorName,Status from Father_Department where Status=1 order by OrderStr desc ";
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // The first row with a positive FixedPersons decides the result, because both
                // outcomes of the comparison return. Rows with zero quota are skipped. A row whose
                // count query gave no rows lets the loop move on.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    if (PublicFuction.CNullToDec(dr["FixedPersons"]) > 0)
                    {
                        //实际人数
                        var flowStatus = string.Empty;
                        ParameterList ps = new ParameterList();
                        // When setting "1040051125"/"1" is "1", a user is left out of the count if
                        // they have a TypeId 6 change row that is not their latest HR_ChangeDetail
                        // row, also have a TypeId 4 row, and have FlowStatus '61'.
                        if (new SystemParamValue().getParamValue("1040051125", "1").Equals("1"))
                        {
                            flowStatus += @" And NOT EXISTS(
	                            SELECT 1 FROM System_Users SU 
                                where EXISTS(SELECT TOP 1 1 FROM HR_ChangeDetail CHB WITH(NOLOCK)
                                WHERE ID NOT IN(SELECT MAX(ID) FROM HR_ChangeDetail CHC WITH(NOLOCK) WHERE CHB.UserId = CHC.UserId) 
                                AND CHB.TypeId = 6 AND CHB.UserId = SU.UserID
                                ORDER BY ID DESC)
                                AND EXISTS (SELECT TOP 1 1 FROM HR_ChangeDetail CHD WITH(NOLOCK) WHERE CHD.UserId = SU.UserId 
                                AND CHD.TypeId = 4 ORDER BY ID DESC)
                                AND SU.FlowStatus = '61' AND SU.UserID = A.UserID) ";
                        }
                        // excludePostId is split on commas by f_splitstr. Each name is matched to
                        // System_ParamValue rows with ParamTypeID 30 by ParamValueName. Users
                        // whose Post equals a matched ParamValue are not counted. The list travels
                        // as a parameter, not as concatenated text.
                        if (postCount.Equals("1") && !string.IsNullOrEmpty(excludePostId))
                        {
                            flowStatus = flowStatus + @" AND A.Post NOT IN (SELECT SP.ParamValue FROM f_splitstr(@ExcludePostId,',') FS LEFT JOIN System_ParamValue SP WITH(NOLOCK) ON FS.F1=SP.ParamValueName AND SP.ParamTypeID='30') ";
                            ps.addParameter("@ExcludePostId", SqlDbType.NVarChar, 4000, excludePostId);
                        }
                        // When scalar is "1", users flagged IsWaitingJoin are left out, and a null
                        // flag counts as 0, so the quota counts only users not waiting to join.
                        if (scalar == "1")
                        {
                            flowStatus += " AND ISNULL(A.IsWaitingJoin,0)=0 ";
                        }
                        // The count covers users with IsDifficulty 1 or 2 whose department is
                        // active and is returned by FN_System_Department_Children for the row's
                        // department.
                        string sqlFixed = @"SELECT COUNT(A.UserID) Cnt FROM System_Users A WITH(NOLOCK) inner join System_Department SD WITH(NOLOCK) on SD.DepartmentID=A.DepartmentID ";
                        sqlFixed += " where A.IsDifficulty IN(1,2) and sd.status=1 and A.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children('" + PublicFuction.CNullToInt64(dr["DepartmentID"]) + "'))";
                        // The given user is left out, so an existing member's own row does not
                        // count against the quota when they are rechecked.
                        if (!string.IsNullOrEmpty(UserID))
                        {
                            sqlFixed = sqlFixed + " and A.UserID <> " + PublicFuction.CNullToInt64(UserID);
                        }
                        sqlFixed += flowStatus;
                        DataTable dts = new DataTable();
                        DataSource.Query(sqlFixed, ps, dts);
                        if (dts.Rows.Count > 0)
                        {
                            // The comparison is >=, so a quota of 10 with 10 counted users returns
                            // true, and 9 counted users returns false.
                            if (PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]) >= PublicFuction.CNullToDec(dr["FixedPersons"]))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // This is reached when no department rows came back or no row carried a positive
            // FixedPersons.
            return false;
        }
        /// <summary>
        /// 部门(城轨公司)定编超额检测
        /// </summary>
        /// <param name="DepartmentID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode OverDeptFixed(string DepartmentID, string UserID, string IsWaitingJoin)
        {
            // The code starts at 100 and is returned unchanged when no check applies. -200 marks a
            // missing level-3 ancestor or a full waiting-join limit; -100 marks a full department
            // quota.
            ReturnCode code = new ReturnCode();
            code.Code = 100;
            string scalar = new SystemParamValue().getParamValue("10400561", "3");
            string postCount = new SystemParamValue().getParamValue("10400561", "4");
            string excludePostId = new SystemParamValue().getParamText("10400561", "5");
            // Key 6 is one configured limit for waiting-join users. It is compared against the
            // count directly, not against a per-department column.
            string fixCount = new SystemParamValue().getParamValue("10400561", "6");
            string sql = string.Empty;
            DataTable dt = new DataTable();

            // This is the same level-3 swap as in the bool overload, but a missing ancestor
            // returns -200 with a message instead of false.
            if (new SystemParamValue().getParamValue("1040051406", "6").Equals("1") && !string.IsNullOrEmpty(DepartmentID))
            {
                sql = "SELECT * from System_Department A with(nolock) where A.Status=1 and A.DepartmentID = " + PublicFuction.CNullToInt64(DepartmentID);
                DataSource.Query(sql, null, dt);
                var levid = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["LevelID"]) : 0;
                if (dt.Rows.Count > 0 && levid < 3)
                {
                    dt = new DataTable();
                    sql = @"SELECT Top 1 * from System_Department A with(nolock) where A.Status=1 
                            and A.DepartmentID in (SELECT DepartmentID FROM  FN_System_Department_Father('" + PublicFuction.CNullToInt64(DepartmentID) + @"'))
                            and LevelID = 3 
                            Order By Layer Desc";
                    DataSource.Query(sql, null, dt);
                    if (dt.Rows.Count > 0)
                    {
                        DepartmentID = dt.Rows[0]["DepartmentID"].ToString();
                        dt = new DataTable();
                    }
                    else
                    {
                        code.Code = -200;
                        code.Summary = "不存在第三级部门！";
                        return code;
                    }

                }
                dt = new DataTable();
            }

            //根据组织ID 查询组织以及上级组织
            sql = @" with Father_Department AS ( 
                   SELECT * from System_Department A with(nolock) where A.Status=1 ";
            if (!string.IsNullOrEmpty(DepartmentID))
            {
                sql = sql + " and A.DepartmentID = " + PublicFuction.CNullToInt64(DepartmentID);
            }
            sql += @" UNION ALL SELECT sd.* from System_Department sd with(nolock)  
                   INNER JOIN Father_Department fs on fs.FatherDepartmentID= sd.DepartmentID where fs.Status=1) 
                   SELECT DepartmentID,FatherDepartmentID,DepartmentName,UserID,Layer,FixedPersons,
                   TypeID,AncestorID,AncestorName,Status from Father_Department where Status=1 order by OrderStr desc ";
            DataSource.Query(sql, null, dt);
            // depid starts as the department after any level-3 swap. Only the waiting-join path
            // below may change it.
            var depid = DepartmentID;
            if (dt.Rows.Count > 0)
            {
                // When both flags are "1", the first row in OrderStr-descending order whose TypeId
                // is 2, 7, 8 or 9 becomes the counting root. If none matches, depid stays
                // unchanged.
                if (IsWaitingJoin == "1" && scalar == "1")
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var type = dt.Rows[i]["TypeId"].ToString();
                        if (type == "2" || type == "7" || type == "8" || type == "9")
                        {
                            depid = dt.Rows[i]["DepartmentID"].ToString();
                            break;
                        }
                    }
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    // In waiting-join mode the current row is not used: every pass counts under
                    // depid, so the first pass whose count query returns a row decides the result.
                    if (scalar == "1" && IsWaitingJoin == "1")
                    {
                        //实际人数
                        string flowStatus = "";
                        ParameterList ps = new ParameterList();
                        if (new SystemParamValue().getParamValue("1040051125", "1").Equals("1"))
                        {
                            flowStatus += @" And NOT EXISTS(
	                            SELECT 1 FROM System_Users SU 
                                where EXISTS(SELECT TOP 1 1 FROM HR_ChangeDetail CHB WITH(NOLOCK)
                                WHERE ID NOT IN(SELECT MAX(ID) FROM HR_ChangeDetail CHC WITH(NOLOCK) WHERE CHB.UserId = CHC.UserId) 
                                AND CHB.TypeId = 6 AND CHB.UserId = SU.UserID
                                ORDER BY ID DESC)
                                AND EXISTS (SELECT TOP 1 1 FROM HR_ChangeDetail CHD WITH(NOLOCK) WHERE CHD.UserId = SU.UserId 
                                AND CHD.TypeId = 4 ORDER BY ID DESC)
                                AND SU.FlowStatus = '61' AND SU.UserID = A.UserID) ";
                        }
                        if (postCount.Equals("1") && !string.IsNullOrEmpty(excludePostId))
                        {
                            flowStatus = flowStatus + @" AND A.Post NOT IN (SELECT SP.ParamValue FROM f_splitstr(@ExcludePostId,',') FS ";
                            flowStatus = flowStatus + " LEFT JOIN System_ParamValue SP WITH(NOLOCK) ON FS.F1=SP.ParamValueName AND SP.ParamTypeID='30') ";
                            ps.addParameter("@ExcludePostId", SqlDbType.NVarChar, 4000, excludePostId);
                        }
                        string sqlFixed = @"SELECT COUNT(A.UserID) Cnt FROM System_Users A WITH(NOLOCK) inner join System_Department SD WITH(NOLOCK) on SD.DepartmentID=A.DepartmentID ";
                        // Only users with IsWaitingJoin = 1 are counted here, the opposite of the
                        // quota path, which excludes them when scalar is "1".
                        sqlFixed = sqlFixed + " where A.IsDifficulty IN(1,2) and sd.status=1 AND ISNULL(A.IsWaitingJoin,0)=1 and A.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children('" + PublicFuction.CNullToInt64(depid) + "')) ";
                        if (!string.IsNullOrEmpty(UserID))
                        {
                            sqlFixed = sqlFixed + " and A.UserID <> " + PublicFuction.CNullToInt64(UserID);
                        }
                        sqlFixed += flowStatus;
                        DataTable dts = new DataTable();
                        DataSource.Query(sqlFixed, ps, dts);
                        if (dts.Rows.Count > 0)
                        {
                            // With key 6 set to "5", five waiting-join users give -200 and four
                            // give 100.
                            if (PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]) >= PublicFuction.CNullToDec(fixCount))
                            {
                                code.Code = -200;
                                code.Summary = "待入职人数已满！";
                            }
                            else
                            {
                                code.Code = 100;
                            }
                            return code;
                        }
                    }
                    else
                    {
                        // This path mirrors the bool overload: the first active row with a
                        // positive FixedPersons decides, counting under that row's own department.
                        if (PublicFuction.CNullToDec(dr["FixedPersons"]) > 0)
                        {
                            //实际人数
                            string flowStatus = "";
                            ParameterList ps = new ParameterList();
                            if (new SystemParamValue().getParamValue("1040051125", "1").Equals("1"))
                            {
                                flowStatus += @" And NOT EXISTS(
	                            SELECT 1 FROM System_Users SU 
                                where EXISTS(SELECT TOP 1 1 FROM HR_ChangeDetail CHB WITH(NOLOCK)
                                WHERE ID NOT IN(SELECT MAX(ID) FROM HR_ChangeDetail CHC WITH(NOLOCK) WHERE CHB.UserId = CHC.UserId) 
                                AND CHB.TypeId = 6 AND CHB.UserId = SU.UserID
                                ORDER BY ID DESC)
                                AND EXISTS (SELECT TOP 1 1 FROM HR_ChangeDetail CHD WITH(NOLOCK) WHERE CHD.UserId = SU.UserId 
                                AND CHD.TypeId = 4 ORDER BY ID DESC)
                                AND SU.FlowStatus = '61' AND SU.UserID = A.UserID) ";
                            }
                            if (postCount.Equals("1") && !string.IsNullOrEmpty(excludePostId))
                            {
                                flowStatus = flowStatus + @" AND A.Post NOT IN (SELECT SP.ParamValue FROM f_splitstr(@ExcludePostId,',') FS ";
                                flowStatus = flowStatus + " LEFT JOIN System_ParamValue SP WITH(NOLOCK) ON FS.F1=SP.ParamValueName AND SP.ParamTypeID='30') ";
                                ps.addParameter("@ExcludePostId", SqlDbType.NVarChar, 4000, excludePostId);
                            }
                            if (scalar == "1")
                            {
                                flowStatus += " AND ISNULL(A.IsWaitingJoin,0)=0 ";
                            }
                            string sqlFixed = @"SELECT COUNT(A.UserID) Cnt FROM System_Users A WITH(NOLOCK) inner join System_Department SD WITH(NOLOCK) on SD.DepartmentID=A.DepartmentID ";
                            sqlFixed += " where A.IsDifficulty IN(1,2) and sd.status=1 and A.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children('" + PublicFuction.CNullToInt64(dr["DepartmentID"]) + "'))";
                            if (!string.IsNullOrEmpty(UserID))
                            {
                                sqlFixed = sqlFixed + " and A.UserID <> " + PublicFuction.CNullToInt64(UserID);
                            }
                            sqlFixed += flowStatus;
                            DataTable dts = new DataTable();
                            DataSource.Query(sqlFixed, ps, dts);
                            if (dts.Rows.Count > 0)
                            {
                                if (PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]) >= PublicFuction.CNullToDec(dr["FixedPersons"]))
                                {
                                    // -100 is used here, unlike the -200 of the waiting-join
                                    // limit, so callers can tell which limit was reached.
                                    code.Code = -100;
                                    code.Summary = "部门定编人数已满！";
                                }
                                else
                                {
                                    code.Code = 100;
                                }
                                return code;
                            }
                        }
                    }
                }

            }
            // Reaching here keeps 100, meaning no limit applied or no department rows were found.
            return code;
        }
        /// <summary>
        /// 获取部门定编预计,当前,待入职人数
        /// </summary>
        /// <param name="DepartmentID">部门ID</param>
        /// <returns></returns>
        public Hashtable GetDeptFixed(string DepartmentID)
        {
            // The map is returned empty when the department is missing or inactive. Otherwise it
            // carries DepartmentID, FixedPersons, CntPersons and WaitingJoinNum.
            Hashtable map = new Hashtable();
            string scalar = new SystemParamValue().getParamValue("10400561", "3");
            string postCount = new SystemParamValue().getParamValue("10400561", "4");
            string excludePostId = new SystemParamValue().getParamText("10400561", "5");
            string fixCount = new SystemParamValue().getParamValue("10400561", "6");
            //判断部门是否存在
            string sql = "SELECT * from System_Department A with(nolock) where A.Status=1 and A.DepartmentID = " + PublicFuction.CNullToInt64(DepartmentID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // This existence check lets the level-swap step skip the empty-ID test used in
            // OverDeptFixed.
            if (dt == null || dt.Rows.Count == 0)
            {
                return map;
            }
            // depid drives the counts, but the map always reports the DepartmentID passed in, even
            // after a level-3 swap.
            string depid = DepartmentID;
            if (new SystemParamValue().getParamValue("1040051406", "6").Equals("1"))
            {
                var levid = PublicFuction.CNullToInt(dt.Rows[0]["LevelID"]);
                // LevelID is read from the department row loaded above, which the existence check
                // guarantees is present.
                if (levid < 3)
                {
                    dt = new DataTable();
                    sql = @"SELECT Top 1 * from System_Department A with(nolock) where A.Status=1 
                            and A.DepartmentID in (SELECT DepartmentID FROM  FN_System_Department_Father('" + PublicFuction.CNullToInt64(DepartmentID) + @"'))
                            and LevelID = 3 
                            Order By Layer Desc";
                    DataSource.Query(sql, null, dt);
                    if (dt.Rows.Count > 0)
                    {
                        // dt keeps the level-3 row, so the FixedPersons reported below comes from
                        // that ancestor, not from the requested department.
                        depid = dt.Rows[0]["DepartmentID"].ToString();
                    }
                    else
                    {
                        // Without a level-3 ancestor, all figures are reported as zero instead of
                        // counting on the original department.
                        map.Add("DepartmentID", DepartmentID);
                        map.Add("FixedPersons", 0);
                        map.Add("CntPersons", 0);
                        map.Add("WaitingJoinNum", 0);
                        return map;
                    }
                }
            }

            // dr is either the requested department's row or the level-3 ancestor's row, depending
            // on whether a swap happened.
            DataRow dr = dt.Rows[0];
            // When scalar is "1", two counts are made: waiting-join users, then all users.
            // Otherwise only the total is counted.
            if (scalar == "1")
            {
                //实际人数
                string flowStatus = "";
                ParameterList ps = new ParameterList();
                if (new SystemParamValue().getParamValue("1040051125", "1").Equals("1"))
                {
                    flowStatus += @" And NOT EXISTS(
	                            SELECT 1 FROM System_Users SU 
                                where EXISTS(SELECT TOP 1 1 FROM HR_ChangeDetail CHB WITH(NOLOCK)
                                WHERE ID NOT IN(SELECT MAX(ID) FROM HR_ChangeDetail CHC WITH(NOLOCK) WHERE CHB.UserId = CHC.UserId) 
                                AND CHB.TypeId = 6 AND CHB.UserId = SU.UserID
                                ORDER BY ID DESC)
                                AND EXISTS (SELECT TOP 1 1 FROM HR_ChangeDetail CHD WITH(NOLOCK) WHERE CHD.UserId = SU.UserId 
                                AND CHD.TypeId = 4 ORDER BY ID DESC)
                                AND SU.FlowStatus = '61' AND SU.UserID = A.UserID) ";
                }
                if (postCount.Equals("1") && !string.IsNullOrEmpty(excludePostId))
                {
                    flowStatus = flowStatus + @" AND A.Post NOT IN (SELECT SP.ParamValue FROM f_splitstr(@ExcludePostId,',') FS ";
                    flowStatus = flowStatus + " LEFT JOIN System_ParamValue SP WITH(NOLOCK) ON FS.F1=SP.ParamValueName AND SP.ParamTypeID='30') ";
                    ps.addParameter("@ExcludePostId", SqlDbType.NVarChar, 4000, excludePostId);
                }
                string sqlFixed = @"SELECT COUNT(A.UserID) Cnt FROM System_Users A WITH(NOLOCK) inner join System_Department SD WITH(NOLOCK) on SD.DepartmentID=A.DepartmentID ";
                // The first query counts only waiting-join users under depid, using the same
                // history and post filters.
                sqlFixed = sqlFixed + " where A.IsDifficulty IN(1,2) and sd.status=1 AND ISNULL(A.IsWaitingJoin,0)=1 and A.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children('" + PublicFuction.CNullToInt64(depid) + "')) ";
                sqlFixed += flowStatus;
                DataTable dts = new DataTable();
                DataSource.Query(sqlFixed, ps, dts);
                // COUNT without GROUP BY always returns one row, so Rows[0] is present. With key 6
                // at 5 and 2 waiting users, the result is 3; with 7 waiting users it is -2, since
                // nothing clamps it.
                decimal WaitingJoin = PublicFuction.CNullToDec(fixCount) - PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]);
                // The second count reuses flowStatus and ps but has no IsWaitingJoin filter, so
                // CntPersons includes waiting-join users here. OverDeptFixed's quota check
                // excludes them when scalar is "1".
                sqlFixed = @"SELECT COUNT(A.UserID) Cnt FROM System_Users A WITH(NOLOCK) inner join System_Department SD WITH(NOLOCK) on SD.DepartmentID=A.DepartmentID ";
                sqlFixed = sqlFixed + " where A.IsDifficulty IN(1,2) and sd.status=1 and A.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children('" + PublicFuction.CNullToInt64(depid) + "')) ";
                sqlFixed += flowStatus;
                // A fresh table keeps the second count's row apart from the first.
                dts = new DataTable();
                DataSource.Query(sqlFixed, ps, dts);
                map.Add("DepartmentID", DepartmentID);
                // FixedPersons is stored as the raw column value, while both counts are stored as
                // decimals from CNullToDec.
                map.Add("FixedPersons", dr["FixedPersons"]);
                map.Add("CntPersons", PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]));
                map.Add("WaitingJoinNum", WaitingJoin);
            }
            else
            {
                //实际人数
                string flowStatus = "";
                ParameterList ps = new ParameterList();
                if (new SystemParamValue().getParamValue("1040051125", "1").Equals("1"))
                {
                    flowStatus += @" And NOT EXISTS(
	                            SELECT 1 FROM System_Users SU 
                                where EXISTS(SELECT TOP 1 1 FROM HR_ChangeDetail CHB WITH(NOLOCK)
                                WHERE ID NOT IN(SELECT MAX(ID) FROM HR_ChangeDetail CHC WITH(NOLOCK) WHERE CHB.UserId = CHC.UserId) 
                                AND CHB.TypeId = 6 AND CHB.UserId = SU.UserID
                                ORDER BY ID DESC)
                                AND EXISTS (SELECT TOP 1 1 FROM HR_ChangeDetail CHD WITH(NOLOCK) WHERE CHD.UserId = SU.UserId 
                                AND CHD.TypeId = 4 ORDER BY ID DESC)
                                AND SU.FlowStatus = '61' AND SU.UserID = A.UserID) ";
                }
                if (postCount.Equals("1") && !string.IsNullOrEmpty(excludePostId))
                {
                    flowStatus = flowStatus + @" AND A.Post NOT IN (SELECT SP.ParamValue FROM f_splitstr(@ExcludePostId,',') FS ";
                    flowStatus = flowStatus + " LEFT JOIN System_ParamValue SP WITH(NOLOCK) ON FS.F1=SP.ParamValueName AND SP.ParamTypeID='30') ";
                    ps.addParameter("@ExcludePostId", SqlDbType.NVarChar, 4000, excludePostId);
                }
                string sqlFixed = @"SELECT COUNT(A.UserID) Cnt FROM System_Users A WITH(NOLOCK) inner join System_Department SD WITH(NOLOCK) on SD.DepartmentID=A.DepartmentID ";
                // Without scalar "1", no IsWaitingJoin filter is applied, and WaitingJoinNum is
                // fixed at 0.
                sqlFixed = sqlFixed + " where A.IsDifficulty IN(1,2) and sd.status=1 and A.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children('" + PublicFuction.CNullToInt64(depid) + "'))";
                sqlFixed += flowStatus;
                DataTable dts = new DataTable();
                DataSource.Query(sqlFixed, ps, dts);
                map.Add("DepartmentID", DepartmentID);
                map.Add("FixedPersons", dr["FixedPersons"]);
                map.Add("CntPersons", PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]));
                map.Add("WaitingJoinNum", 0);
            }
            return map;
        }
        #endregion
        #region 部门上级（公司级）定编超额
        /// <summary>
        /// 部门定编超额检测
        /// </summary>
        /// <param name="DepartmentID">用户所在部门</param>
        /// <param name="FixedPersons">用户选择定编数</param>
        /// <returns>true:超额，false:无超额</returns>
        public bool OverDeptFatherFixed(string DepartmentID, string FixedPersons)
        {
            //根据组织ID 查询组织以及上级组织
            string sql = " with Father_Department AS ( ";
            // The anchor is the parent of DepartmentID, so the walk starts one level up and never
            // includes the department itself.
            sql += " SELECT * from System_Department A where Status=1 ";
            sql = sql + " and A.DepartmentID=(select FatherDepartmentID from System_Department where DepartmentID='" + PublicFuction.CNullToInt64(DepartmentID) + "')";
            // Each step moves to the row named by FatherDepartmentID, continuing only from active
            // rows. The final select keeps active rows ordered by OrderStr descending.
            sql += " UNION ALL SELECT System_Department.* from Father_Department fs ";
            sql += " JOIN System_Department on fs.FatherDepartmentID= System_Department.DepartmentID where fs.Status=1 )";
            sql += " SELECT DepartmentID,FatherDepartmentID,DepartmentName,UserID,Layer,FixedPersons,";
            sql += " TypeID,AncestorID,AncestorName,Status from Father_Department where Status=1 order by OrderStr desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    // The first ancestor with a positive FixedPersons decides. SUM without GROUP
                    // BY returns one row, so the count tests below pass, and both branches return
                    // for that ancestor.
                    if (PublicFuction.CNullToDec(dr["FixedPersons"]) > 0)
                    {
                        //定编汇总
                        string sqlFixed = " SELECT sum(FixedPersons) Cnt FROM System_Department SD ";
                        // This sums FixedPersons of the ancestor's active descendants, excluding
                        // the ancestor row and the department being checked. The department's own
                        // children are still included.
                        sqlFixed = sqlFixed + " where sd.status=1 and SD.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children(" + PublicFuction.CNullToInt64(dr["DepartmentID"]) + ")) ";
                        sqlFixed = sqlFixed + " and sd.DepartmentID<>'" + PublicFuction.CNullToInt64(dr["DepartmentID"]) + "' and DepartmentID<>'" + PublicFuction.CNullToInt64(DepartmentID) + "'";
                        DataTable dts = new DataTable();
                        DataSource.Query(sqlFixed, null, dts);
                        // This sums FixedPersons of the department's own active descendants,
                        // excluding the department row itself.
                        string sqlF = " SELECT sum(FixedPersons) Cnt FROM System_Department SD ";
                        sqlF = sqlF + " where sd.status=1 and SD.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children(" + PublicFuction.CNullToInt64(DepartmentID) + ")) ";
                        sqlF = sqlF + " and DepartmentID<>'" + PublicFuction.CNullToInt64(DepartmentID) + "'";
                        DataTable dt2 = new DataTable();
                        DataSource.Query(sqlF, null, dt2);
                        // When the department already has descendant quota, two tests apply. With
                        // an ancestor quota of 50, other quotas of 30 and a proposed 25, the total
                        // of 55 exceeds 50 and returns true. Children summing to 12 against a
                        // proposed 10 also return true.
                        if (dts.Rows.Count > 0 && dt2.Rows.Count > 0 && PublicFuction.CNullToDec(dt2.Rows[0]["Cnt"]) > 0)
                        {
                            if (PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]) + PublicFuction.CNullToDec(FixedPersons) > PublicFuction.CNullToDec(dr["FixedPersons"])
                                || PublicFuction.CNullToDec(dt2.Rows[0]["Cnt"]) > PublicFuction.CNullToDec(FixedPersons))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // With no positive descendant quota, only the ancestor test applies.
                            // An ancestor quota of 50, others of 30 and a proposed 20 give 50,
                            // which is not above 50, so the result is false.
                            if (dts.Rows.Count > 0)
                            {
                                if ((PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]) + PublicFuction.CNullToDec(FixedPersons)) > PublicFuction.CNullToDec(dr["FixedPersons"]))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //定编汇总
                string sqlFixed = " SELECT sum(FixedPersons) Cnt FROM System_Department SD ";
                sqlFixed = sqlFixed + " where sd.status=1 and SD.DepartmentID in (select DepartmentID from dbo.FN_System_Department_Children(" + PublicFuction.CNullToInt64(DepartmentID) + ")) ";
                sqlFixed = sqlFixed + " and DepartmentID<>'" + PublicFuction.CNullToInt64(DepartmentID) + "'";
                DataTable dts = new DataTable();
                DataSource.Query(sqlFixed, null, dts);
                if (dts.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToDec(dts.Rows[0]["Cnt"]) > PublicFuction.CNullToDec(FixedPersons))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // This is reached when ancestors exist but none has a positive FixedPersons.
            return false;
        }
        #endregion

        #region 校验排除岗位
        /// <summary>
        /// 校验选择岗位是否为排除岗位
        /// </summary>
        /// <param name="PostID">用户岗位</param>
        /// <returns>true:未超额，false:超额</returns>
        public bool CheckExcludePost(string PostID)
        {
            // An empty post is never treated as excluded. The method returns false only when
            // PostID maps to an excluded post.
            if (string.IsNullOrEmpty(PostID))
            {
                return true;
            }
            string postCount = new SystemParamValue().getParamValue("10400561", "4");
            string excludePostId = new SystemParamValue().getParamText("10400561", "5");
            // Outside this condition no lookup runs and true is returned, so exclusion matters
            // only when key 4 is "1" and key 5 has text.
            if (postCount == "1" && !string.IsNullOrEmpty(excludePostId))
            {
                // Filtering on SP.ParamValue discards names with no ParamTypeID 30 match. Rows
                // remain only for listed names whose mapped ParamValue equals PostID.
                string sqlFixed = @"SELECT SP.ParamValue FROM f_splitstr(@ExcludePostId,',') FS 
                                    LEFT JOIN System_ParamValue SP WITH(NOLOCK) ON FS.F1=SP.ParamValueName AND SP.ParamTypeID='30'" +
                                    " WHERE  SP.ParamValue=@PostID";
                ParameterList ps = new ParameterList();
                ps.addParameter("@ExcludePostId", SqlDbType.NVarChar, 4000, excludePostId);
                ps.addParameter("@PostID", SqlDbType.NVarChar, 4000, PostID);
                DataTable dts = new DataTable();
                ReturnCode rtn = DataSource.Query(sqlFixed, ps, dts);
                // Any returned row means the post is on the exclusion list.
                if (dts.Rows.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

/*
 * Data access for the system user record. It checks and changes passwords, creates users under
 * generated IDs, writes change history, and runs lookups by account, department, post and ID
 * lists. Most methods build SQL or name a stored procedure, pass values through a ParameterList,
 * and run it with DataSource.Query, RunProc or Execute, returning a DataTable, a ReturnCode or a
 * scalar. Several query methods append a caller-supplied Condition after "WHERE 1=1", so callers
 * must pass text that begins with a connective such as " AND ...". UserBelongSystemInsert and
 * ClearDepUserUnitIds take the operator from SystemUsers.UserID, and UpdatePassWord acts on UserID
 * as both target and operator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public partial class SystemUsers : BusinessBase
    {
        /// <summary>
        /// Every rejection returns Code -100 with a message in Summary; otherwise the ReturnCode
        /// comes from UpdatePassword. Checks run in a fixed order: length, per-character legality,
        /// composition rules, then the old password. An early failure therefore hides later ones.
        /// </summary>
        public BelleRia.Base.ReturnCode UpdatePassWord(string OldPWD, string NewPWD)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();

            // A null NewPWD throws NullReferenceException here, before any rule is checked.
            if (NewPWD.Length < 6)
            {
                rc.Code = -100;
                rc.Summary = "密码长度不够";
                return rc;
            }

            ///校验密码规则
            char[] tchar = new char[] { '`', '~', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '<', '>', '?', ':', '"', '{', '}' };
            bool tflag1 = false;//包含大写字母
            bool tflag2 = false;//包含小写字母
            bool tflag3 = false;//包含数字
            bool tflag4 = false;//包含特殊符号
            // Each character is first matched against tchar, which sets tflag4 and hasChar. It is
            // then classed as upper case, lower case or digit. A character in none of those
            // classes is allowed only when parameter "95" is "1" and it was found in tchar.
            // Example "Ab1!" with "95"="1": '!' sets hasChar and is accepted. With any other value
            // of "95", '!' is rejected as illegal even though tflag4 was set.
            for (int i = 0; i < NewPWD.Length; i++)
            {
                bool hasChar = false;
                for (int szf = 0; szf < tchar.Length; szf++)
                {
                    if (NewPWD[i] == tchar[szf])
                    {
                        tflag4 = true;
                        hasChar = true;
                        break;
                    }
                }
                if ((NewPWD[i] >= 'A') && (NewPWD[i] <= 'Z'))
                    tflag1 = true;
                else if ((NewPWD[i] >= 'a') && (NewPWD[i] <= 'z'))
                    tflag2 = true;
                else if ((NewPWD[i] >= '0') && (NewPWD[i] <= '9'))
                    tflag3 = true;
                else
                {
                    // The parameter is read again for every character that falls into this branch.
                    if (new Ado.SystemParamValue().getParamValue("90100510", "95") == "1")
                    {
                        if (!hasChar)
                        {
                            rc.Code = -100;
                            rc.Summary = "密码包含非法字符";
                            return rc;
                        }
                    }
                    else
                    {
                        rc.Code = -100;
                        rc.Summary = "密码包含非法字符";
                        return rc;
                    }
                }

            }
            // With "95" equal to "1", the password needs a symbol from tchar, a letter of either
            // case and a digit.
            if (new Ado.SystemParamValue().getParamValue("90100510", "95") == "1")
            {
                if ((tflag4 == false) || ((tflag2 == false) && (tflag1 == false)) || (tflag3 == false))
                {
                    rc.Code = -100;
                    rc.Summary = "密码应是字母、数字与特殊字符的组合";
                    return rc;
                }
            }
            // This check runs whatever "95" holds, so with both "95" and "96" set to "1" a
            // password needs upper case, lower case, a digit and a symbol. Example "abc123": it
            // passes when "96" is not "1" and fails when it is, for lack of an upper-case letter.
            if (new Ado.SystemParamValue().getParamValue("90100510", "96") == "1")
            {
                if ((tflag1 == false) || (tflag2 == false) || (tflag3 == false))
                {
                    rc.Code = -100;
                    rc.Summary = "密码应是大写字母与小写字母与数字的组合";
                    return rc;
                }
            }
            else
            {
                if (((tflag2 == false) && (tflag1 == false)) || (tflag3 == false))
                {
                    rc.Code = -100;
                    rc.Summary = "密码应是字母与数字的组合";
                    return rc;
                }
            }


            // Only the first returned row is read; an empty result stops the change.
            DataTable dt = this.findUser(UserID.ToString());
            String sPWD = String.Empty;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                sPWD = dr["PassWord"].ToString();
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "当前员工不存在";
                return rc;
            }

            // The old password matches if it equals the stored value as typed or after
            // Util.Encode. Both comparisons are ordinal and case-sensitive.
            if (!OldPWD.Equals(sPWD))
            {
                if (!Util.Encode(OldPWD).Equals(sPWD))
                {
                    rc.Code = -100;
                    rc.Summary = "原密码和系统密码不一致";
                    return rc;
                }
            }
            // Util.Decode is tried on NewPWD; a null or empty result falls back to NewPWD
            // unchanged.
            String decodeStr = !String.IsNullOrEmpty(Util.Decode(NewPWD)) ? Util.Decode(NewPWD) : NewPWD;
            // UserID is passed as both the user changed and the operator, stamped with the current
            // time.
            rc = UpdatePassword(UserID, decodeStr, DateTime.Now, 1, UserID);


            return rc;
        }

        /// <summary>
        /// The new ID comes from the role code sequence "10400502" with '&amp;' removed. It must
        /// then parse as a long, or Convert.ToInt64 throws. The ID is written under "userid", and
        /// the dictionary then becomes the insert's parameters.
        /// </summary>
        public long Add(Dictionary<String, String> dictUserData)
        {
            string UserID = PublicFuction.GetRoleCode("10400502");
            string ConUserID = UserID.Replace("&", "");

            // The role code is confirmed right after it is read, before the dictionary is touched.
            PublicFuction.ConfirmRoleCode("10400502", "", "", "");

            long LUserID = Convert.ToInt64(ConUserID);

            // ContainsKey is case-sensitive, so only a key spelled exactly "userid" is
            // overwritten.
            if (dictUserData.ContainsKey("userid"))
            {
                dictUserData["userid"] = LUserID.ToString();
            }
            else
            {
                dictUserData.Add("userid", LUserID.ToString());
            }
            // Every entry becomes a parameter named "@" plus its key, except a key equal to "id"
            // in any case. These parameters accumulate in Parameters, which submit then uses.
            foreach (KeyValuePair<string, string> item in dictUserData)
            {
                if (item.Key.ToLower().Equals("id"))
                {
                    continue;
                }
                else
                    Parameters.addParameter("@" + item.Key, item.Value);
            }
            // The insert runs through the base class; its outcome isn't checked before the ID is
            // returned.
            submit(OperatorType.Add);
            return LUserID;
        }

        public DataTable findUser(String Account, Int32 CompanyID)
        {
            // The left join keeps users that have no System_UserPermission row;
            // ManageDepartmentsID and Skin are then null.
            String sql = "select A.UserID,A.AgentID,A.CompanyID, A.Account,A.UserName, A.Password, A.ValidityDate, A.DepartmentID, A.CertificateName,  A.UserStatus,B.ManageDepartmentsID ,A.ChargePwdDate,A.UnderLings,A.SpecialFunction,B.Skin  From System_Users A  WITH(NOLOCK) \n Left Join System_UserPermission B  WITH(NOLOCK) ON A.UserID=B.UserID \n where A.Account = @Account and A.CompanyID = @CompanyID ";

            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 100, Account);
            pl.addParameter("@CompanyID", SqlDbType.Int, 0, CompanyID);
            DataTable Result = new DataTable();
            DataSource.Query(sql, pl, Result);
            return Result;
        }

        /// <summary>
        /// Falls back to the current time when the user has no login log rows.
        /// </summary>
        public DateTime GetLastVisiteTime(long userID)
        {
            DateTime vDate = DateTime.Now;
            // The two newest log rows are read, newest first by ID.
            String sql = "select top 2 * from System_UserLoginSyslog  WITH(NOLOCK) where UserID = @UserID Order by ID desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);
            // With two rows the older one is used; for IDs 10 and 9 that is row 9. With one row
            // that row is used.
            if (table.Rows.Count == 2)
            {
                vDate = PublicFuction.CNullToDate(table.Rows[1]["LoginTime"]);
            }
            else if (table.Rows.Count == 1)
            {
                vDate = PublicFuction.CNullToDate(table.Rows[0]["LoginTime"]);
            }
            return vDate;
        }

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userName"></param>
        /// <param name="account"></param>
        /// <param name="agentID"></param>
        /// <param name="password"></param>
        /// <param name="departmentID"></param>
        /// <param name="roleIDs"></param>
        /// <param name="userStatus"></param>
        /// <param name="validityDate"></param>
        /// <param name="directSupervisorUserID"></param>
        /// <param name="underlings"></param>
        /// <param name="departmentIDs"></param>
        /// <param name="manageDepartmentIDs"></param>
        /// <param name="docDepartmentIDs"></param>
        /// <param name="trainingClassIDs"></param>
        /// <param name="specialFunction"></param>
        /// <param name="opIP"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Update(Int64 userID, String userName, String account, String agentID, String password, String departmentID, String roleIDs, String userStatus, DateTime validityDate, Int64 directSupervisorUserID, String underlings, String departmentIDs, String manageDepartmentIDs, String docDepartmentIDs, String trainingClassIDs, String specialFunction, String opIP, Int64 opUserID,String WechatUserID,Hashtable ht)
        {
            // The password goes to the procedure twice: as received in @Password and after
            // Util.Decode in @PasswordNoEnt.
            string decodepass = Util.Decode(password);
            // Entries from ht form the base list, and the named parameters below are added to it.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@UserName", SqlDbType.VarChar, 100, userName);
            pl.addParameter("@Account", SqlDbType.VarChar, 200, account);
            pl.addParameter("@AgentID", SqlDbType.VarChar, 2000, agentID);
            pl.addParameter("@Password", SqlDbType.VarChar, 100, password);
            pl.addParameter("@PasswordNoEnt", SqlDbType.VarChar, 100, decodepass);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 16, departmentID);
            pl.addParameter("@RoleIDs", SqlDbType.NVarChar, 4000, roleIDs);
            pl.addParameter("@UserStatus", SqlDbType.VarChar, 2, userStatus);
            // DateTime.MinValue means no date, so @ValidityDate is left out of the call entirely.
            if (validityDate != DateTime.MinValue)
            {
                pl.addParameter("@ValidityDate", SqlDbType.DateTime, 8, validityDate);
            }
            pl.addParameter("@DirectSupervisorUserID", SqlDbType.BigInt, 8, directSupervisorUserID);
            pl.addParameter("@Underlings", SqlDbType.NVarChar, 4000, underlings);
            // A size of -1 is passed for these NVarChar lists.
            pl.addParameter("@DepartmentIDs", SqlDbType.NVarChar, -1, departmentIDs);
            pl.addParameter("@ManageDepartmentIDs", SqlDbType.NVarChar, -1, manageDepartmentIDs);
            pl.addParameter("@DocDepartmentIDs", SqlDbType.NVarChar, -1, docDepartmentIDs);
            pl.addParameter("@TrainingClassIDs", SqlDbType.NVarChar, 4000, trainingClassIDs);
            pl.addParameter("@SpecialFunction", SqlDbType.VarChar,2000, specialFunction);
            pl.addParameter("@opIP", SqlDbType.VarChar, 50, opIP);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            pl.addParameter("@WechatUserID", SqlDbType.VarChar, 200, WechatUserID);

            // The follow-up steps below run whatever Code the procedure returned.
            BelleRia.Base.ReturnCode rc = DataSource.RunProc("System_Users_UpdateAndLog", pl);

            //给用户设置默认权限，维规范员工档案查看权
            InsertUserDepartmentRight(userID, opUserID);

            // Only the cache entries keyed on the department passed in are removed.
            List<string> al = new List<string>();
            var key_d = BelleRia.Tools.NSCache.CacheKey.KeyRule.GenKey(BelleRia.Tools.NSCache.CacheKey.SystemCacheKey.DepartmentUser, new string[] { departmentID });
                    al.Add(key_d);
            BelleRia.Tools.NSCache.CacheManage.DeleteLike(al);
            return rc;
        }

        /// <summary>
        /// Started through RunProcAsync, and its result is never read, so Update returns without
        /// reporting how this step went.
        /// </summary>
        private void InsertUserDepartmentRight(Int64 UserID, Int64 OpUserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, OpUserID);

            DataSource.RunProcAsync("System_Department_UserRight",pl);
        }

        /// <summary>
        /// 根据UserID查询薪水部门调整记录
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QuerySalaryInofLog(string Condition)
        {
            // Condition is appended as raw SQL after "WHERE 1=1". Rows come back ordered by user,
            // then by creation time.
            string sql = @"SELECT A.*,B.UserName,C.UserName AS CreateUserName 
 FROM HR_SalaryInfoLog A  WITH(NOLOCK) 
 LEFT JOIN System_Users B  WITH(NOLOCK) ON A.UserID = B.UserID 
 LEFT JOIN System_Users C  WITH(NOLOCK) ON A.CreateUserID = C.UserID 
 WHERE 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }

            sql += " ORDER BY A.UserID,A.CreateTime ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 人员历史表添加数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="FieldName"></param>
        /// <param name="FieldValue"></param>
        /// <param name="changeType"></param>
        /// <param name="ChangeTag"></param>
        /// <param name="ChangeRemark"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode HistoryInsert(Int64 UserID, String FieldName, String FieldValue, BelleRia.EUserHistoryChangeType changeType, String ChangeTag, String ChangeRemark)
        {
            // Writes one field change for a user. @OpUserID and @UserID both receive the same
            // UserID.
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@FieldName", SqlDbType.VarChar, 100, FieldName);
            // The text "null", in any letter case, is stored as a database NULL; a real null
            // reference is passed on as given.
            if (FieldValue != null && FieldValue.ToLower().Equals("null"))
            {
                pl.addParameter("@FieldValue", SqlDbType.VarChar, 2000, System.DBNull.Value);
            }
            else
            {
                pl.addParameter("@FieldValue", SqlDbType.VarChar, 2000, FieldValue);
            }
            pl.addParameter("@ChangeType", SqlDbType.Int, 0, (Int32)changeType);
            pl.addParameter("@ChangeTag", SqlDbType.VarChar, 100, ChangeTag);
            pl.addParameter("@ChangeRemark", SqlDbType.VarChar, 2000, ChangeRemark);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            BelleRia.Base.ReturnCode rc = DataSource.RunProc("System_Users_HistoryInsert", pl);
            // Summary is always overwritten. Codes -1, -2 and -5 get their own text, and every
            // other code, including a successful one, gets the generic message.
            switch (rc.Code)
            {
                case -1:
                    rc.Summary = "历史表数据有误";
                    break;
                case -2:
                    rc.Summary = "属性值未更改，无需记录变更历史";
                    break;
                case -5:
                    rc.Summary = "记录变更历史时，数据库出错";
                    break;
                default:
                    rc.Summary = "记录变更历史出错";
                    break;
            }

            return rc;
        }

        /// <summary>
        /// 把Request过来的form对象的值循环添加到历史表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode HistoryInsert(Int64 UserID, Hashtable ht, String ChangeTag = "", String ChangeRemark = "")
        {
            // Each entry is written as a Modify change with empty tag and remark, in Hashtable
            // enumeration order. Only the last write's ReturnCode is returned. The result is null
            // when ht is null or empty.
            BelleRia.Base.ReturnCode rc = null;
            if (ht != null)
            {
                IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    rc = HistoryInsert(UserID, myEnumerator.Key.ToString(), PublicFuction.CNullToStr(myEnumerator.Value), BelleRia.EUserHistoryChangeType.Modify, "", "");
                }
            }
            return rc;
        }

        /// <summary>
        /// 根据UserID查询薪水部门调整记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable QuerySalaryDepartmentID(string UserID)
        {
            // Returns the salary department when the user holds a System_UserDepartmentRight row
            // for it, and their own department otherwise. Example: a user in department B whose
            // salary department is C gets C only if they hold a right row for C.
            string sql = @"SELECT CASE WHEN D.ID IS NOT NULL THEN C.DepartmentID ELSE B.DepartmentID END DepartmentID,  
    CASE WHEN D.ID IS NOT NULL THEN C.DepartmentName ELSE B.DepartmentName END DepartmentName  
 FROM dbo.System_Users A   WITH(NOLOCK) 
 LEFT JOIN dbo.System_Department B  WITH(NOLOCK) ON A.DepartmentID=B.DepartmentID  
 LEFT JOIN dbo.System_Department C  WITH(NOLOCK) ON B.SalaryDepartmentID=C.DepartmentID  
 LEFT JOIN dbo.System_UserDepartmentRight D WITH(NOLOCK)  ON C.DepartmentID=D.DepartmentID AND D.UserID=@UserID 
 WHERE A.UserID=@UserID 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 更新用户所属系统
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="BelongSystem"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode UserBelongSystemInsert(long UserID, string BelongSystem)
        {
            // Brings the user's rows in line with the comma list: codes not yet present are
            // inserted, and rows whose code is absent from the list are deleted. @UUserID is the
            // user changed, and @UserID the current operator recorded as creator.
            string strSql = @"DECLARE @TableBelongSystem TABLE(  
        BelongSystemID VARCHAR(50) 
     ) 
 INSERT INTO @TableBelongSystem(BelongSystemID) 
 SELECT F1 FROM dbo.f_splitstr(@BelongSystem,',') 
 INSERT INTO System_UserBelongSystem(UserID,BelongSystemID,CreateUserID) 
 SELECT @UUserID,A.BelongSystemID,@UserID FROM @TableBelongSystem A 
 LEFT JOIN System_UserBelongSystem B ON A.BelongSystemID=B.BelongSystemID AND B.UserID=@UUserID 
 WHERE B.ID IS NULL 
 DELETE FROM System_UserBelongSystem 
 WHERE UserID=@UUserID AND BelongSystemID NOT IN(SELECT BelongSystemID FROM @TableBelongSystem) 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BelongSystem", SqlDbType.VarChar, 0, BelongSystem);
            // The target ID is sent as VarChar(20), while the operator comes from the static
            // SystemUsers.UserID.
            pl.addParameter("@UUserID", SqlDbType.VarChar, 20, UserID);
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID.ToString());
            return DataSource.Execute(strSql, pl);
        }

        /// <summary>
        /// 查询用户所属系统字段
        /// </summary>
        /// <param name="BelongSystem"></param>
        /// <returns></returns>
        public string QueryUserBelongSystem(string BelongSystem)
        {
            // Maps each comma-separated code to its name under parameter type '1040051175' and
            // joins the names with commas. STUFF strips the leading comma, so "1,3" becomes
            // "NameA,NameC".
            string sql = @"SELECT STUFF((SELECT ','+ltrim(A.ParamValueName)  
        FROM  dbo.System_ParamValue A 
        WHERE A.ParamTypeID='1040051175' AND A.ParamValue IN ( 
              SELECT F1 FROM dbo.f_splitstr(@BelongSystem,',')) FOR XML PATH('')), 1, 1, '') AS BelongSystemName 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BelongSystem", SqlDbType.VarChar, 20, BelongSystem);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string strBelongSystem = "";
            // When no code matches, the column is NULL and ToString gives an empty string.
            if (dt.Rows.Count > 0)
            {
                strBelongSystem = dt.Rows[0]["BelongSystemName"].ToString();
            }
            return strBelongSystem;
        }

        /// <summary>
        /// 查询用户岗位控编数
        /// </summary>
        /// <param name="Post"></param>
        /// <returns></returns>
        public string QueryPostControlNumber(string Post,string DepartmentID)
        {
            // Counts users in the department and post whose IsDifficulty is 1 or 2 and whose
            // FlowStatus is not '61'. The count is compared with the post's PeopleNumber.
            string sql = " SELECT COUNT(A.UserID) Cnt,ISNULL(B.PeopleNumber,0) FixedPersons \r\n            FROM System_DepartmentPost B\r\n            LEFT JOIN  System_Users A WITH(NOLOCK) ON A.DepartmentID=B.DepartmentID AND A.Post=B.PostID \r\n                        And A.IsDifficulty IN(1,2) AND ISNULL(FlowStatus,'') <> '61'\r\n            WHERE B.PostID=@Post And B.DepartmentID = @DepartmentID\r\n            GROUP BY ISNULL(B.PeopleNumber,0) ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Post", SqlDbType.VarChar, 50, Post);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, DepartmentID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // "0" is returned when the department has no row for the post or when staff already
            // exceed the limit.
            string strPeopleNumber = "0";
            if (dt.Rows.Count > 0)
            {
                //判断下是否配置过岗位控编人数
                if (PublicFuction.CNullToDec(dt.Rows[0]["FixedPersons"]) >=0)
                {
                    // Example: PeopleNumber 5 with 3 counted users gives "2"; with 6 users the
                    // result stays "0".
                    if (PublicFuction.CNullToDec(dt.Rows[0]["Cnt"]) <= PublicFuction.CNullToDec(dt.Rows[0]["FixedPersons"]))
                    {
                        strPeopleNumber = (PublicFuction.CNullToDec(dt.Rows[0]["FixedPersons"]) - PublicFuction.CNullToDec(dt.Rows[0]["Cnt"])).ToString();
                    }
                }
                
                
            }
            return strPeopleNumber;
        }
        /// <summary>
        /// 根据UserID查询部门ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public long GetDepartmentIDByUserID(long UserID)
        {
            // Returns 0 unless exactly one row matches.
            string sql = " SELECT DepartmentID FROM  system_users where UserID=@UserID";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            DataSource.Query(sql, pl, dt);
            if ((dt != null) && (dt.Rows.Count == 1))
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return 0;
        }

        public Int64 GetUserIDByAccount(string account)
        {
            // No company filter is applied; if several users share the account, the first row
            // returned wins, and 0 means none.
            string sql = " SELECT UserID FROM  system_users where Account=@Account";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 100, account);
            DataSource.Query(sql, pl, dt);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// 检查员工是否参加考勤
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool WorkCheck(string UserID)
        {
            // True as soon as any attendance row exists for the user.
            string sql = "Select top 1 1 From HR_WorkCheck WITH(NOLOCK) Where UserId=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0) { return true; } return false;
        }

        public DataTable QueryOverView(string Condition)
        {
            // Each system_paramvalue join turns a code column into its display name for the given
            // type ID. IsContract of 1 yields one fixed text, and anything else, including NULL,
            // yields the other.
            string sql = @"SELECT A.*,D.DepartmentName,D.AncestorName,D.SalaryDepartmentName,e.ParamValueName AS PostName, 
 f.ParamValueName AS BusinessName,g.ParamValueName AS SalaryLevelName,SD.DepartmentName AS CompanyName, 
 h.ParamValueName AS GradeLevelName,I.ParamValueName AS ConstellationName, 
 J.ParamValueName AS GroupsTypeName,K.ParamValueName AS PostTypeName,L.ParamValueName AS IsDifficultyName, 
 UP.DirectSupervisor,U1.UserName AS DirectSupervisorName,U1.CertificateName AS DirCertificateName, 
 U2.UserName AS CareerGuideName,CASE WHEN ISNULL(A.IsContract,0)=1 THEN '是' ELSE '否' END AS IsContractName, 
 M.ParamValueName AS RuitingChannelName,N.ParamValueName AS SexName,N1.ParamValueName AS KindName 
 FROM System_Users A WITH(NOLOCK) 
 LEFT JOIN System_Department D  WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID 
 LEFT JOIN System_ParamValue e  WITH(NOLOCK) on A.Post = e.ParamValue and e.ParamTypeId='30' 
 LEFT JOIN system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
 LEFT JOIN system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'  
 LEFT JOIN system_paramvalue h  WITH(NOLOCK) on a.GradeLevel = h.paramvalue and h.paramtypeid = '1040051170' 
 LEFT JOIN system_paramvalue I  WITH(NOLOCK) on a.Constellation = I.paramvalue and I.paramtypeid = '10400512' 
 LEFT JOIN system_paramValue J WITH(NOLOCK) on A.GroupsType = J.paramValue and J.paramTypeId='1040051160' 
 LEFT JOIN system_paramvalue K WITH(NOLOCK) on a.postType = k.paramvalue and k.paramtypeid = '10400532' 
 LEFT JOIN System_paramValue L WITH(NOLOCK) On A.isDifficulty = L.ParamValue and L.paramTypeId = '31' 
 LEFT JOIN System_paramValue M WITH(NOLOCK) On A.RuitingChannel = M.ParamValue and M.paramTypeId = '1040051204' 
 LEFT JOIN System_paramValue N WITH(NOLOCK) On A.sex = N.ParamValue and N.paramTypeId = '6' 
 LEFT JOIN System_UserPermission UP WITH(NOLOCK) on a.UserID = UP.UserID 
 LEFT JOIN System_Users U1 WITH(NOLOCK) ON UP.DirectSupervisor=U1.UserID 
 LEFT JOIN System_Users U2 WITH(NOLOCK) ON A.CareerGuide=U2.UserID 
 LEFT JOIN System_Department SD WITH(NOLOCK) ON SD.DepartmentID = D.CompanyID 
 LEFT JOIN System_PostBusiness SP WITH(NOLOCK) ON A.Post=SP.PostID 
 LEFT JOIN system_paramvalue N1 WITH(NOLOCK) ON SP.TypeID = N1.paramvalue and N1.paramtypeid = '1040051165' 
 WHERE 1=1 
";
            // An empty string appends nothing, and so does null, since string concatenation treats
            // null as empty.
            if (Condition != "")
            {
                sql += Condition;
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// The operator is taken from the static SystemUsers.UserID, not from an argument.
        /// </summary>
        public ReturnCode ClearDepUserUnitIds(string UserID, string BusinessCode)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessCode", SqlDbType.VarChar, 20, BusinessCode);
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, UserID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            rc = DataSource.RunProc("HR_DepUserUnitIds_Clear", pl);
            return rc;
        }

        

        /// <summary>
        /// 根据Accounts获取UserIDs
        /// </summary>
        /// <returns></returns>
        public string GetUserIdsByAccount(string Accounts)
        {
            string UserIds = "";
            string strUserIds = "";
            DataTable dt = new DataTable();
            // The comma list becomes a quoted IN list with single quotes doubled, so "a,b" gives
            // in ('a','b').
            UserIds = "select UserID from system_Users with (nolock) where Account in ('" + BelleRia.Base.PublicFuction.CNullToStr(Accounts).Replace("'", "''").Replace(",", "','") + "')";
            DataSource.Query(UserIds, null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                strUserIds += PublicFuction.CNullToInt64(dr[0]) + ",";
            }
            // IDs are joined with commas, and the trailing comma is trimmed; the result is an
            // empty string when nothing matches.
            return strUserIds.TrimEnd(new[] { ',' });
        }

        /// <summary>
        /// 根据DepartmentID获取公司信息
        /// </summary>
        public string GetCompany(string DepartmentID)
        {
            // Resolves the department's CompanyID to that company's own department row.
            string sql = @" select s1.DepartmentID as CompanyID,s1.DepartmentName as CompanyName from system_Department sd with(nolock) 
 left join system_Department s1 with(nolock) on sd.companyID=s1.DepartmentID 
 where sd.DepartmentID=@DepartmentID";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, DepartmentID);
            DataSource.Query(sql, pl, dt);

            // An empty string means the department itself wasn't found.
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 查询法人公司信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryLegalUnit(String Condition)
        {
            // Only rows with IsValid = 1 are listed, narrowed further by any appended Condition.
            String sql = @" select A.ID as LegalUnitID,A.Name as LegalUnitName from BCRM_Legal_Unit A with(nolock) 
 where IsValid =1 ";
            if (Condition != "")
            {
                sql += Condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable FindUnderLingById(int userID)
        {
            // The int is formatted straight into the SQL text.
            string sql = string.Format("select UnderLings,UnderLingName from System_Users where UserID={0}", userID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public DataTable FindUserByUnderLingName(string userName)
        {
            // Substring match on UnderLingName; an empty name matches every row with a non-null
            // UnderLingName.
            string sql = "select UserID,UnderLings,UnderLingName from System_Users WITH(ROWLOCK) where UnderLingName like '%' + @UserName + '%'";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(userName));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Runs the given statement as-is with no parameters.
        /// </summary>
        public ReturnCode UpdateUnderLings(string sql)
        {
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 根据userIDList获取姓名列表
        /// </summary>
        /// <param name="UserIDList"></param>
        /// <returns></returns>
        public string GetUserNameListByUserIDList(string[] UserIDList)
        {
            // Names are fetched in one query, then assembled in the order of UserIDList, keeping
            // duplicates.
            string result = string.Empty;
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserIDList", SqlDbType.VarChar, -1, string.Join(",", UserIDList));
            DataSource.Query(@"Select UserID, UserName From System_Users(nolock) Where UserID in (SELECT F1 FROM dbo.f_splitstr(@UserIDList,','))", pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (string item in UserIDList)
                {
                    // An unknown ID adds an empty entry: ["5","9"] with 9 missing builds "NameA,,"
                    // and returns "NameA,".
                    result = result + dt.Select("UserID = " + item)
                                        .Select(p => p["UserName"].ToString())
                                        .FirstOrDefault() + ",";
                }
            }
            // Only the final separator is removed; if no user matched at all, the result is "".
            return result.Length > 0 ? result.Substring(0, result.Length - 1) : "";
        }

        /// <summary>
        ///自动化用人员信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public DataTable findUserForAuto(string userId)
        {
            // A null or empty userId adds no WHERE clause, so every user is returned and pl stays
            // null.
            StringBuilder SQLBuilder1 = new StringBuilder();
            ParameterList pl = null;
            SQLBuilder1.AppendLine("select A.*,B.*,C.DirectSupervisorName,C.DirectSupervisor from system_users A  with(nolock) ");
            SQLBuilder1.AppendLine("left join HR_UsersAutoField B with(nolock)  on b.userid=a.userid ");
            SQLBuilder1.AppendLine("left join System_UserPermission C with(nolock)  on C.userid=A.userid ");
            if (userId != null && !userId.Equals(""))
            {
                SQLBuilder1.AppendLine(" where  A.userId = @UserID");
                pl = new ParameterList();
                pl.addParameter("@UserID", SqlDbType.VarChar, 20, userId);
            }
            DataTable dt = new DataTable();
            DataSource.Query(SQLBuilder1.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 人力资源入账明细查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryRegisterDetail(string condition)
        {
            // The inner join limits results to users with an HR_UserRegisterDetail row. StatusName
            // covers UserStatus '0', '1' and '2'; any other value gives NULL.
            String sql = @"
SELECT A.*,D.DepartmentName,D.AncestorName,
CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
D.ManageStyle,D.OutSourceStyle,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID,ISNULL(A.IsWaitingJoin,0) AS IsWaitingJoin,B.*
FROM System_Users A WITH(NOLOCK) 
inner join HR_UserRegisterDetail B  WITH(NOLOCK) on A.UserID=B.UserID
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
WHERE 1=1 ";
            // Unlike QueryOverView, only null is skipped here; an empty string adds just a
            // newline.
            if (condition != null)
            {
                sql += condition + "\n";
            }

            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        ///获取用户从集团以下的部门列表
        /// </summary>
        public string GetDepartmentAncestorNameWithoutFirst(Int64 UserID)
        {
            // Everything up to and including the first '>' in AncestorName is dropped, so "A>B>C"
            // becomes "B>C". With no '>', or one at index 0, the whole string is kept.
            string departmentName = string.Empty;
            DataTable myTable = new SystemUsers().Query(" And A.UserID = " + UserID);
            if (myTable != null && myTable.Rows != null && myTable.Rows.Count > 0)
            {
                departmentName = myTable.Rows[0]["AncestorName"].ToString();
                departmentName = departmentName.Substring(departmentName.IndexOf('>') > 0 ? departmentName.IndexOf('>') + 1 : 0);
            }
            return departmentName;
        }

        /// <summary>
        /// 检查用户是否存在
        /// </summary>
        /// <param name="UserIDList"></param>
        /// <returns></returns>
        public string CheckUserIDList(string UserIDList)//用户id列表
        {
            // The right join keeps every split ID, and the filter keeps those with no matching
            // user. For "1,2,3" where only 2 is missing, the result is "2".
            string sql = "SELECT FF.F1 FROM (SELECT UserID FROM system_users(nolock) WHERE userid IN (SELECT F1 FROM [dbo].[f_splitstrl](@UserIDList,','))) AS DD\r\nRight JOIN [dbo].[f_splitstrl](@UserIDList,',') FF ON DD.UserID = FF.F1\r\nWHERE DD.UserID IS NULL";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserIDList", SqlDbType.VarChar, -1, UserIDList);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string str = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                str = str + dr[0].ToString()+",";
            }
            // IDs are joined with commas, with the trailing one removed; an empty string means
            // every ID exists.
            str = str.Length > 0 ? str.Substring(0, str.Length - 1) : string.Empty;

            return str;
        }

        /// <summary>
        /// 批量查询入账信息
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryUserBatch(string condition)
        {
            // Condition is appended after "WHERE 1=1" when not null, with no ordering applied.
            String sql = @"
                SELECT A.*
                FROM BPM_UserBatch A WITH(NOLOCK)  
                WHERE 1=1 ";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}

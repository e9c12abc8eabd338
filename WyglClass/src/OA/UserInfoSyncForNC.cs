/*
 * Reads system users page by page from a stored procedure and posts each page to two HTTP
 * endpoints under a configured base address: one takes person records with job info, the other
 * takes operator accounts. Sync returns at once and runs SyncStart on a new thread. SyncStart
 * loops over GetDT, which fills in missing organisation codes and drops rows whose account has
 * non-ASCII characters, then serializes the page twice and posts both payloads. CheckResult and
 * SyncStart share the ISGOON flag to end the loop. Reaching the last page rewrites the stored sync
 * timestamp, which the constructor of a later instance reads as its starting point.
 */
using System;
using System.Collections.Generic;

using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Log;
using System.Data;
using Newtonsoft.Json;
using System.Threading;
using BelleRia;
namespace WyglClass.OA
{
  public class UserInfoSyncForNC
    {
      /// <summary>
      /// Static, so every instance and every background sync thread writes through the same logger.
      /// </summary>
      private static ILogger dbLog = new DBLogger();
      /// <summary>
      /// Static and overwritten by SyncStart, so a page size passed to one instance carries over to
      /// any instance created later in the process; it starts at 300.
      /// </summary>
      private static int PageSize = 300;
      /// <summary>
      /// Both strings are loaded once in the constructor; changing the stored parameters afterwards
      /// does not affect an existing instance.
      /// </summary>
      private string baseUrl = "";
      private string LastSyncDateTime = "";
      /// <summary>
      /// Loop flag for SyncStart. It starts true, and the code here only ever sets it to false, so
      /// each instance runs the paging loop at most once.
      /// </summary>
      private bool ISGOON = true;
      public UserInfoSyncForNC()
      {
          this.baseUrl = new SystemParamValue().getParamValue("30320002", "1");
          // Read from the same parameter type and value ID that UpdateSyncTime writes, and passed
          // unchanged to the stored procedure as @LastSyncDateTime.
          LastSyncDateTime = new SystemParamValue().getParamValue("30320002","4").Trim();//上次同步时间
      }
      public void Sync()
      {
          // Parameterless entry point; it uses pages of 10 rows.
          Sync(10);
      }
      /// <summary>
      /// The caller gets no result and sees no exception; the only trace of a failure is the log
      /// message written from the thread.
      /// </summary>
      public void Sync(int Num)
      {  
          Thread th = null;
          ThreadStart ts = delegate()
          {
              try
              {
                  SyncStart(Num);
              }
              catch (Exception ex)
              {
                  // A failure while logging is swallowed too, so no exception escapes the thread
                  // delegate; in .NET an unhandled exception on a thread ends the whole process.
                  try
                  {
                      dbLog.LogMessage("NC同步异常:" + ex.ToString());
                  }
                  catch (Exception)
                  {
                  }
              }
          };
          th = new Thread(ts);
           th.Start();
      }
      public void SyncStart(int Num)
      {
             // A value below 1 keeps the current static size, for example 300 on first use or
             // whatever an earlier call set.
             PageSize = Num < 1 ? PageSize : Num;
			 
             long totalCount = 0;

             // Sent to GetDT starting at 0 and incremented after each fetch, so the progress text
             // shows pages numbered from 1.
             int PageNum=0;
             int TotalPageNum=1;
             DataTable NCdt = new DataTable();
             string SignStr = string.Empty;
              while (ISGOON)
              {
                  NCdt = GetDT(PageSize, PageNum, out totalCount);
					
                  PageNum++;
                  // Recomputed from every page's count. For example, with 25 rows and PageSize 10
                  // this gives 3, and the loop stops after the third fetch. With 0 rows it gives
                  // 0, so a single empty fetch ends the loop and still updates the sync time.
                  TotalPageNum = (int)Math.Ceiling(totalCount * 1.0 / PageSize);

                  SignStr = PageNum.ToString() + "/" + TotalPageNum.ToString() + ";共" + totalCount + "条;" + "每次同步:" + PageSize + "条";
				  
                  // An empty page posts nothing, but it still counts toward PageNum.
                  if (NCdt.Rows.Count > 0)
                  {
                      // The user post runs before the operator post. If the first response stops
                      // the loop, the operator post for this page still runs, and the loop ends
                      // afterwards.
                      SyncUser(NCdt, SignStr);
                      SyncOperator(NCdt, SignStr);
                  }


                  // The timestamp is only written when all pages have been read. If CheckResult
                  // ends the loop early, the old timestamp stays, and the next run starts from the
                  // same point.
                  if (PageNum >= TotalPageNum)
                  {
                      ISGOON = false;

                      UpdateSyncTime();
                  }
				
              }


      }

      public void SyncUser(System.Data.DataTable dt, string SignStr)
      {

          string NCresult;
          string JsonStr = GetUserInfoJson(dt);
          // Sends the person payload to the /AddPsndocInfo path. DoPost's return text is used only
          // for logging and CheckResult.
          NCresult = DoHttpPost.DoPost(JsonStr, this.baseUrl + "/AddPsndocInfo");
          // The full request and response go to the database logger. AddLog keeps a shorter copy
          // in the operation log.
          dbLog.LogMessage("NC人员信息同步（" + SignStr + "),请求地址:" + this.baseUrl + "/AddPsndocInfo" + "请求内容:" + JsonStr + " 请求结果:" + NCresult);
          AddLog("NC人员信息同步结果(" + SignStr + "):" + NCresult);

          CheckResult(NCresult);
      }
      public void SyncOperator(System.Data.DataTable dt, string SignStr)
      {

          string NCresult;
          string OperatorJson = GetOperatorJson(dt);
          // Same flow as SyncUser, but it sends the operator payload to /AddUserInfo.
          NCresult = DoHttpPost.DoPost(OperatorJson, this.baseUrl + "/AddUserInfo");
          dbLog.LogMessage("NC用户信息同步(" + SignStr + "),请求地址:" + this.baseUrl + "/AddUserInfo" + "请求内容:" + OperatorJson + "请求结果:" + NCresult);
          AddLog("NC用户信息同步结果(" + SignStr + "):" + NCresult);

          CheckResult(NCresult);
      }

      /// <summary>
      /// Keeps the loop going only if the response parses as a JSON object with a "result" value
      /// other than "1". A "1", a missing key (whose ToString on null throws), or text that is not
      /// JSON all clear ISGOON.
      /// </summary>
      public void CheckResult(string ResponseStr)
       {
           try
           {
               var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(ResponseStr);
               if (jsonObj["result"].ToString() == "1")
               {
                  
                     ISGOON=false;
               }
           }
           catch (Exception)
           { 
               ISGOON=false;//终止同步
           }
       
       }

      /// <summary>
      /// The procedure must return two result sets: a single count cell first, then the rows of the
      /// requested page. PageNum is passed exactly as SyncStart counts it, from 0 upward.
      /// </summary>
      public System.Data.DataTable GetDT(int PageSize, int PageNum,out long totalCount)
      {
          DataSet ds = new DataSet();
          ParameterList pl = new ParameterList();
          
          pl.addParameter("@LastSyncDateTime", LastSyncDateTime);
          pl.addParameter("@pageSize", SqlDbType.BigInt, 0, PageSize);
          pl.addParameter("@pageNo", SqlDbType.BigInt, 0, PageNum);
          DataSource.RunProc("Proc_NCSync_SystemUsers",pl, ds);
          totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
          return DealDT(ds.Tables[1]);
      }

      /// <summary>
      /// Walks the rows from the last to the first, so RemoveAt only shifts rows that have already
      /// been visited.
      /// </summary>
      public DataTable DealDT(DataTable dt)
      {
          for (int i = dt.Rows.Count - 1; i >= 0; i--)
          {
              if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["CW_Code"])))
              {
                  // When either code is empty, it is filled from the same GetCompanyCode(0, ID)
                  // call, so both columns can end up holding the same value.
                  dt.Rows[i]["CW_Code"] = Charge.ExportUFIDAForWygl.GetCompanyCode(0, PublicFuction.CNullToInt64(dt.Rows[i]["ID"]));
              }

              if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["CW_CompanyCode"])))
              {
                  dt.Rows[i]["CW_CompanyCode"] = Charge.ExportUFIDAForWygl.GetCompanyCode(0, PublicFuction.CNullToInt64(dt.Rows[i]["ID"]));
              }

              string str = PublicFuction.CNullToStr(dt.Rows[i]["Account"]);
              for (int j = 0; j < str.Length; j++)
              {
                  // Any character above code 127 drops the row, for example an account containing
                  // one accented letter. The break is needed because the row no longer exists.
                  // Dropped rows still count in the procedure's total, so a page can send fewer
                  // rows than PageSize.
                  if ((int)str[j] > 127)    //有中文
                  {
                      dt.Rows.RemoveAt(i);
                      break;
                  }
              }

           }

          return dt;
      }
      public string GetUserInfoJson(System.Data.DataTable dt)
      {

          List<UserInfoEntity> UserInfoEntityList = new List<UserInfoEntity>();
          string PsnType = "";
          //psntype (02-临时:01-正式)
          string org_code = "";
          string dept_code = "";
          foreach (System.Data.DataRow dr in dt.Rows)
          {
              // Each row becomes one person with exactly one job entry. Its enableState is "0"
              // when UserStatus is 3 and "2" otherwise.
              UserInfoEntity UserInfoEntity = new UserInfoEntity();
              List<JobsInfoEntity> JobsInfoEntities = new List<JobsInfoEntity>();
              JobsInfoEntity JobsInfoEntity = new JobsInfoEntity();
              // An IsDifficulty of 1 maps to "02". A 2, any other value, or null maps to "01".
              switch (PublicFuction.CNullToInt(dr["IsDifficulty"]))
              {
                  case 1: PsnType = "02"; break;//是
                  case 2: PsnType = "01"; break;//否
                  default: PsnType = "01"; break;
              }

            

              org_code = PublicFuction.CNullToStr(dr["CW_CompanyCode"]);//管理处编码
              dept_code = PublicFuction.CNullToStr(dr["CW_Code"]);//部门编码
              
              UserInfoEntity.psnid = PublicFuction.CNullToStr(dr["UserID"]);
              UserInfoEntity.code = PublicFuction.CNullToStr(dr["Account"]);
              UserInfoEntity.org_code = org_code;
              UserInfoEntity.name = PublicFuction.CNullToStr(dr["UserName"]);

              //UserStatus 3.离职 0
              UserInfoEntity.enableState = PublicFuction.CNullToInt(dr["UserStatus"]) == 3 ? "0" : "2";

              UserInfoEntity.joblevel = PublicFuction.CNullToStr(dr["joblevel"]);
              UserInfoEntity.pk_job = PublicFuction.CNullToStr(dr["Business"]);//部门岗位
              
              JobsInfoEntity.psn_type = PsnType;
              JobsInfoEntity.group_code = "001";
              JobsInfoEntity.psn_code = PublicFuction.CNullToStr(dr["UserID"]);
              JobsInfoEntity.org_code = org_code;
              JobsInfoEntity.dept_code = dept_code;
              JobsInfoEntity.indutydate = PublicFuction.CNullToDateString(dr["Workdate"]);
              JobsInfoEntity.post_code = "sscjs";//岗位编码
              JobsInfoEntity.isMainJob = "Y";
              JobsInfoEntities.Add(JobsInfoEntity);
              UserInfoEntity.jobinfos = JobsInfoEntities;

              UserInfoEntityList.Add(UserInfoEntity);
          }

          // Json.NET writes public fields under their own names, so the entity field names below
          // are the JSON keys the endpoint receives.
          return JsonConvert.SerializeObject(UserInfoEntityList);
      
      }

      public string GetOperatorJson(System.Data.DataTable dt)
      { 

          List<OperatorInfoEntity> OperatorInfoEntityList = new List<OperatorInfoEntity>();
          foreach (System.Data.DataRow dr in dt.Rows)
          {
              OperatorInfoEntity OperatorInfoEntity = new OperatorInfoEntity();

              OperatorInfoEntity.userid = PublicFuction.CNullToStr(dr["UserID"]);
              OperatorInfoEntity.user_name = PublicFuction.CNullToStr(dr["UserName"]);
              OperatorInfoEntity.user_code = PublicFuction.CNullToStr(dr["Account"]);
              OperatorInfoEntity.org_code = PublicFuction.CNullToStr(dr["CW_CompanyCode"]);
              // base_doc carries the account, the same value as user_code.
              OperatorInfoEntity.base_doc = PublicFuction.CNullToStr(dr["Account"]);

              //UserStatus 3.离职 0
              OperatorInfoEntity.enableState = PublicFuction.CNullToInt(dr["UserStatus"]) == 3 ? "0" : "2";

              OperatorInfoEntityList.Add(OperatorInfoEntity);
          }
          return JsonConvert.SerializeObject(OperatorInfoEntityList);

      }
      public class UserInfoEntity
      {
          public string psnid;//主键
          public string code;
          public string org_code;
          public string name;
          public string enableState;
          public string pk_job;
          public string joblevel;
          public List<JobsInfoEntity> jobinfos;
      }
      public class JobsInfoEntity
      {
          public string group_code;//集团编码
          public string psn_code;//人员编码
          public string org_code;//项目编码
          public string dept_code;//部门编码
          public string post_code;//岗位编码
          public string indutydate;//从岗日期
          public string psn_type;//人员类型
          public string isMainJob;//是否是主责
      }

      public class OperatorInfoEntity
      { 
        // 人员主键
	    // 姓名
	    // 账号编码
	    // 组织编码
        // 基本信息索引
        // 是否有效   
          
          public string userid;
          public string user_name;
          public string user_code;
          public string org_code;
          public string base_doc;
          public string enableState;
      }
      /// <summary>
      /// 记录同步日志
      /// </summary>
      /// <param name="msg"></param>
      static void AddLog(string msg)
      {
          // A long message keeps its first 700 characters followed by "....".
          if (msg.Length > 700)
          {
              msg = msg.Substring(0,700) + "....";
          }
          string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
          ParameterList pl = new ParameterList();
          // Every log row is recorded under user ID 1, with an empty IP address and type 0.
          pl.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
          pl.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
          DataSource.Execute(sql, pl);
      }

       /// <summary>
       /// 存储配置同步时间
       /// </summary>
      static void UpdateSyncTime()
      {
          // Stores the current local time into the parameter that the constructor reads as
          // LastSyncDateTime.
          string sql = "update System_ParamValue set ParamValue='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss")+ "' where ParamTypeID='30320002' and ParamValueID=4";
          DataSource.Execute(sql, null);
      }
    }
}

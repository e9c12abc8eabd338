/*
 * When a news-release approval task finishes, this code reads the task's form row and creates a
 * news record through Resource.Add, together with a separate Hashtable of view rights.
 * DoCustomBusiness acts only when IsFinished is '1' and turns a false DoRelease result or any
 * exception into an NSBPMException. DoRelease maps the form columns to news fields and derives
 * several 0/1 flags from which digits appear in the position and attribute columns. It records its
 * start, its completion or its error message through AddLog in the operation log table.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.BPMWorkFlow;
using HumanResourceLib.Recruitting;

namespace PrideNex.Process.OA
{
    /// <summary>
    /// 新闻发布（签报）流程，审批完成后，生成一条新闻公告记录
    /// </summary>
    public class NewsRelease : CustomBPMHandler
    {
        public NewsRelease()
        {
            this.processName = "新闻发布审批流程-城市公司";
        }
        public NewsRelease(int taskid)
            : base(taskid)
        {
            this.processName = "新闻发布审批流程-城市公司";
        }
        public NewsRelease(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "新闻发布审批流程-城市公司";
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // Only a finished task publishes news; every other call returns an empty string.
            if (IsFinished == "1")
            {
                try
                {
                    string msg = "";
                    bool result = DoRelease(out msg);
                    if (!result)
                    {
                        //抛一个异常之后会还原当前任务表处理人
                        throw new NSBPMException(msg);
                    }
                }
                catch (Exception ex)
                {
                    //抛一个异常之后会还原当前任务表处理人
                    throw new NSBPMException(ex.Message);
                }
            }
            return "";
        }

        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            return true;
        }
                
        /// <summary>
        /// Returns true on success. On any failure it logs the error and returns false with msg set
        /// to the exception message; otherwise msg keeps its success text.
        /// </summary>
        public bool DoRelease(out string msg)
        {
            AddLog("新闻发布业务流程开始");
            string Sql = string.Empty;
            string hrDBName = string.Empty;
            // The form table is read from the database whose name this system parameter holds.
            hrDBName = new SystemParamValue().getParamValue("100801", "2");
            msg = "操作成功";
            Sql = "SELECT TOP 1 [TaskID],[Title],[Department],[DepartmentFullName],[DraftPerson],[DraftAccount],[DraftUserID],[CreateDate],[发布标题],[发布位置],[滚动天数],[属性设置],[置顶天数],[显示天数],[发布栏目],[是否禁止评论],[发布日期],[生效日期],[有效天数],[添加附件],[电脑端显示图片],[浏览权限],[浏览人],[新闻内容],[BrowseU_Account],[BrowseD_Dep],[BrowseD_DepFullName]" +
                      "FROM " + hrDBName + ".[dbo].[BPM_ELRALOR_新闻发布流程城市公司] where TaskID=" + base.TaskID;
            try
            {
                DataSet ds = new DataSet();
                ReturnCode rc = new ReturnCode();
                rc = DataSource.Query(Sql, ds);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                // Rows[0] throws when the task has no form row, and the catch logs that and
                // returns it as msg.
                DataRow dr = ds.Tables[0].Rows[0];
                //插入新闻
                Hashtable hashList = new Hashtable();
                hashList.Add("TypeID", 1); //公司新闻
                // KindID is passed as a string, while LimitDay, NewLastDays and ScrollDays are
                // passed as ints.
                hashList.Add("KindID", PublicFuction.CNullToStr(dr["发布栏目"]));
                hashList.Add("Title", PublicFuction.CNullToStr(dr["发布标题"]));
                hashList.Add("Content",PublicFuction.CNullToStr(dr["新闻内容"]));
                hashList.Add("CreateBy", new SystemUsers().GetUserIdsByAccount(PublicFuction.CNullToStr(dr["DraftAccount"])));    
                hashList.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                hashList.Add("PublicDate", PublicFuction.CNullToStr(dr["发布日期"]));
                hashList.Add("StartDate", PublicFuction.CNullToStr(dr["生效日期"]));
                hashList.Add("LimitDay", PublicFuction.CNullToInt(dr["有效天数"]));
                hashList.Add("FromBy", PublicFuction.CNullToStr(dr["Department"]));
                hashList.Add("Hits", 0);
                hashList.Add("FileId", PublicFuction.CNullToInt64(dr["添加附件"]));
                hashList.Add("ImgFileID",PublicFuction.CNullToInt64(dr["电脑端显示图片"]));
                // 发布位置 and 属性设置 are read as strings of digit codes, and each flag is '1' when its
                // digit appears anywhere. For example, position '1,3' sets IsScroll and IsHomePic,
                // and attributes '12' set TopPoint and IsBoldRed.
                hashList.Add("IsScroll", PublicFuction.CNullToStr(dr["发布位置"]).IndexOf('1') > -1 ? "1" : "0");
                hashList.Add("IsNew", PublicFuction.CNullToStr(dr["属性设置"]).IndexOf('3') > -1 ? "1" : "0");
                hashList.Add("IsBoldRed", PublicFuction.CNullToStr(dr["属性设置"]).IndexOf('2') > -1 ? "1" : "0");
                hashList.Add("NewLastDays", PublicFuction.CNullToInt(dr["显示天数"]));
                hashList.Add("TopPoint", PublicFuction.CNullToStr(dr["属性设置"]).IndexOf('1') > -1 ? "1" : "0");
                hashList.Add("IsHomePic", PublicFuction.CNullToStr(dr["发布位置"]).IndexOf('3') > -1 ? "1" : "0");
                hashList.Add("IsBar", PublicFuction.CNullToStr(dr["发布位置"]).IndexOf('4') > -1 ? "1" : "0");
                hashList.Add("IsHomeText", PublicFuction.CNullToStr(dr["发布位置"]).IndexOf('2') > -1 ? "1" : "0");
                hashList.Add("IsComment", PublicFuction.CNullToInt(dr["是否禁止评论"]));
                hashList.Add("ScrollDays", PublicFuction.CNullToInt(dr["滚动天数"]));                
                hashList.Add("State", "2");
                // IsPush follows the same digit 4 as IsBar but is added as an int, not a string.
                if (PublicFuction.CNullToStr(dr["发布位置"]).IndexOf('4') > -1)
                {
                    hashList.Add("IsPush", 1);
                }
                else
                {
                    hashList.Add("IsPush", 0);
                }
                // TopDays is added only when digit 1 appears in 属性设置, so news that is not pinned
                // sends no TopDays key.
                if (PublicFuction.CNullToStr(dr["属性设置"]).IndexOf('1') > -1)
                {
                    hashList.Add("TopDays", PublicFuction.CNullToInt(dr["置顶天数"]));
                }
                Hashtable hashAuthority = new Hashtable();
                // PowerType is the raw view-right value, and PowerUser depends on it: 0 for '0',
                // user IDs resolved from BrowseU_Account for '1', and the department name for '2'.
                // Any other value adds no PowerUser key.
                hashAuthority.Add("PowerType", PublicFuction.CNullToStr(dr["浏览权限"]));
                switch (PublicFuction.CNullToStr(dr["浏览权限"]))
                {
                    case "0":
                        hashAuthority.Add("PowerUser", 0);
                        break;
                    case "1":
                        hashAuthority.Add("PowerUser", new SystemUsers().GetUserIdsByAccount(PublicFuction.CNullToStr(dr["BrowseU_Account"])));
                        break;
                    case "2":
                        // BrowseD_DepFullName holds the department name for view right "2".
                        hashAuthority.Add("PowerUser", PublicFuction.CNullToStr(dr["BrowseD_DepFullName"]));
                        break;
                }
                long newsID = 0;
                new Resource().Add(hashList,hashAuthority,out newsID);

                AddLog("新闻发布完成");
                
            }
            catch (Exception ex)
            {
                AddLog("新闻发布错误信息:" + ex.Message);
                msg = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes msg as Summary, a VarChar parameter of size 500, together with the current user
        /// ID, the database's GETDATE() time, an empty IP and type 0.
        /// </summary>
        private static void AddLog(string msg)
        {
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Summary", System.Data.SqlDbType.VarChar, 500, msg);
            DataSource.Execute(sql, pl);
        }
    }
}

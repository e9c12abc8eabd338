/*
 * Loads and saves satisfaction surveys attached to service requests. GetInvest selects the
 * questions configured for a precinct and service type and turns them into QuestionEntity objects.
 * It joins their IDs into one list and passes that list to SetAnswer for the possible answers and
 * to SetAnswerResult for answers already saved under the business ID. Each of these runs one query
 * for all questions, then splits the rows per question in memory with DataTable.Select. InvestSave
 * writes a filled survey back by replacing all earlier results for the same business ID.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections.Generic;

using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务调查功能
    /// </summary>
    public class ServiceInvest : BusinessBase
    {
        /// <summary>
        /// 初始
        /// </summary>
        public ServiceInvest()
            : base("CRM_InvestPlan")
        { 
        }

        /// <summary>
        /// 问题答案
        /// </summary>
        /// <param name="e">问题实体</param>
        /// <param name="dt">问题数据源</param>
        /// <returns>问题答案实体</returns>
        public List<QuestionAnswerEntity> SetAnswer(QuestionEntity e, DataTable dt)
        {
            // The filter expression compares QuestionID with the question's ID. When nothing
            // matches, the list is built from an empty array.
            DataRow[] Drs = dt.Select(string.Format("QuestionID={0}", e.ID));
            List<QuestionAnswerEntity> ls = new NSList<QuestionAnswerEntity>(Drs);
            return ls;
        }

        /// <summary>
        /// 获取服务满意度调查Code,Name
        /// </summary>
        /// <param name="e">调查主实体</param>
        /// <param name="QuestionID">问题ID[,]</param>
        public void SetAnswer(ref ServiceInvestEntity e, string QuestionID)
        {
            // The ID list goes into the SQL text as is. A null or empty list becomes 0, which
            // keeps IN() valid and matches only answers of a question with ID 0.
            string sql = string.Format(@"
Select 
A.*
From CRM_InvestAnswer A   WITH(NOLOCK) 
Where A.QuestionID IN({0})
", string.IsNullOrEmpty(QuestionID) ? "0" : QuestionID);
            DataTable Dt = new DataTable();

            DataSource.Query(sql, null, Dt);
            // Every question gets its Answer list replaced, including questions with no matching
            // rows.
            for (int i = 0, j = e.Question.Count; i < j; i++)
            {
                e.Question[i].Answer = SetAnswer(e.Question[i], Dt);
            }

        }
        /// <summary>
        /// 保存服务满意度调查结果
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode InvestSave(ServiceInvestEntity e)
        {
            ParameterList Parameters = new ParameterList();
            StringBuilder sbUpdate = new StringBuilder();
            // The delete runs first in the same batch, so saving twice for one business ID leaves
            // only the latest answers, not duplicates. With no questions, the batch only deletes.
            sbUpdate.AppendLine(@"
Delete CRM_InvestResult Where RID=@BusinessID
");
            for (int i = 0, j = e.Question.Count; i < j; i++)
            {
                QuestionEntity q = e.Question[i];
                // Question and answer IDs are formatted into the text, while each answer value
                // gets its own numbered parameter. With two questions the batch uses @AnswerValue0
                // and @AnswerValue1, and every row stores the current user in RowID.
                sbUpdate.AppendLine(string.Format(@"Insert Into CRM_InvestResult(
RowID,
QuestionID,
AnswerID,
AnswerValue,
OpDate,
RID)Values(@UserID,{0},{1},@AnswerValue{2},GetDate(),@BusinessID)
", q.ID, q.AnswerID, i));
                // Formatting a null AnswerValue with {0} yields an empty string, so null answers
                // are stored as ''.
                Parameters.addParameter("@AnswerValue" + i, SqlDbType.VarChar, 0, string.Format("{0}", q.AnswerValue));
            }
            

            Parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            Parameters.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            return BelleRia.DataSource.Execute(sbUpdate.ToString(), Parameters);
        }

        /// <summary>
        /// 问题答案结果
        /// </summary>
        /// <param name="e">问题实体</param>
        /// <param name="dt">问题数据源</param>
        /// <returns>问题答案结果</returns>
        public List<QuestionAnswerResultEntity> SetAnswerResult(QuestionEntity e, DataTable dt)
        {
            DataRow[] Drs = dt.Select(string.Format("QuestionID={0}", e.ID));
            List<QuestionAnswerResultEntity> ls = new NSList<QuestionAnswerResultEntity>(Drs);
            return ls;
        }

        /// <summary>
        /// 保存结果
        /// </summary>
        /// <param name="e">调查主实体</param>
        /// <param name="QuestionID">问题Id,用,相隔</param>
        public void SetAnswerResult(ref ServiceInvestEntity e, string QuestionID)
        {
            // Restricting RID to the current business ID keeps results saved for other requests
            // out of this survey.
            string sql = string.Format(@"
Select 
A.ID,
A.RowID As UserID,
A.QuestionID,
A.AnswerID,
A.AnswerValue,
A.AnswerString,
A.RID As BusinessID
From CRM_InvestResult A   WITH(NOLOCK) 
Where A.QuestionID IN({0})
And A.RID=@BusinessID
", string.IsNullOrEmpty(QuestionID) ? "0" : QuestionID);
            DataTable Dt = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            DataSource.Query(sql, Parameters, Dt);
            for (int i = 0, j = e.Question.Count; i < j; i++)
            {
                e.Question[i].AnswerResult = SetAnswerResult(e.Question[i], Dt);
            }

        }
        /// <summary>
        /// 获取服务满意度调查
        /// </summary>
        /// <param name="BusinessID">服务前端用户</param>
        /// <param name="PrecinctID">楼盘ID</param>
        /// <param name="ServiceTypeID">服务请求类型ID</param>
        /// <returns>调查主实体</returns>
        public ServiceInvestEntity GetInvest(long BusinessID, long PrecinctID, long ServiceTypeID)
        {
            // Questions come back ordered by QuestionOrder, then ID, and that becomes the order of
            // e.Question. The left joins keep a survey row even when no question, group or item
            // matches.
            string sql = @"
Select 
A.PrecinctID,
A.ServiceTypeID,
I.InvestID,
Q.*
From SR_FeedbackSurvey A  WITH(NOLOCK) 
Left Join CRM_InvestQuestion Q   WITH(NOLOCK) On A.InvestQuestionID=Q.ID
Left Join CRM_InvestQuestionGroup G   WITH(NOLOCK) On Q.QuestionGroupID=G.ID
Left Join CRM_InvestItem I   WITH(NOLOCK) On G.InvestItemID=I.ID
Where A.PrecinctID=@PrecinctID And A.ServiceTypeID=@ServiceTypeID
Order By Q.QuestionOrder,Q.ID
";
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            Parameters.addParameter("@ServiceTypeID", SqlDbType.BigInt, 0, ServiceTypeID);
            DataTable Dt = new DataTable();
            DataSource.Query(sql, Parameters, Dt);
            ServiceInvestEntity e = new ServiceInvestEntity();
            NSList<QuestionEntity> ls = new NSList<QuestionEntity>(Dt);
            e.Question = ls;
            e.PrecinctID = PrecinctID;
            e.ServiceTypeID = ServiceTypeID;
            e.BusinessID = BusinessID;
            e.Question = ls;
            // Joins the ID column of the question rows into the list used by both IN clauses. Both
            // loaders below need e.Question to be set already.
            string s = PublicFunction.Table2Str(Dt, "ID");

            SetAnswer(ref e, s);
            SetAnswerResult(ref e, s);
            return e;
        }
    }
}

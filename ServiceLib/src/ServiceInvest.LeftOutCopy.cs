/*
 * Loads and saves a satisfaction survey for one business record. GetInvest reads the questions
 * configured for a precinct and service type, then fills in each question's answer options and its
 * saved results. Each of those uses one query for all questions, whose rows are then split per
 * question in memory. InvestSave replaces every stored result of the business record in a single
 * batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using ServiceLib.Entity;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;

///<summary>
///服务单
///</summary>
namespace ServiceLib
{
    /// <summary>
    /// 参与服务满意度调查题目
    /// </summary>
    public class ServiceInvest : BusinessBase
    {
        public ServiceInvest()
            : base("CRM_InvestPlan")
        { }

        /// <summary>
        /// 得到问卷答案
        /// </summary>
        public List<QuestionAnswerEntity> SetAnswer(QuestionEntity Question, DataTable dt)
        {
            // Selects, from the rows already loaded for all questions, the rows whose QuestionID
            // equals this question's ID. For example, ID 7 gives the filter "QuestionID=7".
            DataRow[] drow = dt.Select(string.Format("QuestionID={0}",Question.ID));
            List<QuestionAnswerEntity> result = new NSList<QuestionAnswerEntity>(drow);
            return result;
        }
        /// <summary>
        /// 得到问卷答案
        /// </summary>
        public void SetAnswer(ref ServiceInvestEntity Entity, string QuestionID)
        {
            // QuestionID is a comma-separated ID list placed inside IN(). An empty list becomes
            // "0", so the SQL stays valid as IN(0).
            string StrSql = string.Format(@"
Select 
A.*
From CRM_InvestAnswer A   WITH(NOLOCK) 
Where A.QuestionID IN({0})
", !string.IsNullOrEmpty(QuestionID) ? QuestionID : "0");
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);
            // One query serves all questions, and each question then receives its own filtered
            // answer list.
            for (int i = 0, c = Entity.Question.Count; i < c; i++)
            {
                Entity.Question[i].Answer = SetAnswer(Entity.Question[i], dt);
            }
        }
        public ReturnCode InvestSave(ServiceInvestEntity Entity)
        {
            StringBuilder sb = new StringBuilder();
            // The delete comes first in the same batch, so saving replaces the earlier results of
            // this business record instead of adding to them.
            sb.AppendLine(@"
Delete CRM_InvestResult Where RID=@BusinessID
");
            ParameterList Parameters = new ParameterList();
            for (int i = 0, c = Entity.Question.Count; i < c; i++)
            {
                QuestionEntity Question = Entity.Question[i];
                // Question and answer IDs are formatted into the SQL text. Each answer value gets
                // its own numbered parameter, for example @AnswerValue0 and @AnswerValue1. RowID
                // stores the logged-in user's ID.
                sb.AppendLine(string.Format(@"Insert Into CRM_InvestResult(
RowID,
QuestionID,
AnswerID,
AnswerValue,
OpDate,
RID)Values(@UserID,{0},{1},@AnswerValue{2},GetDate(),@BusinessID)
", Question.ID, Question.AnswerID, i));
                // Formatting with "{0}" turns a null AnswerValue into an empty string before
                // binding.
                Parameters.addParameter("@AnswerValue" + i, string.Format("{0}", Question.AnswerValue));
            }
            Parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            Parameters.addParameter("@BusinessID", SqlDbType.BigInt, 0, Entity.BusinessID);
            return DataSource.Execute(sb.ToString(), Parameters);
        }
        /// <summary>
        /// 得到结果
        /// </summary>
        public List<QuestionAnswerResultEntity> SetAnswerResult(QuestionEntity Question, DataTable dt)
        {
            DataRow[] drow = dt.Select(string.Format("QuestionID={0}", Question.ID));
            List<QuestionAnswerResultEntity> result = new NSList<QuestionAnswerResultEntity>(drow);
            return result;
        }
        /// <summary>
        /// 得到结果
        /// </summary>
        public void SetAnswerResult(ref ServiceInvestEntity Entity, string QuestionID)
        {
            // RowID is returned as UserID and RID as BusinessID, and only the results of this
            // business record are read.
            string StrSql = string.Format(@"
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
", !string.IsNullOrEmpty(QuestionID) ? QuestionID : "0");
            DataTable dt = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@BusinessID", SqlDbType.BigInt, 0, Entity.BusinessID);
            DataSource.Query(StrSql, Parameters, dt);
            for (int i = 0, c = Entity.Question.Count; i < c; i++)
            {
                Entity.Question[i].AnswerResult = SetAnswerResult(Entity.Question[i], dt);
            }
        }
        /// <summary>
        /// 读取问卷
        /// </summary>
        public ServiceInvestEntity GetInvest(long BusinessID, long PrecinctID, long ServiceTypeID)
        {

            // Questions are matched by precinct and service type and ordered by QuestionOrder,
            // then ID. The left joins keep a survey row even when its question, group or item is
            // missing.
            string StrSql = @"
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
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, Parameters, dt);
            ServiceInvestEntity Entity = new ServiceInvestEntity();
            NSList<QuestionEntity> Question = new NSList<QuestionEntity>(dt);
            Entity.Question = Question;
            Entity.PrecinctID = PrecinctID;
            Entity.ServiceTypeID = ServiceTypeID;
            Entity.BusinessID = BusinessID;
            Entity.Question = Question;
            // The ID column of the question rows is joined into the text used by both IN filters
            // below.
            string QuestionID = PublicFunction.Table2Str(dt, "ID");
            // Entity.Question must already be set, because both loaders iterate over it to attach
            // answers and then results.
            SetAnswer(ref Entity, QuestionID);
            SetAnswerResult(ref Entity, QuestionID);
            return Entity;
        }
    }
}

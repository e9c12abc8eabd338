/*
 * Records one user's response to a question within a service business, holding the chosen option
 * key and any free text as plain properties.
 */
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class QuestionAnswerResultEntity : NSEntityBase
    {
        private long _questionID;
        /// <summary>
        /// 外键=Question.ID
        /// </summary>
        public long QuestionID
        {
            get { return _questionID; }
            set { _questionID = value; }
        }

        private long _userID;
        /// <summary>
        /// 作答者
        /// </summary>
        public long UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        private long _businessID;
        /// <summary>
        /// 所属业务 =ServiceBusiness.ID
        /// </summary>
        public long BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        /// <summary>
        /// Defaults to 0 and is not linked to AnswerValue, so a free-text response can leave this
        /// at 0 and a choice response can leave AnswerValue null.
        /// </summary>
        private long _answerID;
        /// <summary>
        /// QuestionAnswer.ID 选中的AnswerID
        /// </summary>
        public long AnswerID
        {
            get { return _answerID; }
            set { _answerID = value; }
        }

        private string _answerValue;
        /// <summary>
        /// 主观题填写内容
        /// </summary>
        public string AnswerValue
        {
            get { return _answerValue; }
            set { _answerValue = value; }
        }

        /// <summary>
        /// A further string besides AnswerValue, with no logic tying the two; both start null.
        /// </summary>
        private string _answerString;
        /// <summary>
        /// 保留文本
        /// </summary>
        public string AnswerString
        {
            get { return _answerString; }
            set { _answerString = value; }
        }


    }
}

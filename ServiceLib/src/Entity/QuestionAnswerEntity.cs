/*
 * Describes one answer option of a question: its question key, answer type and subtype codes,
 * order, text and image, as plain properties with no validation.
 */
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class QuestionAnswerEntity : NSEntityBase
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

        private int _answerType;
        /// <summary>
        /// 问题类型 1选择题 2开放性选择题 3主观题
        /// </summary>
        public int AnswerType
        {
            get { return _answerType; }
            set { _answerType = value; }
        }

        /// <summary>
        /// The order is held as a string, so if options are sorted on it as text, "10" comes before
        /// "2".
        /// </summary>
        private string _answerOrder;
        /// <summary>
        /// 执行顺序 1,2,3,4
        /// </summary>
        public string AnswerOrder
        {
            get { return _answerOrder; }
            set { _answerOrder = value; }
        }

        private string _answerName;
        /// <summary>
        /// 答案内容
        /// </summary>
        public string AnswerName
        {
            get { return _answerName; }
            set { _answerName = value; }
        }

        private string _answerImage;
        /// <summary>
        /// 问题配图
        /// </summary>
        public string AnswerImage
        {
            get { return _answerImage; }
            set { _answerImage = value; }
        }

        /// <summary>
        /// Independent of AnswerType: nothing here ties a subtype to a particular answer type, and
        /// the default 0 lies outside the documented 1 to 3 range.
        /// </summary>
        private int _answerSonType;
        /// <summary>
        /// 答案子类型 1.是 2.否 3.不确定
        /// </summary>
        public int AnswerSonType
        {
            get { return _answerSonType; }
            set { _answerSonType = value; }
        }

    }
}

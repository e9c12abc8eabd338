/*
 * Describes one survey question together with its answer options, its recorded results and a
 * single answer ID and value. The class only stores these values. Rules such as the required flag,
 * minimum choices, maximum length and validation pattern are kept as data for other code to apply.
 */
namespace ServiceLib.Entity
{
    using System;
    using System.Collections.Generic;
    using BelleRia.Base;

    public class QuestionEntity : NSEntityBase
    {
        #region 构造方法

        /// <summary>
        /// 构造类
        /// </summary>
        public QuestionEntity() { }
        #endregion

        #region Property

        private Int64 _investid = 0;
        /// <summary>
        /// 服务调研表ID
        /// </summary>
        public Int64 InvestID
        {
            get { return _investid; }
            set { _investid = value; }
        }

        private String _questionname = "";
        /// <summary>
        /// 问题名称
        /// </summary>
        public String QuestionName
        {
            get { return _questionname; }
            set { _questionname = value; }
        }

        /// <summary>
        /// Stored as assigned with no range check; its note gives 1 and 0 as the values.
        /// </summary>
        private Int32 _ismainquestion = 0;
        /// <summary>
        /// 是否子问题(1是、0否)
        /// </summary>
        public Int32 IsMainQuestion
        {
            get { return _ismainquestion; }
            set { _ismainquestion = value; }
        }

        /// <summary>
        /// MinAnswerCount concerns the choice kinds, while MaxInputLength and ValidateExpression
        /// concern the text kind, but nothing here ties them to the kind that is set.
        /// </summary>
        private Int32 _questionkind = 0;
        /// <summary>
        /// 0单选题、1多选题、2文本题
        /// </summary>
        public Int32 QuestionKind
        {
            get { return _questionkind; }
            set { _questionkind = value; }
        }

        private Int32 _isgotta = 0;
        /// <summary>
        /// 是否必答题(1是、0否)
        /// </summary>
        public Int32 IsGotta
        {
            get { return _isgotta; }
            set { _isgotta = value; }
        }

        private Int32 _minanswercount = 0;
        /// <summary>
        /// 需要回答的最少选项数
        /// </summary>
        public Int32 MinAnswerCount
        {
            get { return _minanswercount; }
            set { _minanswercount = value; }
        }

        private Int64 _maxinputlength = 0;
        /// <summary>
        /// 文本题输入最大字符数
        /// </summary>
        public Int64 MaxInputLength
        {
            get { return _maxinputlength; }
            set { _maxinputlength = value; }
        }

        /// <summary>
        /// Kept as a plain string with an empty default; no regular expression is built or run
        /// here.
        /// </summary>
        private String _validateexpression = "";
        /// <summary>
        /// 文本题输入校验正则表达式
        /// </summary>
        public String ValidateExpression
        {
            get { return _validateexpression; }
            set { _validateexpression = value; }
        }

        /// <summary>
        /// Defaults to 1, unlike the other flags, so a newly created question counts as shown until
        /// it is set to 0.
        /// </summary>
        private Int32 _isshow = 1;
        /// <summary>
        /// 状态(1显示、0隐藏)
        /// </summary>
        public Int32 IsShow
        {
            get { return _isshow; }
            set { _isshow = value; }
        }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them on a new instance;
        /// the setters accept any list, including null.
        /// </summary>
        private List<QuestionAnswerEntity> _answer = new List<QuestionAnswerEntity>();
        /// <summary>
        /// 答案
        /// </summary>
        public List<QuestionAnswerEntity> Answer
        {
            get { return _answer; }
            set { _answer = value; }
        }

        private List<QuestionAnswerResultEntity> _answerresult = new List<QuestionAnswerResultEntity>();
        /// <summary>
        /// 答案结果
        /// </summary>
        public List<QuestionAnswerResultEntity> AnswerResult
        {
            get { return _answerresult; }
            set { _answerresult = value; }
        }

        /// <summary>
        /// A single answer ID and value kept alongside the lists, holding 0 and an empty string
        /// when no answer is set.
        /// </summary>
        private Int64 _answerid = 0;
        /// <summary>
        /// 应答ID
        /// </summary>
        public Int64 AnswerID
        {
            get { return _answerid; }
            set { _answerid = value; }
        }

        private String _answervalue = "";
        /// <summary>
        /// 应答内容
        /// </summary>
        public String AnswerValue
        {
            get { return _answervalue; }
            set { _answervalue = value; }
        }
        #endregion
    }
}

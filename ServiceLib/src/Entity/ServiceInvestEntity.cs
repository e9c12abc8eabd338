/*
 * Carries one service survey for a business item. The business, management office and service type
 * IDs give the context, InvestID identifies the survey, and Question holds its QuestionEntity
 * items, each with its own answer lists. The class only stores these values, and its IDs default
 * to 0.
 */
namespace ServiceLib.Entity
{
    using System;
    using System.Collections.Generic;
    using BelleRia.Base;

    public class ServiceInvestEntity : NSEntityBase
    {
        #region 构造方法

        /// <summary>
        /// 构造类
        /// </summary>
        public ServiceInvestEntity() { }
        #endregion

        #region Property

        /// <summary>
        /// Its note says this may be a building or a room ID; which of the two it is is not stored
        /// here.
        /// </summary>
        private Int64 _businessid = 0;
        /// <summary>
        /// 业务ID (楼宇ID、房间ID)
        /// </summary>
        public Int64 BusinessID
        {
            get { return _businessid; }
            set { _businessid = value; }
        }

        private Int64 _precinctid = 0;
        /// <summary>
        /// 管理处ID
        /// </summary>
        public Int64 PrecinctID
        {
            get { return _precinctid; }
            set { _precinctid = value; }
        }

        private Int64 _servicetypeid = 0;
        /// <summary>
        /// 服务类别ID
        /// </summary>
        public Int64 ServiceTypeID
        {
            get { return _servicetypeid; }
            set { _servicetypeid = value; }
        }


        private Int64 _investid = 0;
        /// <summary>
        /// 服务调研表ID
        /// </summary>
        public Int64 InvestID
        {
            get { return _investid; }
            set { _investid = value; }
        }
        /// <summary>
        /// Starts as an empty list, so questions can be added right away; assigning replaces the
        /// whole list.
        /// </summary>
        private List<QuestionEntity> _question = new List<QuestionEntity>();
        /// <summary>
        /// 问题
        /// </summary>
        public List<QuestionEntity> Question
        {
            get { return _question; }
            set { _question = value; }
        }
        #endregion
    }
}

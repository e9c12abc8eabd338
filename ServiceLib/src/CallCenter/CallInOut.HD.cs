using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.CallCenter
{
    /// <summary>
    /// 呼叫中心来去电（HollyCRM 电话条 phonebar_HD 调用的成员）
    /// </summary>
    public partial class CallInOut
    {
        /// <summary>
        /// 根据电话号码获取区号或城市，与 CallInOutDCS.GetPhoneCityDCS 同一规则
        /// </summary>
        /// <param name="phone">电话号码</param>
        /// <param name="type">true 返回区号，false 返回城市名</param>
        public string GetPhoneCity(string phone, bool type)
        {
            return new CallInOutDCS().GetPhoneCityDCS(phone, type);
        }

        /// <summary>
        /// 根据CallId修改开始结束时间
        /// </summary>
        /// <param name="CallId">通话Id</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        public ReturnCode EditRecordTimeByCallId(string CallId, string BeginTime, string EndTime)
        {
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@CallId", SqlDbType.VarChar, 100, CallId);
            cmdParams.addParameter("@BeginTime", SqlDbType.VarChar, 100, BeginTime);
            cmdParams.addParameter("@EndTime", SqlDbType.VarChar, 100, EndTime);
            ReturnCode returnCode = DataSource.RunProc("SR_EditCallInOutRecordTime", cmdParams); //执行存储过程
            if (returnCode.Code == -100) returnCode.Summary = "录音id为空";
            return returnCode;
        }
    }
}

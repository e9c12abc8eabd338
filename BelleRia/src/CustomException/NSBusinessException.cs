/*
 * Serializable exception that only passes its message to the base Exception, with no inner
 * exception or extra data.
 */
using System;

namespace BelleRia.CustomException
{
    /// <summary>
    /// 业务异常：业务规则不满足时抛出，消息直接给用户看
    /// </summary>
    [Serializable]
    public class NSBusinessException : Exception
    {
        public NSBusinessException(string message)
            : base(message)
        {
        }
    }
}

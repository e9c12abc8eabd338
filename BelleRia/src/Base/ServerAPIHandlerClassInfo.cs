/*
 * Groups the type that handles a server API call with its handler method and a delegate for that
 * method. The class only stores these three values and does not check that they belong together.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.Services.Protocols;
using System.Web.Script.Serialization;

namespace BelleRia.Base
{
    public class ServerAPIHandlerClassInfo
    {
        /// <summary>
        /// 处理的类类型
        /// </summary>
        private Type classType;
        public Type ClassType { get => classType; set => classType = value; }

        /// <summary>
        /// 处理类的方法
        /// </summary>
        private MethodInfo handleMethod;
        public MethodInfo HandleMethod { get => handleMethod; set => handleMethod = value; }

        /// <summary>
        /// 委托
        /// </summary>
        private Delegate handleMethodDelegate;
        public Delegate HandleMethodDelegate { get => handleMethodDelegate; set => handleMethodDelegate = value; }
    }
}

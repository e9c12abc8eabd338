/*
 * Defines two constructors with empty bodies, so creating an instance, with or without operation
 * details, does nothing.
 */
using System.Web;

namespace BelleRia.Base
{
    public class SysLogger
    {

        #region Method
        /// <summary>
        /// Constructor
        /// </summary>
        public SysLogger()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public SysLogger(string opcode, string message, string userId, string ip)
        {
        }
        #endregion
    }
}

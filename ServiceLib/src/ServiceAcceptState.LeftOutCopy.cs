/*
 * Holds whether a service request can be accepted, and the reason if not.
 */
using BelleRia.Base;

namespace ServiceLib
{
    public class ServiceAcceptState
    {
        public bool IsCanAccept { get; set; }  //是否可受理
        public ECanNotAcceptReason CanNotAcceptReason{ get; set; }
    }
}

/*
 * Holds three service record counts, as held in CustomerInfoEntity.Service. Each count is set on
 * its own, so nothing ensures that AllCount equals ProcessCount plus FinishCount. For example, 10,
 * 4 and 5 can be stored together if that is what the source reports.
 */
using System.Web;
using System.Xml.Serialization;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class ServiceCountEntity : NSEntityBase
    {
        private int _AllCount;

        /// <summary>
        /// 所有服务记录
        /// </summary>
        public int AllCount
        {
            get { return _AllCount; }
            set { _AllCount = value; }
        }

        private int _ProcessCount;

        /// <summary>
        /// 待处理的服务记录
        /// </summary>
        public int ProcessCount
        {
            get { return _ProcessCount; }
            set { _ProcessCount = value; }
        }
        private int _FinishCount;

        /// <summary>
        /// 已经处理的服务记录
        /// </summary>
        public int FinishCount
        {
            get { return _FinishCount; }
            set { _FinishCount = value; }
        }

    }
}

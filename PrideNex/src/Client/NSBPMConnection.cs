/*
 * Subclasses the BPM client connection and adds Open and Close methods whose bodies do nothing.
 */
using BPM.Client;
using BelleRia.Base;
using Newtonsoft.Json.Linq;
using BelleRia;

namespace PrideNex.Client
{
    /// <summary>
    /// 连接BPM
    /// </summary>
    public class NSBPMConnection : BPMConnection
    {
        public void Open()
        {
        }

        public void Close()
        {
        }
    }
}

// Stand-in for the workflow-engine client library BPM.Client (outside product, not available): the connection to the engine server. No engine runs here; opening only marks the connection open.
using System;
using System.Web.UI;

namespace BPM.Client
{
    /// <summary>Where the engine keeps a global object.</summary>
    public enum StoreZoneType
    {
        ProcessStore
    }

    /// <summary>Connection to the workflow engine.</summary>
    public class BPMConnection
    {
        private bool _opened;

        /// <summary>Opens the connection as the signed-in web user.</summary>
        public void WebOpen()
        {
            _opened = true;
        }

        /// <summary>Opens the connection as the user of the page's request.</summary>
        public void WebOpen(Page page)
        {
            _opened = true;
        }

        public void Close()
        {
            _opened = false;
        }

        /// <summary>The last published version of a global object; no engine store here, so version 1.0.</summary>
        public Version GetGlobalObjectLastVersion(StoreZoneType zone, string name)
        {
            return new Version(1, 0);
        }
    }
}

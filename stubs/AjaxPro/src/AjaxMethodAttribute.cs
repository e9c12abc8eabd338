// Stub of AjaxPro.2 (not served): the [AjaxMethod] attribute marking a page method callable through ajaxpro/*.ashx, with the session state it asks for.
using System;

namespace AjaxPro
{
    /// <summary>
    /// Session state an [AjaxMethod] needs while it runs.
    /// </summary>
    public enum HttpSessionStateRequirement
    {
        /// <summary>Session read and written.</summary>
        ReadWrite,
        /// <summary>Session read only.</summary>
        Read,
        /// <summary>Session needed (read and written).</summary>
        Required,
        /// <summary>No session.</summary>
        NotSupported,
        /// <summary>No session (same as NotSupported).</summary>
        None
    }

    /// <summary>
    /// Marks a public method of a page class as callable from the browser through ajaxpro/{type},{assembly}.ashx.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class AjaxMethodAttribute : Attribute
    {
        // As AjaxPro: a method that names no requirement gets the session read and written
        // (web.config sets no ajaxNet oldStyle "sessionStateDefaultNone").
        private HttpSessionStateRequirement requireSessionState = HttpSessionStateRequirement.ReadWrite;

        public AjaxMethodAttribute()
        {
        }

        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState)
        {
            this.requireSessionState = requireSessionState;
        }

        public HttpSessionStateRequirement RequireSessionState
        {
            get { return requireSessionState; }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// (Register_WebResourceActivity)
    /// </summary>
    public class WebResourceActivity : RegisterBase
    {
        public WebResourceActivity()
            : base("Register_WebResourceActivity")
        {
        }
    }
}

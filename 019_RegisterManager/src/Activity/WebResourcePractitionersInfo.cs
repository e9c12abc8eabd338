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
    /// (Register_WebResourcePractitionersInfo)
    /// </summary>
    public class WebResourcePractitionersInfo : RegisterBase
    {
        public WebResourcePractitionersInfo()
            : base("Register_WebResourcePractitionersInfo")
        {
        }
    }
}

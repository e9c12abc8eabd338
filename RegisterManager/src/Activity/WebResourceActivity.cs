/*
 * The main declaration of the activity-filing class: it binds the class to
 * Register_WebResourceActivity through the base constructor, and its partial declaration adds the
 * query and review methods.
 */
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
    /// 活动申报（表 Register_WebResourceActivity）
    /// </summary>
    public partial class WebResourceActivity : RegisterBase
    {
        public WebResourceActivity()
            : base("Register_WebResourceActivity")
        {
        }
    }
}

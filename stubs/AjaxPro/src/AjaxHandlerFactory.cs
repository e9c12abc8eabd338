// Stub of AjaxPro.2 (not served): the handler factory behind ajaxpro/*.ashx. GET ajaxpro/core.ashx gives the client core,
// GET ajaxpro/{Namespace.Class},{Assembly}.ashx the JavaScript proxies of the class's [AjaxMethod] methods, and a POST to the
// same address with the header X-AjaxPro-Method invokes that method with the JSON arguments posted and answers JSON
// ({"value":...} or {"error":{...}}), with the session state the method's attribute asks for.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        /// <summary>Request header naming the method to invoke.</summary>
        public const string MethodHeader = "X-AjaxPro-Method";

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            string name = HttpUtility.UrlDecode(Path.GetFileNameWithoutExtension(context.Request.FilePath));
            if (string.Equals(name, "core", StringComparison.OrdinalIgnoreCase))
                return new CoreScriptHandler();

            Type type = ResolveType(name);
            if (type == null)
                throw new HttpException(404, "AjaxPro: type not found: " + name);

            if (!string.Equals(requestType, "POST", StringComparison.OrdinalIgnoreCase))
                return new ProxyScriptHandler(type);

            string methodName = context.Request.Headers[MethodHeader];
            if (string.IsNullOrEmpty(methodName)) methodName = context.Request.QueryString["method"];
            MethodInfo method = FindMethod(type, methodName);
            if (method == null)
                return new ErrorHandler("AjaxPro: no [AjaxMethod] " + methodName + " in " + type.FullName);

            AjaxMethodAttribute attr = (AjaxMethodAttribute)Attribute.GetCustomAttribute(method, typeof(AjaxMethodAttribute));
            switch (attr.RequireSessionState)
            {
                case HttpSessionStateRequirement.ReadWrite:
                case HttpSessionStateRequirement.Required:
                    return new InvokeSessionHandler(type, method);
                case HttpSessionStateRequirement.Read:
                    return new InvokeReadOnlySessionHandler(type, method);
                default:
                    return new InvokeHandler(type, method);
            }
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        /// <summary>
        /// Finds "Namespace.Class,Assembly" (or a bare full name) among the loaded and loadable assemblies.
        /// </summary>
        public static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type type = null;
            try { type = Type.GetType(name, false, true); } catch { }
            if (type != null) return type;
            string fullName = name.Split(',')[0].Trim();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    type = asm.GetType(fullName, false, true);
                }
                catch { type = null; }
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>
        /// The public [AjaxMethod] method of the given name (case-insensitive).
        /// </summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return AjaxMethods(type).FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal static MethodInfo[] AjaxMethods(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => Attribute.IsDefined(m, typeof(AjaxMethodAttribute), true)).ToArray();
        }
    }

    /// <summary>
    /// Invokes an [AjaxMethod]: arguments from the posted JSON (an object with the parameter names, or an array in order).
    /// </summary>
    public class InvokeHandler : IHttpHandler
    {
        private readonly Type type;
        private readonly MethodInfo method;

        public InvokeHandler(Type type, MethodInfo method)
        {
            this.type = type;
            this.method = method;
        }

        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            string body;
            context.Request.InputStream.Position = 0;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            JObject answer = new JObject();
            try
            {
                object[] args = Arguments(method, body);
                object target = method.IsStatic ? null : Activator.CreateInstance(type);
                object result = method.Invoke(target, args);
                answer["value"] = result == null ? JValue.CreateNull() : JToken.FromObject(result, JsonSerializer.CreateDefault());
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                answer["error"] = new JObject { { "Message", inner.Message }, { "Type", inner.GetType().FullName } };
            }
            Write(context, answer.ToString(Formatting.None));
        }

        /// <summary>
        /// Converts the posted JSON to the method's arguments; a missing one takes its default.
        /// </summary>
        public static object[] Arguments(MethodInfo method, string body)
        {
            ParameterInfo[] ps = method.GetParameters();
            object[] args = new object[ps.Length];
            JToken json = string.IsNullOrWhiteSpace(body) ? new JObject() : JToken.Parse(body);
            for (int i = 0; i < ps.Length; i++)
            {
                JToken value = null;
                if (json is JArray)
                {
                    JArray arr = (JArray)json;
                    if (i < arr.Count) value = arr[i];
                }
                else if (json is JObject)
                {
                    JProperty prop = ((JObject)json).Properties().FirstOrDefault(p => string.Equals(p.Name, ps[i].Name, StringComparison.OrdinalIgnoreCase));
                    if (prop != null) value = prop.Value;
                }
                if (value == null || value.Type == JTokenType.Undefined)
                    args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
                else if (value.Type == JTokenType.Null)
                    args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                else if (ps[i].ParameterType == typeof(string) && value.Type != JTokenType.String)
                    args[i] = value.Type == JTokenType.Object || value.Type == JTokenType.Array ? value.ToString(Formatting.None) : Convert.ToString(((JValue)value).Value, System.Globalization.CultureInfo.InvariantCulture);
                else
                    args[i] = value.ToObject(ps[i].ParameterType);
            }
            return args;
        }

        internal static void Write(HttpContext context, string json)
        {
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            context.Response.Write(json);
        }
    }

    /// <summary>For methods asking HttpSessionStateRequirement.Read.</summary>
    public class InvokeReadOnlySessionHandler : InvokeHandler, IReadOnlySessionState
    {
        public InvokeReadOnlySessionHandler(Type type, MethodInfo method) : base(type, method) { }
    }

    /// <summary>For methods asking HttpSessionStateRequirement.ReadWrite / Required.</summary>
    public class InvokeSessionHandler : InvokeHandler, IRequiresSessionState
    {
        public InvokeSessionHandler(Type type, MethodInfo method) : base(type, method) { }
    }

    /// <summary>Answers {"error":...} for a call that names no [AjaxMethod].</summary>
    public class ErrorHandler : IHttpHandler
    {
        private readonly string message;
        public ErrorHandler(string message) { this.message = message; }
        public bool IsReusable { get { return false; } }
        public void ProcessRequest(HttpContext context)
        {
            JObject answer = new JObject { { "error", new JObject { { "Message", message }, { "Type", "System.MissingMethodException" } } } };
            InvokeHandler.Write(context, answer.ToString(Formatting.None));
        }
    }

    /// <summary>
    /// The JavaScript proxies of a type: Namespace.Class.Method(arg1, ..., [callback, [context]]). Without a callback the call
    /// is synchronous and returns {value, error}; with one, the callback gets that object.
    /// </summary>
    public class ProxyScriptHandler : IHttpHandler
    {
        private readonly Type type;
        public ProxyScriptHandler(Type type) { this.type = type; }
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            string url = Utility.HandlerRoot(context.Request.ApplicationPath) + HttpUtility.UrlPathEncode(Utility.GetTypeUrlName(type)) + ".ashx";
            string fullName = type.FullName.Replace(" ", "");
            StringBuilder js = new StringBuilder();
            js.Append("AjaxPro.namespace(").Append(JsonConvert.ToString(fullName)).Append(");\n");
            js.Append(fullName).Append(" = {\n  url: ").Append(JsonConvert.ToString(url));
            foreach (MethodInfo m in AjaxHandlerFactory.AjaxMethods(type))
            {
                string[] names = m.GetParameters().Select(p => p.Name).ToArray();
                js.Append(",\n  ").Append(m.Name).Append(": function(").Append(string.Join(", ", names)).Append(") {\n");
                js.Append("    return AjaxPro.invoke(this.url, ").Append(JsonConvert.ToString(m.Name)).Append(", {");
                js.Append(string.Join(", ", names.Select(n => JsonConvert.ToString(n) + ": " + n)));
                js.Append("}, arguments[").Append(names.Length).Append("], arguments[").Append(names.Length + 1).Append("]);\n  }");
            }
            js.Append("\n};\n");
            context.Response.ContentType = "application/x-javascript";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(js.ToString());
        }
    }

    /// <summary>
    /// The client core: AjaxPro.namespace and AjaxPro.invoke (XMLHttpRequest posting JSON with the X-AjaxPro-Method header).
    /// </summary>
    public class CoreScriptHandler : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public const string Script = @"var AjaxPro = window.AjaxPro || {};
AjaxPro.namespace = function(name) {
  var parts = name.split('.'), o = window;
  for (var i = 0; i < parts.length - 1; i++) { o[parts[i]] = o[parts[i]] || {}; o = o[parts[i]]; }
  return o;
};
AjaxPro.invoke = function(url, method, args, callback, context) {
  var async = typeof callback == 'function';
  var xhr = new XMLHttpRequest();
  xhr.open('POST', url, async);
  xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
  xhr.setRequestHeader('X-AjaxPro-Method', method);
  var done = function() {
    var res;
    try { res = JSON.parse(xhr.responseText); } catch (e) { res = { error: { Message: xhr.status + ' ' + xhr.statusText } }; }
    res.context = context; res.request = xhr;
    return res;
  };
  if (async) {
    xhr.onreadystatechange = function() { if (xhr.readyState == 4) callback(done()); };
    xhr.send(JSON.stringify(args));
    return xhr;
  }
  xhr.send(JSON.stringify(args));
  return done();
};
";

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/x-javascript";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(Script);
        }
    }
}

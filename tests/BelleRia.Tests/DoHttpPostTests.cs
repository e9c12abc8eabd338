/*
 * Runs a one-request HttpListener on a worker thread that decodes the posted form body. It then
 * checks that DoHttpPost.DoPost returns the server's reply text. It also checks that every field,
 * including a value with '&' and a JSON value, arrives unchanged after URL encoding and decoding.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using BelleRia.Base;
using Xunit;

namespace BelleRia.Tests
{
    public class DoHttpPostTests
    {
        [Fact]
        public void DoPost_FormFieldsArriveAsSent()
        {
            // the e-invoice request (BillTax): a buyer name with '&' and the goods as JSON, posted as a form
            var fields = new Dictionary<string, string>
            {
                { "gfmc", "甲&乙物业有限公司" },
                { "spobj", "[{\"spmc\":\"物业管理费\",\"je\":\"1200.00\"}]" },
                { "jehj", "1200.00" }
            };
            var received = new Dictionary<string, string>();
            using (HttpListener listener = new HttpListener())
            {
                // The prefix must end with '/' and cover the path that is posted to. The port is
                // fixed, so Start fails if another process holds it.
                listener.Prefixes.Add("http://127.0.0.1:18793/advSer/inv/");
                listener.Start();
                Thread server = new Thread(() =>
                {
                    // GetContext blocks until a request arrives; this thread serves only that one
                    // request.
                    HttpListenerContext ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    foreach (string pair in body.Split('&'))
                    {
                        int eq = pair.IndexOf('=');
                        // Pairs without '=' or with an empty name are skipped. UrlDecode turns the
                        // encoded '&' in the buyer name back into a literal character.
                        if (eq > 0)
                            received[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes("{\"code\":\"1\"}");
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                });
                server.Start();
                // DoPost runs on the test thread while the worker thread answers.
                Assert.Equal("{\"code\":\"1\"}", DoHttpPost.DoPost(fields, "http://127.0.0.1:18793/advSer/inv/openfp"));
                // Waiting for the worker, up to 30 seconds, means received is filled before it is
                // compared.
                server.Join(30000);
            }
            Assert.Equal(fields, received);
        }
    }
}

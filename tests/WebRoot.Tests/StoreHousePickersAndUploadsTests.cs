/*
 * Storehouse pages are exercised the way the site calls them: through the grid, save and Ajax
 * helpers, by constructing page classes directly, and by posting to a handler. Each test builds
 * its own rows and checks the grid counts, saved columns or reply text that result. The
 * requisition test stocks a material and saves an outbound bill of type 9201. It then posts the
 * bill's ID to the handler while a loopback HttpListener on a background task captures the request
 * body the handler sends on. The form values are pulled out of that body with a regular
 * expression.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// The new storehouse's upload grids before any upload, an attachment's owner, the asset buy bill picker's page,
    /// and the requisition form sent to the LanLing workflow engine.
    /// </summary>
    public partial class StoreHouseJobTests
    {
        [Fact]
        public void UploadGridsListNothingBeforeAnyUpload()
        {
            // Each page is named by its class under StoreHouseManagementNew; with an empty
            // condition the grid's count must still be zero when nothing has been uploaded.
            foreach (string page in new[] { "ApplyBuyMaterialUpload", "ContractMaterialUpload", "PartyAMaterialUpload", "UnBuyMaterialInUpload" })
                Assert.Equal(0, Count(Grid("StoreHouseManagementNew." + page, "")));
        }

        [Fact]
        public void AttachmentRecordedWithoutASessionBelongsToNoUserWhateverItsRequestNames()
        {
            // The request's query string names user 9055, but no UserID is put in the session, so
            // the saved CreateUserID must come out as 0 rather than the number in the address.
            SiteContext.Begin("POST", "/OfficeManagement/StudyCenter/StudyAdd.aspx?UserID=9055");
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("FileID", "0");
            // Run in the file name makes it unique, so the lookup by FileName below finds this row
            // only.
            ht.Add("FileName", "附件" + Run + ".txt");
            ht.Add("URL", "upload/file/public/附件" + Run + ".txt");
            new BelleRia.Ado.SystemFile().Add(ht);
            Assert.Equal(0, Scalar("SELECT CreateUserID FROM System_File WHERE [FileName] = @p0", "附件" + Run + ".txt"));
        }

        /// <summary>The old storehouse's project picker with the place holder its markup gives it.</summary>
        class ProjectPicker : StoreHouseManagement.HouseForSelect
        {
            /// <summary>
            /// Supplies the jsHolder placeholder that the page's markup would declare, since a page
            /// built with new has no markup to create its controls.
            /// </summary>
            public ProjectPicker() { jsHolder = new System.Web.UI.WebControls.PlaceHolder(); }
            /// <summary>
            /// Exposes the picker's HouseCount, the number of projects it offered.
            /// </summary>
            public int Offered { get { return HouseCount; } }
        }

        [Fact]
        public void ProjectPickerOffersTheSignedInOperatorsProjectsWhateverItsAddressAsks()
        {
            foreach (string user in new[] { "1", "9055" })
            {
                // Both users open the same address with NoPower=1; only the session's UserID
                // changes between passes.
                SiteContext.Begin("GET", "/StoreHouseManagement/HouseForSelect.aspx?NoPower=1");
                System.Web.HttpContext.Current.Session["UserID"] = user;
                ProjectPicker page = new ProjectPicker();
                page.ProcessRequest(System.Web.HttpContext.Current);
                // The administrator must be offered at least one project and user 9055 none,
                // though the query string is identical.
                if (user == "1") Assert.True(page.Offered > 0); else Assert.Equal(0, page.Offered);
            }
        }

        [Fact]
        public void AssetBuyBillPickerReportsTheFirstPageAsPageZero()
        {
            // A request for CurrentPage 1 with page size 10 must come back reporting CurrentPage 0
            // in the grid XML.
            Assert.Contains("<CurrentPage>0</CurrentPage>", Ajax("StoreHouseManagementNew.Common.ShowSelect.AssetBuyBillSelectOne", "Grid",
                new { PageSize = 10, CurrentPage = 1, Condition = "" }));
        }

        [Fact]
        public void RequisitionSentToTheLanLingEngineCarriesWellFormedFormValues()
        {
            long material = NewMaterial("LF" + Run, "对讲机" + Run);
            long inBill;
            // rk is the stock row the outbound line below draws from; inBill receives the in
            // bill's ID.
            long rk = StockIn(material, 1, 50, out inBill);
            // A positive Code in the save reply means the bill and its one line were stored.
            Assert.True((int)Save("StoreHouseManagement.OutStoreHouseBillEnterpriseDetail", Bill("9201"), Line(material, 1, 50, rk))["Code"] > 0);
            // The highest ID of type 9201 is taken to be the bill just saved.
            long outBill = Scalar("SELECT MAX(ID) FROM SH_AssetInOutStockBill WHERE BusType = '9201'");

            // the engine's address (parameter 305020201016) is this machine: a listener takes what is sent there
            HttpListener engine = new HttpListener();
            // If another process already holds this port, Start throws and the test fails before
            // anything is sent.
            engine.Prefixes.Add("http://127.0.0.1:6892/");
            engine.Start();
            try
            {
                // GetContext blocks until a request arrives, so receiving runs on a pool thread
                // while the handler posts from the test thread.
                Task<string> sent = Task.Run(() =>
                {
                    HttpListenerContext c = engine.GetContext();
                    // The body is read as UTF-8 so the Chinese material name can be matched.
                    string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    // Closing the response answers the handler's post so it can finish.
                    c.Response.Close();
                    return body;
                });
                PostForm("/StoreHouseManagementNew/Common/StoreHouseLanLingBPMHandler.ashx",
                    "Action=SendOutStockBPM&HouseId=1&userAccount=admin&CID=" + outBill, () => new StoreHouseManagementNew.Common.StoreHouseLanLingBPMHandler());
                // Waits at most 20 seconds; false means nothing reached the listener.
                Assert.True(sent.Wait(20000));
                // Singleline lets the dot cross line breaks, and the greedy match runs to the last
                // closing formValues tag.
                string form = Regex.Match(sent.Result, "<formValues>(.*)</formValues>", RegexOptions.Singleline).Groups[1].Value;
                Assert.Contains("对讲机" + Run, form);
                // A comma followed only by whitespace and then a closing brace or bracket is a
                // trailing comma, which JSON text does not allow.
                Assert.DoesNotMatch(@",\s*[}\]]", form);
            }
            finally
            {
                // Closing in finally frees the port even when an assertion above fails.
                engine.Close();
            }
        }
    }
}

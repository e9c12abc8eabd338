/*
 * Runs BillSubmit against a real database, with a local HTTP listener answering as the NC service,
 * then checks the combined output, each bill's status and the interface log. Two bills are seeded
 * and two matching push rows are built. The listener thread answers one post per row and fails
 * only the second, so the first bill should end up successful and the second failed, with only the
 * failure reported.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;
using Xunit;

namespace WyglClass.Tests
{
    // Bills pushed to NC: each SH_NCSyncQuery row is posted to the NC address (App.config NCStoreHouseSyncUrl,
    // answered here by an HttpListener), logged in SH_InterfaceLog, and the bill's NCSyncStatus set to 1 or 5.
    public class StoreHouseNCSyncTests
    {
        [Fact]
        public void BillSubmitPostsEachRowLogsItAndSetsTheBillStatus()
        {
            string connectionString = ParkingCloudTrustPayTests.StartDatabase();
            // Deleting first lets reruns start from the same rows; IDENTITY_INSERT is on so the
            // fixed IDs 9001 and 9002 can be written, because the push rows below refer to them.
            using (SqlConnection c = new SqlConnection(connectionString))
            {
                c.Open();
                // the schema's tables (WebRoot/src/App_Data); this test's bills 9001 and 9002
                new SqlCommand(@"DELETE FROM SH_InterfaceLog WHERE BillID IN (9001, 9002)
DELETE FROM SH_StoreHouseBill WHERE ID IN (9001, 9002)
SET IDENTITY_INSERT SH_StoreHouseBill ON
INSERT INTO SH_StoreHouseBill (ID, BillNo, NCSyncStatus) VALUES (9001, 'RK001', 0)
INSERT INTO SH_StoreHouseBill (ID, BillNo, NCSyncStatus) VALUES (9002, 'RK002', 0)
SET IDENTITY_INSERT SH_StoreHouseBill OFF", c).ExecuteNonQuery();
            }

            // BillID ties each push row to a seeded bill; PushBillNo is the text the listener
            // matches and the output message quotes.
            DataTable rows = new DataTable();
            rows.Columns.Add("BillID", typeof(long));
            rows.Columns.Add("StoreHouseID", typeof(long));
            rows.Columns.Add("PushBillNo", typeof(string));
            rows.Columns.Add("Amount", typeof(decimal));
            rows.Rows.Add(9001L, 7L, "P-RK001", 3m);
            rows.Rows.Add(9002L, 7L, "P-RK002", 4m);

            NCOutput output;
            using (HttpListener listener = new HttpListener())
            {
                // The prefix must match the configured NC address, trailing slash included, or the
                // posts never reach this listener.
                listener.Prefixes.Add("http://127.0.0.1:18765/nc/storehouse/");
                listener.Start();
                Thread nc = new Thread(() =>
                {
                    // Exactly two requests are served, one per row; if a post is missing,
                    // GetContext stays blocked until the Join below gives up after 30 seconds.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        // Only P-RK002 posted with "BillType":1 gets a failure reply, so the
                        // asserted failure requires the 1 passed to BillSubmit to reach the
                        // request body.
                        string reply = body.Contains("P-RK002") && body.Contains("\"BillType\":1")
                            ? "{\"SuccessCode\":\"0\",\"ErrCode\":\"E01\",\"Message\":\"物料未对照\"}"
                            : "{\"SuccessCode\":\"1\",\"ErrCode\":\"\",\"Message\":\"\"}";
                        byte[] bytes = Encoding.UTF8.GetBytes(reply);
                        ctx.Response.ContentType = "application/json; charset=utf-8";
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                });
                nc.Start();
                output = new StoreHouseNCSync().BillSubmit(rows.Select(), 1, true);
                nc.Join(30000);
            }

            // The output takes the failing row's code and message, prefixed with its push number
            // in 【】, and the successful row leaves no trace in it.
            Assert.Equal("0", output.SuccessCode);
            Assert.Equal("E01", output.ErrCode);
            Assert.Contains("【P-RK002】物料未对照", output.Message);
            Assert.DoesNotContain("P-RK001", output.Message);
            using (SqlConnection c = new SqlConnection(connectionString))
            {
                c.Open();
                DataTable bills = new DataTable();
                new SqlDataAdapter("SELECT ID, NCSyncStatus FROM SH_StoreHouseBill WHERE ID IN (9001, 9002) ORDER BY ID", c).Fill(bills);
                // Ordered by ID, index 0 is bill 9001 (success, status 1) and index 1 is bill 9002
                // (failure, status 5).
                Assert.Equal(1, Convert.ToInt32(bills.Rows[0]["NCSyncStatus"]));
                Assert.Equal(5, Convert.ToInt32(bills.Rows[1]["NCSyncStatus"]));
                DataTable log = new DataTable();
                // Log rows ordered by ID follow posting order, one per push row, and BillNo holds
                // the push number rather than the bill's RK number.
                new SqlDataAdapter("SELECT BillID, BillNo, BillType, InterfaceType, IsSuccess, RequestMsg FROM SH_InterfaceLog WHERE BillID IN (9001, 9002) ORDER BY ID", c).Fill(log);
                Assert.Equal(2, log.Rows.Count);
                Assert.Equal("P-RK001", Convert.ToString(log.Rows[0]["BillNo"]));
                Assert.Equal(1, Convert.ToInt32(log.Rows[0]["IsSuccess"]));
                Assert.Equal(0, Convert.ToInt32(log.Rows[1]["IsSuccess"]));
                Assert.Equal(1, Convert.ToInt32(log.Rows[1]["InterfaceType"]));
                Assert.Contains("\"Amount\":4.0", Convert.ToString(log.Rows[1]["RequestMsg"]));
            }
        }
    }
}

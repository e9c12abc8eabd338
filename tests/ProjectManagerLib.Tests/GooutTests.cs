using System.Collections;
using Xunit;

namespace ProjectManagerLib.Tests
{
    public class GooutTests
    {
        // Registering a trip out needs a signed-in user; without one (no session here) the
        // registration is refused before anything is written.
        [Fact]
        public void GooutRegistration_RefusedWithoutSignedInUser()
        {
            Hashtable ht = new Hashtable();
            ht.Add("BeginTime", "2024-05-06 09:00");
            var rc = new Goout().Add(ht);
            Assert.Equal(-1, rc.Code);
            Assert.EndsWith("您的登录已经超时，请重新登录！", rc.Summary);
        }
    }
}

/*
 * Drives Program.Dispatch directly with a path and form values and checks the status it returns,
 * the route every job's request takes to reach its method.
 */
using System.Collections.Specialized;
using Guest;
using Xunit;

namespace Backend.Tests
{
    // The start (Program.Dispatch): what every job's request goes through.
    public class StartTests
    {
        [Fact]
        public void UnknownClassOrMethodAnswers404()
        {
            string body;
            Assert.Equal(404, Program.Dispatch("/GuestXMLJson/NoSuchMethod", new NameValueCollection(), out body));
            // GetLockFlag exists on GuestXMLJson, yet the same name under GuestDBHelper answers
            // 404, so the class in the path matters too.
            Assert.Equal(404, Program.Dispatch("/GuestDBHelper/GetLockFlag", new NameValueCollection { { "vOccId", "1" } }, out body));
        }

        [Fact]
        public void ARequestReachesItsClasssMethod()
        {
            string body;
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/GetLockFlag", new NameValueCollection { { "vOccId", "1" } }, out body));
            Assert.StartsWith("{\"success\":", body);
        }

        [Fact]
        public void MissingOrMalformedValueAnswers400WithTheReason()
        {
            string body;
            Assert.Equal(400, Program.Dispatch("/GuestXMLJson/GetLockFlag", new NameValueCollection(), out body));
            Assert.Contains("vOccId", body);
            // A value that cannot be converted, such as a word where a number is expected, also
            // answers 400 and names the parameter.
            Assert.Equal(400, Program.Dispatch("/GuestXMLJson/GetLockFlag", new NameValueCollection { { "vOccId", "one" } }, out body));
            Assert.Contains("vOccId", body);
        }
    }
}

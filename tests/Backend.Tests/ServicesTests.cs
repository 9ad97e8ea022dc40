/*
 * Exercises GuestXMLJson's push, SMS and notification-setting methods end to end. Each test calls
 * a method through Program.Dispatch, then asks the service behind FcmLegacyUrl what it received
 * and reads the log files the code appended to. Device tokens and phone numbers are fresh for each
 * call, so Received can pick out one test's messages from everything the service has accepted. The
 * logs are shared and only grow, so tests snapshot their text first and inspect only what follows.
 * Settings and database rows that a test changes are restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Guest;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
    // J18's push: SendNotification (FCM v1, with a token from Google's token endpoint), SendNotification1 and
    // SendNotificationOdd (FCM legacy), as the stand-in of stubs/Services receives them and the code logs them.
    public class J18PushTests
    {
        [Fact]
        public void SendNotificationPushesWhatItBuiltWithATokenItWasGrantedAndLogsTheAnswer()
        {
            string device = StandIn.NewDevice();
            // The title of a v1 push comes from OccName in this JSON and the body comes from
            // Message; vtitle does not appear in what was sent.
            string json = "{\"Message\":\"Dinner at eight\",\"EventId\":\"17\",\"Module\":\"Occasion\",\"EventName\":\"Ana & Ben\",\"OccId\":\"3\",\"OccName\":\"Dinner\",\"TaskDate\":\"2027-05-01\"}";
            // vPath is the folder holding firebase-adminsdk-credentials.json; the method answers
            // the text "true" on success.
            Assert.Equal("true", StandIn.Call("SendNotification", new NameValueCollection {
                { "vDeviceId", device }, { "vtitle", "Attending" }, { "vbody", json }, { "vPath", StandIn.RunFolder } }));
            JObject sent = StandIn.Received(device).Single();
            Assert.Equal("fcm-v1", (string)sent["service"]);
            // the stand-in took the bearer token it had granted to the service account of the credentials file
            Assert.Equal((string)JObject.Parse(File.ReadAllText(StandIn.RunFolder + "firebase-adminsdk-credentials.json"))["client_email"], (string)sent["account"]);
            Assert.Equal("Dinner", (string)sent["message"]["notification"]["title"]);
            Assert.Equal("Dinner at eight", (string)sent["message"]["notification"]["body"]);
            JToken data = sent["message"]["data"];
            // TaskDate arrives as yyyy-MM-dd and is sent reformatted as dd/MM/yyyy.
            Assert.Equal(new[] { "17", "Occasion", "Ana & Ben", "3", "01/05/2027" },
                new[] { (string)data["EventId"], (string)data["Module"], (string)data["EventName"], (string)data["OccId"], (string)data["TaskDate"] });
            // The FCM log line is the token, the title used, the raw JSON and the service's reply,
            // whose name field matches the one recorded with the message.
            Assert.Contains(device + " Dinner " + json + " {\"name\":\"" + sent["name"] + "\"}", StandIn.FcmLog());
        }

        [Fact]
        public void TheLegacySendsPushWithTheServerKeyAndLogTheAnswer()
        {
            string device = StandIn.NewDevice(), odd = StandIn.NewDevice();
            string json = "{\"Message\":\"See you there\",\"EventId\":\"17\",\"OccId\":\"0\"}";
            // Unlike SendNotification, the legacy method takes its title from vtitle and needs no
            // vPath.
            Assert.Equal("true", StandIn.Call("SendNotification1", new NameValueCollection { { "vDeviceId", device }, { "vtitle", "Attending" }, { "vbody", json } }));
            JObject sent = StandIn.Received(device).Single();
            Assert.Equal("fcm-legacy", (string)sent["service"]);
            Assert.Equal("Attending", (string)sent["message"]["notification"]["title"]);
            Assert.Equal("See you there", (string)sent["message"]["notification"]["body"]);
            Assert.Equal("17", (string)sent["message"]["data"]["EventId"]);
            // A legacy reply carries multicast_id, so that is where the logged reply begins.
            Assert.Contains(device + " Attending " + json + " {\"multicast_id\":", StandIn.FcmLog());

            // SendNotificationOdd takes a plain-text body, which is sent unchanged as the
            // notification body.
            Assert.Equal("true", StandIn.Call("SendNotificationOdd", new NameValueCollection { { "vDeviceId", odd }, { "vtitle", "Hello" }, { "vbody", "plain text" } }));
            sent = StandIn.Received(odd).Single();
            Assert.Equal("plain text", (string)sent["message"]["notification"]["body"]);
            Assert.Contains(odd + " Hello plain text {\"multicast_id\":", StandIn.FcmLog());
            Assert.Contains("\"message_id\":\"" + sent["message_id"] + "\"", StandIn.FcmLog());
        }

        [Fact]
        public void ARefusedTokenGrantIsReportedAndThePushGoesOutWithoutTokenAndIsRefused()
        {
            // a service account file whose key the stand-in does not know
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            // This needs openssl on the PATH; it writes a new 2048-bit RSA key in PEM form to
            // standard output.
            Process openssl = Process.Start(new ProcessStartInfo("openssl", "genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048") { RedirectStandardOutput = true, UseShellExecute = false });
            JObject credentials = JObject.Parse(File.ReadAllText(StandIn.RunFolder + "firebase-adminsdk-credentials.json"));
            // Standard output is read to the end before waiting, so a full pipe cannot leave the
            // child process blocked.
            credentials["private_key"] = openssl.StandardOutput.ReadToEnd();
            openssl.WaitForExit();
            // The file keeps the real account and fields and changes only the private key, so the
            // token request is signed with a key the token endpoint rejects.
            File.WriteAllText(folder + "firebase-adminsdk-credentials.json", credentials.ToString());

            // errors holds the error log as it stood before the call, so the check below reads
            // only what this call added.
            string device = StandIn.NewDevice(), json = "{\"Message\":\"m\",\"OccId\":\"0\"}", errors = StandIn.ErrorLog();
            Assert.Equal("false", StandIn.Call("SendNotification", new NameValueCollection { { "vDeviceId", device }, { "vtitle", "t" }, { "vbody", json }, { "vPath", folder } }));
            Assert.Empty(StandIn.Received(device));
            // The refused grant surfaces in the error log as invalid_grant with an invalid
            // signature.
            Assert.Matches("stream: Error =>  .*invalid_grant.*Invalid JWT Signature", StandIn.ErrorLog().Substring(errors.Length));
            // The push is still attempted without a token; the service's 401 reply is logged and
            // nothing reaches the device.
            Assert.Contains(device + " t " + json + " {\"error\":{\"code\":401,", StandIn.FcmLog());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AnUnreachableFcmAnswersFalseAndLogsTheError()
        {
            string device = StandIn.NewDevice(), json = "{\"Message\":\"m\",\"OccId\":\"0\"}", fcmLog = StandIn.FcmLog(), errors = StandIn.ErrorLog();
            // Port 1 on the loopback address serves as an address where nothing answers;
            // WithSetting puts the URL back after the call.
            Assert.Equal("false", StandIn.WithSetting("FcmSendUrl", "http://127.0.0.1:1/v1/projects/your-firebase-project/messages:send", () =>
                StandIn.Call("SendNotification", new NameValueCollection { { "vDeviceId", device }, { "vtitle", "t" }, { "vbody", json }, { "vPath", StandIn.RunFolder } })));
            Assert.Equal("false", StandIn.WithSetting("FcmLegacyUrl", "http://127.0.0.1:1/fcm/send", () =>
                StandIn.Call("SendNotification1", new NameValueCollection { { "vDeviceId", device }, { "vtitle", "t" }, { "vbody", json } })));
            Assert.Empty(StandIn.Received(device));
            // Only the lines appended during this test, split on newlines with empty pieces
            // dropped.
            string[] logged = StandIn.FcmLog().Substring(fcmLog.Length).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, logged.Length);
            // Both methods, SendNotification1 included, log their failure with the prefix
            // "SendNotification :" in place of the service's reply.
            Assert.All(logged, line => Assert.StartsWith("SendNotification :", line));
            // Each failure also writes one line to the error report, two in all.
            Assert.Equal(2, StandIn.ErrorLog().Substring(errors.Length).Split('\n').Count(line => line.StartsWith("Error : SendNotification :")));
        }
    }

    // J19: SendSMS posts to the gateway that spGetSMSSetting names.
    public class J19SmsTests
    {
        [Fact]
        public void SendSMSPostsTheNumberAndTextToTheGatewayOfTheSettings()
        {
            // three in a row: each response is closed, so none waits for one of the two connections a host allows
            for (int i = 0; i < 3; i++)
            {
                // The ampersand and the non-ASCII letter check that the text reaches the gateway
                // unchanged through its encoding.
                string number = StandIn.NewNumber(), text = "See you at 8 & bring Zoë";
                Assert.Equal("true", StandIn.Call("SendSMS", new NameValueCollection { { "vMobileNum", number }, { "vMsg", text } }));
                JObject sent = StandIn.Received(number).Single();
                Assert.Equal("sms", (string)sent["service"]);
                Assert.Equal(text, (string)sent["message"]);
                // The gateway receives the user name from the valid SMSSetting row, which shows
                // that the method reads its settings from there.
                Assert.Equal(Db.Scalar("SELECT UserName FROM SMSSetting WHERE Valid_Entry = 1"), (string)sent["username"]);
                // The SMS log line is the number, two spaces, then the text.
                Assert.Contains(number + "  " + text, StandIn.SmsLog());
            }
        }

        [Fact]
        public void AnUnreachableGatewayAnswersFalseAndLogsNothing()
        {
            string url = (string)Db.Scalar("SELECT APIUrl FROM SMSSetting WHERE Valid_Entry = 1"), number = StandIn.NewNumber();
            // Every SMSSetting row gets an address where no gateway answers.
            Db.Scalar("UPDATE SMSSetting SET APIUrl = 'http://127.0.0.1:1/sms'");
            try
            {
                Assert.Equal("false", StandIn.Call("SendSMS", new NameValueCollection { { "vMobileNum", number }, { "vMsg", "hello" } }));
                Assert.Empty(StandIn.Received(number));
                Assert.DoesNotContain(number, StandIn.SmsLog());
            }
            finally
            {
                Db.Scalar("UPDATE SMSSetting SET APIUrl = '" + url + "'");
            }
        }
    }

    // J18's settings: StoreUserNotification stores a user's setting for a kind of notification on the user's account in the
    // event (UserEvents.Id), GetUserNotificationJson reads the account's settings back (EventEntryPoint stored them all on).
    public class J18NotificationTests
    {
        static NameValueCollection Setting(Fixtures.CoupleEvent e, string vNotiTypeId, string vStatus)
        {
            return new NameValueCollection { { "vUserId", e.UserId.ToString() }, { "vNotiTypeId", vNotiTypeId }, { "vStatus", vStatus }, { "vEventId", e.EventId.ToString() } };
        }

        // An account's valid settings as "type:status"
        static string[] Settings(int vAccountId)
        {
            // Only rows that are still valid are read, ordered by type so the arrays compare in a
            // fixed order; for example, type 2 set to 0 reads "2:0".
            return Db.Rows("SELECT NotiType_Id, NotiStatus FROM UserNotification WHERE Valid_Entry = 1 AND User_Id = " + vAccountId + " ORDER BY NotiType_Id")
                .Rows.Cast<System.Data.DataRow>().Select(r => r["NotiType_Id"] + ":" + r["NotiStatus"]).ToArray();
        }

        [Fact]
        public void StoreUserNotificationStoresTheSettingInPlaceOfTheAccountsEarlierOne()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", StandIn.Call("StoreUserNotification", Setting(e, "2", "0")));
            Assert.Equal(new[] { "1:1", "2:0", "3:1" }, Settings(e.AccountId));
            // The earlier row is kept but marked invalid rather than overwritten, and exactly one
            // such row exists.
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM UserNotification WHERE Valid_Entry = 0 AND NotiType_Id = 2 AND NotiStatus = 1 AND User_Id = " + e.AccountId)));
            Assert.Equal(new[] { "1:1", "2:1", "3:1" }, Settings(e.GroomId));
        }

        [Fact]
        public void GetUserNotificationJsonReadsTheAccountsValidSettingsWithTheirKinds()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // Two statements in one command: type 1 becomes invalid and type 3 is switched off.
            Db.Scalar("UPDATE UserNotification SET Valid_Entry = 0 WHERE NotiType_Id = 1 AND User_Id = " + e.AccountId +
                "; UPDATE UserNotification SET NotiStatus = 0 WHERE NotiType_Id = 3 AND User_Id = " + e.AccountId);
            string account = "{\"UserId\":\"" + e.AccountId + "\",";
            // The answer lists only valid rows, in type order, each with the account id and the
            // kind's name; the invalidated type 1 is left out.
            Assert.Equal("{\"Notification\":[" + account + "\"NotiTypeId\":\"2\",\"NotiTypeName\":\"RSVP answer\",\"NotiStatus\":\"1\"}," +
                account + "\"NotiTypeId\":\"3\",\"NotiTypeName\":\"Reminder\",\"NotiStatus\":\"0\"}]}",
                StandIn.Call("GetUserNotificationJson", new NameValueCollection { { "vUserId", e.UserId.ToString() }, { "vEventId", e.EventId.ToString() } }));
            // a user who is not of the event reads the settings of no account (0), which AddGuestDetails stores when its guest is the groom
            Assert.Matches("^\\{\"Notification\":\\[(\\{\"UserId\":\"0\",[^}]*\\},?)*\\]\\}$",
                StandIn.Call("GetUserNotificationJson", new NameValueCollection { { "vUserId", Fixtures.NewUser().ToString() }, { "vEventId", e.EventId.ToString() } }));
        }

        [Fact]
        public void AStatusOutOfRangeAnswersTheCodesMessageAndKeepsTheSetting()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // 300 does not fit a byte parameter (0 to 255), so the parameter conversion fails; the
            // message is prefixed by each method it passed through.
            string errors = StandIn.ErrorLog(), message = "StoreUserNotification :DB_StoreUserNotification :Failed to convert parameter value from a Int32 to a Byte.";
            // The failure still answers HTTP 200 and reports itself as success 0, with the message
            // as data.
            Assert.Equal("{\"success\":\"0\",\"data\":\"" + message + "\"}", StandIn.Call("StoreUserNotification", Setting(e, "2", "300")));
            Assert.Equal(new[] { "1:1", "2:1", "3:1" }, Settings(e.AccountId));
            Assert.StartsWith(message + "  ", StandIn.ErrorLog().Substring(errors.Length));
        }
    }

    // The stand-in of stubs/Services (the FcmLegacyUrl of the settings names it) and the logs that the code writes.
    static class StandIn
    {
        // run/ of the checkout, where scripts/services made the start's service account file
        public static readonly string RunFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../run")) + "/";
        static readonly Random ocRandom = new Random();

        public static string NewDevice() { return "device-" + Guid.NewGuid().ToString("N"); }

        public static string NewNumber() { return "4477" + ocRandom.Next(10000000, 99999999); }

        // The messages that the stand-in accepted for this device token or phone number.
        public static List<JObject> Received(string vTo)
        {
            // The absolute path /messages replaces the path of FcmLegacyUrl, so only its scheme,
            // host and port are kept; the service answers with every message it has accepted as a
            // JSON array.
            string list = new WebClient().DownloadString(new Uri(new Uri(ConfigurationManager.AppSettings["FcmLegacyUrl"]), "/messages"));
            // The recipient is looked for in message.token, then message.to, then a top-level to;
            // a message with none of them matches nothing.
            return JArray.Parse(list).Cast<JObject>().Where(m => (string)(m.SelectToken("message.token") ?? m.SelectToken("message.to") ?? m["to"]) == vTo).ToList();
        }

        // The files of GuestXMLJson.WriteFCMLog and WriteSMSLog, at the paths they name, and ErrorHandlerClass's report.
        public static string FcmLog() { return Read("C:\\Error_Log\\WeddingFCMLog.txt"); }

        public static string SmsLog() { return Read("C:\\Error_Log\\WeddingSMSLog.txt"); }

        public static string ErrorLog() { return Read(Path.Combine(ConfigurationManager.AppSettings["ErrorLogPath"], "Wedding.txt")); }

        /// <summary>
        /// A missing file reads as empty, so a snapshot taken before the first write still has a
        /// Length to compare against.
        /// </summary>
        static string Read(string vPath) { return File.Exists(vPath) ? File.ReadAllText(vPath) : ""; }

        // The start's answer to /GuestXMLJson/vMethod.
        public static string Call(string vMethod, NameValueCollection vValues)
        {
            string body;
            // Any status other than 200 fails the test here, so the methods' own failures must
            // show up in the body.
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/" + vMethod, vValues, out body));
            return body;
        }

        // vCall's answer with one setting changed, then put back (Mono rebuilds AppSettings from this section on each read).
        public static string WithSetting(string vKey, string vValue, Func<string> vCall)
        {
            // This reaches the non-public ConfigurationSystem and its Configuration, the object
            // AppSettings is rebuilt from, because the public AppSettings collection cannot be
            // written.
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            KeyValueConfigurationElement setting = ((Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system)).AppSettings.Settings[vKey];
            string saved = setting.Value;
            setting.Value = vValue;
            try
            {
                return vCall();
            }
            finally
            {
                // Restored in finally, so a call that throws does not leave the setting changed
                // for later tests.
                setting.Value = saved;
            }
        }
    }
}

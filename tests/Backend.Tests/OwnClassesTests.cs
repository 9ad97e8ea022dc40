/*
 * Checks two failure paths against the real configuration: how GuestDBHelper reacts when the
 * database cannot be reached, and how ErrorHandlerClass writes a timestamped line to Wedding.txt
 * under the ErrorLogPath setting. The first test rewrites the shared "Wedding" connection string
 * through SetConnectionString and restores it in a finally block, so later tests still reach the
 * database.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using Guest;
using Xunit;

namespace Backend.Tests
{
    // The project's own classes that the first commit lacked: ClsSQLHelper's failures and the error report.
    public class OwnClassesTests
    {
        [Fact]
        public void AnUnreachableServerLandsInTheCallersErrorLog()
        {
            // Saved so the finally block can put the real string back even when an assertion
            // fails.
            string saved = ConfigurationManager.ConnectionStrings["Wedding"].ConnectionString;
            try
            {
                // Port 1 on the loopback address with a two-second timeout, so the connection
                // failure comes quickly.
                SetConnectionString("Data Source=127.0.0.1,1;Initial Catalog=wedding;User ID=wedding;Password=wedding;Connect Timeout=2");
                GuestDBHelper helper = new GuestDBHelper();
                Assert.Null(helper.GetDrinkTypeJson());
                Assert.True(helper.ErrorFlag);
                Assert.StartsWith("DB_GetDrinkTypeJson :", helper.ErrorLog);
            }
            finally
            {
                SetConnectionString(saved);
            }
        }

        [Fact]
        public void GetErrorMessageAppendsTheMessageWithItsTime()
        {
            string message = "test message " + Guid.NewGuid();
            new ErrorHandler.ErrorHandlerClass().GetErrorMessage(message, "Wedding");
            string log = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["ErrorLogPath"], "Wedding.txt"));
            // The line is the message, two spaces, then the date and a time to the millisecond.
            Assert.Matches(message + "  " + DateTime.Now.ToString("yyyy-MM-dd") + @" \d\d:\d\d:\d\d\.\d{3}", log);
        }

        // The settings are read-only once loaded: lift that for this one setting.
        static void SetConnectionString(string vValue)
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["Wedding"];
            foreach (FieldInfo field in typeof(ConfigurationElement).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(bool) && field.Name.ToLowerInvariant().Contains("readonly"))
                {
                    field.SetValue(setting, false);
                }
            }
            setting.ConnectionString = vValue;
        }
    }
}

/*
 * Sends push notifications and SMS messages to guests, and builds guest reports as JSON strings or
 * XML files, with data from the ocGuest data layer. SendNotification reads optional fields from a
 * JSON body, gets an OAuth access token from a service-account file and posts an FCM HTTP v1
 * message. SendNotification1 and SendNotificationOdd post the older payload shape with key
 * headers. Every public method starts with ClearErrors, and on failure sets cErrorFlag and
 * cErrorLog and returns false, an empty string or a success "0" JSON. The notification senders
 * install ValidateServerCertificate as the process-wide certificate callback and log each send to
 * a text file under C:\Error_Log; SendSMS logs delivered texts the same way.
 */
#region References
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Net;
using System.Net.Http;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using System.IO;
using Google.Apis.Auth.OAuth2;
using System.Web.Script.Serialization;
using System.Net.Http.Headers;
using ErrorHandler;
using Core;
using System.Net.Mail;
using System.Data;
using Event;
using System.Text;
using System.Xml;
#endregion
namespace Guest
{
    public partial class GuestXMLJson
    {
        #region New SendNotification
        /// <summary>
        /// Builds and posts one FCM HTTP v1 message to the device token vDeviceId. vbody must be a
        /// JSON object; each recognised key is copied into a field, and absent keys stay as empty
        /// strings. vPath is the folder holding the credentials file and must end with a path
        /// separator, because the file name is appended directly, e.g. "C:\keys\" plus the file
        /// name. Returns true only when the send endpoint answers with a success status; parse or
        /// HTTP failures are logged and yield false.
        /// </summary>
        public bool SendNotification(string vDeviceId, string vtitle, string vbody, string vPath)
        {
            try
            {
                ClearErrors();
                string message = string.Empty;
                string Module = string.Empty, EventId = string.Empty, EventName = "", RoleId = "", UserId = "", CurrencyCode = "", Symbol = "", ImageUrl = "", EventDate = "";
                string OccName = "", OccId = "", TaskId = "", TaskDate = "", RemidMe = "", AssignTo = "", AssignToId = "";
                // Import throws on text that is not valid JSON. Control then goes to the outer
                // catch, and the method returns false before any network call is made.
                JsonObject obj = JsonConvert.Import<JsonObject>(vbody);
                // obj[key].ToString() turns JSON numbers and strings alike into text, so ids reach
                // the payload as strings whatever their JSON type.
                if (obj.Contains("Message"))
                {
                    message = obj["Message"].ToString();
                }
                if (obj.Contains("EventId"))
                {
                    EventId = obj["EventId"].ToString();
                }
                if (obj.Contains("Module"))
                {
                    Module = obj["Module"].ToString();
                }
                if (obj.Contains("EventName"))
                {
                    EventName = obj["EventName"].ToString();
                }
                if (obj.Contains("RoleId"))
                {
                    RoleId = obj["RoleId"].ToString();
                }
                if (obj.Contains("EventDate"))
                {
                    EventDate = obj["EventDate"].ToString();
                }
                if (obj.Contains("ImageUrl"))
                {
                    ImageUrl = obj["ImageUrl"].ToString();
                }
                if (obj.Contains("Symbol"))
                {
                    Symbol = obj["Symbol"].ToString();
                }
                if (obj.Contains("CurrencyCode"))
                {
                    CurrencyCode = obj["CurrencyCode"].ToString();
                }
                if (obj.Contains("UserId"))
                {
                    UserId = obj["UserId"].ToString();
                }
                if (obj.Contains("OccId"))
                {
                    OccId = obj["OccId"].ToString();
                }
                if (obj.Contains("OccName"))
                {
                    OccName = obj["OccName"].ToString();
                }
                // Any OccId other than the text "0" replaces the caller's title with OccName. With
                // no OccId key, OccId is "" and the title is still replaced, either by OccName or,
                // if that key is also missing, by an empty string. Only an OccId of "0" or 0 keeps
                // vtitle.
                if (OccId != "0")
                {
                    vtitle = OccName;
                }
                if (obj.Contains("TaskId"))
                {
                    TaskId = obj["TaskId"].ToString();
                }
                // TaskDate is sent in dd/MM/yyyy form. An empty value is replaced by the fixed
                // default date below. Any other value is parsed with the current culture, so an
                // unparseable value throws and fails the whole send. The "/" in the format is the
                // culture's date separator, so the output follows the server culture.
                if (obj.Contains("TaskDate"))
                {
                    TaskDate = obj["TaskDate"].ToString();
                    if (TaskDate == "")
                    {
                        TaskDate = Convert.ToDateTime("1900-01-01").ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        TaskDate = Convert.ToDateTime(obj["TaskDate"].ToString()).ToString("dd/MM/yyyy");
                    }
                }
                if (obj.Contains("RemidMe"))
                {
                    RemidMe = obj["RemidMe"].ToString();
                }
                if (obj.Contains("AssignTo"))
                {
                    AssignTo = obj["AssignTo"].ToString();
                }
                if (obj.Contains("AssignToId"))
                {
                    AssignToId = obj["AssignToId"].ToString();
                }

                // This static callback affects every later HTTPS request made through
                // ServicePointManager in the process, not only this one.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                // Set the path to your service account credentials JSON file
                string credentialsFilePath = vPath + "firebase-adminsdk-credentials.json";

                // Set the necessary scopes required for FCM HTTP v1
                string scope = "https://www.googleapis.com/auth/firebase.messaging";
                // Generate the access token using the service account credentials
                string accessToken = "";
                // A token failure is reported through objErr with the full exception text, stack
                // trace included, and is not rethrown. Execution continues with accessToken still
                // empty, and the FCM response to that request decides the result.
                try
                {
                    using (var stream = new FileStream(credentialsFilePath, FileMode.Open, FileAccess.Read))
                    {
                        // CreateScoped limits the token to the messaging scope. .Result blocks the
                        // request thread until the token call finishes; the using block closes the
                        // file once the credential is built.
                        accessToken = GoogleCredential.FromStream(stream)
                           .CreateScoped(scope)
                           .UnderlyingCredential
                           .GetAccessTokenForRequestAsync()
                           .Result;
                    }
                }
                catch (Exception ex)
                {
                    objErr.GetErrorMessage("stream: Error =>  " + ex.ToString(), "Wedding");
                }
                HttpClientHandler hendler = new HttpClientHandler();

                // A new handler and client are built on each call. The Bearer header carries the
                // token obtained above, empty or not.
                HttpClient client = new HttpClient(hendler);
                // BaseAddress and the post URL both come from the FcmSendUrl app setting, and
                // PostAsync gets that absolute URL, so BaseAddress does not change the target. A
                // missing setting makes new Uri throw, and the send returns false.
                client.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["FcmSendUrl"]);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                // JavaScriptSerializer turns the member names of Root, Message, Data and
                // Notification into JSON keys. The data section carries the parsed fields as
                // strings for the app, and notification carries the visible title and body.
                Root root = new Root();
                root.message = new Message();
                root.message.token = vDeviceId;

                root.message.data = new Data();
                root.message.data.EventId = EventId;
                root.message.data.Module = Module;
                root.message.data.EventName = EventName;
                root.message.data.RoleId = RoleId;
                root.message.data.UserId = UserId;
                root.message.data.CurrencyCode = CurrencyCode;
                root.message.data.Symbol = Symbol;
                root.message.data.ImageUrl = ImageUrl;
                root.message.data.EventDate = EventDate;
                root.message.data.OccId = OccId;
                root.message.data.TaskId = TaskId;
                root.message.data.TaskDate = TaskDate;
                root.message.data.RemidMe = RemidMe;
                root.message.data.AssingToId = AssignToId;
                root.message.data.AssingTo = AssignTo;

                root.message.notification = new Notification();
                root.message.notification.title = vtitle;
                // The visible body is the Message value from vbody, not vbody itself; if that key
                // is missing, the notification body is empty.
                root.message.notification.body = message;
                var serializer = new JavaScriptSerializer();
                string json = serializer.Serialize(root);

                StringContent content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                // StringContent already set application/json with charset=utf-8. This replacement
                // leaves plain application/json without the charset parameter, while the bytes
                // stay UTF-8.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // .Result blocks until the HTTP exchange finishes; a network failure surfaces here
                // as an AggregateException and is caught below.
                HttpResponseMessage response = client.PostAsync(System.Configuration.ConfigurationManager.AppSettings["FcmSendUrl"], content).Result;

                // Read the response content
                string responseContent = response.Content.ReadAsStringAsync().Result;

                // The log line holds the device id, the final title, the raw body JSON and the
                // server reply. It is written before the status check, so failed sends are
                // recorded too.
                WriteFCMLog(vDeviceId + " " + vtitle + " " + vbody + " " + responseContent);

                // A non-success status becomes an exception whose text starts with the numeric and
                // named status, e.g. "Status 404 NotFound" followed by the reply body, so the
                // catch below records it and returns false.
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception("Status " + (int)response.StatusCode + " " + response.StatusCode + " " + responseContent);
                }

                return true;
            }
            catch (Exception e)
            {
                // Callers learn of the failure from the false return or from cErrorFlag and
                // cErrorLog; the text is also reported through objErr and the FCM log.
                cErrorFlag = true;
                cErrorLog = "SendNotification :" + e.Message;
                objErr.GetErrorMessage("Error : " + cErrorLog, "Wedding");
                WriteFCMLog(cErrorLog);
                return false;
            }
        }
        /// <summary>
        /// Sends the same kind of notification in the older payload shape: a "to" device field, a
        /// notification with title, body and default sound, and a data section without the task and
        /// assignment keys. It posts to the FcmLegacyUrl app setting with key-based Authorization
        /// and Sender headers. Body parsing and the OccName title rule match SendNotification.
        /// </summary>
        public bool SendNotification1(string vDeviceId, string vtitle, string vbody)
        {
            try
            {
                ClearErrors();
                string message = string.Empty;
                string Module = string.Empty, EventId = string.Empty, EventName = "", RoleId = "", UserId = "", CurrencyCode = "", Symbol = "", ImageUrl = "", EventDate = "";
                string OccName = "", OccId = "";
                JsonObject obj = JsonConvert.Import<JsonObject>(vbody);
                if (obj.Contains("Message"))
                {
                    message = obj["Message"].ToString();
                }
                if (obj.Contains("EventId"))
                {
                    EventId = obj["EventId"].ToString();
                }
                if (obj.Contains("Module"))
                {
                    Module = obj["Module"].ToString();
                }
                if (obj.Contains("EventName"))
                {
                    EventName = obj["EventName"].ToString();
                }
                if (obj.Contains("RoleId"))
                {
                    RoleId = obj["RoleId"].ToString();
                }
                if (obj.Contains("EventDate"))
                {
                    EventDate = obj["EventDate"].ToString();
                }
                if (obj.Contains("ImageUrl"))
                {
                    ImageUrl = obj["ImageUrl"].ToString();
                }
                if (obj.Contains("Symbol"))
                {
                    Symbol = obj["Symbol"].ToString();
                }
                if (obj.Contains("CurrencyCode"))
                {
                    CurrencyCode = obj["CurrencyCode"].ToString();
                }
                if (obj.Contains("UserId"))
                {
                    UserId = obj["UserId"].ToString();
                }
                if (obj.Contains("OccId"))
                {
                    OccId = obj["OccId"].ToString();
                }
                if (obj.Contains("OccName"))
                {
                    OccName = obj["OccName"].ToString();
                }
                // Same rule as in SendNotification: any OccId but "0", including a missing one,
                // replaces vtitle with OccName.
                if (OccId != "0")
                {
                    vtitle = OccName;
                }

                // An anonymous type makes the JSON keys come straight from the member names here,
                // giving
                // {"to":...,"notification":{"title":...,"body":...,"sound":"default"},"data":{...}}.
                var data = new
                {
                    to = vDeviceId,
                    notification = new
                    {
                        title = vtitle,
                        body = message,
                        sound = "default"
                    },
                    data = new
                    {
                        EventId = EventId,
                        Module = Module,
                        EventName = EventName,
                        RoleId = RoleId,
                        UserId = UserId,
                        CurrencyCode = CurrencyCode,
                        Symbol = Symbol,
                        ImageUrl = ImageUrl,
                        EventDate = EventDate,
                        OccId = OccId
                    }
                };
                var serializer = new JavaScriptSerializer();
                var json = serializer.Serialize(data);
                // The body is encoded before the request is built so that ContentLength can be the
                // exact byte count; a title with multi-byte characters has more bytes than string
                // characters.
                byte[] byteArray = Encoding.UTF8.GetBytes(json);
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                string serverkey = "YOUR_FCM_SERVER_KEY";
                string senderid = "YOUR_FCM_SENDER_ID";
                // A missing FcmLegacyUrl setting passes null to WebRequest.Create, which throws,
                // and the method returns false.
                WebRequest tRequest = WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["FcmLegacyUrl"]);
                tRequest.Method = "post";
                tRequest.ContentType = "application/json";
                tRequest.Headers.Add(string.Format("Authorization: key={0}", serverkey));
                tRequest.Headers.Add(string.Format("Sender: id={0}", senderid));
                // ContentLength must equal the number of bytes written to the request stream
                // below, or the write fails.
                tRequest.ContentLength = byteArray.Length;

                // The request stream is closed before GetResponse so that the body is fully sent.
                Stream dataStream = tRequest.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // GetResponse throws a WebException for an error status, so only successful
                // replies reach the log line. The reply body is logged but not inspected, so a
                // reply that reports a per-message failure still returns true.
                WebResponse tResponse = tRequest.GetResponse();
                dataStream = tResponse.GetResponseStream();

                StreamReader tReader = new StreamReader(dataStream);
                String sResponseFromServer = tReader.ReadToEnd();
                WriteFCMLog(vDeviceId + " " + vtitle + " " + vbody + " " + sResponseFromServer);

                tReader.Close();
                dataStream.Close();
                tResponse.Close();
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "SendNotification :" + e.Message;
                objErr.GetErrorMessage("Error : " + cErrorLog, "Wedding");
                WriteFCMLog(cErrorLog);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Sends a plain notification whose body is vbody as given: no JSON parsing, no data
        /// section and no title substitution, through the same legacy endpoint and headers as
        /// SendNotification1. Failures go only to cErrorFlag, cErrorLog and the FCM log, not to
        /// objErr.
        /// </summary>
        public bool SendNotificationOdd(string vDeviceId, string vtitle, string vbody)
        {
            try
            {
                ClearErrors();
                var data = new
                {
                    to = vDeviceId,
                    notification = new
                    {
                        title = vtitle,
                        body = vbody,
                        sound = "default"
                    }
                };
                var serializer = new JavaScriptSerializer();
                var json = serializer.Serialize(data);
                Byte[] byteArray = Encoding.UTF8.GetBytes(json);

                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                string serverkey = "YOUR_FCM_SERVER_KEY";
                string senderid = "YOUR_FCM_SENDER_ID";
                WebRequest tRequest = WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["FcmLegacyUrl"]);
                tRequest.Method = "post";
                tRequest.ContentType = "application/json";
                tRequest.Headers.Add(string.Format("Authorization: key={0}", serverkey));
                tRequest.Headers.Add(string.Format("Sender: id={0}", senderid));
                tRequest.ContentLength = byteArray.Length;

                Stream dataStream = tRequest.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                WebResponse tResponse = tRequest.GetResponse();
                dataStream = tResponse.GetResponseStream();

                StreamReader tReader = new StreamReader(dataStream);
                String sResponseFromServer = tReader.ReadToEnd();
                WriteFCMLog(vDeviceId + " " + vtitle + " " + vbody + " " + sResponseFromServer);

                tReader.Close();
                dataStream.Close();
                tResponse.Close();
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "SendNotification :" + e.Message;
                WriteFCMLog(cErrorLog);
                return false;
            }
        }

        #region ValidateServerCertificate
        /// <summary>
        /// The certificate callback installed by the senders accepts a connection only when the
        /// platform reported no SSL policy errors. A name mismatch, an untrusted chain or a missing
        /// certificate rejects the handshake, which surfaces as an exception in the sending method.
        /// </summary>
        internal  bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion

        #region WriteFCMLog
        /// <summary>
        /// Appends one line per call to WeddingFCMLog.txt: the text, a space and the local time in
        /// the server's default format. CreateDirectory does nothing when the folder already
        /// exists. Only IOException is swallowed; other errors, such as denied access, propagate to
        /// the caller.
        /// </summary>
        private void WriteFCMLog(string vFCMLog)
        {
            string logDirPath = "C:\\Error_Log";
            string logFilePath = logDirPath + @"\WeddingFCMLog.txt";

            try
            {
                Directory.CreateDirectory(logDirPath);
                // AppendText adds to the existing file; CreateText starts a new one when none
                // exists yet.
                if (File.Exists(logFilePath))
                {
                    using (StreamWriter sw = File.AppendText(logFilePath))
                    {
                        sw.WriteLine(vFCMLog + " " + DateTime.Now);
                    }
                }
                else
                {

                    using (StreamWriter sw = File.CreateText(logFilePath))
                    {
                        sw.WriteLine(vFCMLog + " " + DateTime.Now);
                    }
                }
            }
            catch (IOException)
            {
            }
        }
        #endregion

        #region Start SendSMS
        /// <summary>
        /// Posts one SMS through the provider settings from GetSMSSetting, as a form-encoded
        /// request with username, key, to and message fields. Returns true whenever the request
        /// completes without an exception; a log line is written only for a 200 reply. Failures set
        /// cErrorFlag and cErrorLog and return false without calling objErr.
        /// </summary>
        public bool SendSMS(string vMobileNum, string vMsg)
        {
            try
            {
                ClearErrors();
                DataTable dtSMS = ocGuest.GetSMSSetting();
                if (dtSMS == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                string UserName = string.Empty, UserKey = string.Empty, MethodName = string.Empty;

                // If the settings table has several rows, the loop keeps the last row's values. If
                // it has none, MethodName stays empty, WebRequest.Create throws, and the method
                // returns false.
                foreach (DataRow dr in dtSMS.Rows)
                {
                    UserName = Convert.ToString(dr["UserName"]);
                    UserKey = Convert.ToString(dr["UserKey"]);
                    MethodName = Convert.ToString(dr["APIUrl"]);
                }

                // Prepare web request...
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MethodName);

                // Create POST data and convert it to a byte array...
                string postData = "username=" + UserName;
                postData += "&key=" + UserKey;
                postData += "&to=" + vMobileNum;
                // Only the message is percent-encoded, and a null message is sent as empty. For
                // example "Hi & bye" becomes "Hi%20%26%20bye", so its ampersand cannot start a new
                // form field.
                postData += "&message=" + Uri.EscapeDataString(vMsg ?? string.Empty);
                // Escaped message text is pure ASCII, so ASCII encoding keeps the message part
                // byte for byte.
                byte[] byteArray = Encoding.ASCII.GetBytes(postData);

                // Set the ContentType property of the WebRequest.
                myRequest.Method = "POST";
                myRequest.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the byte count and must match what is written to the request
                // stream.
                myRequest.ContentLength = byteArray.Length;

                // Get the request stream.
                using (Stream dataStream = myRequest.GetRequestStream())
                {
                    // Write the data to the request stream.
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                // Get the response.
                HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse();

                // Log the message when the request succeeded.
                if (myResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Other 2xx codes still return true without a log line, and error codes make
                    // GetResponse throw before reaching this point.
                    WriteSMSLog(vMobileNum + "  " + vMsg);
                }
                myResponse.Close();
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "SendSMS :" + e.Message;
                return false;
            }
        }
        #endregion

        #region WriteSMSLog
        /// <summary>
        /// Same append-or-create logic as WriteFCMLog, writing to WeddingSMSLog.txt in the same
        /// folder; only IOException is swallowed.
        /// </summary>
        private void WriteSMSLog(string vSMSLog)
        {
            string logDirPath = "C:\\Error_Log";
            string logFilePath = logDirPath + @"\WeddingSMSLog.txt";

            try
            {
                Directory.CreateDirectory(logDirPath);
                if (File.Exists(logFilePath))
                {
                    using (StreamWriter sw = File.AppendText(logFilePath))
                    {
                        sw.WriteLine(vSMSLog + " " + DateTime.Now);
                    }
                }
                else
                {

                    using (StreamWriter sw = File.CreateText(logFilePath))
                    {
                        sw.WriteLine(vSMSLog + " " + DateTime.Now);
                    }
                }
            }
            catch (IOException)
            {
            }
        }
        #endregion

        /// <summary>
        /// Returns the email templates for an event and template id as giveJson output of a
        /// dictionary with one key, EmailTemplate, which holds one entry per row with ETempId,
        /// ETampSubject and ETempTitle as strings. A null table means the data layer failed; then,
        /// as for any exception, the error is logged with the event id and an empty string is
        /// returned. No rows gives an empty EmailTemplate list, not an empty string.
        /// </summary>
        public string GetMailTemplateDetails(int vEventId, int vETempId)
        {
            try
            {
                ClearErrors();
                DataTable dtEmailTemp = ocGuest.GetMailTemplateDetails(vEventId, vETempId);
                if (dtEmailTemp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, string>> outputList = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dtEmailTemp.Rows)
                {
                    Dictionary<string, string> contentsDict = new Dictionary<string, string>();
                    // Convert.ToString turns DBNull into an empty string, so null columns come out
                    // as "" rather than failing.
                    contentsDict.Add("ETempId", Convert.ToString(dr["ETempId"]));
                    contentsDict.Add("ETampSubject", Convert.ToString(dr["ETampSubject"]));
                    contentsDict.Add("ETempTitle", Convert.ToString(dr["ETempTitle"]));
                    outputList.Add(contentsDict);
                }
                Dictionary<string, object> emailDict = new Dictionary<string, object>();
                emailDict.Add("EmailTemplate", outputList);
                return giveJson(emailDict);
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetMailTemplate :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Writes a TaskDetails XML file at vFilePath for one occasion and event: the occasion
        /// name, the number of guests from GetAllGuest, guests with a chair allocation, empty
        /// chairs, and the allocated guests split by AdultStatus. All data-layer calls are checked
        /// before any XML is built, so a failure leaves the file untouched and returns false.
        /// </summary>
        public bool GetAllUserCountXML(int vOccId, int vEventId, string vFilePath)
        {
            try
            {
                ClearErrors();
                string vOccName = ocGuest.GetOccName(vOccId);
                // An empty name counts as an error only when ocGuest.ErrorFlag is set; otherwise
                // the empty name is written to the file.
                if (vOccName == string.Empty)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                DataTable dtGuest = ocGuest.GetAllGuest(vOccId, vEventId);
                if (dtGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int vAttnGuestCnt = dtGuest.Rows.Count;

                DataTable dtChairAlcGuest = ocGuest.GetChairAllocatUser(vOccId, vEventId);
                if (dtChairAlcGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int vAlGustCnt = dtChairAlcGuest.Rows.Count;

                DataTable dtEmptyChairList = ocGuest.GetEmptyChairList(vOccId, vEventId);
                if (dtEmptyChairList == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int vEptyChrCnt = dtEmptyChairList.Rows.Count;

                // GetOccDate returning the fixed date literal with ErrorFlag set marks a failure;
                // the returned date is used only for this check.
                if (ocGuest.GetOccDate(vOccId).ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Only allocated guests are split: AdultStatus 1 counts as a baby, 2 as an adult,
                // and any other value as a kid. Statuses 2, 1, 3, 2 give AdultCount 2, BabyCount 1
                // and KidsCount 1, and the three counts always sum to AllocateGuest. A null
                // AdultStatus makes Convert.ToInt32 throw, and the method returns false.
                int vAdultCnt = 0, vKidsCnt = 0, vBbyCnt = 0;
                foreach (DataRow dr in dtChairAlcGuest.Rows)
                {
                    int vAdultStatus = Convert.ToInt32(dr["AdultStatus"]);
                    if (vAdultStatus == 1)
                    {
                        vBbyCnt++;
                    }
                    else if (vAdultStatus == 2)
                    {
                        vAdultCnt++;
                    }
                    else
                    {
                        vKidsCnt++;
                    }
                }              

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);
                XmlElement root = xmlDoc.CreateElement("TaskDetails");
                xmlDoc.AppendChild(root);
                XmlElement xUserOccId = xmlDoc.CreateElement("OccName");
                xUserOccId.InnerText = vOccName.ToString();
                root.AppendChild(xUserOccId);

                XmlElement xUserId = xmlDoc.CreateElement("AttendGuest");
                xUserId.InnerText = vAttnGuestCnt.ToString();
                root.AppendChild(xUserId);

                XmlElement xRoleId = xmlDoc.CreateElement("AllocateGuest");
                xRoleId.InnerText = vAlGustCnt.ToString();
                root.AppendChild(xRoleId);

                XmlElement xEmailId = xmlDoc.CreateElement("EmptyChair");
                xEmailId.InnerText = vEptyChrCnt.ToString();
                root.AppendChild(xEmailId);

                XmlElement xRType = xmlDoc.CreateElement("BabyCount");
                xRType.InnerText = vBbyCnt.ToString();
                root.AppendChild(xRType);

                XmlElement xPMobileNo = xmlDoc.CreateElement("KidsCount");
                xPMobileNo.InnerText = vKidsCnt.ToString();
                root.AppendChild(xPMobileNo);

                XmlElement xSMobileNo = xmlDoc.CreateElement("AdultCount");
                xSMobileNo.InnerText = vAdultCnt.ToString();
                root.AppendChild(xSMobileNo);
               
                // Save creates or overwrites the file; a bad path or missing folder throws and is
                // reported like a data failure.
                xmlDoc.Save(vFilePath);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetAllUserCountXML: " + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }

        /// <summary>
        /// Calls ocGuest.GuestMenuInvalid for the guest and menu id and returns giveJson output of
        /// {success, data}. Success is "1" with empty data, or "0" with the cErrorLog text when the
        /// call returns false or throws.
        /// </summary>
        public string GuestMenuInvalid(int vGuestId, int vOccId, int vMenuId)
        {
            try
            {
                ClearErrors();
                
                bool result = ocGuest.GuestMenuInvalid(vGuestId, vMenuId);
                if (!result)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "1");
                dict.Add("data", "");
                return giveJson(dict);
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GuestMenuInvalid :" + e.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "0");
                dict.Add("data", cErrorLog);
                return giveJson(dict);
            }
        }
        /// <summary>
        /// Same contract as GuestMenuInvalid, for a drink id, through ocGuest.GuestDrinkInvalid.
        /// </summary>
        public string GuestDrinkInvalid(int vGuestId, int vOccId, int vDrinkId)
        {
            try
            {
                ClearErrors();
                               
                bool result = ocGuest.GuestDrinkInvalid(vGuestId, vDrinkId);
                if (!result)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "1");
                dict.Add("data", "");
                return giveJson(dict);
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GuestDrinkInvalid :" + e.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "0");
                dict.Add("data", cErrorLog);
                return giveJson(dict);
            }
        }
        /// <summary>
        /// Writes a UserList XML file at vFilePath with one TableDetails element per guest of the
        /// occasion and event who has no chair allocation row. Each entry holds name, gender,
        /// AdultStatus as UType, companion count, parent name, and the guest's menu and drink rows.
        /// Lookups run per guest inside the loop, so one failed lookup abandons the whole document
        /// and returns false without saving.
        /// </summary>
        public bool GetAllUserXML(int vOccId, int vEventId, string vFilePath)
        {
            try
            {
                ClearErrors();

                DataTable dtGuest = ocGuest.GetAllGuest(vOccId, vEventId);
                if (dtGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }             

                DataTable dtChairAlcGuest = ocGuest.GetChairAllocatUser(vOccId, vEventId);
                if (dtChairAlcGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }                

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);
                XmlElement root = xmlDoc.CreateElement("UserList");
                xmlDoc.AppendChild(root);

                foreach (DataRow dr in dtGuest.Rows)
                {
                    int vUserId = Convert.ToInt32(dr["UserId"]);
                    // Select finds this guest's allocation rows with a filter such as UserId='42';
                    // only guests with no match get an entry.
                    DataRow[] drow = dtChairAlcGuest.Select("UserId='" + vUserId + "'");
                    if (drow.Length == 0)
                    {
                        XmlElement xTableDetail = xmlDoc.CreateElement("TableDetails");
                        root.AppendChild(xTableDetail);
                        XmlElement xUserId = xmlDoc.CreateElement("UserId");
                        xUserId.InnerText = Convert.ToString(dr["UserId"]);
                        xTableDetail.AppendChild(xUserId);

                        XmlElement xFirstName = xmlDoc.CreateElement("FirstName");
                        xFirstName.InnerText = Convert.ToString(dr["FirstName"]);
                        xTableDetail.AppendChild(xFirstName);

                        XmlElement xLastName = xmlDoc.CreateElement("LastName");
                        xLastName.InnerText = Convert.ToString(dr["LastName"]);
                        xTableDetail.AppendChild(xLastName);

                        XmlElement xGenderId = xmlDoc.CreateElement("GenderId");
                        xGenderId.InnerText = Convert.ToString(dr["GenderId"]);
                        xTableDetail.AppendChild(xGenderId);

                        XmlElement xGender = xmlDoc.CreateElement("Gender");
                        xGender.InnerText = Convert.ToString(dr["Gender"]);
                        xTableDetail.AppendChild(xGender);


                        // UType holds the raw AdultStatus code, the same codes GetAllUserCountXML
                        // counts as baby, adult or kid.
                        int vUType = Convert.ToInt32(dr["AdultStatus"]);
                        XmlElement xUType = xmlDoc.CreateElement("UType");
                        xUType.InnerText = Convert.ToString(vUType);
                        xTableDetail.AppendChild(xUType);

                        // A zero count is valid unless ErrorFlag is set, so a guest with no
                        // companions is written with 0.
                        int vCompCount = ocGuest.GetParentCompCount(vUserId, vEventId);
                        if (vCompCount == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        XmlElement xCompCount = xmlDoc.CreateElement("CompCount");
                        xCompCount.InnerText = Convert.ToString(vCompCount);
                        xTableDetail.AppendChild(xCompCount);

                        DataTable dtPName = ocGuest.GetCompParentName(vUserId, vEventId);
                        if (dtPName == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // If the parent query returns several rows, the last one wins. With none,
                        // vFName stays empty and ParentName is written as an empty element.
                        string vFName = "", vLName = "";
                        foreach (DataRow dr1 in dtPName.Rows)
                        {
                            vFName = Convert.ToString(dr1["FirstName"]);
                            vLName = Convert.ToString(dr1["LastName"]);
                        }

                        XmlElement xParentName = xmlDoc.CreateElement("ParentName");
                        if (vFName != "")
                        {
                            xParentName.InnerText = vFName + " " + vLName;
                        }
                        xTableDetail.AppendChild(xParentName);

                        DataTable dtGstMenu = ocGuest.GetGuestOccMenuDrink(vUserId);
                        if (dtGstMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement xGuestMenu = xmlDoc.CreateElement("GuestMenu");
                        xTableDetail.AppendChild(xGuestMenu);

                        // Each menu row becomes a MenuDetails element; OccId comes from the method
                        // argument, not from the row.
                        foreach (DataRow GMenu in dtGstMenu.Rows)
                        {
                            XmlElement xMenuDetail = xmlDoc.CreateElement("MenuDetails");
                            xGuestMenu.AppendChild(xMenuDetail);
                            XmlElement xGuestOccId = xmlDoc.CreateElement("GuestOccId");
                            xGuestOccId.InnerText = Convert.ToString(GMenu["GuestOccId"]);
                            xMenuDetail.AppendChild(xGuestOccId);
                            XmlElement xGuestId = xmlDoc.CreateElement("GuestId");
                            xGuestId.InnerText = Convert.ToString(GMenu["GuestId"]);
                            xMenuDetail.AppendChild(xGuestId);
                            XmlElement xOccId = xmlDoc.CreateElement("OccId");
                            xOccId.InnerText = Convert.ToString(vOccId);
                            xMenuDetail.AppendChild(xOccId);
                            XmlElement xMenuId = xmlDoc.CreateElement("MenuId");
                            xMenuId.InnerText = Convert.ToString(GMenu["MenuId"]);
                            xMenuDetail.AppendChild(xMenuId);
                            XmlElement xMenuType = xmlDoc.CreateElement("MenuType");
                            xMenuType.InnerText = Convert.ToString(GMenu["MenuType"]);
                            xMenuDetail.AppendChild(xMenuType);
                        }

                        DataTable dtGstDrink = ocGuest.GetGuestOccDrink(vUserId, vOccId);
                        if (dtGstDrink == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement xGuestDrink = xmlDoc.CreateElement("GuestDrink");
                        xTableDetail.AppendChild(xGuestDrink);

                        // Drink rows use the same element layout as menu rows, with DrinkId and
                        // DrinkType in place of MenuId and MenuType.
                        foreach (DataRow GDrink in dtGstDrink.Rows)
                        {
                            XmlElement xDrinkDetail = xmlDoc.CreateElement("DrinkDetails");
                            xGuestDrink.AppendChild(xDrinkDetail);
                            XmlElement xGuestOccId = xmlDoc.CreateElement("GuestOccId");
                            xGuestOccId.InnerText = Convert.ToString(GDrink["GuestOccId"]);
                            xDrinkDetail.AppendChild(xGuestOccId);
                            XmlElement xGuestId = xmlDoc.CreateElement("GuestId");
                            xGuestId.InnerText = Convert.ToString(GDrink["GuestId"]);
                            xDrinkDetail.AppendChild(xGuestId);
                            XmlElement xOccId = xmlDoc.CreateElement("OccId");
                            xOccId.InnerText = Convert.ToString(vOccId);
                            xDrinkDetail.AppendChild(xOccId);
                            XmlElement xMenuId = xmlDoc.CreateElement("DrinkId");
                            xMenuId.InnerText = Convert.ToString(GDrink["DrinkId"]);
                            xDrinkDetail.AppendChild(xMenuId);
                            XmlElement xMenuType = xmlDoc.CreateElement("DrinkType");
                            xMenuType.InnerText = Convert.ToString(GDrink["DrinkType"]);
                            xDrinkDetail.AppendChild(xMenuType);
                        }
                    }
                }

                // The file is saved only after every guest has been processed, so a failure
                // part-way through leaves any earlier file at vFilePath unchanged.
                xmlDoc.Save(vFilePath);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetAllUserXML :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
        /// <summary>
        /// Resolves the user's role-event id for the event, then stores a notification setting for
        /// that id with the given type and status. The outcome is returned as the same {success,
        /// data} JSON as GuestMenuInvalid.
        /// </summary>
        public string StoreUserNotification(int vUserId, int vNotiTypeId, int vStatus, int vEventId)
        {
            try
            {
                ClearErrors();

                int vRoleEveId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                // A zero id without ErrorFlag is not an error, so the store call below then runs
                // with id 0, and its own result decides success.
                if (vRoleEveId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                bool result = ocGuest.StoreUserNotification(vRoleEveId, vNotiTypeId, vStatus);                
                if (!result)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "1");
                dict.Add("data", "");
                return giveJson(dict);
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "StoreUserNotification :" + e.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "0");
                dict.Add("data", cErrorLog);
                return giveJson(dict);
            }
        }
    }    
}

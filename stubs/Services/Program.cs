// Stand-in for the outside services that the back end reaches, on one HttpListener at 127.0.0.1
// (arguments: port, default 5090; public key file; message log; FCM server key):
// - Google's OAuth 2.0 token endpoint (POST /token): the JWT-bearer grant that Google.Apis.Auth sends for a service
//   account. The JWT's RS256 signature is checked with the public key in the key file (default
//   run/firebase-adminsdk-public.pem, read at each grant), and its aud (Google's token endpoint, as the library sends
//   it whatever token_uri says), scope (firebase.messaging) and times.
// - Firebase Cloud Messaging HTTP v1 (POST /v1/projects/{project}/messages:send, Bearer token issued here).
// - FCM legacy HTTP (POST /fcm/send, Authorization: key=<the server key, default YOUR_FCM_SERVER_KEY>).
// - The SMS gateway's form post (POST /sms: username, key, to, message).
// Each accepted message is appended as one JSON line to the message log (default run/services.log);
// GET /messages answers the JSON list of the messages received since the start.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

static class Program
{
    const string Scope = "https://www.googleapis.com/auth/firebase.messaging", Audience = "https://oauth2.googleapis.com/token";
    const string Json = "application/json; charset=UTF-8", Text = "text/plain; charset=UTF-8";
    static string KeyFile = "run/firebase-adminsdk-public.pem", LogFile = "run/services.log", ServerKey = "YOUR_FCM_SERVER_KEY";
    static readonly ConcurrentDictionary<string, string> Tokens = new(); // access token -> the service account it was issued to
    static readonly JsonArray Messages = new();

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5090;
        if (args.Length > 1) KeyFile = args[1];
        if (args.Length > 2) LogFile = args[2];
        if (args.Length > 3) ServerKey = args[3];
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"Services stand-in on 127.0.0.1:{port}, key {KeyFile}, messages to {LogFile}");
        while (true)
        {
            var context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Answer(context));
        }
    }

    static void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath, auth = request.Headers["Authorization"] ?? "";
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        Match v1 = Regex.Match(path, "^/v1/projects/([^/]+)/messages:send$");
        (int status, string text, string type) answer;
        try
        {
            if (request.HttpMethod == "GET" && path == "/messages")
                lock (Messages) answer = (200, Messages.ToJsonString(), Json);
            else if (request.HttpMethod != "POST")
                answer = (405, "POST only", Text);
            else if (path == "/token")
                answer = Token(HttpUtility.ParseQueryString(body));
            else if (v1.Success)
                answer = SendV1(v1.Groups[1].Value, auth, body);
            else if (path == "/fcm/send")
                answer = SendLegacy(auth, body);
            else if (path == "/sms")
                answer = Sms(HttpUtility.ParseQueryString(body));
            else
                answer = (404, "no such endpoint: " + path, Text);
        }
        catch (Exception e)
        {
            answer = (400, "malformed request: " + e.Message, Text);
        }
        Console.WriteLine($"{request.HttpMethod} {path} -> {answer.status}");
        byte[] bytes = Encoding.UTF8.GetBytes(answer.text);
        context.Response.StatusCode = answer.status;
        context.Response.ContentType = answer.type;
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    // Google's token endpoint: a signed JWT in, an access token out; errors as Google's {"error", "error_description"}.
    static (int, string, string) Token(NameValueCollection form)
    {
        if (form["grant_type"] != "urn:ietf:params:oauth:grant-type:jwt-bearer")
            return Refuse("unsupported_grant_type", "Invalid grant_type: " + form["grant_type"]);
        string[] jwt = (form["assertion"] ?? "").Split('.');
        if (jwt.Length != 3)
            return Refuse("invalid_request", "Invalid JWT: the assertion is not a signed JWT.");
        using var rsa = RSA.Create();
        rsa.ImportFromPem(File.ReadAllText(KeyFile));
        var header = JsonNode.Parse(Base64Url.DecodeFromChars(jwt[0]));
        if ((string)header["alg"] != "RS256" || !rsa.VerifyData(Encoding.ASCII.GetBytes(jwt[0] + "." + jwt[1]),
                Base64Url.DecodeFromChars(jwt[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            return Refuse("invalid_grant", "Invalid JWT Signature.");
        var claims = JsonNode.Parse(Base64Url.DecodeFromChars(jwt[1]));
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), iat = (long)claims["iat"], exp = (long)claims["exp"];
        if ((string)claims["aud"] != Audience)
            return Refuse("invalid_grant", "Invalid JWT: aud must be " + Audience);
        if (!((string)claims["scope"] ?? "").Split(' ').Contains(Scope))
            return Refuse("invalid_scope", "Invalid OAuth scope or ID token audience provided.");
        if (iat > now + 300 || exp < now || exp - iat > 3600)
            return Refuse("invalid_grant", "Invalid JWT: Token must be a short-lived token (60 minutes) and in a reasonable timeframe.");
        string token = "ya29.stand-in." + Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        Tokens[token] = (string)claims["iss"];
        return (200, new JsonObject { ["access_token"] = token, ["expires_in"] = 3599, ["token_type"] = "Bearer" }.ToJsonString(), Json);
    }

    static (int, string, string) Refuse(string error, string description) =>
        (400, new JsonObject { ["error"] = error, ["error_description"] = description }.ToJsonString(), Json);

    // FCM v1: {"message": {"token", "notification", "data" (strings only)}} with a token issued above.
    static (int, string, string) SendV1(string project, string auth, string body)
    {
        if (!auth.StartsWith("Bearer ") || !Tokens.TryGetValue(auth.Substring(7), out string account))
            return FcmError(401, "UNAUTHENTICATED", "Request had invalid authentication credentials. Expected OAuth 2 access token, login cookie or other valid authentication credential.");
        var message = JsonNode.Parse(body)?["message"];
        if (message == null || string.IsNullOrEmpty((string)message["token"]))
            return FcmError(400, "INVALID_ARGUMENT", "Recipient of the message is not set.");
        foreach (var field in message["data"]?.AsObject() ?? new JsonObject())
            if (field.Value?.GetValueKind() != JsonValueKind.String)
                return FcmError(400, "INVALID_ARGUMENT", $"Invalid value at 'message.data' ({field.Key}): TYPE_STRING expected.");
        string name = $"projects/{project}/messages/0:{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}%{Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant()}";
        Keep("fcm-v1", new JsonObject { ["name"] = name, ["account"] = account, ["message"] = message.DeepClone() });
        return (200, new JsonObject { ["name"] = name }.ToJsonString(), Json);
    }

    static (int, string, string) FcmError(int code, string status, string text) =>
        (code, new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = text, ["status"] = status } }.ToJsonString(), Json);

    // FCM legacy: {"to", "notification", "data"} with the server key; a missing recipient counts as a failure.
    static (int, string, string) SendLegacy(string auth, string body)
    {
        if (auth != "key=" + ServerKey)
            return (401, "<HTML><HEAD><TITLE>The request was missing an Authentication Key (FCM Token). Please, refer to section \"Authentication\" of the FCM documentation</TITLE></HEAD><BODY><H1>Unauthorized</H1><H2>Error 401</H2></BODY></HTML>", "text/html; charset=UTF-8");
        var message = JsonNode.Parse(body).AsObject();
        long multicast = Random.Shared.NextInt64(1L << 62);
        JsonObject result = new() { ["error"] = "MissingRegistration" };
        if (!string.IsNullOrEmpty((string)message["to"]))
        {
            result = new() { ["message_id"] = $"0:{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}%{multicast:x}" };
            Keep("fcm-legacy", new JsonObject { ["message_id"] = (string)result["message_id"], ["message"] = message.DeepClone() });
        }
        int success = result.ContainsKey("message_id") ? 1 : 0;
        return (200, new JsonObject { ["multicast_id"] = multicast, ["success"] = success, ["failure"] = 1 - success,
            ["canonical_ids"] = 0, ["results"] = new JsonArray(result) }.ToJsonString(), Json);
    }

    // The SMS gateway: a form post of username, key, to and message, each required.
    static (int, string, string) Sms(NameValueCollection form)
    {
        string missing = new[] { "username", "key", "to", "message" }.FirstOrDefault(f => string.IsNullOrEmpty(form[f]));
        if (missing != null)
            return (400, "ERROR: " + missing + " is missing", Text);
        Keep("sms", new JsonObject { ["username"] = form["username"], ["to"] = form["to"], ["message"] = form["message"] });
        return (200, "SUCCESS: message sent to " + form["to"], Text);
    }

    static void Keep(string service, JsonObject fields)
    {
        var entry = new JsonObject { ["at"] = DateTime.UtcNow.ToString("o"), ["service"] = service };
        foreach (var field in fields.ToList())
        {
            fields.Remove(field.Key);
            entry[field.Key] = field.Value;
        }
        lock (Messages)
        {
            Messages.Add(entry);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LogFile)));
            File.AppendAllText(LogFile, entry.ToJsonString() + "\n");
        }
    }
}

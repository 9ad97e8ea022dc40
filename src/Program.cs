/*
 * Runs a small HTTP server that turns each request path into a reflective method call on one of
 * two classes. Main accepts connections in a loop and hands each one to a pool thread. Answer
 * gathers the query string and any POST form body into one collection and passes it to Dispatch.
 * Dispatch finds the method, converts the named string values to its parameter types, runs it on a
 * fresh instance and returns the status code and text that Answer writes back.
 */
#region "References"
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
#endregion

namespace Guest
{
    /// <summary>
    /// The start: listens on ListenPrefix of App.config and answers GET or POST /{Class}/{Method}?name=value&amp;...
    /// by calling the public method of GuestXMLJson or GuestXMLWeb whose parameters the request names.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Only these types can be reached, and the first path segment must equal a type's Name
        /// exactly.
        /// </summary>
        static readonly Type[] ocClasses = { typeof(GuestXMLJson), typeof(GuestXMLWeb) };

        public static void Main(string[] args)
        {
            HttpListener oListener = new HttpListener();
            oListener.Prefixes.Add(ConfigurationManager.AppSettings["ListenPrefix"]);
            oListener.Start();
            Console.WriteLine("Listening on " + ConfigurationManager.AppSettings["ListenPrefix"]);
            while (true)
            {
                HttpListenerContext oContext = oListener.GetContext();
                // Each request runs on a pool thread, so a slow method does not block the accept
                // loop.
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Answer(oContext));
            }
        }

        static void Answer(HttpListenerContext vContext)
        {
            // Body values are added after the query values, so a name given in both joins its
            // values with a comma. For example, ?id=1 plus body id=2 reads as "1,2", which then
            // fails conversion to int with a 400.
            NameValueCollection values = HttpUtility.ParseQueryString(vContext.Request.Url.Query);
            if (vContext.Request.HttpMethod == "POST")
            {
                using (StreamReader reader = new StreamReader(vContext.Request.InputStream, Encoding.UTF8))
                {
                    values.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            string body;
            try
            {
                vContext.Response.StatusCode = Dispatch(vContext.Request.Url.AbsolutePath, values, out body);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                vContext.Response.ContentType = "text/plain; charset=utf-8";
                vContext.Response.OutputStream.Write(bytes, 0, bytes.Length);
                vContext.Response.Close();
            }
            catch (Exception ex)
            {
                // An exception here comes from Dispatch or from writing the reply, and Abort drops
                // the connection without sending a status.
                Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
                vContext.Response.Abort();
            }
        }

        /// <summary>Calls /{Class}/{Method} with the named values; returns the HTTP status and writes the answer.</summary>
        public static int Dispatch(string vPath, NameValueCollection vValues, out string vBody)
        {
            // "/GuestXMLJson/GetDrinks/" trims to two segments. Any other segment count leaves
            // type null and ends in a 404.
            string[] parts = vPath.Trim('/').Split('/');
            Type type = parts.Length == 2 ? ocClasses.FirstOrDefault(t => t.Name == parts[0]) : null;
            // DeclaredOnly leaves out inherited methods such as ToString. Overloads are sorted
            // most parameters first, so the first one that can be filled wins.
            MethodInfo[] methods = type == null ? new MethodInfo[0] : type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(m => m.Name == parts[1]).OrderByDescending(m => m.GetParameters().Length).ToArray();
            if (methods.Length == 0)
            {
                vBody = "Not found: " + vPath;
                return 404;
            }
            // A parameter is satisfied by a present value or by being optional. With overloads (a)
            // and (a, b), a request giving a and b calls (a, b), and one giving only a calls (a).
            MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().All(p => vValues[p.Name] != null || p.IsOptional));
            if (method == null)
            {
                // After the sort, the last method is the overload with the fewest parameters, so
                // the message lists what the smallest form still lacks.
                vBody = "Missing parameter: " + string.Join(", ", methods.Last().GetParameters().Where(p => vValues[p.Name] == null).Select(p => p.Name));
                return 400;
            }
            object[] arguments = new object[method.GetParameters().Length];
            foreach (ParameterInfo p in method.GetParameters())
            {
                string value = vValues[p.Name];
                try
                {
                    // An absent optional parameter takes its declared default. An empty or
                    // unparsable value throws and becomes a 400 naming the parameter.
                    arguments[p.Position] = value == null ? p.DefaultValue : Convert(value, p.ParameterType);
                }
                catch (Exception ex)
                {
                    vBody = "Malformed parameter " + p.Name + ": " + ex.Message;
                    return 400;
                }
            }
            object result;
            try
            {
                // A new instance is made for every call through the parameterless constructor.
                // Exceptions thrown inside the method arrive wrapped and are reported by their
                // inner type and message.
                result = method.Invoke(Activator.CreateInstance(type), arguments);
            }
            catch (TargetInvocationException ex)
            {
                vBody = ex.InnerException.GetType().Name + ": " + ex.InnerException.Message;
                return 500;
            }
            // A string result is sent as it is, and anything else is sent as JSON. A void method
            // or a null result yields the text "null".
            vBody = result as string ?? Newtonsoft.Json.JsonConvert.SerializeObject(result);
            return 200;
        }

        static object Convert(string vValue, Type vType)
        {
            if (vType == typeof(DataTable))
            {
                // A DataTable argument is expected as JSON text, read by Newtonsoft's DataTable
                // converter.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(vValue);
            }
            if (vType == typeof(DateTime))
            {
                // The invariant culture makes "2027-05-01 18:30" parse the same whatever the
                // server's culture is.
                return DateTime.Parse(vValue, CultureInfo.InvariantCulture);
            }
            return System.Convert.ChangeType(vValue, vType, CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Starts the site's ./start script as a child process on a fresh loopback port and blocks until a
 * given page answers, then drives that site over HTTP with a cookie-keeping client that rebuilds
 * Web Forms postbacks from the last page's HTML. A SiteHost is constructed first and a Browser is
 * pointed at its Url; disposing the host sends SIGTERM to the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Enterprise.Tests
{
    /// <summary>Runs ./start on a free port with the given database file until disposed.</summary>
    public class SiteHost : IDisposable
    {
        public readonly string Url;
        readonly Process host;

        public SiteHost(string databaseFile, string waitForPath)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            Directory.CreateDirectory(Path.Combine(TestDatabase.Root, ".host"));
            // exec replaces bash with ./start, so host.Id is the server's own process and kill
            // reaches it; output goes to a log named by the port.
            var start = new ProcessStartInfo("bash", "-c \"exec ./start > .host/test-" + port + ".log 2>&1\"")
                { UseShellExecute = false, WorkingDirectory = TestDatabase.Root };
            start.EnvironmentVariables["PORT"] = port;
            start.EnvironmentVariables["ENTERPRISE_DB"] = databaseFile;
            host = Process.Start(start);
            // Polls once a second: a WebException is retried while fewer than 180 attempts have
            // failed and the server is still running; after that, or on any other error, the
            // server is stopped and the exception rethrown.
            for (var waited = 0; ; waited++)
            {
                try { new WebClient().DownloadString(Url + waitForPath); return; }
                catch (WebException) when (waited < 180 && !host.HasExited) { Thread.Sleep(1000); }
                catch { Dispose(); throw; }
            }
        }

        public void Dispose()
        {
            // SIGTERM lets the server shut itself down; the wait afterwards is capped at 30
            // seconds.
            if (!host.HasExited)
                Process.Start("kill", "-TERM " + host.Id).WaitForExit();
            host.WaitForExit(30000);
        }
    }

    /// <summary>A browser session on a Web Forms site: keeps cookies, follows redirects, posts forms back.</summary>
    public class Browser
    {
        readonly CookieContainer cookies = new CookieContainer();
        readonly string root;

        public Browser(string root)
        {
            this.root = root;
        }

        public string Page { get; private set; }
        public Uri Address { get; private set; }

        public string Get(string path)
        {
            return Send(new Uri(new Uri(root), path), null);
        }

        public string PostTo(string path, string body)
        {
            return Send(new Uri(new Uri(root), path), body);
        }

        /// <summary>Posts the current page's form back with its hidden fields, the given fields and the clicked button.</summary>
        public string Post(string button, params string[] nameValues)
        {
            var form = new NameValueCollection();
            // Fields are gathered as a browser would send them: hidden, text and password inputs
            // keep their current values, decoded from HTML entities.
            foreach (Match input in Regex.Matches(Page, "<input[^>]*type=\"hidden\"[^>]*>"))
                form[Attr(input.Value, "name")] = WebUtility.HtmlDecode(Attr(input.Value, "value"));
            foreach (Match input in Regex.Matches(Page, "<input[^>]*type=\"(text|password)\"[^>]*>"))
                form[Attr(input.Value, "name")] = WebUtility.HtmlDecode(Attr(input.Value, "value"));
            foreach (Match select in Regex.Matches(Page, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The two alternatives cover selected written before or after value; only the
                // matching one captures, so joining both groups yields that value, and a select
                // with no selected option posts an empty string.
                var selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                form[select.Groups[1].Value] = selected.Success ? selected.Groups[1].Value + selected.Groups[2].Value : "";
            }
            // nameValues alternates id and value, e.g. ("Name", "Ann"); setting through the
            // indexer replaces any value collected from the page.
            for (var i = 0; i < nameValues.Length; i += 2)
                form[FieldName(nameValues[i])] = nameValues[i + 1];
            if (button != null)
                form[FieldName(button)] = "x";
            var body = string.Join("&", form.AllKeys.Select(k => WebUtility.UrlEncode(k) + "=" + WebUtility.UrlEncode(form[k])));
            // The action is resolved against Address, the URL after redirects, so a relative
            // action posts back to the page actually shown.
            var action = WebUtility.HtmlDecode(Regex.Match(Page, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            return Send(new Uri(Address, action), body);
        }

        /// <summary>The posted name of the control whose id ends with the given one.</summary>
        string FieldName(string id)
        {
            // Takes the first name attribute ending in the id, e.g. Save matching ctl00$Main$Save;
            // with no match the id is posted as given.
            var match = Regex.Match(Page, "name=\"([^\"]*" + Regex.Escape(id) + ")\"");
            return match.Success ? match.Groups[1].Value : id;
        }

        static string Attr(string tag, string name)
        {
            return Regex.Match(tag, name + "=\"([^\"]*)\"").Groups[1].Value;
        }

        string Send(Uri address, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.CookieContainer = cookies;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                var bytes = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            // Error statuses still carry a body, so that response is read like any other and
            // becomes the current Page.
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // ResponseUri reflects redirects followed by the request, which Post relies on for
                // resolving the form action.
                Address = response.ResponseUri;
                return Page = reader.ReadToEnd();
            }
        }
    }
}

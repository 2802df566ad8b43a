// Stand-in for UnityEngine.WWW and WWWForm: real HTTP with System.Net.Http on a background task. A
// non-empty body is POSTed url-encoded, otherwise the request is a GET. Every URL first passes through
// the local servers' rewrite setting. A coroutine may yield the WWW until isDone.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string requestUrl;
        volatile bool done;
        string failure;
        byte[] body = new byte[0];

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            requestUrl = url;
            Task.Run(() => Send(postData));
        }

        public string url
        {
            get { return requestUrl; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        // Null on success; an HTTP status of 400 or more, or a failure to connect, gives a message.
        public string error
        {
            get { return done ? failure : null; }
        }

        // The downloaded body, also when the server answered with an error status.
        public byte[] bytes
        {
            get { return done ? body : new byte[0]; }
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        async Task Send(byte[] postData)
        {
            try
            {
                string target = Stubs.Servers.ServerSettings.Rewrite(requestUrl);
                HttpRequestMessage request;
                if (postData != null && postData.Length > 0)
                {
                    request = new HttpRequestMessage(HttpMethod.Post, target);
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                else
                {
                    request = new HttpRequestMessage(HttpMethod.Get, target);
                }
                using (request)
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if ((int)response.StatusCode >= 400)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            done = true;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        // The url-encoded fields; a zero-length array for an empty form.
        public byte[] data
        {
            get
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> pair in fields)
                {
                    pairs.Add(WebUtility.UrlEncode(pair.Key) + "=" + WebUtility.UrlEncode(pair.Value));
                }
                return Encoding.UTF8.GetBytes(string.Join("&", pairs));
            }
        }
    }
}

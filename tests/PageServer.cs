/*
 * Serves fixed pages from an HttpListener on the loopback address at TestApp.PagePort, so the app
 * under test can fetch pages during a test. The constructor starts listening and hands the request
 * loop to a background task. Each request is answered from Pages by its path, then closed. Dispose
 * closes the listener, which makes the blocked GetContext throw and ends the loop. The port is
 * fixed, so only one PageServer can run at a time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// Serves the pages it holds on 127.0.0.1, and 404 for any other path.
    /// </summary>
    public sealed class PageServer : IDisposable
    {
        /// <summary>
        /// Keys are request paths without the leading slash. Serve reads this dictionary under
        /// lock(Pages).
        /// </summary>
        public readonly Dictionary<string, string> Pages = new Dictionary<string, string>();
        public readonly string Url;
        private readonly HttpListener _listener = new HttpListener();

        public PageServer()
        {
            Url = string.Format("http://127.0.0.1:{0}/", TestApp.PagePort);
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The loop blocks in GetContext, so it runs on a pool thread and the constructor
            // returns once listening has started.
            Task.Run(() => Serve());
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // After Dispose closes the listener, GetContext throws, and returning here is
                    // the normal way the loop ends.
                    return;
                }
                string page;
                lock (Pages)
                {
                    // A request for "/LevelUpPage" looks up "LevelUpPage". A missing key leaves
                    // page null.
                    Pages.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out page);
                }
                var body = Encoding.UTF8.GetBytes(page ?? "not found");
                context.Response.StatusCode = page == null ? 404 : 200;
                context.Response.OutputStream.Write(body, 0, body.Length);
                // Closing the response sends it and frees the context before the loop waits for
                // the next request.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

    }
}

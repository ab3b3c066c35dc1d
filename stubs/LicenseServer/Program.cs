// Stand-in for the shop's licence server, for this machine only: it answers every licence request
// with a refusal, so no product ID is ever licensed through it.
using System;
using System.Net;
using System.Text;

namespace LicenseServer
{
    public static class Program
    {
        /// <summary>
        /// LicenseServer.exe [prefix], by default http://127.0.0.1:8731/
        /// </summary>
        public static void Main(string[] args)
        {
            HttpListener listener = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8731/");
            Console.WriteLine("Refusing every licence request at " + string.Join(" ", listener.Prefixes));
            Console.ReadLine();
            listener.Stop();
        }

        /// <summary>
        /// Starts answering at prefix on a background thread.
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(Answer, listener);
            return listener;
        }

        private static void Answer(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            try
            {
                HttpListenerContext context = listener.EndGetContext(result);
                listener.BeginGetContext(Answer, listener);
                byte[] body = Encoding.ASCII.GetBytes("No licence for product ID " + context.Request.QueryString["productid"]);
                context.Response.StatusCode = 404;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }
    }
}

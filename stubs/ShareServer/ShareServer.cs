// Stand-in for the share server that SeekHttpUtils uploads to: answers a plain GET with 200,
// takes a multipart file upload, stores the file and replies with <url> (or <error> for an
// unusable upload), and serves stored files back under that url. Listens on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;

namespace ShareServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root = Path.Combine(Path.GetTempPath(), "shareserver-" + Guid.NewGuid().ToString("N"));
        private readonly string prefix;
        private int count;

        public Server(int port)
        {
            prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            Directory.CreateDirectory(root);
            listener.Start();
            new Thread(() => { while (listener.IsListening) { try { Handle(listener.GetContext()); } catch (Exception) { } } }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST")
                Reply(context, 200, Upload(request));
            else if (path.StartsWith("/files/") && File.Exists(Path.Combine(root, path.Substring(7))))
                Reply(context, 200, File.ReadAllBytes(Path.Combine(root, path.Substring(7))));
            else if (path == "/")
                Reply(context, 200, Encoding.UTF8.GetBytes("share server"));
            else
                Reply(context, 404, new byte[0]);
        }

        private byte[] Upload(HttpListenerRequest request)
        {
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            byte[] data = body.ToArray();
            string type = request.ContentType ?? "";
            int b = type.IndexOf("boundary=");
            string reply;
            if (b < 0)
                reply = "<error>not a multipart upload</error>";
            else
            {
                byte[] boundary = Encoding.ASCII.GetBytes("\r\n--" + type.Substring(b + 9).Trim('"'));
                string head = Encoding.UTF8.GetString(data, 0, Math.Min(data.Length, 1024));
                int start = head.IndexOf("\r\n\r\n");
                int end = start < 0 ? -1 : IndexOf(data, boundary, start + 4);
                string name = Path.GetFileName(Between(head, "filename=\"", "\"") ?? "upload");
                if (end < 0)
                    reply = "<error>malformed upload</error>";
                else if (end == start + 4 || name.Length == 0)
                    reply = "<error>The file is empty</error>";
                else
                {
                    string id = Interlocked.Increment(ref count).ToString();
                    Directory.CreateDirectory(Path.Combine(root, id));
                    using (FileStream file = File.Create(Path.Combine(Path.Combine(root, id), name)))
                        file.Write(data, start + 4, end - start - 4);
                    reply = "<url>" + SecurityElement.Escape(prefix + "files/" + id + "/" + Uri.EscapeDataString(name)) + "</url>";
                }
            }
            return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><response>" + reply + "</response>");
        }

        private static string Between(string text, string from, string to)
        {
            int i = text.IndexOf(from);
            if (i < 0) return null;
            i += from.Length;
            int j = text.IndexOf(to, i);
            return j < 0 ? null : text.Substring(i, j - i);
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int k = 0;
                while (k < pattern.Length && data[i + k] == pattern[k]) k++;
                if (k == pattern.Length) return i;
            }
            return -1;
        }

        private static void Reply(HttpListenerContext context, int status, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8085);
            server.Start();
            Console.WriteLine("share server on " + server.prefix + ", files in " + server.root);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

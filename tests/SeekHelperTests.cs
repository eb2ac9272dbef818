/*
 * Tests the upload helper against a local share server that each test starts on a free port, and
 * against one-shot HttpListeners that return fixed reply bodies. Upload writes the content to a
 * temporary file, passes a Callback to UploadFileToSeek and waits up to 20 seconds for OnComplete.
 * The Callback records every progress percent and the final status, and it reports cancellation
 * when its Cancel flag was set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SeekHttpUtils;
using Xunit;

namespace Tests
{
    public class SeekHelperTests : IDisposable
    {
        /// <summary>
        /// OnComplete stores the result and sets Done, which is what Upload waits on; IsCancelled
        /// returns the Cancel flag set at creation.
        /// </summary>
        class Callback : IFileUploadProgressCallback
        {
            public readonly List<int> Progress = new List<int>();
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public bool Cancel;
            public UploadStatusDataHolder Result;
            public void OnProgress(int progressPercent) { Progress.Add(progressPercent); }
            public bool IsCancelled() { return Cancel; }
            public void OnComplete(UploadStatusDataHolder uploadStatusData) { Result = uploadStatusData; Done.Set(); }
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick a port, which is read and then released; it is free
        /// only at that moment, and tests also use it as an address with nothing listening.
        /// </summary>
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Field initializers run before the constructor, so port is set when the server is created
        /// on it.
        /// </summary>
        readonly int port = FreePort();
        readonly ShareServer.Server server;
        readonly string url;

        public SeekHelperTests()
        {
            server = new ShareServer.Server(port);
            server.Start();
            url = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose() { server.Stop(); }

        static Callback Upload(string serverUrl, byte[] content, bool cancel = false)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, content);
            Callback callback = new Callback { Cancel = cancel };
            IFileUploadProgressCallback c = callback;
            SeekHelper.UploadFileToSeek(serverUrl, file, ref c);
            // Fails the test if OnComplete is not called within 20 seconds.
            Assert.True(callback.Done.WaitOne(20000));
            return callback;
        }

        [Fact]
        public void ServerCheck()
        {
            Assert.True(SeekHelper.IsSeekServerAvailable(url));
            Assert.False(SeekHelper.IsSeekServerAvailable(url + "missing"));
            Assert.False(SeekHelper.IsSeekServerAvailable("http://127.0.0.1:" + FreePort() + "/"));
            // An empty URL must throw ArgumentNullException rather than return false.
            Assert.Throws<ArgumentNullException>(() => SeekHelper.IsSeekServerAvailable(""));
        }

        [Fact]
        public void UploadReturnsUrlServingTheFile()
        {
            byte[] content = Encoding.UTF8.GetBytes("share me");
            Callback callback = Upload(url, content);
            Assert.Equal(UploadStatusCode.SUCCESS, callback.Result.Status);
            // The first progress report must be 0 percent.
            Assert.Equal(0, callback.Progress[0]);
            Assert.Equal(content, new WebClient().DownloadData(callback.Result.Url));
        }

        [Fact]
        public void UploadFailures()
        {
            Callback cancelled = Upload(url, new byte[] { 1 }, true);
            Assert.Equal(UploadStatusCode.CANCELLED, cancelled.Result.Status);
            Callback empty = Upload(url, new byte[0]);
            Assert.Equal(UploadStatusCode.FAILED, empty.Result.Status);
            Assert.Contains("The file is empty", empty.Result.Messages);
            // A freshly freed port has no listener, so the upload must fail with at least one
            // message.
            Callback noServer = Upload("http://127.0.0.1:" + FreePort() + "/", new byte[] { 1 });
            Assert.Equal(UploadStatusCode.FAILED, noServer.Result.Status);
            Assert.NotEmpty(noServer.Result.Messages);
        }

        /// <summary>
        /// Messages are '|'-separated, and "*" matches any text at that position. The first row
        /// expects the first url, and an error after that url gives no message. The last row
        /// expects malformed XML to give "bad" followed by one more message of any text.
        /// </summary>
        [Theory]
        [InlineData("<r><url>http://a/1</url><error>late</error><url>http://a/2</url></r>", UploadStatusCode.SUCCESS, "http://a/1", "")]
        [InlineData("<r><error>first</error><error>second</error></r>", UploadStatusCode.FAILED, "", "first|second")]
        [InlineData("", UploadStatusCode.FAILED, "", ErrorMessageConstants.NO_RESPONSE_FROM_SERVER)]
        [InlineData("<r><error>bad</r>", UploadStatusCode.FAILED, "", "bad|*")]
        public void ServerReplyRules(string reply, UploadStatusCode status, string resultUrl, string messages)
        {
            HttpListener listener = new HttpListener();
            string replyUrl = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(replyUrl);
            listener.Start();
            // Serves exactly one request on a pool thread, reading the whole upload body before
            // writing the reply and closing the response.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                HttpListenerContext context = listener.GetContext();
                context.Request.InputStream.CopyTo(Stream.Null);
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            Callback callback = Upload(replyUrl, new byte[] { 1 });
            listener.Stop();
            Assert.Equal(status, callback.Result.Status);
            Assert.Equal(resultUrl, callback.Result.Url);
            // RemoveEmptyEntries turns an empty expectation into zero messages, which the length
            // check then enforces.
            string[] expected = messages.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(expected.Length, callback.Result.Messages.Length);
            for (int i = 0; i < expected.Length; i++)
                Assert.True(expected[i] == "*" || expected[i] == callback.Result.Messages[i]);
        }
    }
}

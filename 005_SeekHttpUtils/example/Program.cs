using System;
using System.Threading;
using SeekHttpUtils;

namespace SeekExample
{
    /// <summary>
    /// Example of the library: SeekExample serverUrl file — checks the server, uploads the file
    /// with console progress, prints the outcome and opens the returned URL.
    /// </summary>
    class Program : IFileUploadProgressCallback
    {
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private UploadStatusDataHolder result;

        public void OnProgress(int progressPercent) { Console.WriteLine("progress " + progressPercent + "%"); }
        public bool IsCancelled() { return false; }
        public void OnComplete(UploadStatusDataHolder uploadStatusData) { result = uploadStatusData; done.Set(); }

        static int Main(string[] args)
        {
            Console.WriteLine("server available: " + SeekHelper.IsSeekServerAvailable(args[0]));
            Program program = new Program();
            IFileUploadProgressCallback callback = program;
            SeekHelper.UploadFileToSeek(args[0], args[1], ref callback);
            program.done.WaitOne();
            Console.WriteLine("status: " + program.result.Status);
            Console.WriteLine("url: " + program.result.Url);
            foreach (string message in program.result.Messages)
                Console.WriteLine("message: " + message);
            if (program.result.Status == UploadStatusCode.SUCCESS)
            {
                try
                {
                    SeekHelper.LaunchShareUrl(program.result.Url);
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    // Mono 6.8 cannot start the system's browser for a URL
                    Console.WriteLine("could not open the URL: " + e.Message);
                }
            }
            return program.result.Status == UploadStatusCode.SUCCESS ? 0 : 1;
        }
    }
}

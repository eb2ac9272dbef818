using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SeekHttpUtils
{
    /// <summary>
    /// Simplify the file upload process providing utility methods.
    /// </summary>
    public static class SeekHelper
    {
        /*
         * Method to determine the internet availability.
         */
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Method to check the Seek server is available or not
        /// </summary>
        /// <param name="shareServerUrl">Seek server services URL.</param>
        /// <returns>true if the server is available otherwise false.</returns>
        public static bool IsSeekServerAvailable(String shareServerUrl)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (shareServerUrl == null || shareServerUrl.Length <= 0)
            {
                throw new ArgumentNullException("shareServerUrl");
            }

            // test if the client system is connected into internet.
            int description;
            // When WinINet reports no connection, no HTTP request is made and the method returns
            // false.
            if (InternetGetConnectedState(out description, 0))
            {
                // test if the provided seek server is available.
                HttpWebRequest request = null;
                request = (HttpWebRequest)HttpWebRequest.Create(shareServerUrl);
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                    // A response served from cache does not prove the server is reachable, so it
                    // falls through to the final false.
                    if (response != null && !response.IsFromCache)
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            return true;
                        }
                        else
                        {
                            Console.WriteLine("WARNING: Seek server returned with {0} code", Enum.GetName(typeof(HttpStatusCode), response.StatusCode));
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a non-2xx status that GetResponse raises as
                    // WebException, is reported as unavailable instead of thrown.
                    Console.WriteLine("WARNING: Seek server not available: " + ex.Message);
                    return false;
                }
                finally
                {
                    if (response != null)
                    {
                        try
                        {
                            // Closing releases the connection; a failure while closing is ignored
                            // so the result already chosen stands.
                            response.Close(); response = null;
                        }
                        catch (Exception) { }
                    }
                    request = null;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to upload a file to the Seek server.
        /// </summary>
        /// <param name="shareServerUrl">Seek server services URL.</param>
        /// <param name="filePath">Path to the file to be uploaded.</param>
        /// <param name="progressCallback">An object which implements <see cref="SeekHttpUtils.IFileUploadProgressCallback"/> interface.</param>
        public static void UploadFileToSeek(String shareServerUrl, string filePath, ref IFileUploadProgressCallback progressCallback)
        {
            if (shareServerUrl == null || shareServerUrl.Length <= 0)
            {
                throw new ArgumentNullException("shareServerUrl");
            } 
            if (filePath == null || filePath.Length <= 0)
            {
                throw new ArgumentNullException("filePath");
            }

            UploadStatusDataHolder uploadStatusDataHolder = null;
            uploadStatusDataHolder = new UploadStatusDataHolder();
            uploadStatusDataHolder.setStatus(UploadStatusCode.FAILED);
            // addMessage ignores empty strings, so this leaves the message list unchanged.
            uploadStatusDataHolder.addMessage("");
            // Progress is reported as 0 before any cancel check, so the callback always sees a
            // start even for an upload cancelled up front.
            progressCallback.OnProgress(0);
            try
            {
                if (!progressCallback.IsCancelled())
                {
                    uploadFileUsingWebClient(shareServerUrl, filePath, ref uploadStatusDataHolder,
                        ref progressCallback);
                }
                else
                {
                    // A cancel requested before the upload starts completes at once with CANCELLED
                    // and no message.
                    doUploadProgressComplete(UploadStatusCode.CANCELLED, null,
                        ref uploadStatusDataHolder, ref progressCallback);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions raised while starting the upload land here; later failures
                // arrive through the web client's completed event.
                doUploadProgressComplete(UploadStatusCode.FAILED, ex.Message,
                    ref uploadStatusDataHolder, ref progressCallback);
            }
        }

        /// <summary>
        /// Method to launch the share url using a web browser.
        /// </summary>
        /// <param name="url">Url</param>
        public static void LaunchShareUrl(String url)
        {
            Process.Start(url);
        }


        /// <summary>
        /// Method to execute the upload progress complete method at the 
        /// file upload progress callback (<see cref="SeekHttpUtils.IFileUploadProgressCallback"/>).
        /// </summary>
        /// <param name="status"><see cref="SeekHttpUtils.UploadStatusCode"/> indicating the upload status.</param>
        /// <param name="message">Error details or the additional info about the status.</param>
        /// <param name="uploadStatusDataHolder"><see cref="SeekHttpUtils.UploadStatusDataHolder"/> containing the upload status.</param>
        /// <param name="callback"><see cref="SeekHttpUtils.IFileUploadProgressCallback"/> instance.</param>
        internal static void doUploadProgressComplete(UploadStatusCode status, string message,
            ref UploadStatusDataHolder uploadStatusDataHolder, ref IFileUploadProgressCallback callback)
        {
            // With no callback there is nowhere to report, so the status is left untouched.
            if (callback != null)
            {
                if (uploadStatusDataHolder != null)
                {
                    uploadStatusDataHolder.setStatus(status);
                    // A null message is skipped by addMessage, so only the status changes.
                    uploadStatusDataHolder.addMessage(message); 
                }
                callback.OnComplete(uploadStatusDataHolder);
            }
        }

        /// <summary>
        /// Method to upload file to Seek server using WebClient.
        /// </summary>
        /// <param name="shareServerUrl">Seek share server URL.</param>
        /// <param name="filePath">Path to the file.</param>
        /// <param name="progressCallback">An object which implements <see cref="SeekHttpUtils.IFileUploadProgressCallback"/> interface.</param>
        private static void uploadFileUsingWebClient(string shareServerUrl, string filePath, ref UploadStatusDataHolder uploadStatusData,
                ref IFileUploadProgressCallback progressCallback)
        {
            SeekUploadWebClient webClient = null;
            try
            {
                webClient = new SeekUploadWebClient(ref uploadStatusData, ref progressCallback); 
                // UploadFileAsync returns straight away; progress and completion are delivered
                // later through the overridden event handlers.
                webClient.UploadFileAsync(new Uri(shareServerUrl), filePath);
            }
            finally
            {
                if (webClient != null)
                {
                    try
                    {
                        // Dispose runs right after the async upload is started, while the transfer
                        // may still be in progress.
                        webClient.Dispose();
                        webClient = null;
                    }
                    catch (Exception) { }
                }
            }
        }    
    }
}

using System;
using System.Linq;
using System.Net;
using System.Xml;
using System.IO;

namespace SeekHttpUtils
{
    /// <summary>
    /// Web client for uploading file to Seek file share server.
    /// </summary>
    internal class SeekUploadWebClient: WebClient
    {
        /// <summary>
        /// Elements in the send back response from Seek file server.
        /// </summary>
        private const string URL_ELEMENT_NAME = "url";
        /// <summary>
        /// Element names are compared case-sensitively against the reply's tag names.
        /// </summary>
        private const string ERROR_ELEMENT_NAME = "error";

        /// <summary>
        /// <see cref="SeekHttpUtils.UploadStatusDataHolder"/> contain the upload status of the file. 
        /// </summary>
        private UploadStatusDataHolder uploadStatusData = null;

        /// <summary>
        /// <see cref="SeekHttpUtils.IFileUploadProgressCallback"/> instance
        /// </summary>
        private IFileUploadProgressCallback progressCallback = null;

        /// <summary>
        /// <see cref="System.Boolean"/> indicating if the upload is already cancelled.
        /// </summary>
        private Boolean isAlreadyCancelled = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uploadStatusData"><see cref="SeekHttpUtils.UploadStatusDataHolder"/> contain the upload status of the file.</param>
        /// <param name="progressCallback"><see cref="SeekHttpUtils.IFileUploadProgressCallback"/> instance.</param>
        internal SeekUploadWebClient(ref UploadStatusDataHolder uploadStatusData,
            ref IFileUploadProgressCallback progressCallback)
        {
            // The holder and callback are shared with the caller, so status set here is visible
            // through the same objects.
            this.uploadStatusData = uploadStatusData;
            this.progressCallback = progressCallback;
        }

        // Upload progress changed event in the Web Client
        protected override void OnUploadProgressChanged(UploadProgressChangedEventArgs e)
        {
            try
            {
                base.OnUploadProgressChanged(e);
                if (progressCallback != null)
                {
                    // isAlreadyCancelled makes sure CancelAsync is requested only once even though
                    // progress events keep arriving.
                    if (progressCallback.IsCancelled() && !isAlreadyCancelled)
                    {
                        isAlreadyCancelled = true;
                        CancelAsync();
                        return;
                    }
                    // WebClient can report percentages outside 0 to 100, and those are not
                    // forwarded.
                    if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
                    {
                        progressCallback.OnProgress(e.ProgressPercentage);
                    }
                }
            }
            catch (Exception ex)
            {
               // A throwing callback marks the upload FAILED and calls OnComplete; the transfer is
               // then cancelled and the callback dropped, so the completed event reports nothing more.
               SeekHelper.doUploadProgressComplete(UploadStatusCode.FAILED,
                        ex.Message, ref uploadStatusData, ref progressCallback);
               progressCallback = null;
               CancelAsync();
            }
        }

        // Upload file completed event in the Web Client
        protected override void OnUploadFileCompleted(UploadFileCompletedEventArgs e)
        {
            try
            {
                base.OnUploadFileCompleted(e);
                if (progressCallback != null)
                {
                    // Cancelled is checked before Error, because a cancelled transfer also carries
                    // an error.
                    if (e.Cancelled)
                    {
                        uploadStatusData.setStatus(UploadStatusCode.CANCELLED);
                        uploadStatusData.addMessage(ErrorMessageConstants.USER_CANCELLED_UPLOAD);
                    }
                    else if (e.Error != null)
                    {
                        uploadStatusData.setStatus(UploadStatusCode.FAILED);
                        uploadStatusData.addMessage(e.Error.Message);
                    }
                    else
                    {
                        // The transfer finished before the cancel took effect, so the server reply
                        // is still processed and a note is added.
                        if (progressCallback.IsCancelled())
                        {
                            // if cancel requested at this situation, the upload already completed.
                            // therefore set the return status of done and add a message that the upload 
                            // was done before cancel.
                            uploadStatusData.addMessage(ErrorMessageConstants.CANNOT_CANCEL_UPLOAD);
                        }
                        resolveServerResponse(e.Result);
                    }
                    // OnComplete is called once per completed event, whatever the outcome.
                    progressCallback.OnComplete(uploadStatusData);
                }
            }
            catch (Exception ex)
            {
               SeekHelper.doUploadProgressComplete(UploadStatusCode.FAILED,
                        ex.Message, ref uploadStatusData, ref progressCallback);
            }
        }

        /// <summary>
        /// To interpret the server response and set the <see cref="SeekHttpUtils.UploadStatusDataHolder"/>
        /// for holding upload statu state and messages.
        /// </summary>
        /// <param name="serverResponse">Response bytes sent back by the server.</param>
        private void resolveServerResponse(byte[] serverResponse)
        {
            // An empty reply counts as failure even though the transfer itself succeeded.
            if (serverResponse == null || serverResponse.Length <= 0)
            {
                uploadStatusData.addMessage(ErrorMessageConstants.NO_RESPONSE_FROM_SERVER);
                uploadStatusData.setStatus(UploadStatusCode.FAILED);
                return;
            }
            XmlTextReader reader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream(serverResponse);
                reader = new XmlTextReader(memoryStream);
                // DTDs are prohibited and no resolver is set, so the reply cannot pull in external
                // entities.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                bool readingElement = false;
                string currentElement = "";
                bool done = false;
                while (!done && reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Only the most recent start tag is tracked; nested structure is
                            // ignored.
                            currentElement = reader.Name;
                            readingElement = true;
                            break;
                        case XmlNodeType.Text:
                            if (readingElement)
                            {
                                // The first url text ends parsing with SUCCESS, so anything after
                                // it, including later error elements, is never read.
                                if (currentElement.CompareTo(URL_ELEMENT_NAME) == 0)
                                {
                                    uploadStatusData.setUrl(reader.Value);
                                    uploadStatusData.setStatus(UploadStatusCode.SUCCESS);
                                    done = true;
                                }
                                else if (currentElement.CompareTo(ERROR_ELEMENT_NAME) == 0)
                                {
                                    // Error elements do not stop the loop, so several errors are
                                    // all collected, and a later url still turns the result into
                                    // SUCCESS.
                                    uploadStatusData.addMessage(reader.Value);
                                    uploadStatusData.setStatus(UploadStatusCode.FAILED);
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            readingElement = false;
                            break;
                        default:
                            // Any other node, such as whitespace or a comment, ends the current
                            // element, so text after it is not attributed to that element.
                            readingElement = false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed XML marks the upload FAILED and keeps the parser's message, even after
                // a url has been read.
                uploadStatusData.setStatus(UploadStatusCode.FAILED);
                uploadStatusData.addMessage(ex.Message);
            }
            finally
            {
                if (memoryStream != null)
                {
                    try
                    {
                        memoryStream.Close(); memoryStream.Dispose();
                        memoryStream = null;
                    }
                    catch (Exception) { }
                }
                if (reader != null)
                {
                    try
                    {
                        reader.Close(); reader = null;
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}

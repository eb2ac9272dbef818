using System;
using System.Collections.Generic;
using System.Linq;

namespace SeekHttpUtils
{
    /// <summary>
    /// Data holder class for the file upload complete details.
    /// </summary>
    public class UploadStatusDataHolder
    {
        /// <summary>
        /// An <see cref="SeekHttpUtils.UploadStatusCode"/> indicating the upload status.
        /// </summary>
        private UploadStatusCode status = UploadStatusCode.FAILED;

        /// <summary>
        /// Various messages can add here. for an example error details, etc.
        /// </summary>
        private List<string> messages = new List<string>();

        /// <summary>
        /// Url for the shared file.
        /// </summary>
        private string url = "";

        /// <summary>
        /// Constructor
        /// </summary>
        internal UploadStatusDataHolder()
        {
        }

        /// <summary>
        /// An <see cref="SeekHttpUtils.UploadStatusCode"/> indicating the upload status.
        /// </summary>
        public UploadStatusCode Status
        {
            // Starts as FAILED, so a holder that is never updated reports failure rather than
            // success.
            get { return this.status; }
        }

        /// <summary>
        /// Url for the shared file.
        /// </summary>
        public string Url
        {
            get { return this.url; }
        }

        /// <summary>
        /// Various messages can add here. for an example error details, etc.
        /// </summary>
        public string[] Messages
        {
            // Returns a copy, so callers cannot add to or reorder the held messages.
            get { return this.messages.ToArray(); }
        }

        /// <summary>
        /// Set the url to this <see cref="SeekHttpUtils.UploadStatusDataHolder"/>.
        /// </summary>
        /// <param name="url">Url for the shared file.</param>
        internal void setUrl(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// Set the status to this <see cref="SeekHttpUtils.UploadStatusDataHolder"/>.
        /// </summary>
        /// <param name="status">An <see cref="SeekHttpUtils.UploadStatusCode"/> indicating the upload status.</param>
        internal void setStatus(UploadStatusCode status)
        {
            this.status = status;
        }

        /// <summary>
        /// Add a message to this <see cref="SeekHttpUtils.UploadStatusDataHolder"/>.
        /// </summary>
        /// <param name="message"><see cref="System.String"/> message holds additional info about the state.</param>
        internal void addMessage(string message)
        {
            // Null and empty messages are dropped, so the initial empty message added at upload
            // start never appears in Messages.
            if (message == null || message.Length <= 0)
            {
                return;
            }
            // Guards against a null list even though the field is initialised at construction.
            if (this.messages == null)
            {
                this.messages = new List<string>();
            }
            this.messages.Add(message);
        }
    }
}

using System;

namespace SeekHttpUtils
{
    /// <summary>
    /// Enum defines the file upload status.
    /// </summary>
    public enum UploadStatusCode
    {
        /// <summary>
        /// FAILED is the default status for a new UploadStatusDataHolder.
        /// </summary>
        SUCCESS,
        FAILED,
        CANCELLED
    }
}

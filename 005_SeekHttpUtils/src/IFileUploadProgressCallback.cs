using System;

namespace SeekHttpUtils
{
    /// <summary>
    /// Interface for defining the methods where called by the file upload process
    /// to update the status or complete the process.
    /// </summary>
    public interface IFileUploadProgressCallback
    {
        /// <summary>
        /// Callback method to be called after the progress update with the given progress
        /// percentage.
        /// </summary>
        /// <param name="progressPercent"><see cref="System.Int32"/> indicating the progress percent value.</param>
        void OnProgress(int progressPercent);

        /// <summary>
        /// This method called after the progress update to confirm if the file upload is cancel requested.
        /// </summary>
        /// <returns><see cref="System.Boolean"/> indicating whether the file upload is cancelled or not.</returns>
        Boolean IsCancelled();

        /// <summary>
        /// Callback method to be called after the upload completed.
        /// </summary>
        /// <param name="uploadStatusData"><see cref="SeekHttpUtils.UploadStatusDataHolder"/> indicating the upload status end return messages.</param>
        void OnComplete(UploadStatusDataHolder uploadStatusData);
    }
}

/*
 * Message codes added to an upload's status holder to report cancel outcomes and empty server
 * replies.
 */
using System;

namespace SeekHttpUtils
{
    public static class ErrorMessageConstants
    {
        // add as messages to the UploadStatusDataHolder
        public const String USER_CANCELLED_UPLOAD = "USER_CANCELLED_UPLOAD";
        /// <summary>
        /// Added when cancel is requested after the upload has already finished.
        /// </summary>
        public const String CANNOT_CANCEL_UPLOAD = "CANNOT_CANCEL_UPLOAD";
        public const String NO_RESPONSE_FROM_SERVER = "NO_RESPONSE_FROM_SERVER";
    }
}

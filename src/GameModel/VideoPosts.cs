namespace GameModel
{
    /// <summary>
    /// A recording uploaded by the player, as the platform lists it.
    /// </summary>
    public class MyVideoRecords
    {
        public string url;
        public string content;
        public string title;
        public string send_time;
        public int index;
    }

    /// <summary>
    /// A recording just uploaded, as the upload reply lists it.
    /// </summary>
    public class UploadFile_Records
    {
        public string url;
        public string content;
        public string title;
        public string send_time;
        public int index;
    }

    /// <summary>
    /// A recording of the platform's public list.
    /// </summary>
    public class AllVideoRecord
    {
        public string id;
        public string url;
        public string title;
        public string send_time;
        public string content;
        public string record_index;
    }

    public class AllVideoRecordInfo
    {
        public AllVideoRecord[] records;
    }

    public class UploadFileRecordInfo
    {
        public UploadFile_Records[] records;
        /// <summary>
        /// Seconds before the next upload is allowed.
        /// </summary>
        public int cd;
    }

    public class UploadFileResult
    {
        public int error_code;
        public UploadFileRecordInfo record_info;
    }

    /// <summary>
    /// Reply of the upload request.
    /// </summary>
    public class UploadFilePost
    {
        public UploadFileResult result;
    }

    public class VideoResult
    {
        public int error_code;
    }

    /// <summary>
    /// Reply of the publish request.
    /// </summary>
    public class UploadPlatformPost
    {
        public VideoResult result;
    }

    /// <summary>
    /// Reply of the remove request.
    /// </summary>
    public class RevokePost
    {
        public VideoResult result;
    }

    public class CanUploadResult
    {
        public int error_code;
        public int can_upload;
    }

    /// <summary>
    /// Reply of the can-upload request.
    /// </summary>
    public class CanUploadPost
    {
        public CanUploadResult result;
    }
}

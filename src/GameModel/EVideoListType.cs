namespace GameModel
{
    /// <summary>
    /// Replay lists offered for watching.
    /// </summary>
    public enum EVideoListType
    {
        EVT_NORMAL,
        EVT_RANK_SCORE_MATCH,
        EVLT_WorldCup,
    }

    /// <summary>
    /// Upload state of a local recording.
    /// </summary>
    public enum VideoUploadType
    {
        VideoUploadType_Normal,
        VideoUploadType_Uploading,
    }

    /// <summary>
    /// Upload error codes raised on the client side (the platform's own codes are positive).
    /// </summary>
    public enum EM_UPLOAD_ERROR_CODE
    {
        EM_UPLOAD_RESPONSE_FAILED = -1,
    }
}

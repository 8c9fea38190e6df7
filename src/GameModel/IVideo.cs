namespace GameModel
{
    /// <summary>
    /// A battle recording, stored locally or on the video platform.
    /// </summary>
    public interface IVideo
    {
        long Id { get; }
        string VersionId { get; }
        /// <summary>
        /// Recording (or upload) time in ticks.
        /// </summary>
        long Ticks { get; }
        bool IsExpired { get; }
        bool IsUpload { get; set; }
        /// <summary>
        /// Index the platform gave the upload.
        /// </summary>
        int Index { get; set; }

        void Delete();
        void Revoke();
        void ClearVideoCache();
    }

    public delegate void LoadBytesCallBack(byte[] bytes);
    public delegate void RevokeVideoCallback(int errorCode);
    public delegate void UploadVideoCallback(int errorCode);
}

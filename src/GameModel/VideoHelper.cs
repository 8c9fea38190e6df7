namespace GameModel
{
    /// <summary>
    /// Builds the IVideo objects: local recordings from their files, platform recordings from the
    /// platform's records (the player's own uploads are marked uploaded).
    /// </summary>
    public class VideoHelper
    {
        public IVideo CreateLocalVideo(long id, string dir, string fileName, long ticks, VideoFileDetail detail)
        {
            LocalVideo video = new LocalVideo();
            video.OnInit(id, dir, fileName, ticks, detail);
            return video;
        }

        public IVideo CreateAllPlatformVideo(long id, string url, string title, long sendTime, VideoFileDetail detail, int index)
        {
            PlatformVideo video = new PlatformVideo();
            video.OnInit(id, url, title, sendTime, detail, index);
            return video;
        }

        public IVideo CreateMyPlatformVideo(long id, string url, string title, long sendTime, VideoFileDetail detail, int index)
        {
            PlatformVideo video = new PlatformVideo();
            video.OnInit(id, url, title, sendTime, detail, index);
            video.IsUpload = true;
            return video;
        }
    }
}

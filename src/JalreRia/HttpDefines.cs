namespace JalreRia
{
    /// <summary>
    /// Kind of an HTTP request, passed to HttpManager as its type (for its logs); ad-tracking
    /// reports use ReportMode. The numbers sit apart from eHttpType's.
    /// </summary>
    public enum ChannelMode
    {
        ReportMode = 2,
    }

    /// <summary>
    /// Error codes of the platform replies; COMM_ERR_SUCCESS (0) is success.
    /// </summary>
    public enum comm_err_code
    {
        COMM_ERR_SUCCESS = 0,
    }

    /// <summary>
    /// Reply code of the order check; COMMON (0) means the reply lists the orders to finish.
    /// </summary>
    public enum OrderCode
    {
        COMMON = 0,
    }

    /// <summary>
    /// JSON reply of a report GET: its result code.
    /// </summary>
    public class ResultDataGet
    {
        public int result;
    }
}

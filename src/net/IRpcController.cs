namespace protocol
{
    /// <summary>
    /// Controller handed to every service method; on the client it is a net.Controller.Controller
    /// (connection and reply callback), on a pushed notice it is null.
    /// </summary>
    public interface IRpcController
    {
    }
}

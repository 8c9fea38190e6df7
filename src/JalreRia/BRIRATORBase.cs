/*
 * An empty message-pipe class adding nothing to IMsgPipe.
 */
namespace JalreRia
{
    public class BRIRATORBase : IMsgPipe
    {
    }
}

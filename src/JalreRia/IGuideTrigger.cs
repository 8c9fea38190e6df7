/*
 * Contract with one method, TryReGuideTrigger, taking no arguments and returning nothing.
 */
namespace JalreRia
{
    public interface IGuideTrigger
    {
        void TryReGuideTrigger();
    }
}

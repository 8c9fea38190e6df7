/*
 * Contract for JSON results that report success through IsSuccess.
 */
namespace JalreRia
{ 
    public interface IJsonInfo
    {
        bool IsSuccess();
    }
}

/*
 * Makes the Unity callback component available as a service the locator can supply.
 */
namespace Sticky.Utils
{
    public class UnityCallbackService : UnityCallbackComponent, Services.IService
    {
    }
}

/*
 * Navigation modes, Auto or Manual, with Auto as the zero default.
 */
namespace UnityEngine.UI.Extensions {
    public enum NavigationMode {
        Auto,
        Manual
    }
}

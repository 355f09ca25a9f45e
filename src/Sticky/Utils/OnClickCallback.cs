namespace Sticky.Utils
{
    /// <summary>
    /// A parameterless callback for a click.
    /// </summary>
    public delegate void OnClickCallback();
}

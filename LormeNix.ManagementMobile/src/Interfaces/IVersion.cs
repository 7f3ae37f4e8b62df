namespace LormeNix.ManagementMobile.Interfaces
{
    /// <summary>
    /// Platform service that supplies the version configured for the native app.
    /// </summary>
    public interface IVersion
    {
        /// <summary>
        ///     Gets the value that configured for the native platform.
        /// </summary>
        /// <value>The platform custom version.</value>
        string Version { get; }
    }
}

using System;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// The plugin's own logic, created once its container is built.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}

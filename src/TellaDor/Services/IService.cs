using System;

namespace TellaDor.Services
{
    /// <summary>
    /// A service that may get ready after it is created; OnServiceReady tells when.
    /// </summary>
    public interface IService
    {
        bool IsServiceReady { get; }
        event Action<IService> OnServiceReady;
    }
}

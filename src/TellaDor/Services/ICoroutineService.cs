using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs coroutines that yield the time to resume at (see CoroutineUtils).
    /// </summary>
    public interface ICoroutineService
    {
        void StartCoroutine(object owner, IEnumerator<float> routine);
        void StopCoroutine(object owner, IEnumerator<float> routine);
    }
}

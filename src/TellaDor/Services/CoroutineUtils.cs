using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The values a coroutine of ICoroutineService yields: the time at which it goes on.
    /// </summary>
    public static class CoroutineUtils
    {
        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }

        /// <summary>
        /// Any time already reached: the coroutine goes on in the next frame.
        /// </summary>
        public static float WaitForTheNextFrame()
        {
            return float.NegativeInfinity;
        }
    }
}

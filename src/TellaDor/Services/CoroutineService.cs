/*
 * Keeps a list of owner and routine pairs that StartCoroutine fills and Update and StopCoroutine
 * shrink; each routine yields the Time.time at which it resumes. A routine that ends on its first
 * step is never stored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs the first step of a coroutine at once, then each frame steps those whose wait is over,
    /// at most once a frame.
    /// </summary>
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private class Running
        {
            public object Owner;
            public IEnumerator<float> Routine;
            /// <summary>
            /// The frame of the last step, so a routine started during this frame's Update is not
            /// stepped again until the next frame.
            /// </summary>
            public int Frame;
        }

        private readonly List<Running> _running = new List<Running>();

        public void StartCoroutine(object owner, IEnumerator<float> routine)
        {
            if (routine.MoveNext())
            {
                _running.Add(new Running { Owner = owner, Routine = routine, Frame = Time.frameCount });
            }
        }

        public void StopCoroutine(object owner, IEnumerator<float> routine)
        {
            _running.RemoveAll(r => r.Owner == owner && r.Routine == routine);
        }

        private void Update()
        {
            // Iterates a copy because a step may start or stop routines; the Contains check skips
            // those stopped earlier in this same pass.
            foreach (var running in _running.ToList())
            {
                if (running.Frame == Time.frameCount || Time.time < running.Routine.Current || !_running.Contains(running))
                {
                    continue;
                }
                running.Frame = Time.frameCount;
                if (!running.Routine.MoveNext())
                {
                    _running.Remove(running);
                }
            }
        }
    }
}

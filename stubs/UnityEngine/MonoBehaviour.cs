// Stand-in for the Unity engine, not the engine: MonoBehaviour's Invoke and coroutines, and
// RunFrame, the stand-in-only call with which a host plays one frame of the engine's loop.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private readonly List<KeyValuePair<string, float>> _invokes = new List<KeyValuePair<string, float>>();
        private readonly List<IEnumerator> _coroutines = new List<IEnumerator>();

        public void Invoke(string methodName, float time)
        {
            _invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            _invokes.RemoveAll(invoke => invoke.Key == methodName);
        }

        /// <summary>
        /// Runs the routine to its first yield at once; RunFrame steps it after that.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                _coroutines.Add(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            _coroutines.Remove(routine);
        }

        /// <summary>
        /// Stand-in only: one frame of deltaTime seconds. Start before a behaviour's first Update,
        /// then due Invoke calls, one step of every coroutine, Update and LateUpdate.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = all.OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours.Where(b => b.isActiveAndEnabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours)
            {
                foreach (var invoke in behaviour._invokes.Where(i => i.Value <= Time.time).ToArray())
                {
                    behaviour._invokes.Remove(invoke);
                    behaviour.Call(invoke.Key);
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.gameObject.activeInHierarchy)
                {
                    behaviour._coroutines.Clear();
                }
                foreach (var routine in behaviour._coroutines.ToArray())
                {
                    if (behaviour._coroutines.Contains(routine) && !routine.MoveNext())
                    {
                        behaviour._coroutines.Remove(routine);
                    }
                }
            }
            foreach (var method in new[] { "Update", "LateUpdate" })
            {
                foreach (var behaviour in behaviours.Where(b => b.isActiveAndEnabled))
                {
                    behaviour.Call(method);
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }
}

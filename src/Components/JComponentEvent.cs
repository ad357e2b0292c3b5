using UnityEngine.Events;

namespace GameUI.Components
{
    /// <summary>
    /// The events of the components, raised with the component itself and the event data.
    /// </summary>
    public class JComponentEvent<T0> : UnityEvent<T0>
    {
    }

    public class JComponentEvent<T0, T1> : UnityEvent<T0, T1>
    {
    }
}

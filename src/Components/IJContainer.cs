using System;
using UnityEngine;

namespace GameUI.Components
{
    /// <summary>
    /// What JButton and JContainer both offer: their visibility and the components of their
    /// children, looked up by path.
    /// </summary>
    public interface IJContainer
    {
        Component GetChildComponent(Type type, string childPath);
        Component AddChildComponent(Type type, string childPath);
        bool Visible { get; set; }
    }
}

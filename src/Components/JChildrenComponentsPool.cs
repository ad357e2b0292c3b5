using System;
using System.Collections.Generic;

namespace GameUI.Components
{
    /// <summary>
    /// Hands out released items again before it creates new ones. The action on get runs on every
    /// item handed out and the action on release on every item taken back; either may be null.
    /// </summary>
    public class JChildrenComponentsPool<T> where T : new()
    {
        private readonly Stack<T> _items = new Stack<T>();
        private readonly Action<T> _actionOnGet;
        private readonly Action<T> _actionOnRelease;

        public JChildrenComponentsPool(Action<T> actionOnGet, Action<T> actionOnRelease)
        {
            _actionOnGet = actionOnGet;
            _actionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T item = _items.Count > 0 ? _items.Pop() : new T();
            if (_actionOnGet != null)
            {
                _actionOnGet(item);
            }
            return item;
        }

        public void Release(T item)
        {
            if (_actionOnRelease != null)
            {
                _actionOnRelease(item);
            }
            _items.Push(item);
        }
    }
}

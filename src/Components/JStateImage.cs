using UnityEngine;
using Game.UI;

namespace GameUI.Components
{
    /// <summary>
    /// One image object per state. Alpha is applied to every state, so switching state keeps it.
    /// </summary>
    [DisallowMultipleComponent]
    public class JStateImage : JStateChangeable<ImageWrapper>
    {
        private float _alpha = 1.0f;
        public override float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                // Clamped to 0..1 and written to every state object, as JStateText does.
                _alpha = Mathf.Clamp(value, 0, 1);
                for (int i = 0; i < StateCount; i++)
                {
                    var image = GetStateComponent(i);
                    Color color = image.color;
                    color.a = _alpha;
                    image.color = color;
                }
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// An Image that can be drawn grey: SetGray(0) turns its colour into its grey, SetGray(1)
    /// brings the colour back, and values between mix the two. The alpha is left as it is.
    /// </summary>
    public class ImageWrapper : Image
    {
        private Color _fullColor;
        private bool _isGray;

        public void SetGray(float saturation)
        {
            if (!_isGray)
            {
                _fullColor = color;
            }
            float gray = _fullColor.r * 0.299f + _fullColor.g * 0.587f + _fullColor.b * 0.114f;
            Color result = Color.Lerp(new Color(gray, gray, gray, 1), _fullColor, saturation);
            result.a = color.a;
            color = result;
            _isGray = saturation < 1;
        }
    }
}

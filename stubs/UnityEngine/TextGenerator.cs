// Stand-in for the Unity engine, not the engine: fonts and a text generator in which every
// character advances by half the font size, except rich-text tags and line breaks, which have no
// width.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public enum FontStyle
    {
        Normal,
        Italic
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperRight,
        MiddleCenter,
        LowerRight
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public struct UICharInfo
    {
        public float charWidth;
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public class TextGenerator
    {
        private static readonly Regex tag = new Regex("</?b>|</?i>|<size=\\d+>|</size>|<color=#[0-9a-f]{6}>|</color>", RegexOptions.IgnoreCase);

        private readonly List<UICharInfo> _characters = new List<UICharInfo>();
        private readonly List<UIVertex> _verts = new List<UIVertex>();
        private readonly List<float> _lineWidths = new List<float>();

        /// <summary>
        /// One entry a character of the last populated string.
        /// </summary>
        public IList<UICharInfo> characters
        {
            get { return _characters; }
        }

        /// <summary>
        /// Four vertices a character; a character with no width has all four at one x.
        /// </summary>
        public IList<UIVertex> verts
        {
            get { return _verts; }
        }

        /// <summary>
        /// False when settings.font is null. Lines break at "\n", and with Wrap at
        /// generationExtents.x when that is above zero.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            _characters.Clear();
            _verts.Clear();
            _lineWidths.Clear();
            if (settings.font == null)
            {
                return false;
            }
            var noWidth = new bool[str.Length];
            if (settings.richText)
            {
                foreach (Match match in tag.Matches(str))
                {
                    for (int i = match.Index; i < match.Index + match.Length; i++)
                    {
                        noWidth[i] = true;
                    }
                }
            }
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0;
            _lineWidths.Add(0);
            for (int i = 0; i < str.Length; i++)
            {
                float width = noWidth[i] || str[i] == '\n' ? 0 : settings.fontSize / 2f;
                float x = _lineWidths[_lineWidths.Count - 1];
                if (wrap && x > 0 && x + width > settings.generationExtents.x)
                {
                    _lineWidths.Add(0);
                    x = 0;
                }
                _characters.Add(new UICharInfo { charWidth = width });
                foreach (float vertexX in new[] { x, x + width, x + width, x })
                {
                    _verts.Add(new UIVertex { position = new Vector3(vertexX, 0, 0) });
                }
                _lineWidths[_lineWidths.Count - 1] = x + width;
                if (str[i] == '\n')
                {
                    _lineWidths.Add(0);
                }
            }
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return Populate(str, settings) ? _lineWidths.Max() : 0;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return Populate(str, settings) ? _lineWidths.Count * settings.fontSize * settings.lineSpacing : 0;
        }
    }
}

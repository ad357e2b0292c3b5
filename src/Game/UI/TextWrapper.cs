using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// The text on each state of a JStateText.
    /// </summary>
    public class TextWrapper : Text
    {
    }
}

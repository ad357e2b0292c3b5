namespace GameUI.Components
{
    /// <summary>
    /// Whether UI raycasts hit this widget or pass through it.
    /// </summary>
    public interface IJRaycastable
    {
        bool Raycast { get; set; }
    }
}

namespace GameUI.Components
{
    /// <summary>
    /// Something that shows one of its named states.
    /// </summary>
    public interface IJStateChangeable
    {
        string State { get; set; }
        bool ContainsState(string state);
    }
}

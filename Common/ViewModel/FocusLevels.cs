namespace Common.ViewModel
{
    /// <summary>
    /// How prominently a well is drawn.
    /// </summary>
    public enum FocusLevels
    {
        Unfocused,
        Focused,
        Highlighted,
        Edit
    }
}

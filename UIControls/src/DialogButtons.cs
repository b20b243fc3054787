namespace UIControls
{
    /// <summary>
    /// The button sets a Dialog can show. Form1 names three of them in lower case (none, ok,
    /// cancel); those names are the same sets, and cancel is a set with only a Cancel button.
    /// </summary>
    public enum DialogButtons
    {
        None,
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        cancel,
        none = None,
        ok = OK
    }
}

namespace TellaDor.Input
{
    /// <summary>
    /// The user's input commands.
    /// </summary>
    public enum Command
    {
        LEFT_BUTTON_CLICK
    }
}

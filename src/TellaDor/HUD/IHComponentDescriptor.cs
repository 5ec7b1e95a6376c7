namespace TellaDor.HUD
{
    /// <summary>
    /// The scene references a dashboard panel draws on.
    /// </summary>
    public interface IHComponentDescriptor
    {
    }
}

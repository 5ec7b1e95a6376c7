namespace TellaDor.HUD
{
    /// <summary>
    /// A dashboard screen that holds panels.
    /// </summary>
    public interface IHScreen
    {
    }
}

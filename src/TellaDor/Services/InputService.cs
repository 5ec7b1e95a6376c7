namespace TellaDor.Services
{
    /// <summary>
    /// Reads the commands from the mouse: LEFT_BUTTON_CLICK is its left button.
    /// </summary>
    public class InputService : IInputService
    {
        public bool GetButtonDown(int command)
        {
            return command == (int) Input.Command.LEFT_BUTTON_CLICK && UnityEngine.Input.GetMouseButtonDown(0);
        }
    }
}

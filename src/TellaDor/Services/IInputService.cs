namespace TellaDor.Services
{
    public interface IInputService
    {
        /// <summary>
        /// True in the frame the command's button goes down; command is a TellaDor.Input.Command.
        /// </summary>
        bool GetButtonDown(int command);
    }
}

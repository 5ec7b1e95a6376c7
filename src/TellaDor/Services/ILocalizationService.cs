namespace TellaDor.Services
{
    public interface ILocalizationService : IService
    {
        /// <summary>
        /// The text of the key, or the key itself when it has none.
        /// </summary>
        string Get(string key);
    }
}

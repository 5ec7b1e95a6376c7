namespace TellaDor.Utils
{
    public static class StringExtensions
    {
        private const string CloneSuffix = "(Clone)";

        /// <summary>
        /// Drops the suffix the engine gives to copies of an object.
        /// </summary>
        public static string RemoveCloneSuffix(this string name)
        {
            return name.EndsWith(CloneSuffix) ? name.Substring(0, name.Length - CloneSuffix.Length) : name;
        }
    }
}

namespace DALTETEC.Utils
{
}

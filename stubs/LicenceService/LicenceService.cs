// Stand-in for the licence server that checks registration keys. The real server cannot be had
// here, so this one refuses every e-mail and key; nothing can make it accept one.
namespace LicenceService
{
    public class LicenceService
    {
        /// <summary>
        /// Returns whether the key is valid for the e-mail and product version: always false.
        /// </summary>
        public bool Validate(string email, string key, string productVersion)
        {
            return false;
        }
    }
}

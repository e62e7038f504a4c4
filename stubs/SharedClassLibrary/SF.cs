// Stand-in for SharedClassLibrary, the maker's shared library, which is not served: only what this site calls.
using System.Net.Mail;

namespace SharedClassLibrary
{
    public static class SF
    {
        /// <summary>
        /// True when the text is one e-mail address and nothing more.
        /// </summary>
        public static bool isEmail(string text)
        {
            try
            {
                return new MailAddress(text).Address == text;
            }
            catch
            {
                return false;
            }
        }
    }
}

using System.Threading;
using ZenreVex.IO.Hand;

namespace ZenreVex.Common
{
    /// <summary>
    /// Helper class for working with languages
    /// </summary>
    public class LanguageHelper
    {
        #region Properties

        public static string DefaultCultureName;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the default language from the stored UI culture name.
        /// </summary>
        /// <returns>Default language.</returns>
        public static Languages GetDefaultLanguage()
        {
            // Matches names such as "ru-RU" by prefix and a Russian region of another language,
            // such as "tt-RU", by suffix. Stays English until OnPreviewApplicatonLoading has
            // stored the name.
            if (DefaultCultureName != null &&
                (DefaultCultureName.StartsWith("ru-") || 
                DefaultCultureName.EndsWith("-RU")))
                return Languages.Русский;
         
            return Languages.English;
        }

        public static void OnPreviewApplicatonLoading()
        {
            // Must run before GetDefaultLanguage so that it sees the user's UI culture rather than
            // null.
            DefaultCultureName = Thread.CurrentThread.CurrentUICulture.Name;
        }
        #endregion
    }
}

using System;
using System.Diagnostics;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    public static class WebBrowserHelper
    {
        /// <summary>
        /// Opens the address in the default browser; a failure is logged to the session.
        /// </summary>
        public static void OpenUrl(string url, Session session)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                session?.LogException("in WebBrowserHelper.OpenUrl " + url, ex);
            }
        }
    }
}

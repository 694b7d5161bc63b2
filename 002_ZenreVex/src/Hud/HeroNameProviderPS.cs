/*
 * Finds the hero's nickname from window titles. GetHeroname tries the lobby dialog title first,
 * then polls the titles of windows owned by the named process every 100 ms until a title with the
 * login marker appears or the timeout runs out, and returns null on failure.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using System.Threading;

namespace ZenreVex.Hud
{
    public class HeroNameProviderPS : IHeronameProvider
    {
        public static int TimeoutToFindHeronameMs = 3000;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetHeroname()
		{
			string heroName = GetHeronameFromLobbyTitle();

			if (!string.IsNullOrWhiteSpace(heroName))
			{
				return heroName;
			}

			int waitHeronamePeriodMs = 100;

			// With the default 3000 ms this runs 30 times, sleeping 100 ms after each miss; a
			// timeout under 100 gives zero passes and an immediate null.
			for (int i = 0; i < TimeoutToFindHeronameMs / waitHeronamePeriodMs; i++)
			{
				var wins = WinApiHelper.GetWindowsByProcess("PokerStars");

				foreach (var win in wins)
				{
					var windowTitle = WinApiHelper.GetWindowTitle(win);

					if (!windowTitle.Contains("Logged In as "))
					{
						continue;
					}

					// Only the first matching window counts; if its trimmed remainder is blank,
					// polling continues.
					heroName = windowTitle.FromFirstToEnd("Logged In as ")
                            .Trim();

					break;
				}

				if (!string.IsNullOrWhiteSpace(heroName))
				{
					return heroName;
				}

				Thread.Sleep(waitHeronamePeriodMs);
			}

			return null;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHeronameFromLobbyTitle()
        {
            string lobbyTitle = null;

            lobbyTitle = WinApiHelper.GetWindowTitle(WinApiHelper.FindTable(x => x.Contains("PokerStars Lobby"), "#32770"));

            // The marker match is case-sensitive, so this lobby check and the polling loop each
            // find only their own capitalisation.
            if (lobbyTitle.Contains("Logged in as "))
            {
                return lobbyTitle.FromFirstToEnd("Logged in as ")
                    .Trim();
            }

            return null;
        }
    }
}

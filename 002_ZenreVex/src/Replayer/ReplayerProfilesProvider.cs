/*
 * Loads the replayer's theme profiles and picks one for a room. Load builds a new list that starts
 * with the built-in default, then reads each theme folder in name order, deserializes its profile
 * file and sets the profile's RootDir from the folder name. GetProfile looks up the RootDir saved
 * for a room among the loaded profiles, so Load must run first or only the default can be
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's themes: the built-in default plus every folder under ThemesDir that holds a
    /// ReplayerProfile.cg (the profile as JSON); the folder name becomes the profile's RootDir.
    /// </summary>
    public class ReplayerProfilesProvider
    {
        public List<ReplayerProfile> Profiles { get; private set; } = new List<ReplayerProfile>();

        /// <summary>
        /// The number of profiles read from theme folders.
        /// </summary>
        public int CustomProfilesCount { get; private set; }

        public ReplayerProfilesProvider Load()
        {
            // The default comes first, so GetProfile's fallback to the first entry returns it.
            var profiles = new List<ReplayerProfile> { ReplayerProfile.Default };
            int custom = 0;
            if (Directory.Exists(ReplayerPathProvider.ThemesDir))
            {
                // Folders are sorted by path so that, on a RootDir clash, the result does not
                // depend on the order the file system lists them in.
                foreach (var dir in Directory.GetDirectories(ReplayerPathProvider.ThemesDir).OrderBy(x => x))
                {
                    // For example, a folder "...\Themes\Dark" gets the RootDir "\Dark".
                    string rootDir = "\\" + Path.GetFileName(dir);
                    string profilePath = dir + ReplayerPathProvider.ReplayerProfileRelativePath;
                    // A folder without a profile file, or whose RootDir is already taken by the
                    // default or an earlier folder, is skipped.
                    if (!File.Exists(profilePath) || profiles.Any(x => x.RootDir == rootDir))
                        continue;
                    try
                    {
                        var profile = JsonConvert.DeserializeObject<ReplayerProfile>(File.ReadAllText(profilePath));
                        // A file holding the JSON literal null is skipped and not counted.
                        if (profile == null)
                            continue;
                        profile.RootDir = rootDir;
                        profiles.Add(profile);
                        custom++;
                    }
                    catch (Exception ex)
                    {
                        // Unreadable or malformed files are logged and skipped, and the scan goes
                        // on with the next folder.
                        LogSessions.Replayer.LogException("in ReplayerProfilesProvider.Load, " + profilePath, ex);
                    }
                }
            }
            // Profiles and the count keep their previous values until the scan has finished.
            Profiles = profiles;
            CustomProfilesCount = custom;
            return this;
        }

        /// <summary>
        /// The profile saved for the room (ConfigReplayer.ReplayersForRooms), else the default.
        /// </summary>
        public ReplayerProfile GetProfile(Rooms room)
        {
            string rootDir;
            // A missing settings map, a room with no entry, or a saved RootDir that matches no
            // loaded profile all lead to the fallback.
            if (ConfigReplayer.I.ReplayersForRooms != null && ConfigReplayer.I.ReplayersForRooms.TryGetValue(room, out rootDir))
            {
                var profile = Profiles.FirstOrDefault(x => x.RootDir == rootDir);
                if (profile != null)
                    return profile;
            }
            // The default is returned even if Profiles is empty.
            return Profiles.FirstOrDefault() ?? ReplayerProfile.Default;
        }
    }
}

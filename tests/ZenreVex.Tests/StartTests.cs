using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using Workflow = ZenreVex.Common.Workflow;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The services the program's start registers where they run without WPF (ZenreVexModule
    /// itself starts with telemetry, which reads the screen through WPF).
    /// </summary>
    [Collection(nameof(ImportTests))]
    public class StartTests
    {
        /// <summary>
        /// A colour marker the user sets decides whether RegHelper takes the player for a
        /// regular, and setting another one drops the answer RegHelper cached.
        /// </summary>
        [Fact]
        public void ColorMarker_DecidesRegOrFish_AndANewMarkerDropsTheCachedAnswer()
        {
            var reg = new ColorMarker { Color = "Red", IsReg = true };
            var fish = new ColorMarker { Color = "Green", IsReg = false };
            ConfigColorMarkers.I.ColorMarkers.AddRange(new[] { reg, fish });
            IRegHelper previous = Workflow.Get<IRegHelper>();
            var markers = Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider());
            var regHelper = Workflow.RegisterInstance<IRegHelper>(new RegHelper());
            var player = "Marked".ToNicknameRoom(Rooms.PokerStars);
            try
            {
                markers.SetMarker(player, reg);
                Assert.True(regHelper.IsReg("Marked", Rooms.PokerStars, new GameTypeOption()));

                markers.SetMarker(player, fish);
                Assert.Same(fish, markers.GetMarkerSetByUser(player));
                Assert.False(regHelper.IsReg("Marked", Rooms.PokerStars, new GameTypeOption()));
            }
            finally
            {
                Workflow.RegisterInstance(previous);
                Workflow.RegisterInstance<IColorMarkersProvider>(null);
                ConfigColorMarkers.I.ColorMarkers.RemoveAll(x => x == reg || x == fish);
            }
        }
    }
}

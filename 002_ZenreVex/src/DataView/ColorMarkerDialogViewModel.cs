/*
 * Holds the color marker picked in a dialog for one player and stores it through the color marker
 * provider when the parent window closes. It starts on the marker the provider reports as set by
 * the user, which may be null. Each assignment to ColorMarker raises PropertyChanged, and the
 * class's own handler turns that into a ColorMarkerChanged event with the new marker. Picks are
 * reported as they happen but are stored only at close.
 */
using Common;

using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZenreVex.DataView {
    public class ColorMarkerDialogViewModel : ObservableObject, IParentWindowClosingObserver {
        public NicknameRoom Player { get; set; }
        public GameTypeOption GameType { get; set; }

        private IColorMarkersProvider colorMarkersProvider;
        private ColorMarker initialColorMarker;

        public event Action<ColorMarker> ColorMarkerChanged;

        private ColorMarker colorMarker;
        public ColorMarker ColorMarker {
            get => colorMarker;
            set {
                this.colorMarker = value;
                this.RaisePropertyChanged(nameof(ColorMarker));
            }
        }

        public List<ColorMarker> AvailableColorMarkers { get; set; }

        /// <summary>
        /// Starts on the marker the user set on the player, if any; the choice is saved when the
        /// dialog's window closes.
        /// </summary>
        public ColorMarkerDialogViewModel(NicknameRoom player, GameTypeOption gameType, List<ColorMarker> availableColorMarkers) {
            Player = player;
            GameType = gameType;
            AvailableColorMarkers = availableColorMarkers;
            colorMarkersProvider = Workflow.Get<IColorMarkersProvider>();
            initialColorMarker = colorMarkersProvider.GetMarkerSetByUser(player);
            // Assigned to the field, not the property, so no change notification or
            // ColorMarkerChanged fires for the starting value.
            colorMarker = initialColorMarker;
            PropertyChanged += ListView_ColorMarkers_SelectionChanged;
        }

        public void OnParentWindowClosing() {
            // With a starting marker, a save happens only for a non-null pick with a different Id,
            // so clearing the selection keeps the stored marker.
            if (initialColorMarker != null) {
                if (ColorMarker != null && !initialColorMarker.Id.Equals(ColorMarker.Id))
                    colorMarkersProvider.SetMarker(Player, ColorMarker);
                return;
            }

            // With no starting marker, any non-null pick is stored.
            if(ColorMarker != null)
                colorMarkersProvider.SetMarker(Player, ColorMarker);
        }

        private void ListView_ColorMarkers_SelectionChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName != nameof(ColorMarker))
                return;

            ColorMarkerChanged?.Invoke(ColorMarker);
        }
    }
}

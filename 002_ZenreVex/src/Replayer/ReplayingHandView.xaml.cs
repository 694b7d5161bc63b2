/*
 * Code-behind of the hand view: whenever its DataContext becomes a hand view model, it subscribes
 * to that model's board-card animation events and hands the model the table's size. Forward
 * animations start the new street's board cards hidden and shifted left, then translate them into
 * place; back animations translate them away and, once done, trim the model's BoardCards. Size
 * changes of the table feed the model's layout, and size changes of the root grid save its width
 * to the replayer config.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public partial class ReplayingHandView
    {
        public ReplayingHandView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // DataContext changes arrive here like any other dependency property change, so the
            // property name picks them out.
            if (e.Property.Name == "DataContext")
            {
                if (ViewModel != null)
                {
                    ViewModel.StreetCardsAnimated += OnStreetCardsAnimated;
                    ViewModel.StreetCardsBackAnimated += OnStreetCardsBackAnimated;
                    // A hand shown in a table already laid out gets no SizeChanged: it takes the
                    // table's current size.
                    if (TableCanvas?.ActualWidth > 0 && TableCanvas.ActualHeight > 0)
                        ViewModel.ReplayerSize = TableCanvas.RenderSize;
                }
            }
        }

        private void OnStreetCardsAnimated(Streets street)
        {
            try
            {
                if (street == Streets.Flop)
                {
                    // Card i starts shifted left by 0.75 × i card widths: with a card width of 40
                    // the three flop cards start at 0, -30 and -60.
                    for (int i = 0; i < 3; i++)
                    {
                        var contentPresenter = (BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i)).Cast<UIElement>();
                        contentPresenter.Opacity = 0;
                        contentPresenter.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75 * i, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1.0, null, 200, true);
                    }
                }
                else
                {
                    // Later streets animate only the one container at index (int)street − 1.
                    var contentPresenter = (BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1)).Cast<UIElement>();
                    contentPresenter.Opacity = 0;
                    contentPresenter.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1.0, null, 200, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the animation skipped instead of the exception being
                // thrown.
                LogSessions.Replayer.LogException("in ReplayingHandView.OnStreetCardsAnimated", ex);
            }
        }

        private void OnStreetCardsBackAnimated(Streets street)
        {
            if (street == Streets.Flop)
            {
                // Reversing the flop clears the board entirely once the moves finish.
                for (int i = 0; i < 3; i++)
                    (BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i)).Cast<UIElement>().AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75 * i, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, () => ViewModel.BoardCards = null, 200, true, 0, 50);
            }
            else
            {
                (BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1)).Cast<UIElement>().AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, () =>
                {
                    // Keeps the cards before this street's container, dropping the one just
                    // animated away and any after it.
                    ViewModel.BoardCards = ViewModel.BoardCards.Take((int) street - 1).ToList();
                }, 200, true, 0, 50);
            }
        }

        /// <summary>
        /// Null while DataContext is null; any other DataContext type makes the cast throw.
        /// </summary>
        public ReplayerHandViewModel ViewModel => (ReplayerHandViewModel)DataContext;

        /// <summary>
        /// The hand lays its seats, board and pot out for the table's drawn size.
        /// </summary>
        private void TableCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ViewModel != null && e.NewSize.Width > 0 && e.NewSize.Height > 0)
                ViewModel.ReplayerSize = e.NewSize;
        }

        private void ReplayerHandViewRootGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ReplayerHandViewRootGrid?.ActualWidth > 0)
            {
                // Every size change with a positive width writes and saves the config, so a single
                // drag saves many times.
                ConfigReplayer.I.ReplayerWidth = ReplayerHandViewRootGrid.ActualWidth;
                ConfigReplayer.I.Save();
            }
        }
    }
}

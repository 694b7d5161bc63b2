/*
 * Draws one card as a WPF Border holding a bold, centred text of the card on a white face with a
 * grey edge, the text coloured by suit. The CardWidth setter sizes the width, the height and the
 * font together, so a width set anywhere else would leave the card unscaled. The constructor
 * builds the text first and then applies the default width of 20.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One playing card: its rank and suit on a white face, in the suit's colour, CardWidth wide
    /// and HeightToWidthRatio times as high.
    /// </summary>
    public class CardView : Border
    {
        /// <summary>
        /// A poker card's height to its width (3.5 : 2.5).
        /// </summary>
        public const double HeightToWidthRatio = 1.4;

        private readonly TextBlock _text;

        public CardView(Card card)
        {
            Card = card;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            CornerRadius = new CornerRadius(2);
            _text = new TextBlock
            {
                Text = card?.ToString(),
                Foreground = GetSuitBrush(card),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeights.Bold,
            };
            Child = _text;
            // This must follow the creation of _text, because the setter also writes the text's
            // font size. A width of 20 gives a height of 28 and a font size of 10.
            CardWidth = 20;
        }

        public Card Card { get; }

        public double CardWidth
        {
            get => Width;
            set
            {
                Width = value;
                Height = value * HeightToWidthRatio;
                _text.FontSize = value * 0.5;
            }
        }

        /// <summary>
        /// A null card and every suit other than hearts, diamonds and clubs fall through to black.
        /// </summary>
        private static Brush GetSuitBrush(Card card)
        {
            if (card == null)
                return Brushes.Black;
            switch (card.Suit)
            {
                case Suits.Hearts:
                    return Brushes.Red;
                case Suits.Diamonds:
                    return Brushes.Blue;
                case Suits.Clubs:
                    return Brushes.Green;
                default:
                    return Brushes.Black;
            }
        }
    }
}

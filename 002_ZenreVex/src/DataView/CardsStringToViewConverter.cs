/*
 * Builds a horizontal row of 20-wide card views from a string of two-character card codes, with
 * each space widening the gap before the next card; the static overload is also used by the
 * tooltip code.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class CardsStringToViewConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(((string)value).Trim());
        }

        public static StackPanel Convert(string cardsString)
        {
            cardsString = cardsString.Trim();
            var p = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            int spacingAbs = 0;
            for (int i = 0; i < cardsString.Length; i++)
            {
                char pos = cardsString[i];
                if (pos == ' ')
                {
                    spacingAbs += 8;
                    continue;
                }

                i++;
                char cardChar = cardsString[i];
                var card = new Card(pos + cardChar.ToString());
                // Here i points at the card's second character, so only the first card (i = 1)
                // gets no base gap; "AhKd Qs" gives left margins 0, 2 and 10.
                var view = new CardView(card) { CardWidth = 20 }
                    .WithMargin((i > 2 ? 2 : 0) + spacingAbs, 0,0,0);
                spacingAbs = 0;

                p.Children.Add(view);
            }

            return p;
        }
    }
}

/*
 * Defines an attached Cards string property, and whenever its value changes on an element, that
 * element's tooltip is replaced with a caption from resources shown above the card string rendered
 * as a row of card views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class CardsToolTip
    {
        public static readonly DependencyProperty CardsProperty = DependencyProperty.RegisterAttached(
            "Cards",
            typeof(string),
            typeof(CardsToolTip),
            new PropertyMetadata(null, CardsChangedCallback));

        public static string GetCards(DependencyObject obj)
        {
            return (string)obj.GetValue(CardsProperty);
        }

        public static void SetCards(DependencyObject obj, string value)
        {
            obj.SetValue(CardsProperty, value);
        }

        private static void CardsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var elem = (FrameworkElement)sender;

            // The tooltip is rebuilt on every change rather than updated; the card row sits 8
            // units below the caption and the whole panel has a 4-unit margin.
            elem.ToolTip = new StackPanel()
                .WithChildren(new TextBlock
                {
                    Text = Properties.Common.Example,
                    Foreground = Brushes.White,
                    FontSize = 12
                },
                    CardsStringToViewConverter.Convert(GetCards(elem))
                        .WithMargin(0, 8, 0, 0)
                )
                .WithMargin(4, 4, 4, 4);
        }
    }
}

/*
 * Holds a font style of size, colour string, bold and underline, which is protobuf-serializable
 * and comparable to a fixed default. It also acts as an attached-property owner: setting Value to
 * a FontOptionsViewModel on a TextBlock or TextBox applies that style at once. It then reapplies
 * the style whenever the view model raises PropertyChanged. The handler for that subscription is
 * kept in a private attached property on the element, so the next change of Value can unsubscribe
 * it before subscribing to the new view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoContract]
    public class FontOptions : ICloneable<FontOptions>, IHasDefault<FontOptions>, IHasIsDefault,
        IEquatable<FontOptions>
    {
        #region Fields

        /// <summary>
        /// These ProtoMember numbers are the serialized field tags; renumbering them would stop
        /// previously stored data from reading back into the same properties.
        /// </summary>
        [ProtoMember(1)]
        public double FontSize { get; set; }

        /// <summary>
        /// A colour text such as "LightGray", later parsed by BrushConverter. When the view model's
        /// value is null, addPropertiesTo falls back to Default's colour.
        /// </summary>
        [ProtoMember(2)]
        public string Foreground { get; set; }

        [ProtoMember(3)]
        public bool IsBold { get; set; }

        [ProtoMember(4)]
        public bool IsUnderlined { get; set; }

        #endregion Fields

        #region Dependency properties

        public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value",
            typeof(FontOptionsViewModel), typeof(FontOptions), new PropertyMetadata(null, OnChanged));

        /// <summary>
        /// Private, so only OnChanged reads it; it keeps the last subscribed delegate so it can be
        /// passed to RemoveHandler.
        /// </summary>
        private static readonly DependencyProperty HandlerProperty = DependencyProperty.RegisterAttached("Handler",
            typeof(EventHandler<PropertyChangedEventArgs>), typeof(FontOptions), new PropertyMetadata(null));

        #endregion Dependency properties

        #region Getters/Setters

        public static FontOptionsViewModel GetValue(DependencyObject obj)
        {
            return (FontOptionsViewModel)obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, FontOptionsViewModel value)
        {
            obj.SetValue(ValueProperty, value);
        }

        #endregion Getters/Setters

        #region Events

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock;
            TextBox textBox;
            var fontOptions = e.NewValue as FontOptionsViewModel;

            // The old subscription is removed first, so changing or clearing Value never leaves
            // the element also listening to the previous view model. The empty property name
            // covers all property changes.
            var oldHandler = (EventHandler<PropertyChangedEventArgs>)d.GetValue(HandlerProperty);
            var oldOptions = e.OldValue as INotifyPropertyChanged;
            if (oldHandler != null && oldOptions != null)
                PropertyChangedEventManager.RemoveHandler(oldOptions, oldHandler, string.Empty);
            d.ClearValue(HandlerProperty);

            // Clearing Value only detaches; the element keeps whatever font was last applied.
            if (fontOptions == null) return;

            if ((textBlock = d as TextBlock) != null)
            {
                addPropertiesTo(fontOptions, textBlock);
                // The handler is held by the element and subscribed weakly, so the view model does
                // not keep the element reachable; reassigning the value replaces the subscription.
                EventHandler<PropertyChangedEventArgs> handler = (s, e1) => addPropertiesTo(fontOptions, textBlock);
                d.SetValue(HandlerProperty, handler);
                PropertyChangedEventManager.AddHandler(fontOptions, handler, string.Empty);
            }
            // TextBox styling is delegated to SetFontOptions. A target that is neither a TextBlock
            // nor a TextBox gets no styling and no subscription.
            if ((textBox = d as TextBox) != null)
            {
                textBox.SetFontOptions(fontOptions);
                EventHandler<PropertyChangedEventArgs> handler = (s, e1) => textBox.SetFontOptions(fontOptions);
                d.SetValue(HandlerProperty, handler);
                PropertyChangedEventManager.AddHandler(fontOptions, handler, string.Empty);
            }
        }

        #endregion Events

        #region Methods from interfaces

        /// <summary>
        /// All four members are value types or immutable strings, so this member-wise copy is fully
        /// independent of the source.
        /// </summary>
        public FontOptions Clone()
        {
            return new FontOptions()
            {
                FontSize = FontSize,
                Foreground = Foreground,
                IsBold = IsBold,
                IsUnderlined = IsUnderlined
            };
        }

        #endregion Methods from interfaces

        #region Methods

        private static void addPropertiesTo(FontOptionsViewModel fontOptions, TextBlock textBlock)
        {
            // Tolerates a missing element or view model by doing nothing.
            if (textBlock == null || fontOptions == null) return;

            textBlock.FontSize = fontOptions.FontSize;
            textBlock.Foreground =
                (Brush)new BrushConverter().ConvertFromString(fontOptions.Foreground ??
                                                               Default.Foreground);

            textBlock.FontWeight =
                fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;

            // Turning underline off clears every decoration on the TextBlock, including any set
            // elsewhere.
            if (fontOptions.IsUnderlined)
            {
                textBlock.TextDecorations.Add(TextDecorations.Underline);
            }
            else
            {
                textBlock.TextDecorations.Clear();
            }
        }

        #endregion Methods

        FontOptions IHasDefault<FontOptions>.Default()
        {
            return Default;
        }

        /// <summary>
        /// Builds a fresh instance on each read, so mutating the returned object never changes
        /// later defaults or IsDefault results.
        /// </summary>
        public static FontOptions Default
        {
            get
            {
                return new FontOptions()
                {
                    FontSize = 14,
                    Foreground = "LightGray",
                    IsBold = false,
                    IsUnderlined = false
                };
            }
        }

        /// <summary>
        /// Uses Equals, so a size within 1e-06 of 14 still counts as default, while "lightgray"
        /// does not.
        /// </summary>
        public bool IsDefault()
        {
            return Default.Equals(this);
        }

        /// <summary>
        /// Size uses a tolerance of 1e-06 via IsAlmostEqual; Foreground is an ordinal string
        /// comparison, so differently spelled names of one colour compare unequal.
        /// </summary>
        public bool Equals(FontOptions other)
        {
            return Foreground == other.Foreground &&
                FontSize.IsAlmostEqual(other.FontSize, 1e-06) &&
                IsBold == other.IsBold && IsUnderlined == other.IsUnderlined;
        }

        /// <summary>
        /// Default gives "LightGray; 14;", and with bold and underline on it gives "LightGray; 14;
        /// bold;underlined;".
        /// </summary>
        public override string ToString()
        {
            return $"{Foreground}; {FontSize};{(IsBold ? " bold;" : null)}{(IsUnderlined ? "underlined;" : null)}";
        }
    }
}

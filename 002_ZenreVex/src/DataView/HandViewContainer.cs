/*
 * Hosts a HandView for the hand set in its Hand dependency property, so XAML can bind a hand and
 * show it. The view is built when the template is applied. It underlines UnderlinedNickname, or if
 * that is null, the nickname of the hand's configured hero player.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandViewContainer : ContentControl
    {
        #region Variables

        public static readonly DependencyProperty DisplayDatePlayedProperty;
        public static readonly DependencyProperty UnderlinedNicknameProperty;
        public static readonly DependencyProperty HandProperty;

        #endregion

        #region Properties

        public Boolean DisplayDatePlayed
        {
            get { return (Boolean)GetValue(DisplayDatePlayedProperty); }
            set { SetValue(DisplayDatePlayedProperty, value); }
        }

        public String UnderlinedNickname
        {
            get { return (String)GetValue(UnderlinedNicknameProperty); }
            set { SetValue(UnderlinedNicknameProperty, value); }
        }

        public Hand Hand
        {
            get { return (Hand)GetValue(HandProperty); }
            set { SetValue(HandProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Content is built here only once, so setting Hand after the template is applied does not
        /// rebuild the view, since no change callbacks are registered.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Hand != null)
                Content = new HandView(Hand, UnderlinedNickname ?? Hand.HeroPlayerByConfig?.Nickname, null, null, true, DisplayDatePlayed);
        }

        private void HandViewContainer_Loaded(object sender, RoutedEventArgs e)
        {
            if (Content == null && Hand != null)
                Content = new HandView(Hand, UnderlinedNickname ?? Hand.HeroPlayerByConfig?.Nickname, null, null, true, DisplayDatePlayed);
        }

        #endregion

        static HandViewContainer()
        {
            // DisplayDatePlayed defaults to true, and UnderlinedNickname and Hand both default to
            // null.
            DisplayDatePlayedProperty = DependencyProperty.Register("DisplayDatePlayed", typeof(Boolean), typeof(HandViewContainer), new PropertyMetadata(true));
            UnderlinedNicknameProperty = DependencyProperty.Register("UnderlinedNickname", typeof(String), typeof(HandViewContainer), new PropertyMetadata(null));
            HandProperty = DependencyProperty.Register("Hand", typeof(Hand), typeof(HandViewContainer), new PropertyMetadata(null));
        }
    }
}

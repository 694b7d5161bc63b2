/*
 * A templated control whose button opens and closes a popup list of hands. Opening the popup pulls
 * hands from the GetSourceHands delegate and queues each one on the dispatcher at background
 * priority, so a long list fills in without blocking the click. Each queued step adds the hand to
 * the template's list view, raises HandViewAdded with the new view and records the game number.
 * Closing the popup makes any steps still queued do nothing. The template parts are found by name
 * once the template is applied; the button and list view are cached, while the popup is looked up
 * on each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandsMenu : Control
    {
        /// <summary>
        /// Raised on the UI thread with the view built for each newly added hand.
        /// </summary>
        public event Action<HandView> HandViewAdded;

        /// <summary>
        /// Game numbers already shown in the popup, so reopening it never adds the same hand twice.
        /// </summary>
        public List<long> _addedHandsToPopup = new List<long>();

        #region Fields

        /// <summary>
        /// Supplies the hands each time the popup opens, so the list reflects the source at that
        /// moment.
        /// </summary>
        private Func<IEnumerable<Hand>> sourceHands;

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty HeronameProperty = DependencyProperty.Register(nameof(Heroname), typeof (string), typeof (HandsMenu), new PropertyMetadata(null));

        public static readonly DependencyProperty MaxPopupHeightProperty = DependencyProperty.Register(nameof(MaxPopupHeight), typeof (double), typeof (HandsMenu), new PropertyMetadata(double.PositiveInfinity));

        #endregion

        #region Interfaces Methods

        #region IControlTemplate

        public override void OnApplyTemplate()
        {
            // The getter caches the button, so both calls return the same instance and the handler
            // is hooked only once per template.
            if (GetRootButton() != null)
                GetRootButton().Click += RootButton_Click;

            Popup.MaxHeight = MaxPopupHeight;
        }

        #endregion

        #endregion

        #region Members

        //Button.Click event handler
        //Open/Close popup
        private void RootButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing the popup returns here without reading the source.
            Popup.IsOpen = !Popup.IsOpen;
            if (!Popup.IsOpen)
                return;

            foreach (Hand hand in GetSourceHands.Invoke())
                AddHandToPopup(hand);
        }

        #endregion

        #region Control Behavior

        private void AddHandToPopup(Hand hand)
        {
            DispatcherHelper.Invoke(new Action(() =>
            {
                // This check runs when the queued step executes, not when it is queued. Closing
                // the popup in between drops the remaining hands, and a hand added on an earlier
                // opening is not added again.
                if (!Popup.IsOpen || _addedHandsToPopup.Contains(hand.GameNumber))
                    return;

                HandViewAdded.Invoke(HandListView.AddHand(hand, Heroname, null, 0));
                // Recorded after the view is added, so the list matches what is in the popup.
                _addedHandsToPopup.Add(hand.GameNumber);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        public void CloseMenu()
        {
            Popup.IsOpen = false;
        }

        #endregion

        #region TemplateParts

        private Button rootButton;

        private Button GetRootButton()
        {
            // The first call that finds the part stores it for every later call.
            return rootButton ?? (rootButton = (Button)GetTemplateChild("PART_RootButton"));
        }

        private System.Windows.Controls.Primitives.Popup Popup
        {
            // Not cached, so every access searches the template again.
            get { return (System.Windows.Controls.Primitives.Popup) GetTemplateChild("PART_Popup"); }
        }

        private HandListView handListView;
        private HandListView HandListView
        {
            get
            {
                return handListView ?? (handListView = (HandListView)GetTemplateChild("PART_HandListView"));
            }
        }

        #endregion

        #region Dependency Properties Accessors

        /// <summary>
        /// Plain CLR property backed by sourceHands, not a dependency property.
        /// </summary>
        public Func<IEnumerable<Hand>> GetSourceHands
        {
            get => sourceHands;

            set => sourceHands = value;
        }

        public string Heroname
        {
            get { return (string)GetValue(HeronameProperty); }
            set { SetValue(HeronameProperty, value); }
        }

        public double MaxPopupHeight
        {
            get { return (double)GetValue(MaxPopupHeightProperty); }
            set { SetValue(MaxPopupHeightProperty, value); }
        }

        #endregion
    }
}

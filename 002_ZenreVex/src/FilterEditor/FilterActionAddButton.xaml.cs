/*
 * A user control whose button toggles a popup and, each time the popup opens, plays a staged
 * entrance animation. The content grid starts lowered and at half width, widens to full width over
 * 50 ms, then slides up over 100 ms; after that the close button and text fade in, and ten add
 * buttons rise and fade in one after another. _isPreventShowClosePopup is set for the whole
 * sequence so add-button clicks cannot toggle the popup. Each stage clears the flag if it finds
 * the popup already closed; otherwise the last add button's fade clears it. Closing hides the
 * contents again, so the next opening starts from transparent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.FilterEditor
{
    /// <summary>
   /// Логика взаимодействия для FilterActionAddButton.xaml
  /// </summary>
  public partial class FilterActionAddButton : UserControl
  {
    /// <summary>
    /// Duration in milliseconds of the slide-up and of each add button's rise and fade.
    /// </summary>
    private const int _operationDurationMs = 100;
    /// <summary>
    /// Passed as milliseconds: it is the widening duration, the fade time of the close button and
    /// text, and the step between the add buttons' start delays.
    /// </summary>
    private const int _operationAddPlayerDelayS = 50;

    /// <summary>
    /// True from popup open until the entrance sequence finishes or finds the popup closed; while
    /// true, add-button clicks are ignored.
    /// </summary>
    private bool _isPreventShowClosePopup;

    public FilterActionAddButton()
    {
      InitializeComponent();
    }


    private void AddButton_Click(object sender, RoutedEventArgs e)
    {
      // Ignoring clicks during the animation keeps the popup from being toggled before the
      // sequence clears the flag.
      if (!_isPreventShowClosePopup)
        Popup.IsOpen = !Popup.IsOpen;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      Popup.IsOpen = false;
    }

    private void ActionButton_Click(object sender, RoutedEventArgs e)
    {
      Popup.IsOpen = false;
    }

    private void Popup_OnClosed(object sender, EventArgs e)
    {
      SetOpacity(0);
    }

    private void SetOpacity(int opacity)
    {
      Popup.Opacity = opacity;
      CreateTextBlock.Opacity = opacity;
      CloseButton.Opacity = opacity;

      // The add buttons are hidden here and are faded in individually by MoveAnimation_Completed.
      foreach (FrameworkElement element in AddButtonsGrid.Children)
        element.Opacity = 0;
    }

    private void Popup_OnOpened(object sender, EventArgs e)
    {
      _isPreventShowClosePopup = true;

      SetOpacity(0);
      // The popup itself becomes visible at once; only its contents start transparent.
      Popup.Opacity = 1;

      // Start offset: with a RootBorder.ActualHeight of 120, the grid starts 100 units lower and
      // is later animated to 0.
      var trans = new TranslateTransform(0, RootBorder.ActualHeight - 20);

      var tr = new TransformGroup();
      tr.Children.Add(trans);

      // Half width around the grid's horizontal centre, so the grid grows outward to both sides.
      var scaleTransform = new ScaleTransform(.5, 1) { CenterX = RootGrid.ActualWidth / 2 };
      tr.Children.Add(scaleTransform);

      RootGrid.RenderTransform = tr;

      var scaleXAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(_operationAddPlayerDelayS)) { EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut } };
      scaleXAnimation.Completed += (s2, e2) =>
      {
        // If the popup closed while widening, the sequence stops here and must clear the flag
        // itself, because MoveAnimation_Completed never runs.
        if (Popup.IsOpen)
        {
          var moveAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(_operationDurationMs)) { EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut } };
          moveAnimation.Completed += MoveAnimation_Completed;

          trans.BeginAnimation(TranslateTransform.YProperty, moveAnimation);
        }
        else
          _isPreventShowClosePopup = false;
      };
      scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimation);
    }

    private void MoveAnimation_Completed(object sender, EventArgs e)
    {
      if (!Popup.IsOpen)
      {
        _isPreventShowClosePopup = false;
        return;
      }

      // FillBehavior.Stop drops the animated value at the end, so the callback sets the final
      // opacity: 1 if the popup is still open, otherwise 0.
      CloseButton.AnimateOpacity(1, _operationAddPlayerDelayS,
        new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop, () => { CloseButton.Opacity = Popup.IsOpen ? 1 : 0; });
      CreateTextBlock.AnimateOpacity(1, _operationAddPlayerDelayS,
        new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop, () => { CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0; });

      // Staggered starts: button n begins after n × 50 ms and takes 100 ms, so button 10 starts at
      // 500 ms and ends at 600 ms.
      AnimateOpacity(AddButton1, _operationDurationMs, 50);
      AnimateOpacity(AddButton2, _operationDurationMs, _operationAddPlayerDelayS * 2);
      AnimateOpacity(AddButton3, _operationDurationMs, _operationAddPlayerDelayS * 3);
      AnimateOpacity(AddButton4, _operationDurationMs, _operationAddPlayerDelayS * 4);
      AnimateOpacity(AddButton5, _operationDurationMs, _operationAddPlayerDelayS * 5);
      AnimateOpacity(AddButton6, _operationDurationMs, _operationAddPlayerDelayS * 6);
      AnimateOpacity(AddButton7, _operationDurationMs, _operationAddPlayerDelayS * 7);
      AnimateOpacity(AddButton8, _operationDurationMs, _operationAddPlayerDelayS * 8);
      AnimateOpacity(AddButton9, _operationDurationMs, _operationAddPlayerDelayS * 9);
      // This fade ends last, so its completion re-enables toggling.
      AnimateOpacity(AddButton10, _operationDurationMs, _operationAddPlayerDelayS * 10).Completed += (s, e2) => _isPreventShowClosePopup = false;
    }

    /// <summary>
    /// Replaces el's RenderTransform, then after delayMs runs a 20-unit upward move and a 0-to-1
    /// fade, each over durationMs. It returns the fade so callers can hook its Completed event.
    /// </summary>
    private DoubleAnimation AnimateOpacity(UIElement el, int durationMs, int delayMs)
    {
      var tMove = new TranslateTransform();
      el.RenderTransform = tMove;

      var opForwardAnim = new DoubleAnimation(0, -20, TimeSpan.FromMilliseconds(durationMs));
      opForwardAnim.BeginTime = TimeSpan.FromMilliseconds(delayMs);
      opForwardAnim.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
      tMove.BeginAnimation(TranslateTransform.YProperty, opForwardAnim);

      DoubleAnimation result = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(durationMs), FillBehavior.Stop);
      // With FillBehavior.Stop the opacity would revert, so this sets it to 1 only if the popup is
      // still open.
      result.Completed += (s, e) => el.Opacity = Popup.IsOpen ? 1 : 0;
      result.BeginTime = TimeSpan.FromMilliseconds(delayMs);
      opForwardAnim.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
      el.BeginAnimation(UIElement.OpacityProperty, result);

      return result;
    }
  }
}

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

#endregion





namespace ZenreVex.PopupHudEditor {
  public partial class StatPageStartingDialogView : UserControl {
    public StatPageStartingDialogView() {
      InitializeComponent();
    }

    private const Int32 menuWidth = 150;
    private const Int32 menuItemY = 100;
    /// <summary>
    /// Set true when the opening animation starts and cleared when it ends or the popup turns out
    /// to be closed. While it is true, OnAddButtonClicked ignores clicks, so the popup cannot be
    /// toggled mid-animation.
    /// </summary>
    private Boolean isShadowClicked;
    private CreateTableCommandParameter createTableCommandParameter;

    public CreateTableCommandParameter CreateTableCommandParameter {
      get { return createTableCommandParameter; }
      set { createTableCommandParameter = value; }
    }

    /// <summary>
    /// Hides every element at once. It does not close the popup.
    /// </summary>
    private void OnMouseLeave(Object sender, EventArgs e) {
      setControlsOpacity(0);
    }

    /// <summary>
    /// Устанавливаем прозрачность всех элементов
    /// </summary>
    private void setControlsOpacity(Int32 opacity) {
      // Because the parameter is an integer, only whole values such as 0 or 1 reach these
      // properties.
      Popup.Opacity = opacity;
      CloseButton.Opacity = (Double) opacity;
      CreateTextBlock.Opacity = (Double) opacity;
      ButtonAddTable.Opacity = (Double) opacity;
      ButtonAddTabs.Opacity = (Double) opacity;
      ButtonAddPreflopDiagram.Opacity = (Double) opacity;
      ButtonAddHands.Opacity = (Double) opacity;
      ButtonAddNotes.Opacity = (Double) opacity;
    }

    /// <summary>
    /// Runs in two stages. First, RootGrid's width grows from half to full in 75 ms. Then, if the
    /// popup is still open, the grid slides up into place in 150 ms, and
    /// UserControl_IsVisibleChanged fades in the children one after another.
    /// </summary>
    private void OnMouseEnter(Object sender, EventArgs e) {
      ScaleTransform scale;
      DoubleAnimation da_scale;
      TransformGroup tGroup;
      
      isShadowClicked = true;

      // All children are hidden first and only the popup container is shown, so the later fades
      // start from invisible.
      setControlsOpacity(0);

      Popup.Opacity = 1;
      // The grid starts 20 px short of its own border height below its place: a 200 px RootBorder
      // gives a 180 px offset.
      TranslateTransform tMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);
      tGroup = new TransformGroup();
      tGroup.Children.Add(tMove);

      scale = new ScaleTransform(0.5, 1);
      // Scaling around the horizontal centre makes the grid widen evenly to both sides.
      scale.CenterX = RootGrid.ActualWidth / 2;
      tGroup.Children.Add(scale);

      da_scale = new DoubleAnimation();
      da_scale.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut };
      da_scale.To = 1;
      da_scale.Duration = TimeSpan.FromMilliseconds(75);
      da_scale.Completed += (s2, e2) => {
        // IsOpen is read when the scale animation completes, not when it starts.
        if (Popup.IsOpen) {
          DoubleAnimation da = new DoubleAnimation(0, TimeSpan.FromMilliseconds(150));
          da.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut };
          da.Completed += UserControl_IsVisibleChanged;
          tMove.BeginAnimation(TranslateTransform.YProperty, da);
        }
        else {
          isShadowClicked = false;
        }
      };
      scale.BeginAnimation(ScaleTransform.ScaleXProperty, da_scale);
      RootGrid.RenderTransform = tGroup;
    }

    /// <summary>
    /// Slides the element from 60 px left to 0 while fading it from 0 to 1, both delayed by
    /// BeginTime. It returns the fade so callers can attach to its Completed event.
    /// </summary>
    private DoubleAnimation AnimateOpacity(UIElement el, Int32 Duration, Int32 BeginTime) {
      TranslateTransform tTransform = new TranslateTransform();
      el.RenderTransform = tTransform;
      DoubleAnimation daTranslate = new DoubleAnimation(-60, 0, TimeSpan.FromMilliseconds(Duration));
      daTranslate.BeginTime = TimeSpan.FromMilliseconds(BeginTime);
      daTranslate.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut };
      tTransform.BeginAnimation(TranslateTransform.XProperty, daTranslate);

      // With FillBehavior.Stop the fade releases Opacity when done, so the Completed handler sets
      // the final value: 1 if the popup is still open, otherwise 0.
      DoubleAnimation da = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(Duration), FillBehavior.Stop);
      da.Completed += (s, e) => {
                        el.Opacity = Popup.IsOpen ? 1 : 0;
                      };
      da.BeginTime = TimeSpan.FromMilliseconds(BeginTime);
      el.BeginAnimation(UIElement.OpacityProperty, da);

      return da;
    }

    private void OnAddButtonClicked(Object sender, RoutedEventArgs e) {
      if (!isShadowClicked) {
        Popup.IsOpen = !Popup.IsOpen;
      }
    }

    private void OnCloseButtonClicked(Object sender, RoutedEventArgs e) {
      Popup.IsOpen = false;
    }

    private void OnShadowBorderClicked(Object sender, RoutedEventArgs e) {
      Popup.IsOpen = false;
    }

    /// <summary>
    /// Attached as the Completed handler of the slide-up animation in OnMouseEnter.
    /// </summary>
    private void UserControl_IsVisibleChanged(Object sender, EventArgs e) {
      if (Popup.IsOpen) {
        CloseButton.AnimateOpacity(1, 75, new ExponentialEase() { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop, () => { CloseButton.Opacity = Popup.IsOpen ? 1 : 0; }, 0);
        CreateTextBlock.AnimateOpacity(1, 75, new ExponentialEase() { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop, () => { CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0; }, 0);
        // Start times are 100 ms apart: 75, 175, 275, 375 and 475 ms. So the last button is fully
        // shown 625 ms after the slide ends.
        AnimateOpacity(ButtonAddTable, 150, 75);
        AnimateOpacity(ButtonAddTabs, 150, 175);
        AnimateOpacity(ButtonAddPreflopDiagram, 150, 275);
        AnimateOpacity(ButtonAddHands, 150, 375);
        // The flag is cleared only after the last fade, so clicks on the add button stay ignored
        // for the whole sequence.
        AnimateOpacity(ButtonAddNotes, 150, 475).Completed += (s, e2) => { isShadowClicked = false; };
      }
      else {
        isShadowClicked = false;
      }
    }
  }
}

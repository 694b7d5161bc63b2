/*
 * Applies a BorderOptions brush, converted with ToBrush, and thickness to a WPF Border, returning
 * that same border so calls can chain.
 */
namespace ZenreVex.Common
{
  using System.Windows.Controls;
  using global::Common;

  public static class BorderExtensions
  {
    public static Border WithBorderOptions(this Border border, BorderOptions borderOptions)
    {
      border.BorderBrush = borderOptions.Brush.ToBrush();
      border.BorderThickness = borderOptions.BorderThickness;

      return border;
    }
  }
}

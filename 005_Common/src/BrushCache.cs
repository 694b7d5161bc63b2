using System.Collections.Concurrent;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Frozen brushes by their color string, so each color is converted once.
    /// </summary>
    public class BrushCache
    {
        public static readonly BrushCache Default = new BrushCache();

        private readonly ConcurrentDictionary<string, Brush> _brushes = new ConcurrentDictionary<string, Brush>();

        public Brush GetBrush(string color)
        {
            return _brushes.GetOrAdd(color, c =>
            {
                var brush = (Brush)new BrushConverter().ConvertFromString(c);
                brush?.Freeze();
                return brush;
            });
        }
    }
}

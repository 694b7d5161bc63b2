using System;
using System.Windows.Media.Imaging;
using ZenreVex.Database;

namespace ZenreVex.Common
{
    /// <summary>
    /// Badge images by file path, each read from its file once.
    /// </summary>
    public class ImageCache : KeyValueCache<string, BitmapImage>
    {
        public override BitmapImage LoadItem(string filePath)
        {
            var image = new BitmapImage(new Uri(filePath));
            image.Freeze();
            return image;
        }
    }
}

/*
 * Hands out one frozen brush per room from the Backgrounds dictionary. A room with no entry gets
 * an ImageBrush over an empty BitmapImage, which is stored so later calls return that same brush.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerBackgroundCache
    {
        public Dictionary<Rooms, Brush> Backgrounds;

        public Brush GetBackground(Rooms room)
        {
            Brush value; //brush value
            if (!Backgrounds.TryGetValue(room, out value))
            {
                value = new ImageBrush(new BitmapImage());
                value.Freeze();
                Backgrounds.Add(room,value);
            }
            return value;

        }
    }
}

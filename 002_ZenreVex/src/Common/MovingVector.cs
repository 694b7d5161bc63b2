/*
 * A slot and the offset proposed to move it out of an overlap; ToString prints only the offset.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class MovingVector
    {
        public ElementSlot Slot;
        public Vector Vector;

        public override string ToString()
        {
            return string.Format("{0},{1}", Vector.X, Vector.Y);
        }
    }
}

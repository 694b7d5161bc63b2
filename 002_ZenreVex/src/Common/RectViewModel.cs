/*
 * Exposes a WPF Rect as four bindable doubles. SetModel splits the rect into X, Y, Width and
 * Height, and each setter raises a change notification. GetModel ignores its argument and builds a
 * new Rect from the four values. Center and ToString are derived from the current values.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class RectViewModel : ViewModelBase<Rect>
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectViewModel(Rect model) : base(model)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Rect model)
        {
            // These are four separate assignments that raise four notifications, so a listener can
            // see a mix of old and new values between them.
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Rect GetModel(Rect model)
        {
            // The Rect constructor throws ArgumentException if Width or Height has been set to a
            // negative value.
            return new Rect(X, Y, Width, Height);
        }

        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _x = value;
                RaisePropertyChanged("X");
            }
        }

        public double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            { 
                _y = value;
                RaisePropertyChanged("Y");
            }
        }

        public double Width
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return _width; }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set 
            {
                _width = value;
                RaisePropertyChanged( "Width" );
            }
        }

        public double Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _height; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                _height = value;
                RaisePropertyChanged("Height");
            }
        }

        /// <summary>
        /// Midpoint of the current values; for example, X 10, Width 20, Y 0 and Height 6 give (20,
        /// 3).
        /// </summary>
        public Point Center
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Point( X+Width/2, Y+Height/2 ); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Calls GetModel with no argument, which is defined outside this class, and returns
            // the text of the resulting Rect.
            return GetModel().ToString();
        }
    }
}

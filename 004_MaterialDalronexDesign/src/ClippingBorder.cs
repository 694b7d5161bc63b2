using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Border that clips its child to its own rounded corners (a plain Border lets the child's
    /// square corners show over the rounding). The clip follows the inner edge of the border
    /// line and is rebuilt on each render.
    /// </summary>
    public class ClippingBorder : Border
    {
        private readonly RectangleGeometry _clipRect = new RectangleGeometry();
        private object _oldClip;

        protected override void OnRender(DrawingContext dc)
        {
            OnApplyChildClip();
            base.OnRender(dc);
        }

        public override UIElement Child
        {
            get { return base.Child; }
            set
            {
                if (Child != value)
                {
                    // The previous child gets back the clip it had before it was put here.
                    if (Child != null)
                    {
                        if (_oldClip == DependencyProperty.UnsetValue)
                            Child.ClearValue(ClipProperty);
                        else
                            Child.SetValue(ClipProperty, _oldClip);
                    }

                    _oldClip = value?.ReadLocalValue(ClipProperty);
                    base.Child = value;
                }
            }
        }

        protected virtual void OnApplyChildClip()
        {
            UIElement child = Child;
            if (child == null)
                return;

            // The radius inside the border line: a radius of 4 with a 1 px line gives 3.5.
            double inset = Math.Max(BorderThickness.Left, BorderThickness.Top) * 0.5;
            double radius = Math.Max(0.0, CornerRadius.TopLeft - inset);
            _clipRect.RadiusX = _clipRect.RadiusY = radius;
            _clipRect.Rect = new Rect(child.RenderSize);
            child.Clip = _clipRect;
        }
    }
}

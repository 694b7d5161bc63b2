using System.Windows;

namespace ZenreVex.Common
{
    public static class SerializableThicknessExtensions
    {
        /// <summary>
        /// The thickness in the form the models store (SerializableThickness.ToThickness gives it
        /// back).
        /// </summary>
        public static SerializableThickness ToSerializableThickness(this Thickness thickness)
        {
            return new SerializableThickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }
    }
}

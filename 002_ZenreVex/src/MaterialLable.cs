using System.Windows;
using System.Windows.Controls;

namespace ZenreVex
{
    /// <summary>
    /// The caption of a button in the licence views.
    /// </summary>
    public class MaterialLable : TextBlock
    {
        public MaterialLable()
        {
            FontWeight = FontWeights.SemiBold;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }
}

using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Config;
using Common;

namespace ZenreVex.DataView
{
    public class PreflopDiagramBackgroundView : Grid
    {
        #region Fields

        private Brush backgroundSuitBrush;
        private Brush backgroundOffsuitBrush;
        private Brush backgroundPairBrush;

        #endregion

        #region Properties

        /// <summary>
        /// The brush is built on first use and cached, so later changes to the config colours do
        /// not reach this view.
        /// </summary>
        private Brush SuitBackground
        {
            get
            {
                if (backgroundSuitBrush == null)
                    backgroundSuitBrush = ConfigPreflopDiagram.I.SuitBackground.ToBrush();

                return backgroundSuitBrush;
            }
        }

        private Brush OffsuitBackground
        {
            get
            {
                if (backgroundOffsuitBrush == null)
                    backgroundOffsuitBrush = ConfigPreflopDiagram.I.OffsuitBackground.ToBrush();

                return backgroundOffsuitBrush;
            }
        }

        /// <summary>
        /// Pairs are filled from the SuitBackground colour, not a colour of their own.
        /// </summary>
        private Brush PairBackground
        {
            get
            {
                if (backgroundPairBrush == null)
                    backgroundPairBrush = ConfigPreflopDiagram.I.SuitBackground.ToBrush();

                return backgroundPairBrush;
            }
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Cells below the diagonal (row &gt; column) get the suited colour, the diagonal gets the
        /// pair colour and cells above it get the offsuit colour.
        /// </summary>
        private Brush GetBackgroundBrush(int row, int column)
        {
            if (row > column)
                return SuitBackground;
            else if (row == column)
                return PairBackground;

            return OffsuitBackground;
        }

        #endregion
    }
}

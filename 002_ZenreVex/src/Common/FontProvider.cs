/*
 * Hands out shared WPF font objects as static properties. The regular and bold Arial, bold Tahoma
 * and Roboto typefaces are built once in the static constructor, which runs before the first
 * access to any static member. The Arial font family is created lazily on its first read. Callers
 * get the same instances on every read, so these objects are shared across the program.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public class FontProvider
    {
        private static FontFamily _arial;
        private static Typeface _arialTypeface;
        private static Typeface _arialTypefaceBold;
        private static Typeface _tahomaTypefaceBold;
        /// <summary>
        /// This field is public and writable, so code outside this class can replace the typeface
        /// that the Roboto property returns.
        /// </summary>
        public static Typeface _roboto;

        public static FontFamily Arial {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The first read creates the family and later reads reuse it; it is a separate
                // object from the Arial families inside the typefaces.
                if (_arial == null)
                {
                    _arial = new FontFamily("Arial");
                }
                return _arial;
            }
        }

        public static Typeface ArialTypeface
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _arialTypeface;
            }
        }


        public static Typeface ArialTypefaceBold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _arialTypefaceBold;
            }
        }

        public static Typeface TahomaTypefaceBold
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get
            {
                return _tahomaTypefaceBold;
            }
        }

        public static Typeface Roboto
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _roboto;
            }
        }

        static FontProvider()
        {
            _arialTypeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            _arialTypefaceBold = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            _tahomaTypefaceBold = new Typeface(new FontFamily("Tahoma"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            _roboto = new Typeface(new FontFamily("Roboto"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        }
    }
}

using System;
using System.Globalization;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Object that reflects limits and has min and max.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public partial class Range : IEquatable<Range>, IEquatable<string>
    {
        /// <summary>
        /// Left bound of range.
        /// </summary>
        [ProtoMember(1, IsRequired = true)] public double Left { get; set; }

        /// <summary>
        /// Right bound of range.
        /// </summary>
        [ProtoMember(2, IsRequired = true)] public double Right { get; set; }

        /// <summary>
        /// Shared instances built once in the static constructor; callers that mutate them (for
        /// example through Multiple) change them for every user.
        /// </summary>
        public static Range ZeroToInfInstance;
        public static Range ZeroTo100Instance;

        public Range()
        {
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Infinite when either bound is infinite, e.g. ZeroToInf gives positive infinity.
        /// </summary>
        public double Width => Right - Left;

        /// <summary>
        /// Range from 0 and to infinity.
        /// </summary>
        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        /// <summary>
        /// Range from -infinity to infinity.
        /// </summary>
        public static Range InfToInf => new Range(double.NegativeInfinity, double.PositiveInfinity);

        /// <summary>
        /// Range from 0 to 100.
        /// </summary>
        public static Range ZeroTo100 => new Range(0, 100);

        /// <summary>
        /// The ZeroToInf and ZeroTo100 properties return a fresh Range on every read, so mutating
        /// one is harmless; these fields are the shared alternative.
        /// </summary>
        static Range()
        {
            ZeroToInfInstance = new Range(0, double.PositiveInfinity);
            ZeroTo100Instance = new Range(0, 100);
        }

        public bool Contains(double x, double tolerance = 0)
        {
            return Left - tolerance <= x && x <= Right + tolerance;
        }

        /// <summary>
        /// The tolerance argument is not passed to the inner Contains calls, so both ends are
        /// checked against the exact bounds.
        /// </summary>
        public bool Contains(Range range, double tolerance = 0)
        {
            return Contains(range.Left) && Contains(range.Right);
        }

        public bool Intersect(Range other, double tolerance = 0)
            => Left.IsRangesIntersect(Right, other.Left, other.Right, tolerance);

        /// <summary>
        /// Left is compared within 0.00001 of zero, while Right must be exactly positive infinity.
        /// </summary>
        public bool IsZeroToInf => Math.Abs(Left) < 0.00001 && double.IsPositiveInfinity(Right);

        public bool IsFrom2To10 => Left.IsAlmostEqual(2) && Right.IsAlmostEqual(10);

        public bool IsFrom0To100 => Left.IsAlmostEqual(0) && Right.IsAlmostEqual(100);

        public bool IsInfToInf => double.IsNegativeInfinity(Left) && double.IsPositiveInfinity(Right);

        /// <summary>
        /// True when this range, widened by the tolerance on both sides, fully covers the other
        /// one; Contains(Range) gives the same result with no tolerance.
        /// </summary>
        public bool Overlaps(Range other, double tolarance = 0)
        {
            double leftDelta = this.Left - tolarance;
            double rightDelta = this.Right + tolarance;
            return leftDelta <= other.Left && rightDelta >= other.Right;
        }

        public bool IsOverlappedBy(Range other, double tolerance = 0)
        {
            return other.Overlaps(this, tolerance);
        }

        /// <summary>
        /// Bounds match within 0.0001, or are both infinite on the same side; the infinity checks
        /// are needed because infinity minus infinity is NaN and fails the comparison.
        /// </summary>
        public bool Equals(Range other)
        {
            if (double.IsNegativeInfinity(other.Left) && double.IsNegativeInfinity(Left) ||
                Math.Abs(other.Left - Left) < 0.0001)
            {
                if (Math.Abs(other.Right - Right) < 0.0001)
                    return true;
                if (double.IsPositiveInfinity(other.Right) && double.IsPositiveInfinity(Right))
                    return true;
            }

            return false;
        }

        public override bool Equals(object obj) => obj is Range && Equals(obj as Range);

        /// <summary>
        /// Changes this instance in place and returns it, so call Clone first to keep the original.
        /// Example: [0.1; 0.3] times 3 gives [0.3; 0.9] after rounding to 8 digits, which removes
        /// binary noise.
        /// </summary>
        public Range Multiple(double k)
        {
            Left = (Left * k).Rounded(8);
            Right = (Right * k).Rounded(8);
            return this;
        }

        /// <summary>
        /// Divide(0) multiplies by infinity.
        /// </summary>
        public Range Divide(double k)
        {
            return Multiple(1/k);
        }

        public Range Clone()
        {
            return new Range()
            {
                Left = Left,
                Right = Right
            };
        }

        /// <summary>
        /// When Right is infinite only the lower bound is shown, e.g. "x ≥ 5".
        /// </summary>
        public string GetDescription(string valueName, int pointNumbers = 2)
        {
            if(!double.IsPositiveInfinity(Right))
                return string.Format("{0} ≤ {1} ≤ {2}", Left.ToStringOrInfinityChar(pointNumbers), valueName, Right.ToStringOrInfinityChar(pointNumbers));
            else
                return string.Format("{0} ≥ {1}", valueName, Left.Rounded(pointNumbers));
        }

        /// <summary>
        /// Accepts "[a,b]" or "a,b"; numbers are parsed with the current culture, so a culture
        /// using comma decimals splits them wrongly.
        /// </summary>
        public static Range Parse(string rangeString)
        {
            rangeString = rangeString.Remove("[").Remove("]");
            return new Range(double.Parse(rangeString.Split(',')[0]), double.Parse(rangeString.Split(',')[1]));
        }

        /// <summary>
        /// Matches only the exact default-culture formatting of both bounds, with or without
        /// brackets and with or without one space after the comma.
        /// </summary>
        public bool Equals(string other)
        {
            if (other == String.Format("[{0},{1}]", Left, Right) ||
                other == String.Format("{0},{1}", Left, Right) ||
                other == String.Format("{0}, {1}", Left, Right) ||
                other == String.Format("[{0}, {1}]", Left, Right))
                return true;

            return false;
        }

        /// <summary>
        /// Uses the invariant culture and a semicolon separator, e.g. "[0; ∞]", a form that Parse
        /// does not read back.
        /// </summary>
        public override string ToString()
        {
            return
                $"[{(double.IsNegativeInfinity(Left) ? "-∞" : Left.ToString(CultureInfo.InvariantCulture))}; {(double.IsPositiveInfinity(Right) ? "∞" : Right.ToString(CultureInfo.InvariantCulture))}]";
        }

        public string ToStringRounded()
        {
            return
                $"[{(double.IsNegativeInfinity(Left) ? "-∞" : Left.RoundDeviation().ToString(CultureInfo.InvariantCulture))}; {(double.IsPositiveInfinity(Right) ? "∞" : Right.RoundDeviation().ToString(CultureInfo.InvariantCulture))}]";
        }
    }
}

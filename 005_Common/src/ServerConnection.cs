/*
 * Holds small shared helpers that are mostly independent of one another. ServerConnection
 * describes a PostgreSQL server: protobuf carries only its host, user, port and password, and its
 * ToString output is the Npgsql connection string that ConnectionExtensions.Open completes with a
 * database name before opening a connection. The remaining classes are generic event-argument
 * carriers, WPF extensions that find, add or remove adorners and start opacity, double and
 * background-colour animations, and checks and conversions for chars, bool arrays, BitArrays,
 * string arrays and DateTime values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Npgsql;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// Only the four ProtoMember fields travel through protobuf; Timeout, CommandTimeout and
    /// PoolSize are left out of it and out of equality.
    /// </summary>
    [Serializable][ProtoContract]
    public class ServerConnection : IEquatable<ServerConnection>
    {
        //http://www.npgsql.org/doc/connection-string-parameters.html
        [ProtoMember(1)] public string Host;
        [ProtoMember(2)] public string User;
        [ProtoMember(3)] public int Port;
        [ProtoMember(4)] public string Password;
        /// <summary>
        /// Kept as strings and written into the connection string exactly as they stand.
        /// </summary>
        public string Timeout;
        public string CommandTimeout;
        // Npgsql opens no connection with a pool of 0, so a connection made without a size (or
        // read back from protobuf) gets Npgsql's own default size.
        public int PoolSize = 100;

        #region Equals    
        /// <summary>
        /// Two connections are equal when host, user, port and password match, whatever their
        /// timeouts or pool sizes; other must not be null, since its fields are read directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ServerConnection other)
        {
            return
                other.Host == Host &&
                other.User == User &&
                other.Port == Port &&
                other.Password == Password;
        }
        #endregion

        #region ToString
        /// <summary>
        /// Builds the Npgsql connection string. Each key=value pair ends with a semicolon, so Open
        /// can append "Database=name" directly as the next pair. The verbatim string also carries
        /// line breaks and indentation between the pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return
$@"
                User ID={User};
                Password={Password};
                Host={Host};
                Port={Port};
                Timeout={Timeout};
                CommandTimeout={CommandTimeout};
                MaxPoolSize={PoolSize};";
        }
        #endregion
    }

    /// <summary>
    /// Carries one value with an event; NewValue can still be replaced after construction.
    /// </summary>
    public class SingleValueEventArgs<T> : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingleValueEventArgs(T newValue) => NewValue = newValue;

        private T value;
        public T NewValue { [MethodImpl(MethodImplOptions.NoInlining)] get => value; [MethodImpl(MethodImplOptions.NoInlining)] set => this.value = value; }
    }

    /// <summary>
    /// Pairs an original object with the clone made from it, for whoever handles the cloning.
    /// </summary>
    public class ClonedEventArgs<T>
    {
        public T ObjectToClone;
        public T Clon;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClonedEventArgs(T objectToClone, T clon)
        {
            ObjectToClone = objectToClone;
            Clon = clon;
        }
    }

    /// <summary>
    /// Hands a newly created object to listeners; IsCloned tells whether it came from cloning.
    /// </summary>
    public class ObjectCreatedEventArgs<T>
    {
        public T CreatedObject;
        public bool IsCloned;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectCreatedEventArgs(T newObj, bool isCloned)
        {
            CreatedObject = newObj;
            IsCloned = isCloned;
        }
    }

    public static class AdornerExtensions
    {
        ///<summary>Removes all adorners whose type is adornerType</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveAdornersByType(this UIElement el, Type adornerType)
        {
            // GetAdornerLayer returns null when the element has no adorner layer above it, and
            // then there is nothing to remove.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(el);
            if (layer == null) return;
            var adorners = layer.GetAdorners(el);
            if (adorners == null) return;
            // Matches the exact runtime type, so adorners of subclasses of adornerType are kept.
            foreach (var adorner in adorners.Where(a => a.GetType() == adornerType))
                layer.Remove(adorner);
        }

        ///<summary>Adds an adorner to an element</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAdorner(this UIElement el, Adorner adorner)
        {
            var layer = AdornerLayer.GetAdornerLayer(el);
            // Without an adorner layer the adorner is silently not added.
            if (layer == null) return;
            layer.Add(adorner);
        }

        ///<summary>Return an adorner by type (if exists)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetAdorner<T>(this UIElement el) where T : Adorner
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(el);
            if (layer == null) return default(T);
            var adorners = layer.GetAdorners(el);
            if (adorners == null) return default(T);
            // Exact type match again: returns the first adorner whose type is exactly T, or null
            // if there is none or no layer.
            return (T)adorners.FirstOrDefault(x => x.GetType() == typeof(T));
        }

        ///<summary>Return all the adorners of an element (if exists)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> GetAdorners<T>(this UIElement el) where T : Adorner
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(el);
            // Returns null, not an empty list, when the element has no layer or no adorners, so
            // callers must check for null.
            if (layer == null) return null;
            var adorners = layer.GetAdorners(el);
            if (adorners == null) return null;
            return adorners.Where(x => x.GetType() == typeof(T)).Select(x => (T)x).ToList();
        }
    }

    public static class AnimationExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Animate(this UIElement el, DependencyProperty dp, AnimationTimeline anim, Action onCompleted = null)
        {
            // The handler is attached to the timeline object itself, so passing the same animation
            // again adds a second callback.
            if (onCompleted != null) anim.Completed += (s, e) => onCompleted();
            // BeginAnimation on a property replaces any animation already running on it.
            el.BeginAnimation(dp, anim);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AnimateDouble(this UIElement el, DependencyProperty dp, double from, double to, int DurationMs, Action onCompleted = null, IEasingFunction easingFunction = null, FillBehavior fillBehavior = FillBehavior.HoldEnd, int delayMs = 0)
        {
            // delayMs becomes BeginTime, so the element holds its current value for that long
            // before starting from 'from'; e.g. delayMs 200 and DurationMs 300 finish 500 ms after
            // the call.
            el.Animate(dp,
                anim: new DoubleAnimation
                {
                    From = from,
                    To = to,
                    Duration = TimeSpan.FromMilliseconds(DurationMs),
                    EasingFunction = easingFunction,
                    FillBehavior = fillBehavior,
                    BeginTime = TimeSpan.FromMilliseconds(delayMs)
                },
                onCompleted: onCompleted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AnimateOpacity(this UIElement el, int durationMs, double from, double to, IEasingFunction easingFunction, FillBehavior fillBehavior)
        {
            // Forwards without a completion callback and without a delay.
            el.AnimateDouble(UIElement.OpacityProperty, from, to, durationMs, null, easingFunction, fillBehavior);
        }

        /// <summary>
        /// Fades the element from one opacity to another and returns it, so it can be placed at
        /// once.
        /// </summary>
        public static T AnimateOpacity<T>(this T el, int durationMs, double from, double to) where T : UIElement
        {
            // Returning the element allows the fade to be started while the element is being
            // created, e.g. panel.Children.Add(new Border().AnimateOpacity(300, 0, 1)).
            el.AnimateDouble(UIElement.OpacityProperty, from, to, durationMs);
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AnimateOpacity(this UIElement el, double to, int durationMs, IEasingFunction easingFunction = null, FillBehavior fillBehavior = FillBehavior.HoldEnd, Action onCompleted = null, int delayMs = 0)
        {
            // This DoubleAnimation constructor sets no From, so the fade starts at the current
            // opacity, even one left mid-way by an earlier fade.
            el.Animate(dp: UIElement.OpacityProperty,
                anim: new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs), fillBehavior)
                {
                    EasingFunction = easingFunction,
                    BeginTime = TimeSpan.FromMilliseconds(delayMs)
                },
                onCompleted: onCompleted);
        }
    }

    public static class BackgroundAnimationExtensions
    {
        /// <summary>
        /// Fades the element's background (of a control, panel or border) to the brush's color; a
        /// brush that is not a plain color is set at once.
        /// </summary>
        public static void AnimateBackground(this UIElement el, System.Windows.Media.Brush to, int durationMs)
        {
            // Checked in the order Control, Panel, Border; any other element has no background
            // here and the method returns without doing anything.
            var dp = el is System.Windows.Controls.Control ? System.Windows.Controls.Control.BackgroundProperty
                : el is System.Windows.Controls.Panel ? System.Windows.Controls.Panel.BackgroundProperty
                : el is System.Windows.Controls.Border ? System.Windows.Controls.Border.BackgroundProperty
                : null;
            if (dp == null)
                return;

            var from = el.GetValue(dp) as System.Windows.Media.SolidColorBrush;
            // A colour can only be tweened between two solid colour brushes; a gradient or image
            // brush, or no current solid brush, is assigned directly with no animation.
            if (!(to is System.Windows.Media.SolidColorBrush target) || from == null)
            {
                el.SetValue(dp, to);
                return;
            }

            // A fresh brush is created instead of animating the current one, because the current
            // brush may be frozen or shared with other elements. After the animation the property
            // holds this new brush showing the target colour, not the 'to' brush itself.
            var brush = new System.Windows.Media.SolidColorBrush(from.Color);
            el.SetValue(dp, brush);
            brush.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, new ColorAnimation(target.Color, TimeSpan.FromMilliseconds(durationMs)));
        }
    }

    public static class ArrayExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Penult(this string[] array) => array[array.Length - 2];
    }

    public static class BitArrayExtensions
    {
        ///<summary>Whether bits has at least 1 bit with the passed value</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Contains(this BitArray bits, bool value)
        {
            // Linear scan that stops at the first match; an empty BitArray gives false.
            for (int i = 0; i < bits.Length; i++) if (bits.Get(i) == value) return true;
            return false;
        }

        #region SetToAll
        ///<summary>Sets all items of array to value</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool[] SetToAll(this bool[] array, bool value)
        {
            // Fills the array in place and returns the same array so calls can be chained.
            for (int i = 0; i < array.Length; i++) array[i] = value;
            return array;
        }
        #endregion

        #region ToBitArray
        ///<summary>Converts a bool[] to a BitArray</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitArray ToBitArray(this bool[] bits)
        {
            var bitArray = new BitArray(bits.Length);
            for (int i = 0; i < bits.Length; i++)
                bitArray.Set(i, bits[i]);
            return bitArray;
        }
        #endregion

        #region ToBoolArray
        ///<summary>Converts a BitArray to a bool[]</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool[] ToBoolArray(this BitArray bits)
        {
            var boolArray = new bool[bits.Count];
            for (int i = 0; i < bits.Count; i++)
                boolArray[i] = bits.Get(i);
            return boolArray;
        }
        #endregion
    }

    public static class CharExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPointOrComma(this char c)
        {
            return c == '.' || c == ',';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNonZeroDigit(this char c)
        {
            // Only ASCII '1' to '9'; other Unicode digits are not accepted.
            return '1' <= c && c <= '9';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigit(this char c)
        {
            return '0' <= c && c <= '9';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitOrComma(this char c)
        {
            // && binds tighter than ||, so this reads as (a digit) or a comma.
            return '0' <= c && c <= '9' || c == ',';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitPointOrComma(this char c)
        {
            if (
                ('0' <= c && c <= '9') ||
                (c == '.') ||
                (c == ',')
                ) return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCardRank(this char c)
        {
            // Upper-case rank letters only, with 'T' for ten; '2' to '9' are handled in the
            // default branch. 'A' and '7' pass, 't' and '1' do not.
            switch (c)
            {
                case 'T':
                case 'J':
                case 'Q':
                case 'K':
                case 'A':
                    return true;
                default:
                    if ('2' <= c && c <= '9') return true;
                    break;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCardSuit(this char c)
        {
            // Suits are lower-case letters only, so in "Ah" 'A' is a rank and 'h' is a suit.
            switch (c)
            {
                case 'd':
                case 'h':
                case 'c':
                case 's':
                    return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCurrencyChar(this char c)
        {
            switch (c)
            {
                case '$':
                case '€':
                case '£':
                    return true;
            }
            return false;
        }

    }

    public static class ConnectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection Open(this ServerConnection sc)
        {
            // Connects to the "postgres" database, which is present on a standard PostgreSQL
            // server.
            return Open(sc, "postgres");  // we always need to connect to default database
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection Open(this ServerConnection sc, string dbName)
        {
            // Relies on ToString ending with a semicolon. The returned connection is already open,
            // and the caller owns it and must dispose it. If Open throws, the exception reaches
            // the caller.
            var connection = new NpgsqlConnection(sc + "Database=" + dbName);
            connection.Open();
            return connection;
        }
    }

    public static class DateTimeExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AlmostEqual(this DateTime dateTime, DateTime other, double deviationMs = 1)
        {
            // The comparison is strict: with the default of 1 ms, times 0.5 ms apart match but
            // times exactly 1 ms apart do not. The order of the two dates does not matter.
            return Math.Abs((dateTime - other).TotalMilliseconds) < deviationMs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // DayOfWeek runs from Sunday = 0 to Saturday = 6. For a Wednesday (3) with Monday (1)
            // as the start, diff is 2, so two days are subtracted.
            int diff = dt.DayOfWeek - startOfWeek;
            // Wraps backwards across the week: a Sunday (0) with a Monday start gives -1 + 7 = 6,
            // i.e. the Monday six days earlier.
            if (diff < 0) diff += 7;
            var start = dt.AddDays(-1 * diff);
            // Drops the time of day, so the result is midnight of the first day of that week.
            return start.Date;
        }
    }

}

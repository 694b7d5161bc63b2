using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZenreVex.Common;
using ZenreVex.Hud;

namespace ZenreVex.Poker
{
    /// <summary>
    /// What the attributes on each Rooms member say: name, abbreviation, window class, support,
    /// companion programs and hand-history converters.
    /// </summary>
    public static class RoomsExtensions
    {
        /// <summary>
        /// The attributes of every room, read once.
        /// </summary>
        private static readonly Dictionary<Rooms, Attribute[]> Attributes = typeof(Rooms)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .ToDictionary(f => (Rooms)f.GetValue(null), f => f.GetCustomAttributes().ToArray());

        private static T GetAttribute<T>(Rooms room) where T : Attribute
        {
            return Attributes.TryGetValue(room, out var attributes) ? attributes.OfType<T>().FirstOrDefault() : null;
        }

        /// <summary>
        /// The room's short code, e.g. "PS"; null for a value without one.
        /// </summary>
        public static string ToAbbreviation(this Rooms room) => GetAttribute<AbbreviationAttribute>(room)?.Abbreviation;

        /// <summary>
        /// Display name, e.g. "GG Network"; the member name when there is no Name attribute.
        /// </summary>
        public static string ToName(this Rooms room) => GetAttribute<NameAttribute>(room)?.Name ?? room.ToString();

        /// <summary>
        /// The room's full name as shown in descriptions, e.g. "PokerStars"; the same as ToName.
        /// </summary>
        public static string FullName(this Rooms room) => room.ToName();

        /// <summary>
        /// Window class of the room's tables; null when the room names none.
        /// </summary>
        public static string GetClassName(this Rooms room) => GetAttribute<ClassNameAttribute>(room)?.ClassName;

        /// <summary>
        /// Whether the program reads the room's own hand histories.
        /// </summary>
        public static bool IsSupported(this Rooms room) => GetAttribute<SupportedAttribute>(room) != null;

        public static SideSoftware[] GetSideSoftware(this Rooms room) =>
            GetAttribute<SideSoftwareAttribute>(room)?.SideSoftware ?? new SideSoftware[0];

        public static HhConverters[] GetHhConverters(this Rooms room) =>
            GetAttribute<HhConvertersAttribute>(room)?.Converters ?? new HhConverters[0];
    }
}

/*
 * Serializes a WPF Point as a JSON object with X and Y rounded to a fixed number of decimals. It
 * reads such an object back exactly as written, with no further rounding.
 */
using System;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Writes a Point as { "X": x, "Y": y } with both rounded to the given number of decimals.
    /// </summary>
    public class RoundedPointJsonConverter : JsonConverter
    {
        private readonly int _decimals;

        public RoundedPointJsonConverter(int decimals)
        {
            _decimals = decimals;
        }

        public override bool CanConvert(Type objectType) => objectType == typeof(Point);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var point = (Point)value;
            writer.WriteStartObject();
            writer.WritePropertyName("X");
            // With 3 decimals, 0.4567891 is written as 0.457, which keeps theme files short.
            writer.WriteValue(Math.Round(point.X, _decimals));
            writer.WritePropertyName("Y");
            writer.WriteValue(Math.Round(point.Y, _decimals));
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null reads as the point (0, 0) instead of throwing.
            if (reader.TokenType == JsonToken.Null)
                return new Point();
            // JObject.Load reads the whole object, so the reader ends past it, as the serializer
            // expects.
            var o = JObject.Load(reader);
            return new Point(o.Value<double>("X"), o.Value<double>("Y"));
        }
    }
}

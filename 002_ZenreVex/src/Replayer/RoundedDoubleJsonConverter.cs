using System;
using Newtonsoft.Json;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Writes a double rounded to the given number of decimals; reads it back as it is.
    /// </summary>
    public class RoundedDoubleJsonConverter : JsonConverter
    {
        private readonly int _decimals;

        public RoundedDoubleJsonConverter(int decimals)
        {
            _decimals = decimals;
        }

        public override bool CanConvert(Type objectType) => objectType == typeof(double);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Math.Round((double)value, _decimals));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value == null ? 0d : Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

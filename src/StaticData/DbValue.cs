/*
 * Keeps table columns that may be null and carries them through System.Text.Json as plain values.
 * DbValue keeps a flag for whether a value was set, and DbValueConverter builds a typed Converter
 * for each DbValue<T> type the serializer meets. That converter reads a JSON null as a null column
 * and anything else as T.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace StaticData
{
    /// <summary>
    /// One column of a row. A column the row leaves out (or sets to null) IsNull and holds default(T).
    /// </summary>
    [JsonConverter(typeof(DbValueConverter))]
    public struct DbValue<T>
    {
        private T m_value;
        private bool m_bHasValue;

        public DbValue(T value)
        {
            m_value = value;
            // For a non-nullable value type T this test always passes, so such a column is null
            // only as default(DbValue<T>).
            m_bHasValue = value != null;
        }

        public T Value { get { return m_value; } }
        public bool IsNull { get { return !m_bHasValue; } }

        public static implicit operator T(DbValue<T> v) { return v.m_value; }
        public static implicit operator DbValue<T>(T v) { return new DbValue<T>(v); }
    }

    /// <summary>
    /// Reads and writes a column as its plain value, null for a null column.
    /// </summary>
    public class DbValueConverter : JsonConverterFactory
    {
        public override bool CanConvert(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(DbValue<>);
        }

        public override JsonConverter CreateConverter(Type type, JsonSerializerOptions options)
        {
            // For example, DbValue<int> gets a Converter<int>.
            return (JsonConverter)Activator.CreateInstance(typeof(Converter<>).MakeGenericType(type.GetGenericArguments()));
        }

        class Converter<T> : JsonConverter<DbValue<T>>
        {
            public override DbValue<T> Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                // Returning default leaves m_bHasValue false, so IsNull is true and Value is
                // default(T), 0 for an int column.
                if (reader.TokenType == JsonTokenType.Null) return default(DbValue<T>);
                return new DbValue<T>(JsonSerializer.Deserialize<T>(ref reader, options));
            }

            public override void Write(Utf8JsonWriter writer, DbValue<T> value, JsonSerializerOptions options)
            {
                if (value.IsNull) writer.WriteNullValue();
                else JsonSerializer.Serialize(writer, value.Value, options);
            }
        }
    }
}

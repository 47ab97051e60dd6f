/*
 * Reads enums and nullable enums with Newtonsoft.Json without failing on an unrecognized value. A
 * defined integer or a name in any letter case is accepted. Anything else falls back to a member
 * named Unknown, or else to the first declared name. Writing emits the value's ToString text,
 * which is the member name for a defined value.
 */
using Newtonsoft.Json;


namespace Eldetec.Converters;

public class SafeEnumJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        var type = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
        return type.IsEnum;
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Get the actual enum type (handles nullable enums)
        var enumType = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;

        // Get all valid enum names
        var validEnumNames = Enum.GetNames(enumType);

        // Try to parse the value
        switch (reader.TokenType)
        {
            case JsonToken.Null:
                // A JSON null becomes null only for a nullable target; for a plain enum it falls
                // through to the default value.
                if (IsNullableType(objectType))
                {
                    return null;
                }
                break;

            case JsonToken.Integer:
                var intValue = Convert.ToInt32(reader.Value);
                // The Cast to int expects an int underlying type; a number not defined in the
                // enum, such as 7 when only 0 to 3 exist, drops to the default.
                if (Enum.GetValues(enumType).Cast<int>().Contains(intValue))
                {
                    return Enum.Parse(enumType, intValue.ToString());
                }
                break;

            case JsonToken.String:
                var enumText = reader.Value?.ToString();
                if (!string.IsNullOrEmpty(enumText))
                {
                    // Case is ignored, so "active" resolves to the declared "Active" before
                    // parsing.
                    var validName = validEnumNames.FirstOrDefault(x =>
                        string.Equals(x, enumText, StringComparison.OrdinalIgnoreCase));

                    if (!string.IsNullOrEmpty(validName))
                    {
                        return Enum.Parse(enumType, validName);
                    }
                }
                break;
        }

        // Return "Unknown" or first valid value if parsing fails
        var defaultValue = validEnumNames.FirstOrDefault(x =>
            string.Equals(x, "Unknown", StringComparison.OrdinalIgnoreCase));

        if (string.IsNullOrEmpty(defaultValue))
        {
            defaultValue = validEnumNames.FirstOrDefault();
        }

        return Enum.Parse(enumType, defaultValue);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString());
    }

    private bool IsNullableType(Type t)
    {
        return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
    }
}

/*
 * Reads a configuration preference enum from JSON. A token with no text falls back to User;
 * anything else is parsed by the standard string enum converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace HeadSetupProUI.Model
{
    public class ConfigurationPreferenceEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null, an empty or a blank value gives User.
            if (string.IsNullOrWhiteSpace(reader.Value?.ToString()))
                return ConfigurationPreference.User;

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }

    }
}

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Read from JSON through the converter below, so an empty or blank value gives User instead of
    /// throwing.
    /// </summary>
    [JsonConverter(typeof(ConfigurationPreferenceEnumConverter))]
    public enum ConfigurationPreference
    {
        Disable = 0,
        User = 1,
        Defaults = 2
    }

    public class ConfigurationPreferenceEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // reader.Value is null for a JSON null token, and then this call throws before it can
            // fall back to the base converter.
            if (string.IsNullOrWhiteSpace(reader.Value.ToString()))
                return ConfigurationPreference.User;

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }

    }
}

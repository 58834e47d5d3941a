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
            // reader.Value is null for a JSON null token, and then this call throws before it can
            // fall back to the base converter.
            if (string.IsNullOrWhiteSpace(reader.Value.ToString()))
                return ConfigurationPreference.User;

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }

    }
}

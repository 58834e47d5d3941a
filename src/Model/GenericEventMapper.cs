/*
 * Carries one event as four strings: type, subtype, message and payload.
 */
namespace HeadSetupProUI.Model
{
    public class GenericEventMapper
    {
        public string EventType { get; set; }

        public string EventSubType { get; set; }

        public string EventMsg { get; set; }

        public string Payload { get; set; }
    }
}

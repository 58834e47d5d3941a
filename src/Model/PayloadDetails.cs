/*
 * Holds one key and value pair of strings, with no checks.
 */
namespace HeadSetupProUI.Model
{
    public class PayloadDetails
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}

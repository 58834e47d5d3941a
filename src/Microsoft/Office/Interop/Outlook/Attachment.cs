using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Attachment returned by Attachments.Add; none of its members is used here.
    /// </summary>
    [ComImport]
    [Guid("00063007-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Attachment
    {
    }
}

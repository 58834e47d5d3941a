using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// COM interface of the mail client's application object with only CreateItem; it is matched
    /// to the type library by the GUID. Declared as a dispatch interface, so the call goes by its
    /// DispId and the members left out do not shift it.
    /// </summary>
    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        /// <summary>
        /// Returns the new item; for olMailItem it is cast to _MailItem.
        /// </summary>
        [DispId(266)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItem([In] OlItemType ItemType);
    }
}

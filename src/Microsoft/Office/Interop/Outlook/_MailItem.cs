/*
 * Declares part of an Outlook mail item as a dispatch interface: its attachments, its To recipient
 * string and Display, which shows the item. Each member is reached by its DispId through
 * IDispatch.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063034-0000-0000-C000-000000000046")]
    public interface _MailItem
    {
        Attachments Attachments
        {
            [DispId(63509)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Modal is passed as a VARIANT, so pass Type.Missing when leaving it out.
        /// </summary>
        [DispId(61606)]
        void Display([Optional][MarshalAs(UnmanagedType.Struct)][In] object Modal);
        string To
        {
            [DispId(3588)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(3588)]
            set;
        }
    }
}

/*
 * Declares Outlook's Attachments collection as a dispatch interface that can be enumerated and can
 * take a new attachment through Add, with each call routed by its dispatch ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport]
    [Guid("0006303C-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("Item")]
    public interface Attachments : System.Collections.IEnumerable
    {
        /// <summary>
        /// Source is required; pass Type.Missing for any optional argument that is left out, and an
        /// OlAttachmentType value for Type.
        /// </summary>
        [DispId(101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([MarshalAs(UnmanagedType.Struct)][In] object Source, [MarshalAs(UnmanagedType.Struct)][Optional][In] object Type, [MarshalAs(UnmanagedType.Struct)][Optional][In] object Position, [MarshalAs(UnmanagedType.Struct)][Optional][In] object DisplayName);
    }
}

/*
 * Lists Outlook item kinds in their numeric order: olMailItem is 0 through olDistributionListItem
 * at 7, then the numbering jumps to 11, so olMobileItemMMS is 12.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
    public enum OlItemType
    {
        olMailItem,
        olAppointmentItem,
        olContactItem,
        olTaskItem,
        olJournalItem,
        olNoteItem,
        olPostItem,
        olDistributionListItem,
        olMobileItemSMS = 11,
        olMobileItemMMS
    }
}

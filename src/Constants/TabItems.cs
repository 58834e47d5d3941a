namespace HeadSetupProUI.Constants
{
    public class TabItems
    {
        /// <summary>
        /// Enum which holds the values for the DataTemplates mapping for Tab Items
        /// </summary>
        public enum TabSelectionEnum
        {
            HomeTab,
            DetailsTab,
            UpdatesTab,
            SettingsTab,
            HelpTab

        }
    }
}

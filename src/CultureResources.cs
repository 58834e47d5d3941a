using HeadSetupProUI.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace HeadSetupProUI
{

    /// <summary>
    /// Class to hold the Culture details related to current language set in the application
    /// </summary>
    public class CultureResources
    {
        /// <summary>
        /// Cached on first access and never cleared, so it keeps pointing at the provider found
        /// then.
        /// </summary>
        private static ObjectDataProvider m_provider;

        /// <summary>
        /// [Property] which returns the instance of the resource.
        /// </summary>
        /// <returns>Methods which returns instance of the Resource.</returns>
        public Properties.Resources GetResourceInstance()
        {
            // Each call creates a new wrapper; the strings depend on the static Culture, not on
            // which instance is used.
            return new Properties.Resources();
        }

        /// <summary>
        /// Returns object data provider instance.
        /// </summary>
        public static ObjectDataProvider ResourceProvider
        {
            get
            {
                if (m_provider == null)
                {
                    // Needs an ObjectDataProvider registered under the key "Resources" in
                    // application resources; otherwise the lookup or the cast throws.
                    m_provider = (ObjectDataProvider)Application.Current.FindResource("Resources");
                }

                return m_provider;
            }
        }

        /// <summary>
        ///   changes the culture for application and refreshes the object data provider.
        /// </summary>
        /// <param name="culture">current culture set in the application</param>
        public static void ChangeCulture(CultureInfo culture)
        {
            try
            {
                // The culture is set first so that the refresh makes bindings read strings in the
                // new language.
                Properties.Resources.Culture = culture;
                ResourceProvider.Refresh();
            }
            catch (Exception ex)
            {
                // On failure the culture may already have changed even though the UI has not been
                // refreshed.
                CommonService.LogError("ChangeCulture : " + ex.Message + ex.StackTrace);
            }
        }
    }
}

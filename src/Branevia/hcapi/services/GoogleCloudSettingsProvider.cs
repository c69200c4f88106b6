/*
 * Lazily loads the GoogleCloudSettings asset from Resources and caches it in a static field.
 */
using UnityEngine;

namespace Branevia.hcapi.services
{
    public class GoogleCloudSettingsProvider
    {
        private static GoogleCloudSettings m_settings;
        public static GoogleCloudSettings Settings
        {
            get
            {
                if (m_settings == null)
                {
                    // The as cast gives null when the asset is missing or has another type, and
                    // the load is then tried again on the next access.
                    m_settings = Resources.Load("GoogleCloudSettings") as GoogleCloudSettings;
                }

                
                return m_settings;
            }
        }
    }
}

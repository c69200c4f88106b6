using UnityEngine;
using Branevia.HorizonChase.Telemetry.Model;

// for UnityAnalyticsTelemetryProvider and ITelemetryProvider
using Branevia.HorizonChase.Telemetry.Provider;

namespace Branevia.HorizonChase.Services
{
    /// <summary>
    /// Implementation for Game telemetry service
    /// </summary>
    public class TelemetryService : MonoBehaviour
    {
        #region Singleton and public client interface
        /// <summary>
        /// Singleton data members
        /// </summary>
        private static TelemetryService m_instance = null;
        private static TelemetryService Instance
        {
            get
            {
                if( m_instance == null)
                {
                    GameObject telemetryServObj = new GameObject("TelemetryService");
                    m_instance = telemetryServObj.AddComponent<TelemetryService>();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Submit a telemetry event to telemetry services. 
        /// </summary>
        /// <param name="p_event">telemetry event to submit</param>
        public static bool SubmitEvent(TelemetryEvent p_event)
        {
            if (Instance != null)
            {
                return Instance.InternalSubmitEvent(p_event);
            }
            
            return false;
        }
        #endregion

        #region Data Members
        // client's chosen telemetry provider
        private ITelemetryProvider m_provider = null;
        // has this instance been initialized
        private bool m_initialized = false;
        #endregion

        #region internal - customizable by client
        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            if (m_instance != null && m_instance != this)
            {
                Destroy(this);
                return;
            }

            Preprocess();
        }

        /// <summary>
        /// Internal setup
        /// </summary>
        private void Preprocess()
        {
            if (m_initialized && m_provider != null)
            {
                return;
            }

            m_initialized = true;

            // currently we only support Unity Analytics as a telemetry provider
            m_provider = new UnityAnalyticsTelemetryProvider();
            m_provider.Initialize();
        }

        /// <summary>
        /// Internal shutdown
        /// </summary>
        private void Postprocess()
        {
            if (!m_initialized || m_provider == null)
            {
                return;
            }

            m_provider.Shutdown();
        }

        /// <summary>
        /// Inernal - submit a telemetry event to client's chosen telemetry provider
        /// </summary>
        private bool InternalSubmitEvent(TelemetryEvent p_evt)
        {
            if (!m_initialized || m_provider == null)
            {
                return false;
            }

            return m_provider.SubmitEvent(p_evt);
        }
        #endregion
        
    }
}

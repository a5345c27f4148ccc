/*
 * Reports app lifecycle analytics events through Tracking, and the object survives scene loads. On
 * Start it compares the version stored in PlayerPrefs with the current one to send an install or
 * update event, stores the new version, then sends a start event. Those three events carry device,
 * platform and runtime parameters from AddCommonParameters. Pause, unpause and stop events are
 * sent from Unity's application callbacks without those parameters.
 */
namespace EvbeDex
{
    using System;
    using UnityEngine;

    public class LifecycleTracking : MonoBehaviour
    {

        private static string PRODUCT_VERSION_KEY = "product_version";

        public string platform;

        bool hasSentStopEvent;

        /// <summary>
        /// Null until the first pause callback, so the sequence false, true, false sends nothing,
        /// then a pause, then an unpause.
        /// </summary>
        bool? lastKnownPause;

        void Awake()
        {
            DontDestroyOnLoad(this);
        }

        void Start()
        {
            string version = VersionInformation.Version;
            string previousVersion = PlayerPrefs.GetString(PRODUCT_VERSION_KEY, string.Empty);
            // An empty result means no version was ever saved, which is treated as a fresh
            // install.
            if (previousVersion == string.Empty)
            {
                this.AddCommonParameters(Tracking.Track("core_app_install")
                    .AddParameter("version", version)).Submit();
            }
            else if (version != previousVersion)
            {
                this.AddCommonParameters(Tracking.Track("core_app_update")
                    .AddParameter("previous", previousVersion)
                    .AddParameter("version", version)).Submit();
            }
            // Saved so the next launch compares against this version and does not report the same
            // install or update again.
            PlayerPrefs.SetString(PRODUCT_VERSION_KEY, version);
            PlayerPrefs.Save();

            this.AddCommonParameters(Tracking.Track("core_app_start")).Submit();
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Tracking.Track("core_app_pause").Submit();
            }
            else if (this.lastKnownPause.HasValue)
            {
                Tracking.Track("core_app_unpause").Submit();
            }
            this.lastKnownPause = pause;
        }

        void OnApplicationQuit()
        {
            // Keeps this component from sending core_app_stop more than once.
            if (!this.hasSentStopEvent)
            {
                Tracking.Track("core_app_stop").Submit();
                this.hasSentStopEvent = true;
            }
        }

        Tracking.TrackingEvent AddCommonParameters(Tracking.TrackingEvent ev)
        {
            string unityRuntime = Application.platform.ToString();
            return ev
                .AddParameter("device_model", SystemInfo.deviceModel)
                .AddParameter("platform", !string.IsNullOrEmpty(this.platform) ? this.platform : unityRuntime)
                .AddParameter("runtime", unityRuntime)
                ;
        }
    }
}

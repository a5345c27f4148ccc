/*
 * Sets up tracking once per run: it sets the product id, then creates a persistent GameObject that
 * carries HTTPTracking and LifecycleTracking components.
 */
namespace EvbeDex
{
    using System;
    using UnityEngine;

    /// Initializes the tracking system.
    public static class SimpleTracking
    {
        public struct Settings
        {
            public string productName;
            public string platform;
        }

        static bool started = false;

        public static void Start(Settings settings)
        {
            // Repeat calls only log a message, so settings passed to a second call are ignored.
            if (SimpleTracking.started)
            {
                Debug.Log("SimpleTracking.Start: already started");
                return;
            }
            SimpleTracking.started = true;

            Tracking.SetProduct(settings.productName);

            var trackingObject = new GameObject("Tracking");

            Find.ComponentOrCreate<HTTPTracking>(trackingObject);

            var lifecycle = Find.ComponentOrCreate<LifecycleTracking>(trackingObject);
            // LifecycleTracking puts this value into its common event parameters; a null value
            // falls back to the runtime name.
            lifecycle.platform = settings.platform;

            UnityEngine.Object.DontDestroyOnLoad(trackingObject);
        }
    }
}

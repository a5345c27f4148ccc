/*
 * Static entry point for analytics: callers get an event from Track, add typed parameters in a
 * chain and then call Submit. Trackers are added with RegisterTracker. With none registered, Track
 * returns a shared DummyEvent; with more than one, they are gathered into a MultiTracker. The
 * class also holds the product id and a per-installation user id kept in PlayerPrefs.
 */
namespace EvbeDex
{
    using System;
    using UnityEngine;

    public static class Tracking
    {


        public interface TrackingEvent
        {
            TrackingEvent AddParameter(string name, string value);
            TrackingEvent AddParameter(string name, int value);
            TrackingEvent AddParameter(string name, float value);
            TrackingEvent AddParameter(string name, double value);
            TrackingEvent AddParameter(string name, bool value);
            void Submit();
        }

        public interface Tracker
        {
            TrackingEvent Track(string eventName);
        }

        const string installationIdPrefsKey = "installationId";

        static string installationId = null;

        static string productId;

        static Tracker tracker;

        public static TrackingEvent Track(string eventName)
        {
            if (Tracking.tracker == null)
            {
                // Lets events be built and submitted before any tracker exists, with no null
                // checks at the call sites.
                return DummyEvent.instance;
            }
            return Tracking.tracker.Track(eventName);
        }

        public static void RegisterTracker(Tracker newTracker)
        {
            if (Tracking.tracker == null)
            {
                Tracking.tracker = newTracker;
            }
            else
            {
                // A second registration wraps the existing tracker in a MultiTracker; any later
                // ones are appended to that wrapper.
                var multi = tracker as MultiTracker;
                if (multi == null)
                {
                    multi = new MultiTracker();
                    multi.trackers.Add(tracker);
                    tracker = multi;
                }
                multi.trackers.Add(newTracker);
            }
        }

        public static void SetProduct(string product)
        {
            Tracking.productId = product;
        }

        public static string GetProduct()
        {
            if (Tracking.productId == null)
            {
                // SimpleTracking.Start sets this value through SetProduct; reading it before then
                // throws.
                throw new System.ApplicationException("Product ID not set");
            }
            return Tracking.productId;
        }

        public static string GetVersion()
        {
            return VersionInformation.Version;
        }

        public static string GetUserId()
        {
            // Loaded lazily once and then cached. On the very first run a GUID is generated and
            // saved, so the same id comes back on later launches.
            if (installationId == null)
            {
                if (PlayerPrefs.HasKey(installationIdPrefsKey))
                {
                    installationId = PlayerPrefs.GetString(installationIdPrefsKey);
                }
                else
                {
                    installationId = System.Guid.NewGuid().ToString();
                    PlayerPrefs.SetString(installationIdPrefsKey, installationId);
                    PlayerPrefs.Save();
                }
            }
            return installationId;
        }
    }
}

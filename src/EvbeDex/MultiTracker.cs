/*
 * Fans one tracking call out to several trackers, so Tracking can hold a single Tracker. Track
 * asks each registered tracker for an event and wraps the results in a MultiEvent, which forwards
 * every AddParameter and Submit call to all of them in list order. A tracker that throws while
 * creating or submitting an event is logged and skipped, so the others still record it.
 */
namespace EvbeDex
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class MultiTracker : Tracking.Tracker
    {

        /// <summary>
        /// Filled by Tracking.RegisterTracker; the first entry is the tracker that was registered
        /// before the wrapper existed.
        /// </summary>
        public List<Tracking.Tracker> trackers = new List<Tracking.Tracker>();

        public Tracking.TrackingEvent Track(string eventName)
        {
            var count = this.trackers.Count;
            var events = new Tracking.TrackingEvent[count];
            for (int i = 0; i < count; i++)
            {
                try
                {
                    events[i] = this.trackers[i].Track(eventName);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Failed to track using \"{0}\": {1}", this.trackers[i], e);
                    // A DummyEvent takes the failed slot, so the array has no nulls and MultiEvent
                    // can forward calls to every slot without checks.
                    events[i] = new DummyEvent();
                }
            }
            return new MultiEvent(events);
        }

        class MultiEvent : Tracking.TrackingEvent
        {

            private Tracking.TrackingEvent[] events;

            public MultiEvent(Tracking.TrackingEvent[] events)
            {
                this.events = events;
            }

            public Tracking.TrackingEvent AddParameter(string name, int value)
            {
                // Returns the wrapper rather than an inner event, so chained calls keep reaching
                // all trackers.
                for (int i = 0, l = this.events.Length; i < l; i++) this.events[i].AddParameter(name, value);
                return this;
            }

            public Tracking.TrackingEvent AddParameter(string name, double value)
            {
                for (int i = 0, l = this.events.Length; i < l; i++) this.events[i].AddParameter(name, value);
                return this;
            }

            public Tracking.TrackingEvent AddParameter(string name, bool value)
            {
                for (int i = 0, l = this.events.Length; i < l; i++) this.events[i].AddParameter(name, value);
                return this;
            }

            public Tracking.TrackingEvent AddParameter(string name, float value)
            {
                for (int i = 0, l = this.events.Length; i < l; i++) this.events[i].AddParameter(name, value);
                return this;
            }

            public Tracking.TrackingEvent AddParameter(string name, string value)
            {
                for (int i = 0, l = this.events.Length; i < l; i++) this.events[i].AddParameter(name, value);
                return this;
            }

            public void Submit()
            {
                for (int i = 0, l = this.events.Length; i < l; i++)
                {
                    // Each submit is isolated, so an exception from one event does not stop later
                    // events from being sent.
                    try
                    {
                        this.events[i].Submit();
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorFormat("Failed to submit event \"{0}\": {1}", this.events[i], e);
                    }
                }
            }

        }

    }
}

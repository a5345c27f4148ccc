/*
 * Gameplay events are recorded through three Tracking.Tracker implementations: a silent no-op
 * event, a strict checker that throws on misuse, and an HTTP uploader. In HTTPTracking, Track
 * opens a text line in a shared StringBuilder, AddParameter appends escaped fields, and Submit
 * ends the line. EndBatch moves the buffer into a numbered PlayerPrefs key and persists the next
 * batch number. A Start coroutine periodically calls SendPending, which PUTs saved batches in
 * order from firstUnsentBatch and stops at the first failure so that batch is retried next cycle.
 * Quitting is cancelled once so the loop can do one final send first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace EvbeDex {
	/// <summary>
	/// Every method ignores its arguments and returns the one shared instance, so chained calls on
	/// it record nothing.
	/// </summary>
	public class DummyEvent : Tracking.TrackingEvent {
		public static DummyEvent instance = new DummyEvent();

		public Tracking.TrackingEvent AddParameter (string name, float value) {
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, bool value) {
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, double value) {
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, int value) {
			return this;
		}

		public Tracking.TrackingEvent AddParameter(string name, string value) {
			return this;
		}

		public void Submit() { }

		public override string ToString() {
			return "DummyEvent";
		}
	}

	/// <summary>
	/// Stores no data and only enforces call order. Only the most recently started event is
	/// checked.
	/// </summary>
	public class ErrorCheckingTracker : Tracking.Tracker {
		public class Failure : ApplicationException {
			public Failure(string message) : base(message) { }
		}

		private ErrorCheckingEvent currentEvent;

		private class ErrorCheckingEvent : Tracking.TrackingEvent {
			public readonly string eventName;
			/// <summary>
			/// Typed overloads convert to string before they land here, so a name repeated across
			/// types is still caught: ("n", 1) followed by ("n", "x") throws.
			/// </summary>
			private Dictionary<string, string> parameters = new Dictionary<string, string>();
			private bool revenueSet;
			public bool isSubmitted;

			public ErrorCheckingEvent(string eventName) {
				this.eventName = eventName;
			}

			public Tracking.TrackingEvent AddParameter(string name, string value) {
				if(isSubmitted) {
					throw new Failure("Event \"" + eventName + "\" already submitted");
				}
				string oldValue;
				if(parameters.TryGetValue(name, out oldValue)) {
					throw new Failure("Parameter \"" + name + "\" set multiple times with values \"" + oldValue + "\" and \"" + value + "\"");
				}
				parameters[name] = value;
				return this;
			}

			public Tracking.TrackingEvent AddParameter(string name, float value) {
				// Uses current-culture formatting; the text only feeds duplicate detection and
				// error messages.
				AddParameter(name, value.ToString());
				return this;
			}

			public Tracking.TrackingEvent AddParameter(string name, double value) {
				AddParameter(name, value.ToString());
				return this;
			}

			public Tracking.TrackingEvent AddParameter(string name, int value) {
				AddParameter(name, value.ToString());
				return this;
			}

			public Tracking.TrackingEvent AddParameter(string name, bool value) {
				AddParameter(name, value.ToString());
				return this;
			}

			public void Submit() {
				if(isSubmitted) {
					throw new Failure("Event \"" + eventName + "\" submitted more than once");
				}
				isSubmitted = true;
			}
			public override string ToString() {
				return "ErrorCheckingTracker event " + eventName;
			}
		}

		public Tracking.TrackingEvent Track(string eventName) {
			// A null currentEvent means nothing has been tracked yet, so the first Track always
			// succeeds.
			if(currentEvent != null && !currentEvent.isSubmitted) {
				throw new Failure("Starting new event \"" + eventName
					+ "\" before submitting previous event \"" + currentEvent.eventName
					+ "\" - did you forget to call Submit?");
			}
			currentEvent = new ErrorCheckingEvent(eventName);
			return currentEvent;
		}
	}

	public class FirebaseTracking : MonoBehaviour, Tracking.Tracker {
		Tracking.TrackingEvent Tracking.Tracker.Track(string eventName) {
			throw new Exception("Trying to use Firebase without USE_FIREBASE defined!");
		}
	}

	public class HTTPTracking : MonoBehaviour, Tracking.Tracker, Tracking.TrackingEvent {
		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly string NEXT_BATCH_NUMBER_KEY = "tracking_batch_number";
		private static readonly string FIRST_UNSENT_BATCH_KEY = "tracking_unsent";
		private static readonly string BATCH_KEY_PREFIX = "events_";
		/// <summary>
		/// For the first 300 s of unscaled time, sends happen every 30 s. After that the gap is 20
		/// min ± 10 min, so anywhere from 10 to 30 minutes.
		/// </summary>
		private const float highFrequencyTime = 5 * 60f; // 5 minutes.
		private const string serverUrl = "https://e.tracking.example/";
		private static string baseUrl = null;

		private readonly Timing highFrequencyTimeBetweenSends = new Timing {
			time = 30f, // 30 seconds.
			variation = 0 };
		private readonly Timing standardTimeBetweenSends = new Timing {
			time = 20 * 60f, // 20 minutes.
			variation = 10 * 60f // 10 minutes.
		};
		private struct Timing { public float time; public float variation; }

		/// <summary>
		/// True between Track and Submit. EndBatch refuses to cut a batch while it is set, so a
		/// half-written line never reaches PlayerPrefs.
		/// </summary>
		private bool eventOngoing;
		private StringBuilder eventLog = new StringBuilder();
		private bool quitting;

		private bool stopped;
		private int currentBatchNumber;
		private int firstUnsentBatch;
		private bool lastSendFailed;
		private int lastResponseCode;
		private int consecutiveSendFailures;

		/// <summary>
		/// String parameters carry no type prefix. The f., b., d. and i. prefixes on the other
		/// overloads mark float, bool, double and int.
		/// </summary>
		public Tracking.TrackingEvent AddParameter(string name, string value) {
			eventLog.Append(' ');
			eventLog.Append(Encode(name));
			eventLog.Append('=');
			eventLog.Append(Encode(value));
			return this;
		}

		public Tracking.TrackingEvent AddParameter(string name, float value) {
			eventLog.Append(" f.");
			eventLog.Append(Encode(name));
			eventLog.Append('=');
			// Invariant culture keeps '.' as the decimal separator whatever the device locale.
			eventLog.Append(value.ToString(CultureInfo.InvariantCulture));
			return this;
		}

		public Tracking.TrackingEvent AddParameter(string name, bool value) {
			eventLog.Append(" b.");
			eventLog.Append(Encode(name));
			eventLog.Append('=');
			eventLog.Append(value ? '1' : '0');
			return this;
		}

		public Tracking.TrackingEvent AddParameter(string name, double value) {
			eventLog.Append(" d.");
			eventLog.Append(Encode(name));
			eventLog.Append('=');
			eventLog.Append(value.ToString(CultureInfo.InvariantCulture));
			return this;
		}

		public Tracking.TrackingEvent AddParameter(string name, int value) {
			eventLog.Append(" i.");
			eventLog.Append(Encode(name));
			eventLog.Append('=');
			eventLog.Append(value.ToString(CultureInfo.InvariantCulture));
			return this;
		}

		public void Submit() {
			eventOngoing = false;
			eventLog.Append('\n');
		}

		/// <summary>
		/// Trace: Track("a b"), AddParameter("n", 3), Submit() appends "E &lt;seconds&gt; a\ b
		/// i.n=3" followed by a newline.
		/// </summary>
		public Tracking.TrackingEvent Track(string eventName) {
			eventOngoing = true;
			eventLog.Append("E ");
			double timestamp = GetTimestamp();
			eventLog.Append(timestamp.ToString(CultureInfo.InvariantCulture));
			eventLog.Append(' ');
			eventLog.Append(Encode(eventName));
			return this;
		}

		/// <summary>
		/// Restores both counters, so batches saved in an earlier session are still sent by the
		/// first SendPending.
		/// </summary>
		public void Awake() {
			currentBatchNumber = PlayerPrefs.GetInt(NEXT_BATCH_NUMBER_KEY, 0);
			firstUnsentBatch = PlayerPrefs.GetInt(FIRST_UNSENT_BATCH_KEY, 0);
			Tracking.RegisterTracker(this);
			Application.wantsToQuit += OnWantsToQuit;
		}

		/// <summary>
		/// Unsubscribes first so the later Application.Quit is not intercepted again; returning
		/// false cancels this quit.
		/// </summary>
		private bool OnWantsToQuit() {
			Application.wantsToQuit -= OnWantsToQuit;
			StartCoroutine(Quit());
			return false; // Don't quit yet
		}

		/// <summary>
		/// Saves the buffered events when the app pauses, because a paused app may be killed
		/// without further callbacks.
		/// </summary>
		private void OnApplicationPause(bool pause) {
			if(pause) {
				EndBatch();
			}
		}

		private void OnDestroy() {
			if(eventLog.Length != 0) {
				EndBatch();
			}
		}

		/// <summary>
		/// The stopped flag is set by Start only after its final SendPending finishes, so the real
		/// quit waits for that upload attempt.
		/// </summary>
		private IEnumerator Quit() {
			Debug.Log("Quit starting");
			quitting = true;
			// Wait for the tracker to finish sending
			do {
				yield return null;
			}
			while(!stopped);
			Debug.Log("Tracking stopped - now quitting for real");
			Application.Quit();
		}

		private IEnumerator Start() {
			do {
				float now = Time.unscaledTime;
				var timing = now < highFrequencyTime ? highFrequencyTimeBetweenSends : standardTimeBetweenSends;
				// With variation 0 this is exactly 30 s; otherwise it is a uniform pick from the
				// range.
				float timeToNextSend = UnityEngine.Random.Range(timing.time - timing.variation, timing.time + timing.variation);
				float nextSendTime = Time.unscaledTime + timeToNextSend;
				do {
					yield return null;
					now = Time.unscaledTime;
				} while(now < nextSendTime && !quitting);
				yield return SendPending();
			} while(!quitting);
			stopped = true;
		}

		private IEnumerator SendPending() {
			// Teniendo en cuenta que current batch es la primera que no se ha guardado, y firstUnsentBatch es la primera que no se ha mandado.
			// Si la ultima no se ha guardado, comprueba si no esta escribiendo un evento y guarda el batch.
			if(eventLog.Length != 0 && !eventOngoing) {
				EndBatch();
			}
			// Si se falla el envio de un batch, se reintenta en el siguiente ciclo.
			if(firstUnsentBatch < currentBatchNumber) {
				do {
					string prefsKey = BATCH_KEY_PREFIX + firstUnsentBatch;
					// "X" marks a missing key, kept apart from a stored empty string. Either case
					// logs a warning event and skips the batch.
					string eventsData = PlayerPrefs.GetString(prefsKey, "X");
					if (eventsData == "X") {
						// Key was missing for some reason - skip to the next batch
						Tracking.Track("tracking_warn_batch_missing").AddParameter("batch", firstUnsentBatch).Submit();
					} else if (eventsData == String.Empty) {
						// Data was empty - skip to the next batch
						Tracking.Track("tracking_warn_batch_empty").AddParameter("batch", firstUnsentBatch).Submit();
					} else {
						lastSendFailed = false;
						yield return SendBatch(firstUnsentBatch, eventsData);
						// Break leaves firstUnsentBatch unchanged, so the failed batch stays
						// stored and is retried first next cycle. PlayerPrefs.Save below still
						// runs.
						if (lastSendFailed) break;
					}
					// The key is deleted and the counter is advanced and persisted per batch, so a
					// crash mid-loop does not resend batches that already succeeded.
					PlayerPrefs.DeleteKey(prefsKey);
					firstUnsentBatch++;
					PlayerPrefs.SetInt(FIRST_UNSENT_BATCH_KEY, firstUnsentBatch);
				} while(firstUnsentBatch < currentBatchNumber);
				PlayerPrefs.Save();
			}
		}

		private void EndBatch() {
			if(eventOngoing) {
				Debug.LogWarningFormat("Warning: EndBatch called with ongoing event: {0}", eventLog.ToString());
				return;
			}
			if(eventLog.Length == 0) return;
			// Example: with currentBatchNumber 3 the events go to "events_3" and the stored next
			// number becomes 4.
			PlayerPrefs.SetString(BATCH_KEY_PREFIX + currentBatchNumber, eventLog.ToString());
			currentBatchNumber++;
			PlayerPrefs.SetInt(NEXT_BATCH_NUMBER_KEY, currentBatchNumber);
			PlayerPrefs.Save();
			eventLog.Length = 0;
		}

		private IEnumerator SendBatch(int batchNumber, string eventsData) {
			// Static and built once from product, version and user id, then shared by every
			// instance.
			if(baseUrl == null) {
                baseUrl = serverUrl + Tracking.GetProduct() + "/" + Tracking.GetVersion() + "/" + Tracking.GetUserId() + "/";
            }
			// The batch number ends the URL, so a retried batch is PUT to the same address.
			string url = baseUrl + batchNumber;
			byte[] payload = Encoding.UTF8.GetBytes(eventsData);
			using(UnityWebRequest request = UnityWebRequest.Put(url, payload)) {
				yield return request.SendWebRequest();
				// Only 200 counts as success; any other response code marks the send as failed.
				if(request.responseCode == 200) {
					lastSendFailed = false;
					// After a run of failures, reports the run length, the last failing code and
					// the batch that got through.
					if(consecutiveSendFailures != 0) {
						Tracking.Track("tracking_requests_reconnected")
							.AddParameter("fail_count", consecutiveSendFailures)
							.AddParameter("response_code", lastResponseCode)
							.AddParameter("batch", batchNumber)
							.Submit();
					}
					consecutiveSendFailures = 0;
				} else {
					lastSendFailed = true;
					lastResponseCode = (int)request.responseCode;
					Debug.LogFormat("Sending events failed with code {0}", request.responseCode);
					// Reports only the first failure of a run, so repeated retries do not add one
					// event per cycle.
					if(consecutiveSendFailures == 0) {
						Tracking.Track("tracking_request_failed")
							.AddParameter("response_code", (int)request.responseCode)
							.AddParameter("batch", batchNumber)
							.Submit();
					}
					consecutiveSendFailures++;
				}
			}
		}

		private static string Encode(string v) {
			if(v == null) return string.Empty;
			// Backslashes are escaped first so the backslashes added for newline and space are not
			// doubled. Example: "a b" plus a newline becomes a\ b\n. Null becomes an empty string.
			return v.Replace("\\", "\\\\").Replace("\n", "\\n").Replace(" ", "\\ ");
		}

		private static double GetTimestamp() {
			// Fractional seconds since the Unix epoch in UTC.
			return (DateTime.UtcNow - epoch).TotalSeconds;
		}
	}
}

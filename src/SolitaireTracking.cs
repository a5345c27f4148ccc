/*
 * Sends analytics events for game start, reset and win, and for the app gaining or losing focus.
 * AppStateTracking starts SimpleTracking once, then forwards Unity's Start and focus callbacks to the static SolitaireTracking,
 * whose IfPossible methods keep focus gained and focus lost events alternating. Static fields hold
 * the start times and the interaction counts recorded at focus gain and at game start, and end
 * events report elapsed time and count differences against them; -1 in a start time means nothing
 * is being timed.
 */
using UnityEngine;
using EvbeDex;

public class AppStateTracking : MonoBehaviour
{

	void Start()
	{
		SimpleTracking.Start(new SimpleTracking.Settings { productName = Application.productName, platform = Application.platform.ToString() });
		SolitaireTracking.TrackApplicationFocusIfPossible();
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			SolitaireTracking.TrackApplicationFocusIfPossible();
		}
		else
		{
			SolitaireTracking.TrackApplicationUnfocusIfPossible();
		}
	}
}


public static class SolitaireTracking
{
	/// <summary>
	/// -1 means no focus session is open; the IfPossible guards test it together with isInFocus.
	/// </summary>
	static float focusStartTime = -1;
	static CrosshairTimer.InteractionCounts interactionCountsWhenFocusGained;
	static bool isInFocus = false;

	public static void TrackResetGame()
	{
		var ev = Tracking.Track("play_game_reset");
		AddEndOfGameParameters(ev);
		ev.Submit();
		// Clearing the start time makes a later reset or win without a new game report
		// single_session as false.
		gameStartTime = -1;
	}

	static float gameStartTime = -1;
	static CrosshairTimer.InteractionCounts interactionCountsWhenGameStarted;

	public static void TrackNewGame()
	{
		gameStartTime = Time.realtimeSinceStartup;
		interactionCountsWhenGameStarted = CrosshairTimer.interactionCounts;
		Tracking.Track("play_game_new")
			.AddParameter("game_mode", SolitaireView.GameModeName)
			.AddParameter("card_style", SolitaireView.CurrentCardStyle)
			.Submit();

	}

	public static void TrackWinGame()
	{
		var ev = Tracking.Track("play_game_win");
		AddEndOfGameParameters(ev);
		ev.Submit();
		gameStartTime = -1;
	}

	public static void TrackApplicationFocus()
	{
		interactionCountsWhenFocusGained = CrosshairTimer.interactionCounts;
		focusStartTime = Time.realtimeSinceStartup;

		isInFocus = true;

		Tracking.Track("nav_focus_gained")
			.Submit();
	}

	public static void TrackFocusLost()
	{
		float endTime = Time.realtimeSinceStartup;
		float timeInFocus = endTime - focusStartTime;
		var ev = Tracking.Track("nav_focus_lost");
		ev.AddParameter("time_in_focus", timeInFocus);
		AddInteractionCountParameters(ev, interactionCountsWhenFocusGained);

		// Needs SoundManager.instance, which is set in SoundManager's Awake.
		string usersMusicAtTime = SoundManager.instance.GetCurrentlyPlayingSongForTracking();
		ev.AddParameter("current_song", usersMusicAtTime);

		ev.Submit();
		isInFocus = false;
		focusStartTime = -1;
	}

	public static void TrackApplicationUnfocusIfPossible()
	{
		if (isInFocus && focusStartTime != -1)
		{
			TrackFocusLost();
			Debug.Log("Successfully tracked stopsession!");
		}
		else
		{
			Debug.Log("Start time has not been initialized when calling stopsession");
			Debug.Log("Starttime is " + focusStartTime);
		}
	}

	public static void TrackApplicationFocusIfPossible()
	{
		if (!isInFocus && focusStartTime == -1)
		{
			TrackApplicationFocus();
			Debug.Log("Successfully tracked startsession!");
		}
		else
		{
			Debug.Log("Start time has been initialized already or session was already running!");
		}
	}

	static void AddEndOfGameParameters(Tracking.TrackingEvent ev)
	{
		// True only if TrackNewGame ran after the last reset or win, so time is sent only when
		// measured from a real start; a start at 100 s and a win at 460 s gives time 360.
		bool singleSession = (gameStartTime != -1);
		ev.AddParameter("single_session", singleSession);
		if (singleSession)
		{
			float currentTime = Time.realtimeSinceStartup;
			ev.AddParameter("time", currentTime - gameStartTime);
		}
		ev.AddParameter("game_mode", SolitaireView.GameModeName);
		AddInteractionCountParameters(ev, interactionCountsWhenGameStarted);
	}

	/// <summary>
	/// Each count is the current total minus the value stored at start; 12 gaze selections now
	/// against 5 at start gives 7.
	/// </summary>
	static void AddInteractionCountParameters(Tracking.TrackingEvent ev, CrosshairTimer.InteractionCounts countsAtStart)
	{
		var currentCounts = CrosshairTimer.interactionCounts;
		ev.AddParameter("button_interactions", currentCounts.button - countsAtStart.button);
		ev.AddParameter("gaze_interactions", currentCounts.gaze - countsAtStart.gaze);
	}
}

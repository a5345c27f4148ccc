/*
 * Gaze-toggled consent checkbox. Each selection flips a checked state that shows or hides the
 * check mark and swaps the enabled and disabled accept buttons. The pulsing scale runs only while
 * the box is unchecked.
 */
using UnityEngine;
using EvbeDex;


public class CheckButton : GazeButton
{
	private GameObject CheckMark;
	private GameObject EnabledAcceptButton;
	private GameObject DisabledAcceptButton;
	private PulsateScale Scaler;
	private bool isChecked;


	private void Start()
	{
        CheckMark = EvbeDex.Find.ChildByName(this, "CheckMark");
        EnabledAcceptButton = GameObject.Find("EnabledAcceptButton");
        DisabledAcceptButton = GameObject.Find("DisabledAcceptButton");
        Scaler = GetComponent<PulsateScale>();
        isChecked = false;
        // The enabled accept button starts hidden, so consent cannot be given before the box is
        // checked.
        EnabledAcceptButton.SetActive(false);
        CheckMark.SetActive(false);
	}

    public override GazeButton.PostSelectAction OnSelect(GameObject obj)
    {
        isChecked = !isChecked;
        EnabledAcceptButton.SetActive(isChecked);
        DisabledAcceptButton.SetActive(!isChecked);
        CheckMark.SetActive(isChecked);
        // Disabling PulsateScale also restores the original scale, through its OnDisable.
        Scaler.enabled = !isChecked;

        return GazeButton.PostSelectAction.WaitForLookAway;
    }
}

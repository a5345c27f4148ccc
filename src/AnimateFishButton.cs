/*
 * A gaze button that plays the fish animation and sound for 4 seconds; IsSelectable returns false
 * while it runs, so a second selection cannot restart it before the Stop trigger.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;


public class AnimateFishButton : GazeButton  {

	public Animator fishAnimator;
	bool isPlayingAnimation;


	void Start()
	{
		isPlayingAnimation = false;
	}


    public override bool IsSelectable(GameObject obj)
    {
    	return !isPlayingAnimation;
    }

    public override PostSelectAction OnSelect(GameObject obj) {

    	StartCoroutine(PlayAnimation());

        return PostSelectAction.WaitForLookAway;
    }


    IEnumerator PlayAnimation()
    {
    	fishAnimator.SetTrigger("Start");
    	DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("SingingFish", transform);

    	isPlayingAnimation = true;

    	yield return new WaitForSeconds(4);

    	fishAnimator.SetTrigger("Stop");
    	isPlayingAnimation = false;
    }

}

/*
 * Gaze button that records consent by setting the static flag that LoaderGDPR's startup coroutine
 * waits on.
 */
using UnityEngine;


public class AcceptButton : GazeButton
{
    public override GazeButton.PostSelectAction OnSelect(GameObject obj)
    {
        LoaderGDPR.HasAccepted = true;
        return GazeButton.PostSelectAction.WaitForLookAway;
    }
}

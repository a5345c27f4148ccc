/*
 * Starts Oculus Platform initialization and the entitlement request in Start, and their results
 * arrive through separate callbacks. An initialization error is only logged and tracked. An
 * entitlement error shows the EntitlementText child for 8 seconds and then quits the application.
 */
using EvbeDex;
using System.Collections;
using UnityEngine;

public class EntitlementCheck : MonoBehaviour {

  GameObject entitlementText;

  void Start() 
  {
    Oculus.Platform.Core.AsyncInitialize().OnComplete(OnInitializedCallback);
    entitlementText = Find.ChildByName(this, "EntitlementText");
    entitlementText.SetActive(false);
    // The request is sent without waiting for initialization to finish; its callback needs
    // entitlementText, which is found and hidden just above.
    Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(OnIsUserEntitled);
    Debug.Log("EntitlementCheck: Checking User Entitlement. ");
  }

  void OnInitializedCallback(Oculus.Platform.Message msg) 
  {
    if (msg.IsError) {
      // This is bad news.
      var error = msg.GetError();
      Debug.Log("EntitlementCheck : Oculus Platform OnInitilize: FAIL. Error code: " + error.Code + " http: " + error.HttpCode + " msg: " + error.Message);
      EvbeDex.Tracking.Track("core_entitlement_error").AddParameter("message", error.Message);
    } else {
      Debug.Log("EntitlementCheck: Oculus Platform initialized");
    }
  }

  void OnIsUserEntitled(Oculus.Platform.Message msg) 
  {
    if (msg.IsError) {
      Debug.Log("EntitlementCheck: Entitlement failed");
      StartCoroutine(OnEntitlementfailed());
    } else {
      Debug.Log("EntitlementCheck: Entitlement passed");
    }
  }

  IEnumerator OnEntitlementfailed() 
  {
    entitlementText.SetActive(true);   
    yield return new WaitForSeconds(8f);
    Application.Quit();
  }
}

/*
 * Writes the XR device model name into a TextMesh and a UI Text on the same object, whichever of
 * them are present.
 */
using UnityEngine;
using UnityEngine.XR;

public class DeviceName : MonoBehaviour
{
  private void Start()
  {
    string deviceModel = "Unknown Device";
    deviceModel = XRDevice.model;
    TextMesh deviceNameMesh = GetComponent<TextMesh>();
    if (deviceNameMesh != null)
    {
      deviceNameMesh.text = deviceModel;
    }
    UnityEngine.UI.Text deviceNameText = GetComponent<UnityEngine.UI.Text>();
    if (deviceNameText != null)
    {
      deviceNameText.text = deviceModel;
    }
  }
}

/*
 * Makes an object pulse. Each frame it adds pulseAmplitude·sin(time·pulseSpeed) to every axis of
 * the scale captured in Awake, giving ±0.3 at the default amplitude. It restores that scale when
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulsateScale : MonoBehaviour {
	private Vector3 startScale;

	public float pulseSpeed = 1f;
	public float pulseAmplitude = .3f;

	private void Awake () 
	{
		startScale = transform.localScale;
	}

	private void OnDisable () 
	{
		transform.localScale = startScale;
	}

	private void Update() 
	{
		float pulseValue = pulseAmplitude * Mathf.Sin (Time.time * pulseSpeed);
		transform.localScale = startScale + new Vector3(pulseValue, pulseValue, pulseValue);
	}
}

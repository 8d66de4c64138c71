/*
 * Plays a clip through SoundManager when a hover, press, release or click event matches the chosen
 * trigger. It plays only while the component is enabled and GameManager reports sound on, and it
 * passes along the loop flag and volume.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	/// <summary>
	/// Type of events that can trigger the sound.
	/// </summary>
	
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
	
	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public bool Loop;
	[Range(0f, 1f)]public float volume = 1f;

	void OnHover (bool isOver)
	{
		if (enabled && GameManager.Instance.IsSoundOn)
		{
			// && binds tighter than ||, so this reads as (entering and OnMouseOver) or (leaving
			// and OnMouseOut).
			if (isOver && trigger == Trigger.OnMouseOver ||
			    !isOver && trigger == Trigger.OnMouseOut)
			{
				SoundManager.Instance.PlayClip(audioClip, Loop, volume);
			}
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (enabled && GameManager.Instance.IsSoundOn)
		{
			if (isPressed && trigger == Trigger.OnPress ||
			    !isPressed && trigger == Trigger.OnRelease)
			{
				SoundManager.Instance.PlayClip(audioClip, Loop, volume);
			}
		}
	}
	
	void OnClick ()
	{
		if (enabled && GameManager.Instance.IsSoundOn && trigger == Trigger.OnClick)
		{
			SoundManager.Instance.PlayClip(audioClip, Loop, volume);
		}
	}
}

// Stand-in for NGUI's TypewriterEffect as this project modified it: StartTypewritting, Flush, IsEnded, onEndingTarget.
using System;
using UnityEngine;

/// <summary>
/// Reveals a text into the UILabel on the same object, charsPerSecond characters per real second.
/// When all of it shows (by time or by Flush) it sends "OnTypewrittingEnded" to onEndingTarget.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
	const string EndingMessage = "OnTypewrittingEnded";

	public int charsPerSecond = 40;
	public GameObject onEndingTarget;

	string fullText = string.Empty;
	int shown;
	float pending;
	bool ended = true;
	RealClock clock;
	UILabel label;

	/// <summary>Empties the label and starts revealing text from its first character.</summary>
	public void StartTypewritting(string text)
	{
		fullText = text ?? string.Empty;
		shown = 0;
		pending = 0f;
		ended = false;
		Show();
	}

	/// <summary>Shows the whole text at once and ends.</summary>
	public void Flush()
	{
		if (ended)
			return;
		shown = fullText.Length;
		Finish();
	}

	public bool IsEnded()
	{
		return ended;
	}

	internal override void EngineTick(float dt)
	{
		if (!enabled || ended)
			return;
		pending += clock.Delta() * Math.Max(1, charsPerSecond);
		int n = (int)(pending + 1e-4f);
		pending -= n;
		shown = Math.Min(fullText.Length, shown + n);
		if (shown >= fullText.Length)
			Finish();
		else
			Show();
	}

	void Show()
	{
		if (label == null)
			label = GetComponent<UILabel>();
		if (label != null)
			label.text = fullText.Substring(0, shown);
	}

	void Finish()
	{
		ended = true;
		Show();
		if (onEndingTarget != null)
			onEndingTarget.SendMessage(EndingMessage, SendMessageOptions.DontRequireReceiver);
	}
}

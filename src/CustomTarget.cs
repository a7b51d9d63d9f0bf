using UnityEngine;

/// <summary>
/// A message to send to an object: SendMessage(message) on target. The same pair is also handed
/// to iTween ("oncompletetarget"/"oncomplete") and to UITweener (eventReceiver/callWhenFinished).
/// </summary>
[System.Serializable]
public class CustomTarget
{
	public GameObject target;
	public string message;

	public CustomTarget() {}

	public CustomTarget(GameObject target, string message)
	{
		this.target = target;
		this.message = message;
	}

	/// <summary>
	/// True when the target exists (and is not destroyed) and a message is named.
	/// </summary>
	public bool IsValid()
	{
		return target != null && !string.IsNullOrEmpty(message);
	}

	/// <summary>
	/// Sends the message; an invalid target sends nothing. Like iTween's and UITweener's
	/// callbacks, a target without a receiver is not an error.
	/// </summary>
	public void Send()
	{
		if (IsValid()) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}

/*
 * Keeps this object at positionOffset from the boss every frame, and leaves it at its last
 * position once the boss transform is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroBossDollyCamController : MonoBehaviour
{
	public Transform thesauroBossTransform;
	public Vector3 positionOffset = Vector3.zero;
	Transform mTransform;
	public void Awake()
	{
		mTransform = transform;
		mTransform.position = thesauroBossTransform.position + positionOffset;
	}
	public void Update()
	{
		if (thesauroBossTransform) mTransform.position = thesauroBossTransform.position + positionOffset;
	}
}

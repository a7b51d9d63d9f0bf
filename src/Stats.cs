/*
 * Empty MonoBehaviour with no fields or methods; it adds no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class Stats : MonoBehaviour
{
}

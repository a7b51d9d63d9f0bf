/*
 * Serializable holder pairing a regular shader with an untouchable-state shader.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerShaders
{
	public Shader regularShader;
	public Shader untouchableShader;
}

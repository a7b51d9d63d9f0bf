using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test, with the errors and exceptions the scripts log.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly List<string> errors = new List<string>();

	protected EngineTest()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		Application.RegisterLogCallback((message, stack, type) => {
			if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
		});
	}

	public void Dispose() { Application.RegisterLogCallback(null); }

	/// <summary>A new object with the given components, awake once all are added and set up.</summary>
	protected static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}
}

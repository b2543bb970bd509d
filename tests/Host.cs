using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Does the host's part for the tests: a fresh engine with the example's levels, and small
// objects built as a scene would hold them.
static class Host
{
	public static void Fresh()
	{
		Engine.Reset();
		Scenes.Register();
	}

	// A scene object carrying the given components; it gets Awake on the next frame.
	public static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static T Get<T>(string objectName) where T : Component
	{
		return GameObject.Find(objectName).GetComponent<T>();
	}

	public static void Click(GameObject go)
	{
		Engine.Send(go, "OnClick");
	}
}

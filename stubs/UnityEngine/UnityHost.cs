// Stand-in for the Unity player loop, for the start and tests: steps frames, runs coroutines, marks prefabs, carries out deferred destroys and level loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class UnityHost
{
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<UnityEngine.Object> pendingDestroys = new List<UnityEngine.Object>();
	internal static bool levelToLoad;
	static List<Action> nextFrame = new List<Action>();

	internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy).ToList();

	public static GameObject Prefab(GameObject asset)
	{
		asset.isPrefab = true;
		return asset;
	}

	public static void NextFrame(Action action)
	{
		nextFrame.Add(action);
	}

	/// <summary>
	/// Runs Start, Update and coroutines only; no FixedUpdate, LateUpdate or physics callbacks are
	/// sent, unlike Unity.
	/// </summary>
	public static void Step(float deltaTime = 1 / 60f)
	{
		Time.frameCount++;
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		var actions = nextFrame;
		nextFrame = new List<Action>();
		foreach (var action in actions)
			Guard(action);
		var behaviours = Live().SelectMany(g => g.GetComponents()).OfType<MonoBehaviour>().ToList();
		foreach (var b in behaviours.Where(b => b.enabled && !b.started))
		{
			b.started = true;
			Guard(() => b.Invoke("Start"));
		}
		foreach (var b in behaviours.Where(b => b && b.enabled))
			Guard(() => b.Invoke("Update"));
		foreach (var b in behaviours.Where(b => b))
			foreach (var c in b.coroutines.ToList())
				if (b.coroutines.Contains(c) && c.frame < Time.frameCount && (c.waiting == null || c.waiting()))
					Guard(() => b.Advance(c));
		EndOfFrame();
	}

	static void Guard(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
		}
	}

	static void EndOfFrame()
	{
		if (levelToLoad)
		{
			levelToLoad = false;
			pendingDestroys.AddRange(objects.Where(g => g.inScene && !g.transform.Root().gameObject.kept));
		}
		while (pendingDestroys.Count > 0)
		{
			var obj = pendingDestroys[0];
			pendingDestroys.RemoveAt(0);
			if (!obj)
				continue;
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.Tree().ToList())
				{
					foreach (var c in t.gameObject.GetComponents().ToList())
						Remove(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.parent = null;
			}
			else if (obj is Component c)
			{
				Remove(c);
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}
	}

	static void Remove(Component c)
	{
		// OnDestroy goes to any behaviour on an in-scene object, even one that was never active,
		// unlike Unity, which sends it only to objects that were active before.
		if (c is MonoBehaviour b && c.gameObject.inScene)
			Guard(() => b.Invoke("OnDestroy"));
		c.destroyed = true;
	}

	public static void Reset()
	{
		pendingDestroys.AddRange(objects.Where(g => g.transform.parent == null));
		EndOfFrame();
		nextFrame.Clear();
		PlayerPrefs.strings.Clear();
		Application.loadedLevelName = null;
		Handheld.playedMovie = null;
		Time.time = 0;
		Time.frameCount = 0;
	}
}

// The host: plays the engine's part for the scenes that the start and the tests run. It builds
// the objects a scene's scripts look up (scenes and prefabs are engine assets, not in the
// repository), fills their public fields as the Inspector would, runs frames and plays the
// animation clips' events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	public const float FrameTime = 1f / 30f;
	/// <summary>Length of the fade clips, after which their end events fire.</summary>
	public const float FadeTime = 1f;
	/// <summary>Length of the rain animator's clips (Continuous twice as long), and when in them the ground gets wet.</summary>
	public const float RainTime = 180f, RainWetTime = 30f;

	static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
	static readonly List<KeyValuePair<float, Action>> clipEvents = new List<KeyValuePair<float, Action>>();
	static readonly Dictionary<Animator, int> seenTriggers = new Dictionary<Animator, int>();

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>A fade panel: the FadeControl beside the Animator that plays its clips.</summary>
	public static FadeControl Fade()
	{
		GameObject go = Obj("Fade");
		go.AddComponent<Animator>();
		return go.AddComponent<FadeControl>();
	}

	/// <summary>The loading bar with its spinner and "NN%" text, both hidden until Open.</summary>
	public static LoadingBar Loading()
	{
		LoadingBar bar = Add<LoadingBar>("LoadingBar");
		bar.gameObject.AddComponent<Animator>();
		bar.loadingCircle = Obj("Circle", bar.transform);
		bar.loadingCircle.SetActive(false);
		bar.loadingText = Add<Text>("Text", bar.transform);
		bar.loadingText.gameObject.SetActive(false);
		return bar;
	}

	/// <summary>A dialog: the class on an object with an inactive "Window" child.</summary>
	public static T Window<T>(string name) where T : Component
	{
		T wnd = Add<T>(name);
		Obj("Window", wnd.transform).SetActive(false);
		return wnd;
	}

	public static void NewScene()
	{
		Engine.NewScene();
		pending.Clear();
		clipEvents.Clear();
		seenTriggers.Clear();
	}

	/// <summary>
	/// Runs one frame, then what the scene's animators do: the fade clips call EndFadeIn or
	/// EndFadeOut when they end, an open loading bar's clip calls Refresh every frame, and the
	/// rain animator's triggers play its clips (RainClip).
	/// </summary>
	public static void Frame(float dt = FrameTime)
	{
		Engine.RunFrame(dt);
		foreach (GameObject root in Engine.RootObjects)
		{
			foreach (Animator anim in root.GetComponentsInChildren<Animator>(true))
			{
				seenTriggers.TryGetValue(anim, out int seen);
				for (int i = seen; i < anim.triggers.Count; i++)
				{
					GameObject go = anim.gameObject;
					string trigger = anim.triggers[i];
					if (trigger == "FadeIn" || trigger == "FadeOut")
						pending.Add(new KeyValuePair<float, Action>(Time.unscaledTime + FadeTime, () => Engine.SendEvent(go, "End" + trigger)));
					else if (go.GetComponent<RainVars>() != null)
						RainClip(go.GetComponent<RainVars>(), trigger);
				}
				seenTriggers[anim] = anim.triggers.Count;
			}
			foreach (LoadingBar bar in root.GetComponentsInChildren<LoadingBar>())
				if (bar.loadingCircle != null && bar.loadingCircle.activeSelf) Engine.SendEvent(bar.gameObject, "Refresh");
		}
		foreach (var p in pending.ToArray())
			if (Time.unscaledTime >= p.Key) { pending.Remove(p); p.Value(); }
		foreach (var p in clipEvents.ToArray())
			if (Time.time >= p.Key) { clipEvents.Remove(p); p.Value(); }
	}

	/// <summary>
	/// A rain clip (trigger Light, Medium, Storm, Continuous or Snow), in game time: its curves hold
	/// RainVars.isRaining, and isDanger in a storm, while it plays; its events bring the clouds and
	/// the rain or snow, wet the ground (and thunder in a storm), and stop it all at the end.
	/// </summary>
	static void RainClip(RainVars rain, string trigger)
	{
		GameObject go = rain.gameObject;
		bool snow = trigger == "Snow";
		rain.isRaining = true;
		rain.isDanger = trigger == "Storm";
		Engine.SendEvent(go, "RainClouds");
		Engine.SendEvent(go, snow ? "SnowPlay" : "RainPlay");
		if (!snow)
			clipEvents.Add(new KeyValuePair<float, Action>(Time.time + RainWetTime, () =>
			{
				Engine.SendEvent(go, "GroundRain");
				if (rain.isDanger) Engine.SendEvent(go, "ThunderPlay");
			}));
		clipEvents.Add(new KeyValuePair<float, Action>(Time.time + (trigger == "Continuous" ? 2f : 1f) * RainTime, () =>
		{
			Engine.SendEvent(go, snow ? "SnowStop" : "RainStop");
			rain.isRaining = false;
			rain.isDanger = false;
		}));
	}

	/// <summary>Runs frames until the game asks for a scene (returned) or the time is up (null).</summary>
	public static string RunUntilSceneLoad(float seconds)
	{
		for (float t = 0; t < seconds; t += FrameTime)
		{
			Frame();
			if (SceneManager.requested != null) return SceneManager.requested;
		}
		return null;
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += FrameTime) Frame();
	}
}

// Replacement for iTween (tweens run on the frame loop as components of their target object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	static readonly List<iTween> running = new List<iTween>();

	static iTween()
	{
		EngineHost.WorldReset += running.Clear;
	}

	enum Kind { Value, Fade, Audio }

	Kind kind;
	object from, to;
	float time, elapsed;
	string onUpdate, onComplete;
	GameObject completeTarget;
	object completeParams;
	AudioSource audioSource;
	bool done;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args, args["from"], args["to"]);
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		var r = target.GetComponentsInChildren<Renderer>(true);
		Launch(target, Kind.Fade, args, r.Length > 0 ? r[0].material.color.a : 1f, args["alpha"]);
	}

	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time));
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		var a = target.GetComponent<AudioSource>();
		var t = Launch(target, Kind.Audio, args, new Vector2(a.volume, a.pitch),
			new Vector2(args.ContainsKey("volume") ? F(args["volume"]) : a.volume, args.ContainsKey("pitch") ? F(args["pitch"]) : a.pitch));
		t.audioSource = a;
	}

	public static void Stop(GameObject target)
	{
		foreach (var t in running.ToArray())
			if (t.gameObject == target)
				t.End();
	}

	public static void Stop()
	{
		foreach (var t in running.ToArray())
			t.End();
	}

	static float F(object o)
	{
		return Convert.ToSingle(o);
	}

	static iTween Launch(GameObject target, Kind kind, Hashtable args, object from, object to)
	{
		running.RemoveAll(r => r == null);
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.from = from is Vector2 || from is Vector3 ? from : F(from);
		t.to = to is Vector2 || to is Vector3 ? to : F(to);
		t.time = args.ContainsKey("time") ? F(args["time"]) : 1f;
		t.onUpdate = args["onupdate"] as string;
		t.onComplete = args["oncomplete"] as string;
		t.completeTarget = args["oncompletetarget"] as GameObject ?? target;
		t.completeParams = args["oncompleteparams"];
		running.Add(t);
		return t;
	}

	void End()
	{
		done = true;
		running.Remove(this);
		Destroy(this);
	}

	void Update()
	{
		if (done)
			return;
		elapsed += Time.deltaTime;
		// Progress is always linear and any easetype argument is ignored. iTween's default ease is
		// easeOutExpo.
		float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
		object value;
		if (from is Vector3)
		{
			Vector3 a = (Vector3)from, b = (Vector3)to;
			value = new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
		}
		else if (from is Vector2)
		{
			Vector2 a = (Vector2)from, b = (Vector2)to;
			value = new Vector2(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p);
		}
		else
			value = (float)from + ((float)to - (float)from) * p;

		if (kind == Kind.Fade)
		{
			foreach (var r in GetComponentsInChildren<Renderer>(true))
			{
				var c = r.material.color;
				c.a = (float)value;
				r.material.color = c;
			}
		}
		else if (kind == Kind.Audio)
		{
			audioSource.volume = ((Vector2)value).x;
			audioSource.pitch = ((Vector2)value).y;
		}
		else if (onUpdate != null)
		{
			// The onupdate message always goes to the tween's own object, and onupdatetarget is
			// ignored. iTween uses onupdatetarget to pick the receiver.
			gameObject.SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
			if (done)
				return;
		}

		if (p < 1f)
			return;
		End();
		if (onComplete != null)
			completeTarget.SendMessage(onComplete, completeParams, SendMessageOptions.DontRequireReceiver);
	}
}

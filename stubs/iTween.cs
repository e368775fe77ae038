// A small working replacement for the tween library, written from its callers in src/: each tween
// is a coroutine on an iTween script added to the object, run by the engine stand-in's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour {
	delegate Vector3 Goal(Vector3 from, float? x, float? y, float? z);

	/// <summary>
	/// Pairs are key then value. Here an odd last argument is dropped, whereas iTween logs an error
	/// and returns null.
	/// </summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) =>
		Launch(target, args, "position", (a, x, y, z) => new Vector3(x ?? a.x, y ?? a.y, z ?? a.z));

	public static void RotateTo(GameObject target, Hashtable args) =>
		Launch(target, args, "eulerAngles", (a, x, y, z) => new Vector3(x ?? a.x, y ?? a.y, z ?? a.z));

	// Amounts are whole turns.
	public static void RotateBy(GameObject target, Hashtable args) =>
		Launch(target, args, "eulerAngles", (a, x, y, z) => a + new Vector3(x ?? 0, y ?? 0, z ?? 0) * 360);

	public static void ScaleBy(GameObject target, Hashtable args) =>
		Launch(target, args, "localScale", (a, x, y, z) => new Vector3(a.x * (x ?? 1), a.y * (y ?? 1), a.z * (z ?? 1)));

	// Random offsets up to the amount on each axis, then back where it was.
	public static void ShakePosition(GameObject target, Hashtable args) =>
		Launch(target, args, "position", (a, x, y, z) => new Vector3(x ?? 0, y ?? 0, z ?? 0), true);

	/// <summary>
	/// Here the tweens on one object share a single iTween script, whereas iTween adds a new one
	/// for each tween.
	/// </summary>
	static void Launch(GameObject target, Hashtable hash, string property, Goal goal, bool shake = false) {
		Dictionary<string, object> args = new Dictionary<string, object>();
		foreach (DictionaryEntry e in hash) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		(target.GetComponent<iTween>() ?? target.AddComponent<iTween>()).StartCoroutine(Run(target, args, typeof(Transform).GetProperty(property), goal, shake));
	}

	static float? Number(Dictionary<string, object> args, string key) =>
		args.TryGetValue(key, out object value) ? Convert.ToSingle(value) : null;

	static IEnumerator Run(GameObject target, Dictionary<string, object> args, PropertyInfo property, Goal goal, bool shake) {
		float delay = Number(args, "delay") ?? 0, time = Number(args, "time") ?? 1;
		if (delay > 0) yield return new WaitForSeconds(delay);
		if (args.TryGetValue("onstart", out object onstart)) target.SendMessage((string)onstart);
		Vector3 from = (Vector3)property.GetValue(target.transform);
		Vector3 to = goal(from, Number(args, "x"), Number(args, "y"), Number(args, "z"));
		args.TryGetValue("easetype", out object ease);
		bool pingpong = "pingpong".Equals(args.GetValueOrDefault("looptype"));
		do {
			float start = Time.time;
			for (float t = 0; ; t = Math.Min(1, (Time.time - start) / time)) {
				Vector3 offset = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
				property.SetValue(target.transform, shake ? (t < 1 ? from + offset : from) : from + (to - from) * Ease((string)ease, t));
				if (t >= 1) break;
				yield return null;
			}
			Vector3 turn = from;
			from = to;
			to = turn;
		} while (pingpong);
		if (args.TryGetValue("oncomplete", out object oncomplete)) target.SendMessage((string)oncomplete);
	}

	static float Ease(string type, float t) {
		if (t >= 1) return 1;
		switch (type) {
		case "easeInOutExpo":
			return t <= 0 ? 0 : t < .5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, 10 - 20 * t)) / 2;
		case "easeInOutBack":
			float s = 1.70158f * 1.525f, u = 2 * t;
			return u < 1 ? u * u * ((s + 1) * u - s) / 2 : ((u - 2) * (u - 2) * ((s + 1) * (u - 2) + s) + 2) / 2;
		default:
			return 1 - (float)Math.Pow(2, -10 * t);
		}
	}
}

/*
 * Runs the game from text commands: Main registers the scenes, loads Title and then steps the
 * engine in a loop while a background thread feeds standard-input lines into a queue. Each pass
 * takes at most one queued command, waiting up to 16 ms for it, and hands it to Run, which parses
 * it and drives EngineHost or prints an object through Show; the loop ends when Run reports quit.
 * Reaching the end of input queues a quit, so a piped script of commands ends the run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Player: the part the Unity editor and device play. Loads Title, runs the frame loop in real
/// time and carries out the commands read from standard input between frames.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// Scenes must be registered before the first scene is loaded by name.
		Scenes.Register();
		EngineHost.LoadFirstScene("Title");

		var commands = new BlockingCollection<string>();
		// ReadLine blocks, so it runs on its own thread and the main loop stays free to step
		// frames while no input arrives.
		var reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				commands.Add(line);
			}
			// End of input becomes an ordinary quit command, so the loop ends through Run like any
			// other quit.
			commands.Add("quit");
		});
		// A background thread does not keep the process alive, so leaving Main ends the program
		// even while ReadLine is still blocked.
		reader.IsBackground = true;
		reader.Start();

		while (true) {
			EngineHost.Step();
			string command;
			// With no command, TryTake gives up after 16 ms and the loop steps again, about 60
			// steps a second while idle; at most one command runs per step.
			if (!commands.TryTake(out command, 16)) {
				continue;
			}
			if (!Run(command.Trim())) {
				break;
			}
		}
	}

	/// <summary>
	/// Runs one command; false once the game has quit.
	/// </summary>
	public static bool Run(string command)
	{
		// Splits into at most three words, so the third keeps its spaces: "send Panel OnClick
		// hello world" gives send, Panel and "OnClick hello world".
		var words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		// A blank or all-space line is skipped without echo.
		if (words.Length == 0) {
			return true;
		}
		// Every other command is echoed before it runs, so the output shows which command each
		// result belongs to.
		Console.WriteLine("> " + command);
		switch (words[0]) {
		case "wait":
			float sec;
			// The number is parsed in the invariant culture, so 0.5 works whatever the machine's
			// locale.
			if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out sec)) {
				Console.WriteLine("usage: wait SECONDS");
			} else {
				EngineHost.RunFor(sec);
			}
			return true;
		case "pause":
			EngineHost.SendPause(true);
			return true;
		case "resume":
			EngineHost.SendPause(false);
			return true;
		case "quit":
			EngineHost.SendQuit();
			Console.WriteLine("quit");
			return false;
		case "tap":
		case "show":
		case "type":
		case "send":
			if (words.Length < 2) {
				Console.WriteLine("usage: " + words[0] + " NAME ...");
				return true;
			}
			var rest = words.Length > 2 ? words[2] : null;
			var index = 0;
			// For tap and show the third word is an index among same-named active objects; left
			// out, it stays 0, the first match.
			if ((words[0] == "tap" || words[0] == "show") && rest != null && !int.TryParse(rest, out index)) {
				Console.WriteLine("not a number: " + rest);
				return true;
			}
			var found = EngineHost.FindActive(words[1]);
			// An index at or past the end of the matches is reported, with the index shown only
			// when above 0.
			if (index >= found.Count) {
				Console.WriteLine("no active object named " + words[1] + (index > 0 ? " [" + index + "]" : ""));
				return true;
			}
			var go = found[index];
			if (words[0] == "tap") {
				EngineHost.Tap(go);
			} else if (words[0] == "show") {
				Show(go);
			} else if (words[0] == "type") {
				var input = go.GetComponent<InputField>();
				if (input == null) {
					Console.WriteLine(words[1] + " has no InputField");
				} else {
					// type replaces the field's whole text; with no text given the field is
					// emptied.
					input.text = rest ?? string.Empty;
				}
			} else {
				// For send, the rest splits once more into a method name and one string argument,
				// which may itself contain spaces.
				var parts = (rest ?? string.Empty).Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0) {
					Console.WriteLine("usage: send NAME METHOD [ARG]");
				} else if (parts.Length == 1) {
					go.SendMessage(parts[0]);
				} else {
					go.SendMessage(parts[0], parts[1]);
				}
			}
			return true;
		default:
			Console.WriteLine("unknown command: " + words[0] + " (tap, type, send, show, wait, pause, resume, quit)");
			return true;
		}
	}

	/// <summary>
	/// Prints what a screen would show of the object: its active state, its components' visible values, and where
	/// they differ from the default its position, rotation, scale and alpha (sprites: also their sorting order and tint).
	/// </summary>
	public static void Show(GameObject go)
	{
		// The output is one line: name and active state, then one token per component, then the
		// transform values.
		var line = new List<string> { go.name + (go.activeInHierarchy ? " (active)" : " (inactive)") };
		foreach (var c in go.GetComponents<Component>()) {
			// Only the first matching branch applies to a component, so order matters: Text,
			// InputField, Slider and Button come before the general disabled-Behaviour case, so a
			// disabled one of those still shows its value instead of off.
			if (c is Text) line.Add("text=\"" + ((Text)c).text + "\"" + (((Text)c).font != null ? " font=" + ((Text)c).font.name : ""));
			else if (c is InputField) line.Add("input=\"" + ((InputField)c).text + "\"");
			else if (c is Slider) line.Add("slider=" + ((Slider)c).value.ToString("0.##", CultureInfo.InvariantCulture));
			else if (c is Button) line.Add("interactable=" + ((Button)c).interactable);
			else if (c is Image && ((Image)c).sprite != null) line.Add("sprite=" + ((Image)c).sprite.name);
			else if (c is SpriteRenderer && ((SpriteRenderer)c).sprite != null) line.Add("sprite=" + ((SpriteRenderer)c).sprite.name);
			else if (c is AudioSource && ((AudioSource)c).clip != null) line.Add("clip=" + ((AudioSource)c).clip.name + " volume=" + ((AudioSource)c).volume.ToString("0.##", CultureInfo.InvariantCulture) + (((AudioSource)c).isPlaying ? " playing" : ""));
			else if (c is CanvasGroup) line.Add("groupalpha=" + ((CanvasGroup)c).alpha.ToString("0.##", CultureInfo.InvariantCulture));
			else if (c is Behaviour && !((Behaviour)c).enabled) line.Add(c.GetType().Name + "=off");
			else if (c is KeyPressChecker) line.Add("pressed=" + KeyPressChecker.pressed);
			else if (c is DebugCharaTransparentCheck) foreach (var fi in c.GetType().GetFields()) line.Add(fi.Name + "=" + fi.GetValue(c));
			// Independent of the chain above, any component with a public instance property named
			// state also reports it.
			var state = c.GetType().GetProperty("state", BindingFlags.Public | BindingFlags.Instance);
			if (state != null) line.Add("state=" + state.GetValue(c, null));
		}
		// Numbers show at most two decimals in the invariant culture: 1.234 prints 1.23 and 2
		// prints 2.
		Func<float, string> f = v => v.ToString("0.##", CultureInfo.InvariantCulture);
		var t = go.transform;
		if (t.localPosition.x != 0 || t.localPosition.y != 0) line.Add("pos=(" + f(t.localPosition.x) + "," + f(t.localPosition.y) + ")");
		// A rotation by angle a about z is stored as z = sin(a/2), w = cos(a/2), so degrees are
		// atan2(z, w) × 360/π; for 90° both are about 0.707, atan2 gives π/4 and the result is 90.
		if (t.localRotation.z != 0) line.Add("rot=" + f((float)(Math.Atan2(t.localRotation.z, t.localRotation.w) * 360 / Math.PI)));
		if (t.localScale.x != 1 || t.localScale.y != 1) line.Add("scale=(" + f(t.localScale.x) + "," + f(t.localScale.y) + ")");
		var sr = go.GetComponent<SpriteRenderer>();
		var g = go.GetComponent<Graphic>();
		// A sprite's alpha multiplies its color alpha by its material's; the tint is printed only
		// when r+g+b is below 3, which leaves out white. Other graphics report alpha only when it
		// is not 1 and the object has no SpriteRenderer.
		if (sr != null) line.Add("alpha=" + f(sr.color.a * sr.material.color.a) + " order=" + sr.sortingOrder
			+ (sr.color.r + sr.color.g + sr.color.b < 3 ? " rgb=" + f(sr.color.r) + "," + f(sr.color.g) + "," + f(sr.color.b) : ""));
		else if (g != null && g.color.a != 1) line.Add("alpha=" + f(g.color.a));
		Console.WriteLine(string.Join(" ", line));
	}
}

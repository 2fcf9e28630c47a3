// Stand-in for Utage (scenario engine): plays tab separated scenario sheets from <AppContext.BaseDirectory>/Scenarios.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Utage
{
	public enum AdvColumnName { Command, Text }

	public class StringGridRow
	{
		readonly string[] header, cells;

		internal StringGridRow(string[] header, string[] cells)
		{
			this.header = header;
			this.cells = cells;
		}

		internal string Cell(AdvColumnName column)
		{
			int i = Array.IndexOf(header, column.ToString());
			return i >= 0 && i < cells.Length ? cells[i].Trim() : "";
		}
	}

	public class AdvSettingDataManager
	{
	}

	public abstract class AdvCommand
	{
		readonly StringGridRow row;

		protected AdvCommand(StringGridRow row)
		{
			this.row = row;
		}

		public T ParseCell<T>(AdvColumnName column)
		{
			return (T)Convert.ChangeType(row.Cell(column), typeof(T), CultureInfo.InvariantCulture);
		}

		public abstract void DoCommand(AdvEngine engine);
	}

	public static class AdvCommandParser
	{
		public delegate void CreateCustomCommandFromID(string id, StringGridRow row, AdvSettingDataManager dataManager, ref AdvCommand command);

		public static event CreateCustomCommandFromID OnCreateCustomCommnadFromID;

		static AdvCommandParser()
		{
			EngineHost.WorldReset += () => OnCreateCustomCommnadFromID = null;
		}

		internal static AdvCommand Create(string id, StringGridRow row)
		{
			AdvCommand command = null;
			if (OnCreateCustomCommnadFromID != null)
				OnCreateCustomCommnadFromID(id, row, null, ref command);
			return command;
		}
	}

	public abstract class AdvCustomCommandManager : MonoBehaviour
	{
		public abstract void OnBootInit();
	}

	public class AdvEngine : MonoBehaviour
	{
		bool booted, ended;
		IEnumerator playing;

		public bool IsWaitBootLoading { get { return !booted; } }
		public bool IsEndScenario { get { return ended; } }

		void Start()
		{
			foreach (var m in GetComponentsInChildren<AdvCustomCommandManager>(true))
				m.OnBootInit();
			booted = true;
		}

		public void StartGame(string name)
		{
			EndScenario();
			ended = false;
			playing = Play(name);
			StartCoroutine(playing);
		}

		public void EndScenario()
		{
			if (playing != null)
				StopCoroutine(playing);
			playing = null;
			ended = true;
		}

		IEnumerator Play(string name)
		{
			var path = Path.Combine(AppContext.BaseDirectory, "Scenarios", name + ".tsv");
			if (!File.Exists(path))
			{
				Debug.LogError("Utage: scenario sheet not found: " + path);
				ended = true;
				yield break;
			}
			var lines = File.ReadAllLines(path);
			var header = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
			for (int i = 1; i < lines.Length; i++)
			{
				var row = new StringGridRow(header, lines[i].Split('\t'));
				string id = row.Cell(AdvColumnName.Command), text = row.Cell(AdvColumnName.Text);
				if (id != "")
				{
					var command = AdvCommandParser.Create(id, row);
					if (command == null)
						Debug.LogWarning("Utage: unknown command " + id);
					else
						command.DoCommand(this);
				}
				else if (text != "")
				{
					Debug.Log(text);
					// A text row is only logged and followed by a fixed one-second wait. Utage
					// shows the text in its message window and waits for the player to advance.
					yield return new WaitForSeconds(1f);
				}
			}
			playing = null;
			ended = true;
		}
	}
}

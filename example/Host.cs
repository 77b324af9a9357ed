using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// The host example: it plays Unity's part. It registers the prefabs the game loads, builds each level by its build index,
// loads level 0, runs the frame loop and turns the player's commands into input.
public class Host
{
	/// <summary>
	/// Used only by "wait", which takes seconds times 60 rounded up: 0.5 gives 30 frames and 0.01
	/// gives 1.
	/// </summary>
	private const int FRAMES_PER_SECOND = 60;
	private TextWriter m_out;

	public Host(TextWriter _out)
	{
		m_out = _out;
	}

	public bool isRunning
	{
		get { return !EngineHost.QuitRequested; }
	}

	// _fromNotification: the player starts the game by tapping its scheduled local notification;
	// _debug: the main menu has the developers' debug button (a full reset of the player's data)
	public void start(string _prefsFile, bool _fromNotification = false, bool _debug = false)
	{
		// Set before any level is built.
		Scenes.s_debugButton = _debug;
		EngineHost.Reset();
		EngineHost.LogWriter = new ErrorWriter(m_out);
		EngineHost.LoadPrefs(_prefsFile);
		if (_fromNotification && PluginAgent.openFromNotification() == null)
		{
			m_out.WriteLine("no notification is scheduled");
		}
		// Prefabs are registered and the level table is set before level 0 loads through
		// Scenes.build.
		Prefabs.register();
		// Build index i is the i-th name of the Scene enum, so level 0 is its first member.
		EngineHost.LevelNames = Enum.GetNames(typeof(GlobalDefination.Scene));
		EngineHost.LevelBuilder = Scenes.build;
		Application.LoadLevel(0);
		EngineHost.Frame();
	}

	// Unity writes PlayerPrefs when the application quits.
	public void quit()
	{
		// Quit is requested at most once; PlayerPrefs are saved either way.
		if (!EngineHost.QuitRequested)
		{
			EngineHost.Quit();
		}
		PlayerPrefs.Save();
	}

	public void command(string _line)
	{
		string[] words = _line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		try
		{
			switch (words[0])
			{
			case "tap":
			case "drag":
				// a native dialog is modal: the game gets no touch until it is answered
				if (PluginAgent.Instance.openDialog != null)
				{
					m_out.WriteLine("a dialog is open: answer it first");
				}
				else if (words[0] == "tap")
				{
					// The name is the rest of the trimmed line with its spaces kept: "tap
					// Buttons/Resume" gives "Buttons/Resume".
					tap(_line.Trim().Substring(3).Trim());
				}
				else
				{
					// Takes four world coordinates. A missing one throws IndexOutOfRangeException
					// and a bad one FormatException, and both are caught below.
					drag(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f), new Vector3(float.Parse(words[3]), float.Parse(words[4]), 0f));
				}
				break;
			case "key":
				// an open native dialog takes the Back key: a cancelable one closes as "no"
				if (PluginAgent.Instance.openDialog != null)
				{
					if (PluginAgent.Instance.openDialog.m_cancelable)
					{
						PluginAgent.Instance.answerDialog(false);
					}
					EngineHost.Frame();
					break;
				}
				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Frames(2);
				break;
			case "answer":
				// Any word but "yes" answers no, and a missing word makes a bad command.
				if (!PluginAgent.Instance.answerDialog(words[1] == "yes"))
				{
					m_out.WriteLine("no dialog is open");
				}
				EngineHost.Frame();
				break;
			case "frames":
				EngineHost.Frames(int.Parse(words[1]));
				break;
			case "wait":
				EngineHost.Frames((int)Math.Ceiling(float.Parse(words[1]) * FRAMES_PER_SECOND));
				break;
			case "show":
				m_out.Write(show());
				break;
			case "quit":
				EngineHost.Quit();
				break;
			case "pause":
			case "resume":
				EngineHost.Pause(words[0] == "pause");
				EngineHost.Frame();
				break;
			default:
				m_out.WriteLine("unknown command: " + words[0]);
				break;
			}
		}
		catch (FormatException)
		{
			m_out.WriteLine("bad command: " + _line);
		}
		catch (IndexOutOfRangeException)
		{
			m_out.WriteLine("bad command: " + _line);
		}
	}

	// press and release on the named active object ("name" or the end of its path "parent/name"), the last one made
	private void tap(string _name)
	{
		GameObject target = null;
		// There is no break, so of several matches the last in SceneObjects wins. The '/' keeps
		// "Play" from matching "Replay".
		foreach (GameObject go in EngineHost.SceneObjects)
		{
			if (go.activeInHierarchy && (path(go) == _name || path(go).EndsWith("/" + _name)))
			{
				target = go;
			}
		}
		if (target == null)
		{
			m_out.WriteLine("nothing active is called " + _name);
			return;
		}
		if (!onScreen(target))
		{
			m_out.WriteLine(_name + " is off the screen");
			return;
		}
		// Pressed for one frame and released on the next, at the same screen point.
		Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
		EngineHost.SetMouse(screen, true);
		EngineHost.Frame();
		EngineHost.SetMouse(screen, false);
		EngineHost.Frame();
	}

	// press at one world point, move over a few frames to the other, release there
	private void drag(Vector3 _from, Vector3 _to)
	{
		const int steps = 10;
		// i runs from 0 to 10, giving eleven pressed frames along the line, then one released
		// frame at the end: twelve in all.
		for (int i = 0; i <= steps; ++i)
		{
			EngineHost.SetMouse(Camera.main.WorldToScreenPoint(Vector3.Lerp(_from, _to, (float)i / steps)), true);
			EngineHost.Frame();
		}
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(_to), false);
		EngineHost.Frame();
	}

	// the object's centre (or, _whole, any part of it) lies on the screen
	private static bool onScreen(GameObject _go, bool _whole = false)
	{
		// Without a main camera, every object counts as on screen.
		if (Camera.main == null)
		{
			return true;
		}
		Vector3 centre = Camera.main.WorldToScreenPoint(_go.transform.position);
		// Half the object's projected size, or zero unless _whole.
		Vector3 half = _whole ? Camera.main.WorldToScreenPoint(_go.transform.position + _go.transform.lossyScale * 0.5f) - centre : Vector3.zero;
		// Strict bounds widened by that half size. On a 320 wide screen, a centre at x 330 with
		// half 20 passes, since 170 < 180.
		return Mathf.Abs(centre.x - Screen.width * 0.5f) < Screen.width * 0.5f + Mathf.Abs(half.x)
			&& Mathf.Abs(centre.y - Screen.height * 0.5f) < Screen.height * 0.5f + Mathf.Abs(half.y);
	}

	public static string path(GameObject _go)
	{
		string result = _go.name;
		// Walks up to the root, so the path starts there, as in "PausePanel/Buttons/Resume".
		for (Transform t = _go.transform.parent; t != null; t = t.parent)
		{
			result = t.gameObject.name + "/" + result;
		}
		return result;
	}

	// the screen: scene, pop-ups, the native dialog, every active object on it with a text or a texture ('*' = can be tapped) and its world place ("@x,y")
	public string show()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("scene " + Application.loadedLevelName);
		if (PopUpManager.isInstanceReady())
		{
			foreach (Transform child in PopUpManager.getInstance().transform)
			{
				if (child.GetComponent<PopUpBase>() != null)
				{
					text.AppendLine("pop " + child.name + (child.gameObject.activeInHierarchy ? "" : " (waiting)"));
				}
			}
		}
		PluginAgent.DialogBox dialog = PluginAgent.Instance.openDialog;
		if (dialog != null)
		{
			text.AppendLine("dialog \"" + dialog.m_title + "\" \"" + dialog.m_message + "\" [" + dialog.m_yesButton + "]" + (dialog.m_noButton != null ? " [" + dialog.m_noButton + "]" : ""));
		}
		BaseBoardSystem board = (BaseBoardSystem)UnityEngine.Object.FindObjectOfType(typeof(BaseBoardSystem));
		if (board != null && board.TileDataMap != null)
		{
			// The 46 per cell is written out here, not read from Util.
			text.AppendLine("board: row y from the top, column x from the left; cell x,y lies @" + (int)Util.getTilePosAt(0, 0).x + "+46x," + (int)Util.getTilePosAt(0, 0).y + "-46y");
			// Six by six, indexed [x, y].
			for (int y = 0; y < 6; ++y)
			{
				string[] row = new string[6];
				for (int x = 0; x < 6; ++x)
				{
					TileData tile = board.TileDataMap[x, y];
					row[x] = tile.type + (tile.script != null && tile.script.isFrozen ? "(frozen)" : "");
				}
				text.AppendLine("  " + string.Join(" ", row));
			}
		}
		foreach (GameObject go in EngineHost.SceneObjects)
		{
			Renderer look = go.renderer;
			// && binds tighter than ||, so an object with a renderer is skipped only when that
			// renderer is off. Tiles are left out because the board listing already shows them.
			if (!go.activeInHierarchy || look != null && !look.enabled || !onScreen(go, true) || go.GetComponent<TileScript>() != null)
			{
				continue;
			}
			TextMesh label = go.GetComponent<TextMesh>();
			string seen = "";
			// A text wins over a texture. Line breaks are written as \n so each object stays on
			// one line.
			if (label != null && !string.IsNullOrEmpty(label.text))
			{
				seen = " \"" + label.text.Replace("\n", "\\n") + "\"";
			}
			else if (look != null && look.material.mainTexture != null)
			{
				seen = " [" + Path.GetFileName(look.material.mainTexture.name) + "]";
			}
			if (seen != "")
			{
				text.AppendLine("  " + path(go) + (go.collider != null && go.collider.enabled ? "*" : "") + seen + " @" + Mathf.RoundToInt(go.transform.position.x) + "," + Mathf.RoundToInt(go.transform.position.y));
			}
		}
		return text.ToString();
	}

	// Debug output of the game: only its errors reach the player's screen.
	private class ErrorWriter : TextWriter
	{
		private TextWriter m_target;

		public ErrorWriter(TextWriter _target)
		{
			m_target = _target;
		}

		/// <summary>
		/// TextWriter requires an encoding, and UTF-8 is reported.
		/// </summary>
		public override Encoding Encoding
		{
			get { return Encoding.UTF8; }
		}

		public override void WriteLine(string _line)
		{
			// Only lines starting with "Exception" or "Error" pass; every other line is dropped.
			if (_line.StartsWith("Exception") || _line.StartsWith("Error"))
			{
				m_target.WriteLine(_line);
			}
		}
	}
}

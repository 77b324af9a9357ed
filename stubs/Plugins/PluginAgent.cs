// Stand-in for the game's Android plug-in bridge: native dialogs, network, local notifications (kept in a file, as the phone keeps them); also delivers plug-in callbacks on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class AgentBehaviour<T> : MonoBehaviour where T : AgentBehaviour<T>
{
	static T m_instance;

	public static T Instance
	{
		get
		{
			createInstanceIfNeed();
			return m_instance;
		}
	}

	public static void createInstanceIfNeed()
	{
		if (m_instance == null)
		{
			GameObject _host = GameObject.Find("Plugins");
			if (_host == null)
			{
				_host = new GameObject("Plugins");
				DontDestroyOnLoad(_host);
			}
			m_instance = _host.AddComponent<T>();
		}
	}
}

public class PluginAgent : AgentBehaviour<PluginAgent>
{
	public class DialogBox
	{
		public string m_title;
		public string m_message;
		public string m_yesButton;
		public string m_noButton;
		public bool m_cancelable;
		internal Action m_onClose;
		internal Action<bool> m_onAnswer;
	}

	// stand-in: the scheduled notifications, one a line (time, action, title, message), outlive the game as on the phone
	static string notificationFile = Path.Combine(Directory.GetCurrentDirectory(), "notifications.txt");
	static string m_launchAction;

	List<DialogBox> m_dialogs = new List<DialogBox>();
	List<KeyValuePair<float, Action>> m_pending = new List<KeyValuePair<float, Action>>();

	// _action on the agent's next update once _seconds of real time have passed
	internal static void later(Action _action, float _seconds = 0f)
	{
		Instance.m_pending.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + _seconds, _action));
	}

	void Update()
	{
		List<KeyValuePair<float, Action>> _due = m_pending.FindAll(_p => _p.Key <= Time.realtimeSinceStartup);
		m_pending.RemoveAll(_due.Contains);
		foreach (KeyValuePair<float, Action> _p in _due)
		{
			_p.Value();
		}
	}

	public bool isNetworkAvailable
	{
		get { return true; }
	}

	public void callDialogBox(string _title, string _message, string _button, Action _callback = null, bool _cancelable = true)
	{
		m_dialogs.Add(new DialogBox { m_title = _title, m_message = _message, m_yesButton = _button, m_cancelable = _cancelable, m_onClose = _callback });
	}

	public void callDialogBox(string _title, string _message, string _yes, string _no, Action<bool> _callback, bool _cancelable = true)
	{
		m_dialogs.Add(new DialogBox { m_title = _title, m_message = _message, m_yesButton = _yes, m_noButton = _no, m_cancelable = _cancelable, m_onAnswer = _callback });
	}

	// the dialog on top (the last one opened), null when none is open
	public DialogBox openDialog
	{
		get { return m_dialogs.Count > 0 ? m_dialogs[m_dialogs.Count - 1] : null; }
	}

	// presses the yes (or single) button, or no, of the open dialog; false when none is open
	public bool answerDialog(bool _yes)
	{
		DialogBox _dialog = openDialog;
		if (_dialog == null)
		{
			return false;
		}
		m_dialogs.Remove(_dialog);
		if (_dialog.m_onAnswer != null)
		{
			_dialog.m_onAnswer(_yes);
		}
		else if (_dialog.m_onClose != null)
		{
			_dialog.m_onClose();
		}
		return true;
	}

	static List<string[]> notifications
	{
		get { return File.Exists(notificationFile) ? File.ReadAllLines(notificationFile).Select(_l => _l.Split('\t')).ToList() : new List<string[]>(); }
		set { File.WriteAllLines(notificationFile, value.Select(_n => string.Join("\t", _n))); }
	}

	public void setNotification(string _title, string _message, DateTime _time, string _action)
	{
		List<string[]> _scheduled = notifications;
		_scheduled.RemoveAll(_n => _n[1] == _action);
		_scheduled.Add(new[] { _time.Ticks.ToString(), _action, _title, _message });
		notifications = _scheduled;
	}

	public void clearNotification()
	{
		File.Delete(notificationFile);
	}

	// true once for the action of the notification the game was opened from
	public bool hasNotificationAction(string _action)
	{
		if (m_launchAction != _action)
		{
			return false;
		}
		m_launchAction = null;
		return true;
	}

	// the player starts the game from the earliest scheduled notification: it leaves the schedule and the game is opened with its action; null when none is scheduled
	public static string openFromNotification()
	{
		List<string[]> _scheduled = notifications;
		if (_scheduled.Count == 0)
		{
			return null;
		}
		string[] _first = _scheduled.OrderBy(_n => long.Parse(_n[0])).First();
		_scheduled.Remove(_first);
		notifications = _scheduled;
		m_launchAction = _first[1];
		return m_launchAction;
	}
}

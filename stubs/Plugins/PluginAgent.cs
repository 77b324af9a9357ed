// Stand-in for the game's Android plug-in bridge: native dialogs, network, local notifications; also delivers plug-in callbacks on a later frame.
using System;
using System.Collections.Generic;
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

	public class Notification
	{
		public string m_title;
		public string m_message;
		public DateTime m_time;
		public string m_action;
	}

	static List<Notification> m_notifications = new List<Notification>();
	static string m_launchAction;

	List<DialogBox> m_dialogs = new List<DialogBox>();
	List<Action> m_pending = new List<Action>();

	internal static void later(Action _action)
	{
		Instance.m_pending.Add(_action);
	}

	void Update()
	{
		List<Action> _due = new List<Action>(m_pending);
		m_pending.Clear();
		foreach (Action _action in _due)
		{
			_action();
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

	public void setNotification(string _title, string _message, DateTime _time, string _action)
	{
		m_notifications.RemoveAll(_n => _n.m_action == _action);
		m_notifications.Add(new Notification { m_title = _title, m_message = _message, m_time = _time, m_action = _action });
	}

	public void clearNotification()
	{
		m_notifications.Clear();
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

	public static List<Notification> scheduledNotifications
	{
		get { return m_notifications; }
	}

	// the player taps the earliest scheduled notification: it leaves the schedule and the game is opened with its action; null when none is scheduled
	public static string openFromNotification()
	{
		if (m_notifications.Count == 0)
		{
			return null;
		}
		Notification _first = m_notifications[0];
		foreach (Notification _n in m_notifications)
		{
			if (_n.m_time < _first.m_time)
			{
				_first = _n;
			}
		}
		m_notifications.Remove(_first);
		m_launchAction = _first.m_action;
		return m_launchAction;
	}
}

// Stand-in for Prime31's Facebook plug-in for Android: a local session that grants what is asked; posts are written to a folder and answered about a second later.
using System;
using System.Collections.Generic;
using System.IO;

namespace Prime31
{
	public class P31Error
	{
		public string message;
	}

	public enum HTTPVerb
	{
		POST
	}

	public enum FacebookSessionDefaultAudience
	{
		Everyone
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void grant(string[] _permissions, bool _login)
		{
			PluginAgent.later(() =>
			{
				if (_login)
				{
					FacebookAndroid.m_permissions = new List<object>();
				}
				else if (!FacebookAndroid.isSessionValid())
				{
					if (reauthorizationFailedEvent != null)
					{
						reauthorizationFailedEvent(new P31Error { message = "Session is closed" });
					}
					return;
				}
				FacebookAndroid.m_permissions.AddRange(_permissions);
				Action _event = _login ? sessionOpenedEvent : reauthorizationSucceededEvent;
				if (_event != null)
				{
					_event();
				}
			});
		}
	}

	public static class FacebookAndroid
	{
		internal static List<object> m_permissions;

		public static void init(bool _printDebugOutput = true)
		{
		}

		public static bool isSessionValid()
		{
			return m_permissions != null;
		}

		public static string getAccessToken()
		{
			// A fixed token, not one issued by Facebook.
			return isSessionValid() ? "local-access-token" : string.Empty;
		}

		public static List<object> getSessionPermissions()
		{
			return new List<object>(m_permissions ?? new List<object>());
		}

		/// <summary>
		/// Opens a session with public_profile at once and shows no dialog; loginFailedEvent is
		/// never raised here, unlike with the real plug-in.
		/// </summary>
		public static void login()
		{
			FacebookManager.grant(new[] { "public_profile" }, true);
		}

		public static void logout()
		{
			m_permissions = null;
		}

		public static void reauthorizeWithReadPermissions(string[] _permissions)
		{
			FacebookManager.grant(_permissions, false);
		}

		public static void reauthorizeWithPublishPermissions(string[] _permissions, FacebookSessionDefaultAudience _audience)
		{
			FacebookManager.grant(_permissions, false);
		}
	}

	public class Facebook
	{
		// stand-in: where posted pictures (.png, message in .txt) and graph requests (.txt) are written
		public static string postFolder = Path.Combine(Directory.GetCurrentDirectory(), "facebook");
		public static readonly Facebook instance = new Facebook();

		int m_count;

		/// <summary>
		/// Writes the image and the message under postFolder instead of uploading them.
		/// </summary>
		public void postImage(byte[] _image, string _message, Action<string, object> _completionHandler)
		{
			post(_completionHandler, _name =>
			{
				File.WriteAllBytes(_name + ".png", _image);
				File.WriteAllText(_name + ".txt", _message);
			});
		}

		public void graphRequest(string _graphPath, HTTPVerb _verb, Dictionary<string, object> _parameters, Action<string, object> _completionHandler)
		{
			post(_completionHandler, _name =>
			{
				List<string> _lines = new List<string> { _verb + " " + _graphPath };
				foreach (KeyValuePair<string, object> _pair in _parameters)
				{
					_lines.Add(_pair.Key + "=" + _pair.Value);
				}
				File.WriteAllLines(_name + ".txt", _lines);
			});
		}

		// answered about a second later, as over a network
		void post(Action<string, object> _completionHandler, Action<string> _write)
		{
			PluginAgent.later(() =>
			{
				if (!FacebookAndroid.isSessionValid())
				{
					_completionHandler("An active access token must be used.", null);
					return;
				}
				Directory.CreateDirectory(postFolder);
				string _id;
				do
				{
					_id = string.Format("post_{0:D3}", ++m_count);
				}
				while (File.Exists(Path.Combine(postFolder, _id + ".txt")));
				_write(Path.Combine(postFolder, _id));
				_completionHandler(null, new Dictionary<string, object> { { "id", _id } });
			}, 1f);
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

// One start of the host example, as a new process of the game would be: the game, the engine and the plug-ins are loaded
// afresh into their own context, so no static of an earlier run is left. Its working folder holds prefs.txt and the
// stand-ins' folders; a restart starts again in the same folder.
public class GameRun
{
	/// <summary>
	/// The assemblies each run loads into its own context. Any other name falls back to the default
	/// context, so the framework and the test assembly are shared by all runs.
	/// </summary>
	private static readonly string[] OWN = { "Example", "Game", "UnityEngine", "Plugins" };

	private class Context : AssemblyLoadContext
	{
		/// <summary>
		/// true makes the context collectible.
		/// </summary>
		public Context() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName _name)
		{
			// null hands the name to the default context. Only the names in OWN are loaded from
			// the test's base folder.
			return OWN.Contains(_name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, _name.Name + ".dll")) : null;
		}
	}

	public readonly string m_folder;
	private Context m_context;
	private object m_host;
	private StringWriter m_out = new StringWriter();

	// _options: the host's command-line options ("--notification", "--debug")
	public GameRun(string _folder = null, params string[] _options)
	{
		m_folder = _folder ?? Directory.CreateTempSubdirectory("hive").FullName;
		Directory.SetCurrentDirectory(m_folder);
		m_context = new Context();
		m_host = Activator.CreateInstance(type("Host"), m_out);
		invoke(m_host, "start", "prefs.txt", _options.Contains("--notification"), _options.Contains("--debug"));
	}

	// the host's commands, one a line; returns what the host printed meanwhile
	public string cmd(params string[] _lines)
	{
		// The output written before this call is skipped by remembering its length.
		int from = m_out.GetStringBuilder().Length;
		foreach (string line in _lines)
		{
			invoke(m_host, "command", line);
		}
		return m_out.ToString().Substring(from);
	}

	public string show()
	{
		return cmd("show");
	}

	// quits this run (prefs written) and starts the game again in the same folder, with the host's options
	public GameRun restart(params string[] _options)
	{
		// quit comes first so that the prefs are written before the new run reads them from the
		// same folder.
		invoke(m_host, "quit");
		return new GameRun(m_folder, _options);
	}

	public Type type(string _name)
	{
		foreach (Assembly assembly in m_context.Assemblies)
		{
			Type found = assembly.GetType(_name);
			if (found != null)
			{
				return found;
			}
		}
		// A type whose assembly is not loaded yet: each own assembly is loaded by name, which goes
		// through Load above.
		foreach (string own in OWN)
		{
			Type found = m_context.LoadFromAssemblyName(new AssemblyName(own)).GetType(_name);
			if (found != null)
			{
				return found;
			}
		}
		throw new ArgumentException("no type " + _name);
	}

	// a static method, property or field of a type of this run ("PlayerPrefs", "GetString", key)
	public object call(string _type, string _member, params object[] _args)
	{
		return member(type(_type), null, _member, _args);
	}

	// a method, property or field of an object of this run
	public static object member(Type _type, object _target, string _member, params object[] _args)
	{
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
		// Walking the base types reaches private members of base classes, which a lookup on the
		// derived type does not return.
		for (Type t = _type; t != null; t = t.BaseType)
		{
			// Overloads are told apart only by their number of parameters; the first match wins.
			MethodInfo method = t.GetMethods(all).FirstOrDefault(m => m.Name == _member && m.GetParameters().Length == _args.Length);
			if (method != null)
			{
				return method.Invoke(_target, _args);
			}
			// Properties and fields are only read, and _args is then unused.
			PropertyInfo property = t.GetProperty(_member, all);
			if (property != null)
			{
				return property.GetValue(_target);
			}
			FieldInfo field = t.GetField(_member, all);
			if (field != null)
			{
				return field.GetValue(_target);
			}
		}
		throw new ArgumentException("no member " + _member + " on " + _type.Name);
	}

	public static object invoke(object _target, string _member, params object[] _args)
	{
		return member(_target.GetType(), _target, _member, _args);
	}

	public string prefs(string _key)
	{
		return (string)call("UnityEngine.PlayerPrefs", "GetString", _key, "");
	}
}

/*
 * Keeps a set of player preference strings in sync between local PlayerPrefs and cloud save slot
 * 0. A lazily created singleton holds a dictionary that mirrors the tracked keys. setStringData
 * writes to both stores, and Save stamps the current tick count under "aDateh" and uploads the
 * dictionary as "key=value$" pairs. After login or on resume, getPlayerData loads the cloud slot,
 * falling back to a legacy load when that result is empty or failed. The parsed timestamps then
 * decide whether cloud values are applied (useNew), local ones kept and re-uploaded (useCurrent),
 * or the player is asked; m_dataQuery becomes true once useNew or useCurrent finishes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class PlayerSaveSystem: MonoBehaviour
{
	/// <summary>
	/// Null until getInstance first runs; isInstanceReady and isAskingNewOrCurrent read it without
	/// creating it.
	/// </summary>
	protected static PlayerSaveSystem m_instance;
    /// <summary>
    /// True only while the cloud-or-local dialog is waiting for an answer; useNew and useCurrent
    /// clear it.
    /// </summary>
    protected bool m_askingCurrentOrNew = false;
    /// <summary>
    /// Mirror of the tracked values: it is what Save and useCurrent serialize to the cloud, and
    /// what cloud data is parsed into. The per-player keys are built from
    /// PlayerSystem.CurrentPlayer at the time init runs.
    /// </summary>
    protected Dictionary<string, string> m_androidDatas;

	public static bool isInstanceReady()
	{
		return m_instance != null;
	}

	/// <summary>
	/// The first call builds a GameObject, attaches this component and marks it DontDestroyOnLoad
	/// so it survives scene changes. It then runs init, so init happens once per created instance.
	/// </summary>
	public static PlayerSaveSystem getInstance()
	{
		if (m_instance == null) 
		{
			GameObject obj = new GameObject("PlayerSaveSystem");
			m_instance = obj.AddComponent<PlayerSaveSystem>();
			GameObject.DontDestroyOnLoad(obj);
			m_instance.init();
		}
		return m_instance;
	}

    public bool m_isLoggin { get; private set; } 

    public bool m_dataQuery { get; private set; }
	/// <summary>
	/// Seeds the dictionary with empty values for the timestamp key and five per-player keys. Cloud
	/// parsing ignores keys not already present, so only these keys, plus any added through
	/// setStringData, can receive cloud values. The method always returns false.
	/// </summary>
	public bool init()
	{
        m_isLoggin = false;
        m_dataQuery = false;

        // init android data...

		m_androidDatas = new Dictionary<string, string>();
        m_androidDatas.Add("aDateh", string.Empty);
        m_androidDatas.Add(PlayerSystem.CurrentPlayer + "_hSI", string.Empty);
        m_androidDatas.Add(PlayerSystem.CurrentPlayer + "_hSU", string.Empty);
        m_androidDatas.Add(PlayerSystem.CurrentPlayer + "_hMD", string.Empty);
        m_androidDatas.Add(PlayerSystem.CurrentPlayer + "_hSS", string.Empty);
        m_androidDatas.Add(PlayerSystem.CurrentPlayer + "_hSP", string.Empty);

        return false;
	}

    /// <summary>
    /// Unsubscribes itself, so each setConnect produces at most one handling of a login result.
    /// Cloud data is requested only on success.
    /// </summary>
    void onGameLogined(bool _success)
    {
        Debug.Log("success??? : " + _success);
        GameAgent.Instance.m_loginCallback -= onGameLogined;
        
        m_isLoggin = _success;
        if (_success)
        {
            getPlayerData();
        }
    }

    public void setConnect()
    {
        GameAgent.Instance.connect();
        GameAgent.Instance.m_loginCallback += onGameLogined;
    }

    /// <summary>
    /// Marks the player as logged in without going through connect, then starts the cloud load.
    /// </summary>
    public void setLogin()
    {
        m_isLoggin = true;
		getPlayerData ();
    }

    public void setLogout()
    {
		GameAgent.Instance.logout ();
        m_isLoggin = false;
        m_dataQuery = false;
    }

    /// <summary>
    /// Removing the handler before adding it keeps exactly one subscription, so repeated calls such
    /// as resumes don't run the handler twice. m_dataQuery is cleared so callers can wait for the
    /// new result.
    /// </summary>
    public void getPlayerData()
    {
        m_dataQuery = false;
        GameAgent.Instance.m_onCloudReturn -= onGoogleCloudReturn;
        GameAgent.Instance.m_onCloudReturn += onGoogleCloudReturn;
        GameAgent.Instance.loadCloudData(0);
    }

    /// <summary>
    /// Blanks the tracked keys in PlayerPrefs and flushes them; the dictionary keeps its values.
    /// </summary>
    public void clearAllSavePrefs()
    {
        PlayerPrefs.SetString("aDateh", string.Empty);
        PlayerPrefs.SetString(PlayerSystem.CurrentPlayer + "_hSI", string.Empty);
        PlayerPrefs.SetString(PlayerSystem.CurrentPlayer + "_hSU", string.Empty);
        PlayerPrefs.SetString(PlayerSystem.CurrentPlayer + "_hSS", string.Empty);
        PlayerPrefs.SetString(PlayerSystem.CurrentPlayer + "_hMD", string.Empty);
        PlayerPrefs.SetString(PlayerSystem.CurrentPlayer + "_hSP", string.Empty);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Unknown keys are added to the dictionary, so they travel with the next cloud upload.
    /// PlayerPrefs is not flushed here; Save does that. Keys and values must not contain '$' or
    /// '=', because the parser splits on those characters.
    /// </summary>
    public void setStringData(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
        if (m_androidDatas.ContainsKey(_key))
        {
            m_androidDatas[_key] = _value;
        }
        else
        {
            m_androidDatas.Add(_key, _value);
        }
    }

    /// <summary>
    /// The key stays in the dictionary with an empty value, so it is still uploaded as "key=$".
    /// </summary>
    public void deleteKey(string _key)
    {
        PlayerPrefs.DeleteKey(_key);
        if (m_androidDatas.ContainsKey(_key))
        {
            m_androidDatas[_key] = string.Empty;
        }
    }

    /// <summary>
    /// Reads PlayerPrefs only; the dictionary is not consulted.
    /// </summary>
    public string getStringData(string _key , string _default = "")
    {
        return PlayerPrefs.GetString(_key, _default);
    }

    /// <summary>
    /// DateTime.Now.Ticks counts 100-nanosecond intervals, so a later save always has a larger
    /// stamp on the same clock. The upload string looks like "aDateh=6380...$P_hSI=...$", with
    /// entries in dictionary enumeration order.
    /// </summary>
    public void Save()
    {
        string _clockString;
        string _initString;
        DateTime _now = DateTime.Now;
        long _time = _now.Ticks; 
        _clockString = _time.ToString();
        setStringData("aDateh", _clockString);
        PlayerPrefs.Save();
        _initString = string.Empty;
        foreach (KeyValuePair<string, string> _pair in m_androidDatas)
        {
            _initString += _pair.Key + "=" + _pair.Value + "$";
        }
        LogUtil.Log("SaveGame save Data:\n" + m_androidDatas["aDateh"]);
        GameAgent.Instance.saveCloudData(0, _initString);
    }
    
    /// <summary>
    /// Unsubscribes first so the handler runs once per load. On failure or empty data it requests
    /// legacy slot 0 and listens with the legacy handler instead.
    /// </summary>
    void onGoogleCloudReturn(bool _success, int _key, string _data)
    {
        GameAgent.Instance.m_onCloudReturn -= onGoogleCloudReturn;
        if (!_success || _data == string.Empty || _data == null)
        {
            LogUtil.Log("Not success!");
            GameAgent.Instance.loadLegacyCloudData(0);
            GameAgent.Instance.m_onCloudReturn += onGoogleCloudLegacyReturn;
        }
        else
        {
            // Splits on '$' and then on '='. Empty segments, including the one after the trailing
            // '$', are skipped, and keys missing from the dictionary are ignored.
            string[] _contents = _data.Split('$');
            for (int i = 0; i < _contents.Length; i++)
            {
                if (_contents[i] != string.Empty)
                {
                    string[] _vel = _contents[i].Split('=');
                    if (m_androidDatas.ContainsKey(_vel[0]))
                        m_androidDatas[_vel[0]] = _vel[1];
                }
            }
                
            // TryParse leaves 0 on failure, so a missing or malformed local stamp counts as no
            // local save.
            long _sysTick = 0;
            string _sysTickt = PlayerPrefs.GetString("aDateh", string.Empty);
            long.TryParse(_sysTickt, out _sysTick);	
            
            long _cloudTick = 0;
            string _cloudTickt = m_androidDatas["aDateh"];
            long.TryParse(_cloudTickt, out _cloudTick);	
            
            LogUtil.Log("check Versioning, _sysTick: "+_sysTick+", _cloudTick: "+_cloudTick);

            // No cloud stamp keeps local data. A cloud stamp with no local stamp applies the cloud
            // data. A newer cloud stamp asks the player; for example, local 100 and cloud 200 open
            // the dialog, while local 200 and cloud 100 keep local data.
            if (_cloudTick != 0)
            {
                if (_sysTick == 0)
                {
                    useNew();
                }
                else
                {
                    if (_sysTick < _cloudTick)
                    {
                        m_askingCurrentOrNew = true;
                        // The message shows the cloud save's date in "dd MMM yyyy" format, and the
                        // player's answer goes to useData.
                        PluginAgent.Instance.callDialogBox(string.Empty, string.Format(StringTable.getString(59), new DateTime(_cloudTick).ToString("dd MMM yyyy"), StringTable.getString(250)), StringTable.getString(61), StringTable.getString(60), useData, false);
                    }
                    else
                    {
                        useCurrent();
                    }
                }
            }
            else
            {
                useCurrent();
            }

            //use local will prompt, new/local option
              
        }
    }

    /// <summary>
    /// Runs after a failed or empty primary load and uses the same parsing and timestamp rules. A
    /// failure here keeps the local data and uploads it through useCurrent.
    /// </summary>
    void onGoogleCloudLegacyReturn(bool _success, int _key, string _data)
    {
        GameAgent.Instance.m_onCloudReturn -= onGoogleCloudLegacyReturn;
        if (!_success || _data == string.Empty || _data == null)
        {
            LogUtil.Log("Not success!");
            //use local avaliable
            useCurrent();
        }
        else
        {
            string[] _contents = _data.Split('$');
            for (int i = 0; i < _contents.Length; i++)
            {
                if (_contents[i] != string.Empty)
                {
                    string[] _vel = _contents[i].Split('=');
                    if (m_androidDatas.ContainsKey(_vel[0]))
                        m_androidDatas[_vel[0]] = _vel[1];
                }
            }
                
            long _sysTick = 0;
            string _sysTickt = PlayerPrefs.GetString("aDateh", string.Empty);
            long.TryParse(_sysTickt, out _sysTick);	
            
            long _cloudTick = 0;
            string _cloudTickt = m_androidDatas["aDateh"];
            long.TryParse(_cloudTickt, out _cloudTick);	
            
            LogUtil.Log("check Versioning, _sysTick: "+_sysTick+", _cloudTick: "+_cloudTick);

            if (_cloudTick != 0)
            {
                if (_sysTick == 0)
                {
                    useNew();
                }
                else
                {
                    if (_sysTick < _cloudTick)
                    {
                        m_askingCurrentOrNew = true;
                        PluginAgent.Instance.callDialogBox(string.Empty, string.Format(StringTable.getString(59), new DateTime(_cloudTick).ToString("dd MMM yyyy"), StringTable.getString(250)), StringTable.getString(61), StringTable.getString(60), useData, false);
                    }
                    else
                    {
                        useCurrent();
                    }
                }
            }
            else
            {
                useCurrent();
            }

            //use local will prompt, new/local option
              
        }
	}

    
    /// <summary>
    /// Dialog callback: true applies the cloud values, false keeps the local ones.
    /// </summary>
    void useData(bool _isNew)
    {
        if (_isNew)
        {
            useNew();
        }
        else
        {
            useCurrent();
        }
    }
    
    
    /// <summary>
    /// Returns true when no instance exists yet, so callers treat an uncreated system as still
    /// busy.
    /// </summary>
    public static bool isAskingNewOrCurrent
    {
        get
        {
            if (m_instance == null)
            {
                return true;
            }
            return m_instance.m_askingCurrentOrNew;
        }
    }

    /// <summary>
    /// Writes every dictionary entry into PlayerPrefs and flushes before PlayerSystem reloads from
    /// prefs, so the reload sees the cloud values. It then returns to the main menu unless already
    /// there or at NIL, and refreshes the menu or closes any open pop-ups.
    /// </summary>
    void useNew()
    {
        m_askingCurrentOrNew = false;
        TutorialSystem.killTutorialIfAny();
        PlayerPrefs.DeleteKey(PlayerSystem.CurrentPlayer + "_hSP");
        foreach (KeyValuePair<string, string> _pair in m_androidDatas)
        {
            PlayerPrefs.SetString(_pair.Key, _pair.Value);
        }
        PlayerPrefs.Save();

        PlayerSystem.getInstance().loadDataFromPrefs();
        if (GameSystem.CurrentScene != GlobalDefination.Scene.MAIN_MENU && GameSystem.CurrentScene != GlobalDefination.Scene.NIL)
        {
            GameSystem.changeScene(GlobalDefination.Scene.MAIN_MENU, 0.5f, 0.5f);
        }
        
        if (MainMenu.m_instance != null)
        {
            MainMenu.m_instance.refreshFastPaceButton();
        }
        else if (PopUpManager.getInstance().hasAnyPopAppear())
        {
            //back from any PopDialog...
            PopUpManager.getInstance().terminateAllPop();
        }

        m_dataQuery = true;
    }

    /// <summary>
    /// Pulls each tracked value back from PlayerPrefs so the dictionary matches local data, reloads
    /// the player, then uploads. aDateh is not restamped, so the cloud receives the local
    /// timestamp.
    /// </summary>
    void useCurrent()
    {
        m_askingCurrentOrNew = false;
        string _vel = string.Empty;
        _vel = PlayerPrefs.GetString("aDateh",string.Empty);
        m_androidDatas["aDateh"] = _vel;
        _vel = PlayerPrefs.GetString(PlayerSystem.CurrentPlayer + "_hSS", string.Empty);
        m_androidDatas[PlayerSystem.CurrentPlayer + "_hSS"] = _vel;
        _vel = PlayerPrefs.GetString(PlayerSystem.CurrentPlayer + "_hMD", string.Empty);
        m_androidDatas[PlayerSystem.CurrentPlayer + "_hMD"] = _vel;
        _vel = PlayerPrefs.GetString(PlayerSystem.CurrentPlayer + "_hSP", string.Empty);
        m_androidDatas[PlayerSystem.CurrentPlayer + "_hSP"] = _vel;
        _vel = PlayerPrefs.GetString(PlayerSystem.CurrentPlayer + "_hSU", string.Empty);
        m_androidDatas[PlayerSystem.CurrentPlayer + "_hSU"] = _vel;
        _vel = PlayerPrefs.GetString(PlayerSystem.CurrentPlayer + "_hSI", string.Empty);
        m_androidDatas[PlayerSystem.CurrentPlayer + "_hSI"] = _vel;

        PlayerSystem.getInstance().loadDataFromPrefs();

        if (MainMenu.m_instance != null)
        {
            MainMenu.m_instance.refreshFastPaceButton();
        }

        string _initString = string.Empty;
        foreach (KeyValuePair<string, string> _pair in m_androidDatas)
        {
            _initString += _pair.Key + "=" + _pair.Value + "$";
        }
        
        LogUtil.Log("save Data:\n" + m_androidDatas["aDateh"]);
        
        GameAgent.Instance.saveCloudData(0, _initString);

        m_dataQuery = true;

    }

    /// <summary>
    /// Fires on resume, when _pause is false. Logged-in players get a fresh cloud check, which is
    /// skipped while a store restore or purchase is running or a video is being watched.
    /// </summary>
    void OnApplicationPause(bool _pause)
    {
        if (!_pause)
        {
            if (!ShopSystem.getInstance().isRestoring && !ShopSystem.getInstance().isPurchasing && !GameSystem.m_isWatchingVideo)
            {
                if (m_isLoggin)
                {
                    getPlayerData();
                }
            }
        }
    }
 
}

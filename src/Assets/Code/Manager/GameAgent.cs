/*
 * Wraps Google Play Games sign-in, leaderboards, achievements and saved-game cloud storage behind
 * one persistent component, which is created on demand on a "Plugins" GameObject. Most public
 * calls return early unless init found the Android platform. setupClient must run before connect
 * or any cloud call, because it is what activates the Play Games platform. Score and achievement
 * results are packed into pipe-separated strings, parsed back and raised through events. Cloud
 * loads and saves chain asynchronous open, read or commit callbacks that report through
 * m_onCloudReturn, and saving keeps one write in flight while a newer request waits in tempData
 * and m_tempKey.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GameAgent : MonoBehaviour {
    /// <summary>
    /// Lazily created singleton, assigned by createInstanceIfNeed.
    /// </summary>
    protected static GameAgent m_instance;

    protected AndroidJavaObject m_pluginObject;

    /// <summary>
    /// Id of the last signed-in player, compared on each successful login when account checking is
    /// on; cleared by logout.
    /// </summary>
    protected string m_userId;
    /// <summary>
    /// Starts true, so the first login after start-up counts as the same account; logout sets it
    /// false.
    /// </summary>
    protected bool m_isSameAccount;
    protected bool m_checkAccount;
    /// <summary>
    /// True while an open-and-commit cycle is running; saves requested meanwhile are parked instead
    /// of started.
    /// </summary>
    protected bool m_savingFile;

    public event System.Action<bool> m_loginCallback;
    public event System.Action<bool, string, long> m_scoreCallback;
    public event System.Action<bool, string> m_achievementCallback;
    /// <summary>
    /// Raised with success, slot (the save file name parsed as an int, -1 when unknown) and the
    /// decoded text.
    /// </summary>
    public event System.Action<bool, int, string> m_onCloudReturn;

    /// <summary>
    /// The getter builds the component and its host object on first access.
    /// </summary>
    public static GameAgent Instance { get {
            if (m_instance == null) {
                createInstanceIfNeed();
            }
            return m_instance;
        } }

    /// <summary>
    /// Reuses an existing "Plugins" GameObject when the scene has one; init runs straight after
    /// AddComponent, so the fields are set before the first call returns.
    /// </summary>
    public static void createInstanceIfNeed() {
        if (m_instance == null) {
            GameObject _finder = GameObject.Find("Plugins");
            if (_finder == null) {
                _finder = new GameObject("Plugins");
            }
            m_instance = _finder.AddComponent<GameAgent>();
            m_instance.init();
        }
    }

    /// <summary>
    /// Set while an Authenticate request is pending; connect ignores repeat calls in this window
    /// and account queries return empty results.
    /// </summary>
    public bool m_authenticating {get; private set;}

    StateLoadedListener m_stateListener;

    protected ISavedGameMetadata m_saveGameFile;

    protected bool m_runnable;
    protected bool m_logging;

    /// <summary>
    /// UTF-8 bytes waiting to be written; if non-null when a commit finishes, a newer save arrived
    /// meanwhile and is sent next.
    /// </summary>
    protected byte[] tempData;
    protected int m_tempKey;
    /// <summary>
    /// realtimeSinceStartup at the last commit, the baseline for adding elapsed seconds to the
    /// file's played time.
    /// </summary>
    protected float m_timeSaved;

    void init() {
        m_runnable = false;
        m_authenticating = false;
        m_logging = false;
        m_loginCallback = null;
        // Survives scene loads, so the singleton and the callbacks it registered persist.
        DontDestroyOnLoad(gameObject);

        // On any other platform m_runnable stays false and every guarded method becomes a no-op.
        if (Application.platform == RuntimePlatform.Android) {
            m_runnable = true;
            m_saveGameFile = null;
            m_userId = string.Empty;
            m_isSameAccount = true;
            m_savingFile = false;
        }
    }

    /// <summary>
    /// Builds a configuration with saved games and cloud save enabled, then makes Play Games the
    /// active Social platform; call once before connect.
    /// </summary>
    public void setupClient(bool _withCloudData, bool _logEnable, bool _autoSignIn, int _maxAttemptCount, bool _checkAccount) {
        if (!m_runnable) { return; }

        m_logging = _logEnable;
        m_checkAccount = _checkAccount;
        PlayGamesClientConfiguration _config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames().EnableDeprecatedCloudSave().Build();
        PlayGamesPlatform.InitializeInstance(_config);
        PlayGamesPlatform.DebugLogEnabled = _logEnable;
        PlayGamesPlatform.Activate();
    }

    public void connect() {
        if (!m_runnable) { return; }
        if(m_authenticating) {return;}
        m_authenticating = true;

        // The lambda runs when authentication completes, and it also clears m_authenticating
        // through onLoginResult.
        Social.Active.Authenticate(Social.Active.localUser, (bool success) => {
            if (success) {
                if(m_checkAccount) {
                    string _userId = Social.localUser.id;
                    // The comparison is skipped when no earlier id is stored (first login or after
                    // logout), so the flag keeps its prior value; e.g. login as "A" then later as
                    // "B" sets it false.
                    if (!string.IsNullOrEmpty(m_userId)) {
                        m_isSameAccount = _userId == m_userId;
                    }
                    m_userId = _userId;
                }
                // An empty string means success to onLoginResult, which tests against
                // string.Empty.
                onLoginResult(string.Empty);
            } else {
                onLoginResult("Can't Login!");
            }
        });
    }

    public bool isSameAccount() {
        if (!m_runnable) { return false; }
        if(m_authenticating) { return false; }
        return m_isSameAccount;
    }

    public string getAccountName() {
        if (!m_runnable) { return string.Empty; }
        if(m_authenticating) { return string.Empty; }
        if (Social.localUser.authenticated) {
            return Social.localUser.userName;
        } else {
            return string.Empty;
        }
    }

    public void showDefaultLeaderBoardUI() {
        if (!m_runnable) { return; }
        if (!Social.localUser.authenticated) { return; }
        Social.ShowLeaderboardUI();
    }

    public void showLeaderBoardUI( string _id) {
        if (!m_runnable) { return; }
        if (!Social.localUser.authenticated) { return; }
        PlayGamesPlatform.Instance.ShowLeaderboardUI(_id);
    }

    public void showAchievementUI() {
        if (!m_runnable) { return; }
        if (!Social.localUser.authenticated) { return; }
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// The result is packed as "status|message|id|score" with "0" for success, e.g.
    /// "0||board|1500", and onSubmitScore splits it back apart.
    /// </summary>
    public void submitScore(string _id, long _score) {
        if (!m_runnable) { return; }
        Social.ReportScore(_score, _id, (bool success) => {
            // With no subscribers nothing is parsed or logged.
            if (m_scoreCallback == null) { return; }
            if (success) {
                onSubmitScore(string.Format("{0}|{1}|{2}|{3}", "0", string.Empty, _id, _score));
            } else {
                onSubmitScore(string.Format("{0}|{1}|{2}|{3}", "1", "Submit Error!", _id, _score));
            }
        });

    }

    public void submitAchievement(string _achievementId) {
        if (!m_runnable) { return; }
        // Reports full progress (100) for the achievement.
        Social.ReportProgress(_achievementId, 100, (bool success) => {
            if (m_achievementCallback == null) { return; }
            if (success) {
                onSubmitAchievement(string.Format("{0}|{1}|{2}", "0", string.Empty, _achievementId));
            } else {
                onSubmitAchievement(string.Format("{0}|{1}|{2}", "1", "Achievement Error!", _achievementId));
            }
        });
    }

    public void submitIncrementAchievement(string _achievementId, float _steps) {
        if (!m_runnable) { return; }
        // Fractional steps are truncated toward zero: 2.7 sends 2, and 0.9 becomes 0, which sends
        // nothing and fires no callback.
        int _value = (int) _steps;
        if (_value > 0) {
            PlayGamesPlatform.Instance.IncrementAchievement(_achievementId, _value, (bool success) => {
                if (m_achievementCallback == null) { return; }
                if (success) {
                    onSubmitAchievement(string.Format("{0}|{1}|{2}", "0", string.Empty, _achievementId));
                } else {
                    onSubmitAchievement(string.Format("{0}|{1}|{2}", "1", "Achievement Error!", _achievementId));
                }
            });
        }
    }

    public void resetAchievement() {
        if (!m_runnable) { return; }
        Debug.Log("reset Achievement is not available on Android Currently!");
    }

    //===================================================
    // For Normal Cloud Data
    //===================================================
    public void saveCloudData(int _key, string _data) {
        if (!m_runnable) { return; }
        if(string.IsNullOrEmpty(_data)) { return; }

        // While a save is in flight the request is parked in tempData and m_tempKey, replacing any
        // earlier parked one, and OnSavedGameWritten resends it.
        if (m_savingFile) {
            tempData = GetBytes(_data);
            m_tempKey = _key;
            return;
        } else {
            m_savingFile = true;
        }

        if (m_logging) {
            Debug.Log("saveCloudData Key: " + _key + ", data: " + _data);
        }
        tempData = GetBytes(_data);

        // If a file handle from an earlier open is still open, the data is committed to it
        // directly instead of opening the file named by the key.
        if (m_saveGameFile != null && m_saveGameFile.IsOpen) {
            System.TimeSpan _timePlayed = m_saveGameFile.TotalTimePlayed;
            // Adds seconds since the last commit, e.g. 3600 s stored, last commit at 100 s, now
            // 160 s gives 3660 s; m_timeSaved starts at 0, so the first commit adds the whole time
            // since start-up.
            _timePlayed = _timePlayed.Add(System.TimeSpan.FromSeconds(Time.realtimeSinceStartup - m_timeSaved));
            SaveGame(m_saveGameFile, tempData, _timePlayed);
            // Clearing marks nothing as pending, so OnSavedGameWritten does not resend this data.
            tempData = null;
        } else {
            ISavedGameClient _savedGame = PlayGamesPlatform.Instance.SavedGame;
            _savedGame.OpenWithManualConflictResolution(_key.ToString(), 
                DataSource.ReadCacheOrNetwork, false, (resolver, original, originalData, unmerged, unmergedData) => {
                    if (m_logging) {
                        Debug.Log("Conflict get on Save!");
                    }
                    resolver.ChooseMetadata(original);
                },
                OnResultOpenSaveFileForSaved);
        }
    }

    /// <summary>
    /// Results arrive through m_onCloudReturn after OpenSavedGame, OnSavedGameOpened and
    /// onReadDataDone run in turn.
    /// </summary>
    public void loadCloudData(int _key) {
        if (!m_runnable) { return; }
        OpenSavedGame(_key.ToString());
    }

    //===================================================
    // Old State Cloud Data Don't use
    //===================================================
    public void loadLegacyCloudData(int _key) {
        // The listener is created once and reused; onLoadedDataBack subscribes for each request
        // and unsubscribes itself when the reply comes.
        if (m_stateListener == null) {
            m_stateListener = new StateLoadedListener();
        }
        m_stateListener.m_callback += onLoadedDataBack;

        PlayGamesPlatform.Instance.LoadState(_key, m_stateListener);
    }

    //===================================================
    // For None Legacy Data
    //===================================================
    void OnResultOpenSaveFileForSaved(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            m_saveGameFile = game;
            System.TimeSpan _timePlayed = m_saveGameFile.TotalTimePlayed;
            _timePlayed = _timePlayed.Add(System.TimeSpan.FromSeconds(Time.realtimeSinceStartup - m_timeSaved));
            SaveGame(m_saveGameFile, tempData, _timePlayed);
            tempData = null;
        } else {
            m_saveGameFile = null;
            m_savingFile = false;
            if (m_logging) {
                Debug.Log("error happens : " + status.ToString());
            }
        }
    }

    /// <summary>
    /// Success with bytes yields the decoded text (empty for zero length); success with null data,
    /// or failure, yields null text.
    /// </summary>
    void onLoadedDataBack(bool success, int slot, byte[] data) {
        // Unsubscribing first means each request reaches this handler once, even though the
        // listener is shared.
        m_stateListener.m_callback -= onLoadedDataBack;

        if (success) {
            if (data != null) {
                string _state = string.Empty;
                if (data.Length > 0) {
                    _state = GetString(data);
                }
                if (m_logging) {
                    Debug.Log("State Loaded Success! : " + _state);
                }
                if (m_onCloudReturn != null) {
                    m_onCloudReturn(success, slot, _state);
                }
            } else if (m_onCloudReturn != null) {
                m_onCloudReturn(success, slot, null);
            }
        } else {
            if (m_logging) {
                Debug.Log("State Loaded Fail!");
            }
            if (m_onCloudReturn != null) {
                m_onCloudReturn(success, slot, null);
            }
        }
    }

    void SaveGame(ISavedGameMetadata game, byte[] savedData, System.TimeSpan totalPlaytime) {
        if (m_logging) {
            Debug.Log("SaveGameNow Data Length :" +  savedData.Length);
        }
        // Taken when the commit starts, as the baseline for the next played-time increment.
        m_timeSaved = Time.realtimeSinceStartup;

        ISavedGameClient _savedGame = PlayGamesPlatform.Instance.SavedGame;
        SavedGameMetadataUpdate _update = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("saveFile")
            .Build();
        _savedGame.CommitUpdate(game, _update, savedData, OnSavedGameWritten);
    }

    /// <summary>
    /// Runs whatever the status: it clears the saving flag and the handle, so the next save reopens
    /// its file, then sends any parked data.
    /// </summary>
    public void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) {
        m_savingFile = false;
        m_saveGameFile = null;

        if (m_logging) {
            if (game == null) {
                Debug.Log("game Meta Data is null!");
            } else {
                Debug.Log("game Meta Data now is : " + game.IsOpen);
            }
        
            if (status == SavedGameRequestStatus.Success) {
                Debug.Log("Save Game Success!");
            } else {
                Debug.Log("Save Game Fail: " + status.ToString());
            }
        }

        // The parked bytes go back through saveCloudData, which takes text, so they are decoded
        // first.
        if (tempData != null) {
            saveCloudData(m_tempKey, GetString(tempData));
        }
    }



    /// <summary>
    /// Opens the file with the same keep-original conflict rule and starts a 25-second timer that
    /// reports failure with slot -1 if the open callback has not arrived.
    /// </summary>
    public void OpenSavedGame(string filename) {
        ISavedGameClient _savedGame = PlayGamesPlatform.Instance.SavedGame;
        _savedGame.OpenWithManualConflictResolution(filename, DataSource.ReadCacheOrNetwork, false, (resolver, original, originalData, unmerged, unmergedData) => {
            if (m_logging) {
                Debug.Log("Conflict get on Open!");
            }
            resolver.ChooseMetadata(original);
        }, OnSavedGameOpened);
        Invoke("onTimeOut", 25.0f);
    }

    void onTimeOut() {
        if (m_logging) {
            Debug.Log("on Time Out!");
        }
        if (m_onCloudReturn != null) {
            m_onCloudReturn(false, -1, null);
        }
    }

    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
        // Cancelling keeps the timer from reporting a second, failed result after the real one.
        if (IsInvoking("onTimeOut")) {
            CancelInvoke("onTimeOut");
        }

        if (status == SavedGameRequestStatus.Success) {
            // The handle is kept so onReadDataDone can recover the slot from its file name.
            m_saveGameFile = game;
            ISavedGameClient _savedGame = PlayGamesPlatform.Instance.SavedGame;
            _savedGame.ReadBinaryData(m_saveGameFile, onReadDataDone);
        } else {
            m_saveGameFile = null;
            if (m_onCloudReturn != null) {
                m_onCloudReturn(false, -1, null);
            }
            if (m_logging) {
                Debug.Log("error happens : " + status.ToString());
            }
        }
    }

    void onReadDataDone(SavedGameRequestStatus status, byte[] data) {
        // The slot defaults to -1: a file name "3" yields 3, while a non-numeric name logs a
        // warning and keeps -1.
        int _slot = -1;
        try {
            if (m_saveGameFile != null) {
                _slot = int.Parse(m_saveGameFile.Filename);
            }
        }
        catch {
            Debug.LogWarning("Open Save file can't convert to integer");
        }

        if (status == SavedGameRequestStatus.Success) {
            string _data = string.Empty;
            // Zero-length data gives empty text rather than null, so callers can tell an empty
            // file from a failure.
            if (data.Length > 0) {
                _data = GetString(data);
            }
            if (m_logging) {
                Debug.Log("onReadDataDone: " + _data);
            }
            if (m_onCloudReturn != null) {
                m_onCloudReturn(true, _slot, _data);
            }
        } else {
            if (m_logging) {
                Debug.Log("error happens : " + status.ToString());
            }
            if (m_onCloudReturn != null) {
                m_onCloudReturn(false, _slot, null);
            }
        }
    }



    /// <summary>
    /// After logout the stored id is empty and the flag false, so the next login skips the
    /// comparison and isSameAccount reports false.
    /// </summary>
    public void logout() {
        if(!m_runnable) { return; }
        PlayGamesPlatform.Instance.SignOut();
        m_userId = string.Empty;
        m_isSameAccount = false;
        m_saveGameFile = null;
        m_savingFile = false;
    }

    /// <summary>
    /// Any non-empty error string counts as failure; the authenticating flag is cleared before
    /// handlers run, so they may call connect again.
    /// </summary>
    void onLoginResult(string _error) {
        m_authenticating = false;

        if (m_loginCallback != null) {
            m_loginCallback(_error == string.Empty);
        }
    }

    /// <summary>
    /// Reverses the packing in submitScore: part 0 equal to "0" means success, and part 3 is parsed
    /// back to a long.
    /// </summary>
    void onSubmitScore(string _data) {
        string[] _parts = _data.Split('|');
        bool _success = _parts[0] == "0";
        string _message = _parts[1];
        string _leaderBoardId = _parts[2];
        long _score = long.Parse(_parts[3]);

        if (m_logging) {
            Debug.Log(string.Format("Submit {0} to {1} is {2} for reason {3}", _score, _leaderBoardId, _success, _message));
        }

        if (m_scoreCallback != null) {
            m_scoreCallback(_success, _leaderBoardId, _score);
        }
    }

    /// <summary>
    /// Same layout as onSubmitScore, with three fields: status, message and achievement id.
    /// </summary>
    void onSubmitAchievement(string _data) {
        string[] _parts = _data.Split('|');
        bool _success = _parts[0] == "0";
        string _message = _parts[1];
        string _achievementId = _parts[2];

        if (m_logging) {
            Debug.Log(string.Format("Report Achievement {0} : {1} - {2}", _achievementId, _success, _message));
        }

        if (m_achievementCallback != null) {
            m_achievementCallback(_success, _achievementId);
        }
    }

    void onResetAchievement(bool _result) {
        if (m_logging) {
            Debug.Log("Reset Achievement: " + _result);
        }
    }

    /// <summary>
    /// UTF-8 in both directions; GetString maps null or empty arrays to an empty string.
    /// </summary>
    public static byte[] GetBytes(string str) {
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    public static string GetString(byte[] bytes) {
        if (bytes == null || bytes.Length == 0) {
            return string.Empty;
        }
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Adapter for the legacy state API that forwards load results to m_callback; on a conflict it
    /// keeps the local data.
    /// </summary>
    public class StateLoadedListener : OnStateLoadedListener {
        public System.Action<bool, int, byte[]> m_callback;

        public void OnStateLoaded(bool success, int slot, byte[] data) {
            if (m_callback != null) {
                m_callback(success, slot, data);
            }
        }

        public byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData) {
            // Not in use.
            return localData;
        }

        public void OnStateSaved(bool success, int key) {
            // Not in use.
        }
    }
}

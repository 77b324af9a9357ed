/*
 * Drives Facebook sign-in, permission upgrades and posting through the Prime31 Android plugin from
 * one persistent instance created on demand. makeSureFacebookIsLogin stores a callback and enters
 * fbLoginProcessing, which starts at most one step: login, read reauthorisation or publish
 * reauthorisation. Each step's event handler detaches itself and re-enters fbLoginProcessing, so
 * the chain repeats until every check passes and the callback fires once. m_isInProgressing, set
 * by startProgressing and cleared by onProgressDone, blocks new requests while one is pending and
 * makes late responses be ignored; posts store m_callback and report the result through it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class FacebookActionManager : MonoBehaviour {

    protected static FacebookActionManager m_instance;

    /* Network Connection */
    protected bool m_isInProgressing;
    /// <summary>
    /// True only while this class has faded the PopUpManager mask in, so onProgressDone fades it
    /// out once and only if it was opened here.
    /// </summary>
    protected bool m_isMaskOpened;
    protected bool m_relogin;

    /* General */
    protected GlobalDefination.onVoidActionFunction m_callback;
    /// <summary>
    /// Kept from makeSureFacebookIsLogin until the whole chain succeeds, then cleared after being
    /// called; it stays stored when the chain stops on an error or no connection.
    /// </summary>
    protected GlobalDefination.onVoidFunction m_loginCallback;
    protected List<string> m_readPermissions;
    protected List<string> m_writePermissions;

    public static bool isInstanceReady()
    {
        return m_instance != null;
    }

    /// <summary>
    /// Creates a bare GameObject holding this component on first use; init then keeps it across
    /// scene loads.
    /// </summary>
    public static FacebookActionManager getInstance()
    {
        if (m_instance == null)
        {
            GameObject hObject = new GameObject("FacebookActionManager");
            m_instance = hObject.AddComponent<FacebookActionManager>();
            m_instance.init();
        }
        return m_instance;
    }

    public bool isProcessing()
    {
        return this.m_isInProgressing;
    }

    void init()
    {
        DontDestroyOnLoad(this.gameObject);
        this.m_isInProgressing = false;
        this.m_isMaskOpened = false;
        FacebookAndroid.init(true);
        this.m_callback = null;
        this.m_loginCallback = null;
        // The read list starts empty, which makes isReadPermissionOn pass.
        this.m_readPermissions = new List<string>();

        this.m_writePermissions = new List<string>();
        // This single entry is what isPublishStreamOn checks and what reAuthenticateWithPublish
        // requests.
        this.m_writePermissions.Add("publish_actions");
    }

    /*
        For login process
     */
    public bool isFacebookLogin()
    {
        return FacebookAndroid.isSessionValid();
    }

    /* facebook login */
    public void makeSureFacebookIsLogin(GlobalDefination.onVoidFunction _loginCallback)
    {
        this.m_loginCallback = _loginCallback;
        fbLoginProcessing();
    }

    /// <summary>
    /// Starts only the first missing step; success handlers call this again with defaults and
    /// failure handlers pass false with the error text. Example: a valid session lacking
    /// publish_actions skips login and read and starts reAuthenticateWithPublish; when that
    /// succeeds this runs again, all checks pass and the stored callback fires.
    /// </summary>
    void fbLoginProcessing(bool _result=true, string _error="")
    {
        if (_result)
        {
            // If the connectivity check returns false nothing else happens here and the login
            // callback stays stored.
            if (GameSystem.getInstance().checkInternetConnection(true))
            {
                if (!isFacebookLogin())
                {
                    login();
                }
                else if (!isReadPermissionOn())
                {
                    reAuthenticateWithRead();
                }
                else if (!isPublishStreamOn())
                {
                    reAuthenticateWithPublish();
                }
                else
                {
                    LogUtil.Log("Login Process is Finish");
                    if (this.m_loginCallback != null)
                    {
                        this.m_loginCallback();
                        this.m_loginCallback = null;
                    }
                }
            }
        }
        else
        {
            // On failure only a dialog built from string table entries is shown; the login
            // callback is neither called nor cleared.
            PluginAgent.Instance.callDialogBox(StringTable.getString(47), StringTable.getString(128), StringTable.getString(49), null, false);
        }
    }

    /* post picture */
    public void postPicture(GlobalDefination.onVoidActionFunction _onPostDone, byte[] images, string message)
    {
        // Ignored while any other request is pending, so a second post cannot start alongside the
        // first.
        if (this.m_isInProgressing)
        {
            return;
        }

        startProgressing(StringTable.getString(85));

        // Passes this object and the onUploadingCancel action to the popup manager;
        // fbCompleteHandler later tells the manager the upload is done.
        PopUpManager.getInstance().setUploadingHappens(m_instance.gameObject, GlobalDefination.ControllerAction.onUploadingCancel);
        this.m_callback = _onPostDone;
        Facebook.instance.postImage(images, message, fbCompleteHandler);
    }

    // blitz mode share
    public void postBlitzShare(GlobalDefination.onVoidActionFunction _onPostDone, string _strScore, string _strTime, bool _isBestScore)
    {
        if (this.m_isInProgressing)
        {
            return;
        }

        startProgressing(StringTable.getString(178));

        this.m_callback = _onPostDone;

        string hTitle = string.Empty;
        // The title comes from one of two string table formats, each taking score then time,
        // chosen by whether this is a best score.
        if (_isBestScore)
        {
            hTitle = string.Format(StringTable.getString(174), _strScore, _strTime);
        }
        else
        {
            hTitle = string.Format(StringTable.getString(173), _strScore, _strTime);
        }

        Dictionary<string, object> hParameters = new Dictionary<string, object>();
        // The feed post carries the current session token and a picture path from FastPaceBackEnd.
        hParameters.Add("access_token", FacebookAndroid.getAccessToken());
        hParameters.Add("message", string.Empty);
        hParameters.Add("name", hTitle);
        hParameters.Add("link", "http://share.example");
        hParameters.Add("caption", StringTable.getString(175));
        hParameters.Add("description", StringTable.getString(176));
        hParameters.Add("picture", FastPaceBackEnd.Instance.getSharePicPath());
        Facebook.instance.graphRequest("me/feed", HTTPVerb.POST, hParameters, fbBlitzShareCompleteHandler);
    }

    /// <summary>
    /// Same flow as fbCompleteHandler but without the popup manager's upload-done call, since
    /// postBlitzShare registers no upload there.
    /// </summary>
    void fbBlitzShareCompleteHandler(string error, object result)
    {
        // A response arriving after a cancel has cleared the flag is dropped, so a cancelled post
        // never reaches its callback.
        if (!this.m_isInProgressing)
        {
            return;
        }
        onProgressDone();

        bool hResult = true;
        if (error != null)
        {
            LogUtil.Log("Facebook fail handler for the reason: " + error);

            // Any error logs the user out, so the next makeSureFacebookIsLogin starts from a fresh
            // login.
            logout();

            hResult = false;
        }

        if (this.m_callback != null)
        {
            this.m_callback(hResult, error);
            this.m_callback = null;
        }
    }

    /// <summary>
    /// Cancel path for postPicture: clearing the flag makes fbCompleteHandler drop the late
    /// response, the callback is discarded, and the popup manager moves on to its next popup.
    /// </summary>
    public void onUploadingCancel()
    {
        onProgressDone();

        this.m_callback = null;

        PopUpManager.getInstance().setUploadingDone();
        PopUpManager.getInstance().checkNextPop();
    }

    /* logout */
    public void logout()
    {
        FacebookAndroid.logout();
    }

    /// <summary>
    /// The same cancel without the popup manager steps.
    /// </summary>
    public void fbCancelAction()
    {
        onProgressDone();

        this.m_callback = null;
    }

    /// <summary>
    /// Sets the busy flag; the mask fades in only when asked and not already open, showing _str.
    /// Login and reauthorisation pass false, so they block other requests without dimming the
    /// screen.
    /// </summary>
    private void startProgressing(string _str, bool openTheMask=true)
    {
        this.m_isInProgressing = true;
        if (openTheMask && !this.m_isMaskOpened)
        {
            this.m_isMaskOpened = true;
            PopUpManager.getInstance().startMaskFadeInScreen(null, 0.2f, 0.5f, _str);
        }
    }

    /// <summary>
    /// Fades the mask out only if startProgressing opened it, so repeated calls fade it once.
    /// </summary>
    private void onProgressDone()
    {
        if (this.m_isMaskOpened)
        {
            this.m_isMaskOpened = false;
            PopUpManager.getInstance().startMaskFadeOutScreen(0.3f);
        }
        this.m_isInProgressing = false;
    }

    void fbCompleteHandler(string error, object result)
    {
        if (!this.m_isInProgressing)
        {
            return;
        }
        onProgressDone();

        PopUpManager.getInstance().setUploadingDone();

        bool hResult = true;
        if (error != null)
        {
            LogUtil.Log("Facebook fail handler for the reason: " + error);

            logout();
            hResult = false;
        }

        if (this.m_callback != null)
        {
            this.m_callback(hResult, error);
            this.m_callback = null;
        }
    }

    #region Login task
    /* login */
    public void login()
    {
        // Handlers are attached before the plugin call so this login's result reaches
        // facebookLogin or facebookLoginFailed, each of which detaches both.
        if (this.m_isInProgressing)
        {
            return;
        }

        startProgressing(StringTable.getString(86), false);

        FacebookManager.sessionOpenedEvent += facebookLogin;
        FacebookManager.loginFailedEvent += facebookLoginFailed;
        FacebookAndroid.login();
    }

    void facebookLogin()
    {
        // Both handlers are detached before the busy check so they are removed even when the
        // response is ignored, and a later login does not attach them twice.
        FacebookManager.sessionOpenedEvent -= facebookLogin;
        FacebookManager.loginFailedEvent -= facebookLoginFailed;


        if (!this.m_isInProgressing)
        {
            return;
        }

        onProgressDone();

        LogUtil.Log("FacebookActionManager::Successfully logged in to Facebook");

        fbLoginProcessing();
    }

    void facebookLoginFailed(P31Error _error)
    {
        FacebookManager.sessionOpenedEvent -= facebookLogin;
        FacebookManager.loginFailedEvent -= facebookLoginFailed;

        LogUtil.Log("Facebook Logging out for the reason: " + _error.message);

        if (!this.m_isInProgressing)
        {
            return;
        }

        onProgressDone();

        fbLoginProcessing(false, _error.message);
    }

    void setFacebookLogin()
    {
        login();
    }

    public bool isPublishStreamOn()
    {
        // IndexOf on a list of objects compares with Equals, so permission strings match by value.
        // Every required entry must be present; an empty requirement list gives true.
        List<object> currentPermissions = FacebookAndroid.getSessionPermissions();
        for (int i = 0; i < this.m_writePermissions.Count; ++i)
        {
            if (currentPermissions.IndexOf(this.m_writePermissions[i]) == -1)
            {
                return false;
            }
        }
        return true;
    }

    public bool isReadPermissionOn()
    {
        List<object> currentPermissions = FacebookAndroid.getSessionPermissions();
        for (int i = 0; i < this.m_readPermissions.Count; ++i)
        {
            if (currentPermissions.IndexOf(this.m_readPermissions[i]) == -1)
            {
                return false;
            }
        }
        return true;
    }

    public void reAuthenticateWithRead()
    {
        if (this.m_isInProgressing)
        {
            return;
        }
        FacebookManager.reauthorizationFailedEvent += facebookReauthorizationWithReadPermissionsFailedEvent;
        FacebookManager.reauthorizationSucceededEvent += facebookReauthorizationWithReadPermissionsSucceededEvent;

        startProgressing(StringTable.getString(87), false);

        FacebookAndroid.reauthorizeWithReadPermissions(this.m_readPermissions.ToArray());
    }

    public void reAuthenticateWithPublish()
    {
        LogUtil.Log("reAuthenticateWithPublish process: " + this.m_isInProgressing);
        if (this.m_isInProgressing)
        {
            return;
        }

        startProgressing(StringTable.getString(87), false);

        FacebookManager.reauthorizationFailedEvent += facebookReauthorizationWithPublishPermissionsFailedEvent;
        FacebookManager.reauthorizationSucceededEvent += facebookReauthorizationWithPublishPermissionsSucceededEvent;
        FacebookAndroid.reauthorizeWithPublishPermissions(this.m_writePermissions.ToArray(), FacebookSessionDefaultAudience.Everyone);
    }

    void facebookReauthorizationWithReadPermissionsFailedEvent(P31Error error)
    {
        FacebookManager.reauthorizationFailedEvent -= facebookReauthorizationWithReadPermissionsFailedEvent;
        FacebookManager.reauthorizationSucceededEvent -= facebookReauthorizationWithReadPermissionsSucceededEvent;

        LogUtil.Log("facebookReauthorizationWithReadPermissionsFailedEvent: " + error.message);

        if (!this.m_isInProgressing)
        {
            return;
        }

        onProgressDone();

        // A failed upgrade logs out before reporting, so the next attempt begins with a new login
        // instead of the session that lacked the permission.
        logout();

        fbLoginProcessing(false, error.message);
    }

    void facebookReauthorizationWithReadPermissionsSucceededEvent()
    {
        FacebookManager.reauthorizationFailedEvent -= facebookReauthorizationWithReadPermissionsFailedEvent;
        FacebookManager.reauthorizationSucceededEvent -= facebookReauthorizationWithReadPermissionsSucceededEvent;

        if (!this.m_isInProgressing)
        {
            return;
        }

        onProgressDone();

        LogUtil.Log("facebookReauthorizationWithReadPermissionsSucceededEvent");
        fbLoginProcessing();
    }

    void facebookReauthorizationWithPublishPermissionsFailedEvent(P31Error error)
    {
        LogUtil.Log("facebookReauthorizationWithPublishPermissionsFailedEvent: " + error.message);
        FacebookManager.reauthorizationFailedEvent -= facebookReauthorizationWithPublishPermissionsFailedEvent;
        FacebookManager.reauthorizationSucceededEvent -= facebookReauthorizationWithPublishPermissionsSucceededEvent;

        if (!this.m_isInProgressing)
        {
            return;
        }

        onProgressDone();

        logout();

        fbLoginProcessing(false, error.message);
    }

    void facebookReauthorizationWithPublishPermissionsSucceededEvent()
    {
        LogUtil.Log("facebookReauthorizationWithPublishPermissionsSucceededEvent progress is : " + this.m_isInProgressing);
        FacebookManager.reauthorizationFailedEvent -= facebookReauthorizationWithPublishPermissionsFailedEvent;
        FacebookManager.reauthorizationSucceededEvent -= facebookReauthorizationWithPublishPermissionsSucceededEvent;

        if (!this.m_isInProgressing)
        {
            return;
        }

        onProgressDone();

        // Loops back so the final check passes and the stored login callback fires.
        fbLoginProcessing();
    }
    #endregion
}

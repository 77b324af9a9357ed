/*
 * Holds the single player object that starts the game's other services and owns the five
 * per-player data stores. getInstance creates it on first use. init then starts the services and
 * builds the stores without loading them, so loadDataFromPrefs must run before any store's data is
 * read. Each save method picks which stores to write for one game moment, sets GameSystem's
 * notification flag, then flushes through PlayerSaveSystem. quitGame and saveEndGame clear the
 * stored in-game state instead of writing it.
 */
using UnityEngine;

public class PlayerSystem
{
    //System managing various player activities and persistence  

    //static pointer for this singleton
    protected static PlayerSystem m_instance;

    protected PlayerInventory m_pInv;
    protected PlayerHighScore m_pHis;
    protected PlayerInGameState m_pPla;
    protected PlayerSetting   m_pUnl;
    protected PlayerMetaData  m_pMda;

    protected static string m_currentPlayer = "default";

    /// <summary>
    /// Builds and initializes the instance on the first call only; every later call returns that
    /// same object.
    /// </summary>
    public static PlayerSystem getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new PlayerSystem ();
            m_instance.init ();
            return m_instance;
        }
        return m_instance;
    }

    /// <summary>
    /// Lets callers test for the instance without triggering the heavy init that getInstance would
    /// run.
    /// </summary>
    public static bool isInstanceReady()
    {
        if ( m_instance == null ) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each isInstanceReady check leaves an existing singleton in place and creates only the
    /// missing ones; the stores are built last, still empty.
    /// </summary>
    protected void init()
    {       
        StringTable.init ();

        m_currentPlayer = "default";

        if (!FacebookActionManager.isInstanceReady())
        {
            FacebookActionManager.getInstance();
        }

        // With a version name of "1.2" this gives "version: 1.2,store:google".
        string version = "version: " + GameSystem.getInstance().m_versionName + ",store:" + "google";
        AdColony.Configure(version, "ADCOLONY_APP_ID", new string[] { "ADCOLONY_ZONE_ID_1", "ADCOLONY_ZONE_ID_2" });

        PluginAgent.createInstanceIfNeed();

        CBAgent.createInstanceIfNeed();
        CBAgent.Instance.cacheInitials(true, true, false);


        GameAgent.createInstanceIfNeed();
        bool autoSignIn = false;
        GameAgent.Instance.setupClient(true, autoSignIn, true, 1, true);
        if (!GameSystem.isInstanceReady()) {
            GameSystem.getInstance();
        }

        if (!PopUpManager.isInstanceReady()) {
            PopUpManager.getInstance();
        }
        AudioManager.Instance.startLoadData (null);        

        if (!EffectSystem.isInstanceReady()) {
            EffectSystem.getInstance();
        }
        
        if (!PlayerSaveSystem.isInstanceReady()) {
            PlayerSaveSystem.getInstance();
        }

        if (!ShopSystem.isInstanceReady()) {
            ShopSystem.getInstance();
        }

        FastPacePowerUps.init();

        // Checking for all the initial conditions
        m_pInv = new PlayerInventory ();       
        m_pHis = new PlayerHighScore ();
        m_pUnl = new PlayerSetting ();
        m_pMda = new PlayerMetaData ();

        m_pPla = new PlayerInGameState ();

        BoostSystem.createInstance ();
    }

    /// <summary>
    /// Loads each store from saved data. The tutorial check below must come after m_pUnl.init,
    /// because isBasicTutorialDone is read from the loaded setting.
    /// </summary>
    public void loadDataFromPrefs()
    {
        m_pInv.init ();
        m_pHis.init ();
        m_pUnl.init ();
        m_pMda.init ();
        BoostSystem.Instance.initBoosts();
        m_pPla.init ();

        //After load all the saved data, check if basic tutorial has done, otherwise set up the basic tutorial
        if (!getSetting().isBasicTutorialDone && !TutorialSystem.isInstanceReady()) {
            TutorialSystem.getInstance();
            TutorialSystem.getInstance().setupBasicTutorial();
        }
    }

    //---------------------- Internal API to control save/delete data (fencing to TutorialSystem logic relating to Mode #0 : Only normal game)

    public void saveEachTurn()
    {
        // Writes inventory and in-game state during a run; high scores and settings are left
        // unwritten here.
        m_pInv.Save ();
        m_pPla.Save ();
        GameSystem.m_isNotificationSettable = true;
        PlayerSaveSystem.getInstance ().Save ();
    }

    public void saveAfterShop()
    {
        // While a tutorial is active the whole shop save is skipped, including the flush.
        if (!TutorialSystem.hasTutorial) {
            m_pInv.Save ();
            m_pUnl.Save ();
            GameSystem.m_isNotificationSettable = true;
            PlayerSaveSystem.getInstance ().Save ();
        }
    }

    public void saveEndGame()
    {
        m_pInv.Save ();
        m_pHis.Save ();
        m_pUnl.Save ();  // energy, so essentially the daily data are saved
        // The run has ended, so its in-game state is cleared rather than saved.
        m_pPla.clearSaveData ();

        GameSystem.m_isNotificationSettable = true;
        PlayerSaveSystem.getInstance ().Save ();
    }

    /// <summary>
    /// Writes the same stores as saveEndGame but leaves the in-game state store untouched.
    /// </summary>
    public void saveEndBlitzMode()
    {
        m_pInv.Save ();
        m_pHis.Save ();
        m_pUnl.Save ();  // energy, so essentially the daily data are saved

        GameSystem.m_isNotificationSettable = true;
        PlayerSaveSystem.getInstance ().Save ();
    }

    public void saveTutorial()
    {
        m_pInv.Save ();
        m_pHis.Save ();
        m_pUnl.Save ();
        m_pPla.Save ();
        m_pMda.Save ();
        GameSystem.m_isNotificationSettable = true;
        PlayerSaveSystem.getInstance ().Save ();
    }

    public void saveFPTutorial()
    {        
        m_pUnl.Save ();
        m_pInv.Save ();
        GameSystem.m_isNotificationSettable = true;
        PlayerSaveSystem.getInstance ().Save ();
    }

    public void quitGame()
    {
        // Buckets the score into ranges 10000 wide for analytics: a score of 23456 gives v = 2 and
        // the label "20000-30000".
        int v = (int)( m_pPla.getScoreValue() / 10000u );
        GAAgent.Instance.sendEvent("HiveMode_AbandonGame", "Level", m_pPla.getLvlValue().ToString(), 1);
        GAAgent.Instance.sendEvent("HiveMode_AbandonGame", "Score", (v * 10000).ToString() + "-" + ((v + 1) * 10000).ToString(), 1);

        m_pPla.clearSaveData ();

        GameSystem.m_isNotificationSettable = true;
        PlayerSaveSystem.getInstance ().Save ();
    }

    /// <summary>
    /// Applies the effect of the bought item; any other ShopId only stops advertisements.
    /// </summary>
    public void onBuyServicesDone ( ShopId _shopId )
    {
        // check the item id to know that which item the user has bought 
        if ( _shopId  == ShopId.ITEM_ENERGYAMP ) 
        {
            getSetting ().turnOnEnergyBooster ();
        } 
        else if ( _shopId == ShopId.ITEM_GOLDBOOST ) 
        {
            getSetting ().turnOnGoldBooster ();

            // to prevent  popup message on bundle buy and restore purchase
            if ( ShopSystem.getInstance().isRestoring ) {
                // Returning here also skips stopAdvertisement when a gold boost is applied during
                // a restore.
                return;
            }
        }
        else if ( _shopId == ShopId.ITEM_MAGNET ) 
        {
            getSetting ().setMagnetOn ();
        }

        GameSystem.stopAdvertisement();
    }

    //-----------------------------------------------------------
    public PlayerInventory getInventory() {
                return m_pInv; 
        }
    public PlayerInGameState getGameData() { return m_pPla; }
    public PlayerSetting   getSetting() { return m_pUnl; }
    public PlayerHighScore getHighScores() { return m_pHis; }
    public PlayerMetaData  getMetaData() { return m_pMda; }    
    /// <summary>
    /// Name of the active player; init always resets it to "default".
    /// </summary>
    public static string CurrentPlayer { get { return m_currentPlayer; } }
}

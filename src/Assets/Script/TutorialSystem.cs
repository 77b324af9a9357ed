/*
 * Runs scripted, step-by-step guidance over the game board and UI from a single component that is
 * created on first use and survives scene loads. Static check methods read per-player flags and
 * counters from PlayerSystem and, when a lesson is due, call a setup method that appends
 * TutorialStep values to a queue. launchTutorialSteps starts the coroutine whose method name
 * equals the current step. onTutorialStepFinish stops that coroutine, clears the on-screen markers
 * and starts the next step; it is called by the step itself, by a pop-up callback or by other game
 * code. The status is static, so it outlives the component; once the queue is exhausted the status
 * becomes TUTORIAL_END and the next Update destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour so it can run the step coroutines and receive Update. Outside callers mostly use
/// the static members, which reach the one component through getInstance.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
    /// <summary>
    /// Lifecycle held in the static m_tutorialStatus. PENDING_IN_GAME makes Update wait for the
    /// in-game scene before launching. IN_GAME_TUTORIAL_ING means steps are queued and playing, and
    /// several static checks refuse to start anything while it is set. TUTORIAL_END makes Update
    /// destroy the component.
    /// </summary>
    public enum TutorialStatus
    {
        PENDING_IN_GAME,
        IN_GAME_TUTORIAL_ING,
        TUTORIAL_END,
    }

    /// <summary>
    /// Each value is also the name of a coroutine method below, because launchTutorialSteps and
    /// onTutorialStepFinish start and stop coroutines by the step's ToString(). Renaming a value
    /// without renaming its method breaks launching. The order here does not matter; the order in
    /// which setup methods append the values does.
    /// </summary>
    public enum TutorialStep
    {
        //Called when the tutorial start.
        BASIC_INIT,
        //Gretting
        BASIC_01,
        //1st Plant
        BASIC_02,
        //2nd Plant
        BASIC_03,
        //3rd Plant
        BASIC_04,
        //When the alien steals the fruits
        BASIC_05,
        //4th plant
        BASIC_06,
        //5th plant to protect fruit
        BASIC_07,
        //When the cable till reach alien
        BASIC_08,
        //6th plant
        BASIC_09,
        //7th plant
        BASIC_10,
        //Alien is full!
        BASIC_11,
        //8th plant
        BASIC_12,
        //Alien reach the ship!
        BASIC_13,
        //Set Alien on F Key
        BASIC_14,
        //Hover the button to confirm.
        BASIC_14a,
        //Once Clicked
        BASIC_14b,
        //Set Fork on J Key
        BASIC_15,
        //Hover the button to confirm.
        BASIC_16,
        //Once Clicked
        BASIC_17,
        //On Drag J Key
        BASIC_18,
        //Once Dragged
        BASIC_19,
        //Hover the button to confirm.
        BASIC_19a,
        //Once Clicked
        BASIC_19b,
        //Finish 1 game - move counter
        BASIC_20,
        //End of the pre-defined tutorial
        BASIC_END,

        //Called when the tutorial start.
        WORMHOLE_INIT,
        //Point the player at the warp button
        WORMHOLE_01,
        //Once warp placed
        WORMHOLE_01a,
        //Once confirmed
        WORMHOLE_01b,
        //Finish warp instruction
        WORMHOLE_02,
        //Receive Warp Token
        WORMHOLE_02a,
        //Tell player they can refill warp meter by tesing energy
        WORMHOLE_03,
        //Once energy tested, provide warp meter
        WORMHOLE_03a,
        //Restore warp meter if energy prefill due to warp value = 0
        WORMHOLE_03b,
        //Prompt to have warp now
        WORMHOLE_04,
        //End of the Quick Start Tutorial
        WORMHOLE_END,

        /*
         * non-linear stuff
         * 
         */
        BLANK_INIT_TUTORIAL,
        /*
         * energy pop-up
         * 
         */
        SHOW_1STGAME_ENERGY_TUTORIAL,
        SHOW_2NDGAME_ENERGY_TUTORIAL,

        /*
         * Pop up after warp has been filled for training set #2
         * 
         */
        SHOW_WORMHOLE_FILLED_TUTORIAL,

        /*
         * Power up items
         */
        INTRODUCE_POWERITEM_TUTORIAL,
        INTRODUCE_POWERITEM_TUTORIAL_END,
        SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_INIT,
        SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_01,
        SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_02,
        /*
         * Naughty Bots
         */
        NAUGHTY_BOTS_01,
        NAUGHTY_BOTS_02,
        /*
         * Detail tutorial for the power up
         */
        FIRST_TIME_POWERUP_TUTORIAL_01,
        SECOND_TIME_POWERUP_TUTORIAL_01,
        SECOND_TIME_POWERUP_TUTORIAL_02,
        /*
         * Fast Paced Popup Tutorials
         */
        FP_ACTIVATED_TUTORIAL_01,
        FP_INTRO_TUTORIAL_01,
        FP_INTRO_TUTORIAL_02,
        FP_INTRO_TUTORIAL_03,
        FP_INTRO_TUTORIAL_END,
        FP_POWERUP_AVAILABLE_TUTORIAL_01,
        FP_POWERUP_AVAILABLE_TUTORIAL_END,

        /*
         * Magneto power up
         */
        MAGNETO_POWERUP_INTRO_01,
        MAGNETO_POWERUP_INTRO_END,
    }

    /// <summary>
    /// Static, so it keeps its value after the component is destroyed; isTutorialRunning and the
    /// static checks read it even when no instance exists, and init resets it to PENDING_IN_GAME
    /// for every new instance.
    /// </summary>
    protected static TutorialStatus m_tutorialStatus;
    /// <summary>
    /// Moves counted toward the wormhole tutorial; static so the count survives destruction and
    /// recreation of the component, and cleared only by resetMoveCount.
    /// </summary>
    protected static int m_inGameMoveCount;

    /// <summary>
    /// The component returned by getInstance. After it is destroyed, Unity's overloaded null
    /// comparison makes it test equal to null, so getInstance builds a fresh one.
    /// </summary>
    protected static TutorialSystem m_instance = null;

    /// <summary>
    /// Templates loaded once in initPrefabs and cloned by the marker helpers whenever a step draws
    /// a marker.
    /// </summary>
    protected GameObject m_prefabTileHoarding;
    protected GameObject m_prefabArrowPointer;
    protected GameObject m_prefabHandPointer;
    protected GameObject m_prefabGuidePop;
    protected GameObject m_prefabPointingTileEffect;

    /// <summary>
    /// Taken from GameSystem.InGamePanel by initInGameObjects. They stay null if no in-game panel
    /// exists; launchTutorialSteps and onTutorialStepFinish tolerate that, but most step coroutines
    /// dereference them directly.
    /// </summary>
    protected BoardSystem m_boardSystem;
    protected UiPanel m_uiPanel;

    /// <summary>
    /// Markers for the current step only; clearMarkers destroys each one and nulls its field
    /// between steps.
    /// </summary>
    protected TileHoarding m_tileHoarding;
    protected ArrowPointer m_arrowPointer;
    protected HandPointer m_handPointer;
    protected UiWithText m_tutorialGuidePop;
    /// <summary>
    /// Queue of steps. Setup methods append to it and nothing removes entries while it runs;
    /// m_currentStep indexes the step in progress, and clearTutorial empties it.
    /// </summary>
    protected List<TutorialStep> m_tutorialSteps;
    protected int m_currentStep;
    /// <summary>
    /// When set, clearMarkers keeps the guide pop-up or the tile effects, so a step's visuals carry
    /// into the next step (BASIC_06 into BASIC_07).
    /// </summary>
    protected bool m_disallowDeletePop;
    protected bool m_disallowDeleteTileEffect;

    /// <summary>
    /// Tile effects are parented to board tiles, not to this object, so they are tracked here for
    /// clearMarkers to destroy.
    /// </summary>
    protected List<GameObject> m_tileEffectList;

    /// <summary>
    /// Set by both wormhole setups and read by buyWormholeCheckTutorial, so a warp purchase during
    /// the wormhole tutorial does not queue a second one; only init clears it.
    /// </summary>
    protected bool m_wormholeTutorialRunning;

    /// <summary>
    /// Board position used by NAUGHTY_BOTS_01; it stays (-1,-1) until setupNaughtyBotsTutorial
    /// stores one.
    /// </summary>
    protected Pos m_tutorialPos;
    /// <summary>
    /// Item being introduced between setupPowerUpItemIntroTutorial and
    /// INTRODUCE_POWERITEM_TUTORIAL_END, which resets it to NONE.
    /// </summary>
    protected ItemID m_introductionItemID;

    /// <summary>
    /// Creates the host GameObject and component on first use and runs init at once, so the queue
    /// lists exist before any setup method adds to them. A static check that calls this therefore
    /// creates the component as a side effect.
    /// </summary>
    public static TutorialSystem getInstance()
    {
        if (m_instance == null)
        {
            GameObject myGameObject = new GameObject("TutorialSystem");
            m_instance = myGameObject.AddComponent<TutorialSystem>();
            m_instance.init();
        }
        return m_instance;
    }

    /// <summary>
    /// Tests for an instance without creating one, unlike getInstance.
    /// </summary>
    public static bool isInstanceReady()
    {
        return m_instance != null;
    }

    /// <summary>
    /// Ends any tutorial at once. clearTutorial empties the queue and destroys the object within
    /// the same call instead of waiting for Update.
    /// </summary>
    public static void killTutorialIfAny()
    {
        if (m_instance != null)
        {
            m_instance.clearTutorial();
        }
    }

    /// <summary>
    /// Reads only the static status. It is false after a tutorial has finished (TUTORIAL_END) and
    /// also while queued steps are still pending the in-game scene.
    /// </summary>
    public static bool isTutorialRunning
    {
        get
        {
            return m_tutorialStatus == TutorialStatus.IN_GAME_TUTORIAL_ING;
        }
    }

    /// <summary>
    /// Same test as isInstanceReady: true whenever a component exists, whether or not any step is
    /// queued.
    /// </summary>
    public static bool hasTutorial
    {
        get
        {
            return m_instance != null;
        }
    }

    /// <summary>
    /// Called once per move. It counts only while nothing is running and the warp tutorial is
    /// unfinished. The move that takes the count from 24 to 25 calls setupWormholeTutorial, which
    /// sets the status to running, so later calls stop counting.
    /// </summary>
    public static void incrementMoveCheckWormholeTutorial()
    {
        if (!isTutorialRunning && !PlayerSystem.getInstance().getSetting().isWarpTutorialDone)
        {
            m_inGameMoveCount++;
            LogUtil.Log("incrementMoveCheckWormholeTutorial");

            // Uses >= rather than ==, so a count already past 25 still triggers if the first
            // trigger did not take effect.
            if (m_inGameMoveCount >= 25)
            {
                TutorialSystem.getInstance().setupWormholeTutorial();
            }
        }
    }

    public static void buyWormholeCheckTutorial()
    {
        if (!PlayerSystem.getInstance().getSetting().isWarpTutorialDone)
        {
            // isInstanceReady is tested first so the check does not create a component just to
            // read its flag; an already running wormhole tutorial is left alone.
            if(isInstanceReady() && 
                TutorialSystem.getInstance().m_wormholeTutorialRunning)
            {
                return;
            }
            // Queues the shorter wormhole sequence, which has no warp-button or purchase steps.
            TutorialSystem.getInstance().setupWormholeInterceptTutorial();
        }
    }

    /// <summary>
    /// Chooses by the number of games recorded under GAMECOUNT: with 0 games the first energy
    /// lesson is queued, with 1 game the second. Any other count, or a finished flag, does nothing.
    /// Both flags are saved inside the step coroutines, not here.
    /// </summary>
    public static void checkEnergyTutorial()
    {
        if (!PlayerSystem.getInstance().getSetting().isEnergy1TutorialDone &&
            PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) == 0)
        {
            TutorialSystem.getInstance().setupEnergy1Tutorial();
        }
        else if (!PlayerSystem.getInstance().getSetting().isEnergy2TutorialDone &&
            PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) == 1)
        {
            TutorialSystem.getInstance().setupEnergy2Tutorial();
        }
    }

    public static void checkWormholeFilledTutorial()
    {
        if (!PlayerSystem.getInstance().getSetting().isWarpFillTutorialDone)
        {
            TutorialSystem.getInstance().setupWormholeFilledTutorial();
        }
    }

    /// <summary>
    /// Only reports whether the naughty-bots lesson is due and creates nothing;
    /// setupNaughtyBotsTutorial is what queues it, given the bot position.
    /// </summary>
    public static bool checkNaughtyBotsTutorial()
    {
        return !PlayerSystem.getInstance().getSetting().isNaughtyBotsTutorialDone;
    }

    /// <summary>
    /// Needs at least one recorded game. setup2ndGamePowerUpIntroTutorial only queues the steps in
    /// pending state, so they start when Update sees the in-game scene.
    /// </summary>
    public static void checkPowerUpIntroTutorial()
    {
        if (!PlayerSystem.getInstance().getSetting().isPowerUpIntroTutorialDone &&
            PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) > 0)
        {
            TutorialSystem.getInstance().setup2ndGamePowerUpIntroTutorial();
        }
    }

    /// <summary>
    /// Returns true when it has started the intro for this item, so the caller can tell the
    /// tutorial took over; INTRODUCE_POWERITEM_TUTORIAL_END later replays the item click. Returns
    /// false while another tutorial runs or once the item's intro is done.
    /// </summary>
    public static bool checkIntroPowerItemsTutorial(ItemID _itemId)
    {
        if(!isTutorialRunning && !PlayerSystem.getInstance().getSetting().isItemIDIntroTutorialDone(_itemId))
        {
            TutorialSystem.getInstance().setupPowerUpItemIntroTutorial(_itemId);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Using an item directly marks that item's intro as done and saves, so
    /// checkIntroPowerItemsTutorial will not show it afterwards.
    /// </summary>
    public static void checkUsePowerItemsTutorial(ItemID _itemId)
    {
        if (!isTutorialRunning && !PlayerSystem.getInstance().getSetting().isItemIDIntroTutorialDone(_itemId))
        {
            PlayerSystem.getInstance().getSetting().setPowerUpItemIntroTutorialDone(_itemId);
            PlayerSystem.getInstance().saveTutorial();
        }

        // From the second game on, the first-use lesson is queued; once that one is flagged done,
        // the second-use lesson is queued instead. Each flag is set inside its step coroutine, so
        // a lesson repeats until its pop-up has opened.
        if (!isTutorialRunning &&
            PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) > 0)
        {
            if (!PlayerSystem.getInstance().getSetting().isPowerUpUsed1TutorialDone)
            {
                TutorialSystem.getInstance().setupPowerUpItemUsed1Tutorial();
            }
            else if (!PlayerSystem.getInstance().getSetting().isPowerUpUsed2TutorialDone)
            {
                TutorialSystem.getInstance().setupPowerUpItemUsed2Tutorial();
            }
        }
    }

    /// <summary>
    /// Runs once per player after at least one recorded game; setupFPActivatedTutorial also
    /// declines if any step is already queued.
    /// </summary>
    public static void checkFPActivatedTutorial()
    {
        if (PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) >= 1 &&
            !PlayerSystem.getInstance().getSetting().isFPActivatedRun)
        {
            TutorialSystem.getInstance().setupFPActivatedTutorial();
        }
    }

    /// <summary>
    /// Logs both flags before testing them. setupMagnetoIntroTutorial only queues the steps and
    /// sets the status; it does not launch them.
    /// </summary>
    public static void checkMagnetoIntroTutorial()
    {
        LogUtil.Log("Magnet On? " + PlayerSystem.getInstance().getSetting().isMagnetOn + ", tutorial Run? " + PlayerSystem.getInstance().getSetting().isMagnetTutorialRun);
        if (PlayerSystem.getInstance().getSetting().isMagnetOn &&
            !PlayerSystem.getInstance().getSetting().isMagnetTutorialRun)
        {
            TutorialSystem.getInstance().setupMagnetoIntroTutorial();
        }
    }

    /// <summary>
    /// Returns true when it started a tutorial. The intro has priority. The power-up lesson is
    /// considered only after the intro has run and only while a power-up other than NONE is active.
    /// Both paths end in steps that start the game through FastPaceBackEnd.
    /// </summary>
    public static bool checkFPStartGameTutorial()
    {
        LogUtil.Log("isPowerUpIntro: " + PlayerSystem.getInstance().getSetting().isFPPowerUpsIntroRun + ", power id: " + FastPaceBackEnd.Instance.ActivePowerUpId);
        if (!PlayerSystem.getInstance().getSetting().isFPIntroRun)
        {
            TutorialSystem.getInstance().setupFPIntroTutorial();
            return true;
        }
        else if (!PlayerSystem.getInstance().getSetting().isFPPowerUpsIntroRun &&
            FastPaceBackEnd.Instance.ActivePowerUpId != PowerSelection.NONE)
        {
            TutorialSystem.getInstance().setupFPPowerUpTutorial();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Restarts the count toward the 25-move wormhole trigger; BASIC_END calls it when the basic
    /// tutorial completes.
    /// </summary>
    public static void resetMoveCount()
    {
        m_inGameMoveCount = 0;
    }

    /// <summary>
    /// Called once, by getInstance. The PENDING status means Update will launch whatever is queued
    /// once the in-game scene is current, unless a setup method switches the status first.
    /// </summary>
    void init()
    {
        // Keeps this object, and the markers parented to it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        m_tutorialStatus = TutorialStatus.PENDING_IN_GAME;

        m_tutorialSteps = new List<TutorialStep>();
        m_tileEffectList = new List<GameObject>();

        initPrefabs();

        m_tileHoarding = null;
        m_arrowPointer = null;
        m_handPointer = null;
        m_tutorialGuidePop = null;
        m_disallowDeletePop = false;
        m_disallowDeleteTileEffect = false;
        m_wormholeTutorialRunning = false;

        // (-1,-1) and NONE stand for no position and no item until a setup stores real ones.
        m_tutorialPos = new Pos(-1, -1);
        m_introductionItemID = ItemID.NONE;
    }

    /// <summary>
    /// Resources.Load returns null for a missing path and the as cast keeps it null, so a bad path
    /// only fails when a step instantiates that prefab.
    /// </summary>
    void initPrefabs()
    {
        m_prefabArrowPointer = Resources.Load("Prefab/Tutorial/ArrowPointer") as GameObject;
        m_prefabHandPointer = Resources.Load("Prefab/Tutorial/HandPointer") as GameObject;
        m_prefabTileHoarding = Resources.Load("Prefab/Tutorial/TileHoarding") as GameObject;
        m_prefabGuidePop = Resources.Load("Prefab/Tutorial/GuidePop") as GameObject;
        m_prefabPointingTileEffect = Resources.Load("Prefab/Tutorial/TutorialTilePointEffect") as GameObject;
    }

    /// <summary>
    /// Called by the setups that launch immediately and by onStatusCheckInGame. Without a panel it
    /// only logs and keeps the previous references, which may be null.
    /// </summary>
    void initInGameObjects()
    {
        if (GameSystem.InGamePanel != null)
        {
            m_boardSystem = GameSystem.InGamePanel.m_boardScript;
            m_uiPanel = GameSystem.InGamePanel;
        }
        else
        {
            Debug.LogWarning("[Tutorial] Can't Find In Game Panel");
        }
    }

    /// <summary>
    /// Queues the full basic tutorial and leaves the status pending, so Update starts it once the
    /// in-game scene is current. BASIC_INIT then loads the scripted board.
    /// </summary>
    public void setupBasicTutorial()
    {
        // Contains(BASIC_END) keeps a second call from appending a duplicate run of the basic
        // steps.
        if (!m_tutorialSteps.Contains(TutorialStep.BASIC_END))
        {
            m_tutorialStatus = TutorialStatus.PENDING_IN_GAME;
            m_tutorialSteps.Add(TutorialStep.BASIC_INIT);
            m_tutorialSteps.Add(TutorialStep.BASIC_01);
            m_tutorialSteps.Add(TutorialStep.BASIC_02);
            m_tutorialSteps.Add(TutorialStep.BASIC_03);
            m_tutorialSteps.Add(TutorialStep.BASIC_04);
            m_tutorialSteps.Add(TutorialStep.BASIC_05);
            m_tutorialSteps.Add(TutorialStep.BASIC_06);
            m_tutorialSteps.Add(TutorialStep.BASIC_07);
            m_tutorialSteps.Add(TutorialStep.BASIC_08);
            m_tutorialSteps.Add(TutorialStep.BASIC_09);
            m_tutorialSteps.Add(TutorialStep.BASIC_10);
            m_tutorialSteps.Add(TutorialStep.BASIC_11);
            m_tutorialSteps.Add(TutorialStep.BASIC_12);
            m_tutorialSteps.Add(TutorialStep.BASIC_13);
            m_tutorialSteps.Add(TutorialStep.BASIC_14);
            m_tutorialSteps.Add(TutorialStep.BASIC_14a);
            m_tutorialSteps.Add(TutorialStep.BASIC_14b);
            m_tutorialSteps.Add(TutorialStep.BASIC_15);
            m_tutorialSteps.Add(TutorialStep.BASIC_16);
            m_tutorialSteps.Add(TutorialStep.BASIC_17);
            m_tutorialSteps.Add(TutorialStep.BASIC_18);
            m_tutorialSteps.Add(TutorialStep.BASIC_19);
            m_tutorialSteps.Add(TutorialStep.BASIC_19a);
            m_tutorialSteps.Add(TutorialStep.BASIC_19b);
            m_tutorialSteps.Add(TutorialStep.BASIC_20);
            m_tutorialSteps.Add(TutorialStep.BASIC_END);
        }
    }

    /// <summary>
    /// Entered from incrementMoveCheckWormholeTutorial. The status is set to running before
    /// launching, because launchTutorialSteps starts nothing otherwise. Steps are appended, so if
    /// older entries remain in the queue, launching resumes at m_currentStep rather than at
    /// WORMHOLE_INIT.
    /// </summary>
    public void setupWormholeTutorial()
    {
        m_wormholeTutorialRunning = true;
        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_INIT);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_01);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_01a);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_01b);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_02);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_02a);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_03);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_03a);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_03b);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_04);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_END);

        initInGameObjects();
        launchTutorialSteps();
    }

    /// <summary>
    /// Same as setupWormholeTutorial but without WORMHOLE_01, 01a and 01b, the warp-button and
    /// purchase steps; buyWormholeCheckTutorial uses it.
    /// </summary>
    public void setupWormholeInterceptTutorial()
    {
        m_wormholeTutorialRunning = true;
        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_INIT);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_02);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_02a);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_03);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_03a);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_03b);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_04);
        m_tutorialSteps.Add(TutorialStep.WORMHOLE_END);

        initInGameObjects();
        launchTutorialSteps();
    }

    /// <summary>
    /// While another tutorial runs, the step is only appended and plays after the queued ones.
    /// </summary>
    public void setupEnergy1Tutorial()
    {
        LogUtil.Log("Energy 1 Tutorial!");
        m_tutorialSteps.Add(TutorialStep.SHOW_1STGAME_ENERGY_TUTORIAL);

        // When nothing runs, BLANK_INIT_TUTORIAL goes to index 0 so that the first coroutine
        // checks for stacked pop-ups and board input before the energy pop-up, and the queue is
        // launched now.
        if (m_tutorialStatus != TutorialStatus.IN_GAME_TUTORIAL_ING)
        {
            m_tutorialSteps.Insert(0, TutorialStep.BLANK_INIT_TUTORIAL);
            m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
            initInGameObjects();
            launchTutorialSteps();
        }
    }

    /// <summary>
    /// Same pattern as setupEnergy1Tutorial, for the second game's energy step.
    /// </summary>
    public void setupEnergy2Tutorial()
    {
        m_tutorialSteps.Add(TutorialStep.SHOW_2NDGAME_ENERGY_TUTORIAL);

        if (m_tutorialStatus != TutorialStatus.IN_GAME_TUTORIAL_ING)
        {
            m_tutorialSteps.Insert(0, TutorialStep.BLANK_INIT_TUTORIAL);
            m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
            initInGameObjects();
            launchTutorialSteps();
        }
    }

    /// <summary>
    /// Builds the steps in a temporary list so the BLANK_INIT_TUTORIAL prefix is added only when
    /// nothing is running; during a running tutorial only the pop-up step is appended.
    /// </summary>
    public void setupWormholeFilledTutorial()
    {
        List<TutorialStep> tempSteps = new List<TutorialStep>();
        tempSteps.Add(TutorialStep.SHOW_WORMHOLE_FILLED_TUTORIAL);

        if (m_tutorialStatus != TutorialStatus.IN_GAME_TUTORIAL_ING)
        {
            tempSteps.Insert(0, TutorialStep.BLANK_INIT_TUTORIAL);
            m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
            m_tutorialSteps.AddRange(tempSteps.ToArray());
            initInGameObjects();
            launchTutorialSteps();
        }
        else
        {
            m_tutorialSteps.AddRange(tempSteps.ToArray());
        }
    }

    /// <summary>
    /// The position is stored before any check, so a call during a running tutorial replaces it
    /// even when the steps are not appended again.
    /// </summary>
    public void setupNaughtyBotsTutorial(Pos _botsPos)
    {
        m_tutorialPos = _botsPos;
        List<TutorialStep> tempSteps = new List<TutorialStep>();
        tempSteps.Add(TutorialStep.BLANK_INIT_TUTORIAL);
        tempSteps.Add(TutorialStep.NAUGHTY_BOTS_01);
        tempSteps.Add(TutorialStep.NAUGHTY_BOTS_02);

        if (m_tutorialStatus != TutorialStatus.IN_GAME_TUTORIAL_ING)
        {
            m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
            m_tutorialSteps.AddRange(tempSteps.ToArray());
            initInGameObjects();
            launchTutorialSteps();
        }
        else if (!m_tutorialSteps.Contains(TutorialStep.NAUGHTY_BOTS_01))
        {
            m_tutorialSteps.AddRange(tempSteps.ToArray());
        }
    }

    /// <summary>
    /// Leaves launching to Update: the status goes back to PENDING_IN_GAME, and onStatusCheckInGame
    /// starts the queue once the in-game scene is current.
    /// </summary>
    public void setup2ndGamePowerUpIntroTutorial()
    {
        m_tutorialStatus = TutorialStatus.PENDING_IN_GAME;
        m_tutorialSteps.Add(TutorialStep.SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_INIT);
        m_tutorialSteps.Add(TutorialStep.SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_01);
        m_tutorialSteps.Add(TutorialStep.SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_02);
    }

    /// <summary>
    /// Launches at once. checkIntroPowerItemsTutorial calls it only when no tutorial is running.
    /// </summary>
    public void setupPowerUpItemIntroTutorial(ItemID _id)
    {
        m_introductionItemID = _id;
        m_tutorialSteps.Add(TutorialStep.INTRODUCE_POWERITEM_TUTORIAL);
        m_tutorialSteps.Add(TutorialStep.INTRODUCE_POWERITEM_TUTORIAL_END);

        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        initInGameObjects();
        launchTutorialSteps();
    }

    /// <summary>
    /// BLANK_INIT_TUTORIAL leads, so the lesson starts only when no pop-up is stacked and the board
    /// accepts input.
    /// </summary>
    public void setupPowerUpItemUsed1Tutorial()
    {
        m_tutorialSteps.Add(TutorialStep.BLANK_INIT_TUTORIAL);
        m_tutorialSteps.Add(TutorialStep.FIRST_TIME_POWERUP_TUTORIAL_01);

        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        initInGameObjects();
        launchTutorialSteps();
    }

    /// <summary>
    /// Same gate-first layout as the first-use lesson, followed by two pop-up steps.
    /// </summary>
    public void setupPowerUpItemUsed2Tutorial()
    {
        m_tutorialSteps.Add(TutorialStep.BLANK_INIT_TUTORIAL);
        m_tutorialSteps.Add(TutorialStep.SECOND_TIME_POWERUP_TUTORIAL_01);
        m_tutorialSteps.Add(TutorialStep.SECOND_TIME_POWERUP_TUTORIAL_02);

        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        initInGameObjects();
        launchTutorialSteps();
    }

    /// <summary>
    /// Declines when the queue holds any step, whether still playing or left over.
    /// </summary>
    public void setupFPActivatedTutorial()
    {
        // No initInGameObjects call follows, so the panel and board references may still be null;
        // launchTutorialSteps tolerates that.
        if (m_tutorialSteps.Count > 0)
        {
            return;
        }

        m_tutorialSteps.Add(TutorialStep.FP_ACTIVATED_TUTORIAL_01);

        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        launchTutorialSteps();
    }

    /// <summary>
    /// Also skips initInGameObjects. The fast-paced steps work through pop-ups and FastPaceBackEnd,
    /// not through the board or panel.
    /// </summary>
    public void setupFPIntroTutorial()
    {
        m_tutorialSteps.Add(TutorialStep.FP_INTRO_TUTORIAL_01);
        m_tutorialSteps.Add(TutorialStep.FP_INTRO_TUTORIAL_02);
        m_tutorialSteps.Add(TutorialStep.FP_INTRO_TUTORIAL_03);
        m_tutorialSteps.Add(TutorialStep.FP_INTRO_TUTORIAL_END);

        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        launchTutorialSteps();
    }

    public void setupFPPowerUpTutorial()
    {
        m_tutorialSteps.Add(TutorialStep.FP_POWERUP_AVAILABLE_TUTORIAL_01);
        m_tutorialSteps.Add(TutorialStep.FP_POWERUP_AVAILABLE_TUTORIAL_END);

        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        launchTutorialSteps();
    }

    /// <summary>
    /// Queues the magnet steps and marks the status running, but does not call launchTutorialSteps.
    /// With the status already running, Update will not launch them either, so they play only when
    /// something calls launchTutorialSteps.
    /// </summary>
    public void setupMagnetoIntroTutorial()
    {
        initInGameObjects();
        m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
        m_tutorialSteps.Add(TutorialStep.BLANK_INIT_TUTORIAL);
        m_tutorialSteps.Add(TutorialStep.MAGNETO_POWERUP_INTRO_01);
        m_tutorialSteps.Add(TutorialStep.MAGNETO_POWERUP_INTRO_END);
    }

    /// <summary>
    /// Sets TUTORIAL_END so isTutorialRunning reads false, then destroys the object immediately
    /// instead of waiting for Update.
    /// </summary>
    public void clearTutorial()
    {
        m_tutorialStatus = TutorialStatus.TUTORIAL_END;
        m_tutorialSteps.Clear();
        onStatusTutorialEnd();
    }

    /// <summary>
    /// Marks the saved game as a tutorial game and replaces its tiles with a fixed 36-entry layout,
    /// which BASIC_INIT loads before the board is initialised.
    /// </summary>
    public void initGameData()
    {
        PlayerSystem.getInstance().getGameData().setTutorialTrue();
        // 36 entries in four groups of 10, 10, 10 and 6; the order is the order passed to
        // setTiles.
        TileScript.CELL_TYPE[] tempTilesArray = { TileScript.CELL_TYPE.FRUIT_01, TileScript.CELL_TYPE.ALIEN_01,
                                                TileScript.CELL_TYPE.ALIEN_02, TileScript.CELL_TYPE.ALIEN_02,
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.FRUIT_01,
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.FRUIT_01,
                                                TileScript.CELL_TYPE.FRUIT_03, TileScript.CELL_TYPE.FRUIT_02,
                                                
                                                TileScript.CELL_TYPE.FRUIT_02, TileScript.CELL_TYPE.ALIEN_01,
                                                TileScript.CELL_TYPE.FRUIT_02, TileScript.CELL_TYPE.ALIEN_02,
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.BLANK_SLOT,
                                                TileScript.CELL_TYPE.MINE_DAY, TileScript.CELL_TYPE.ALIEN_01,
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.MINE_DAY,
                                                
                                                TileScript.CELL_TYPE.FRUIT_02, TileScript.CELL_TYPE.ALIEN_01,
                                                TileScript.CELL_TYPE.MINE_DAY, TileScript.CELL_TYPE.FRUIT_01,
                                                TileScript.CELL_TYPE.FRUIT_01, TileScript.CELL_TYPE.ALIEN_01,
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.MINE_DAY,
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.ALIEN_01,
                                                
                                                TileScript.CELL_TYPE.ALIEN_01, TileScript.CELL_TYPE.MINE_DAY,
                                                TileScript.CELL_TYPE.ALIEN_02, TileScript.CELL_TYPE.FRUIT_01,
                                                TileScript.CELL_TYPE.FRUIT_01, TileScript.CELL_TYPE.FRUIT_02,
        };

        PlayerSystem.getInstance().getGameData().setTiles(tempTilesArray);
    }

    /// <summary>
    /// Sets the 18 scripted tile names as the drop sequence of the scene's DropSystem.
    /// </summary>
    public void initDropSequence()
    {
        string[] dropStrings = { "MINE_DAY", "FRUIT_01", "FRUIT_01", "MINE_DAY", 
                                "FRUIT_02", "ALIEN_01", "FRUIT_01", "MINE_DAY", 
                                "FRUIT_02", "ALIEN_02", "ALIEN_01", "FRUIT_01",
                                "FRUIT_01", "ALIEN_01", "MINE_DAY", "FRUIT_01",
                                "ALIEN_01", "MINE_DAY"};

        // GameObject.Find needs an active object named exactly DropSystem; if there is none, the
        // GetComponent call throws.
        DropSystem tempDropSystem = GameObject.Find("DropSystem").GetComponent<DropSystem>();
        tempDropSystem.setDropSequences(dropStrings);
    }

    /// <summary>
    /// Only PENDING_IN_GAME and TUTORIAL_END are polled. While a tutorial runs, progress comes from
    /// onTutorialStepFinish calls, not from Update.
    /// </summary>
    void Update()
    {
        switch (m_tutorialStatus)
        {
            case TutorialStatus.PENDING_IN_GAME:
                onStatusCheckInGame();
                break;
            case TutorialStatus.TUTORIAL_END:
                onStatusTutorialEnd();
                break;
        }
    }

    /// <summary>
    /// Polls every frame until the in-game scene is current.
    /// </summary>
    void onStatusCheckInGame()
    {
        if (GameSystem.CurrentScene == GlobalDefination.Scene.IN_GAME)
        {
            // The status is switched first, so the next frame's Update does not launch the same
            // queue again.
            m_tutorialStatus = TutorialStatus.IN_GAME_TUTORIAL_ING;
            initInGameObjects();
            launchTutorialSteps();
        }
    }

    /// <summary>
    /// Destroys the whole object, including the markers parented to it.
    /// </summary>
    void onStatusTutorialEnd()
    {
        m_currentStep = 0;
        // m_instance is not reassigned, but the destroyed component compares equal to null, so
        // isInstanceReady turns false and getInstance will create a new one. The static status and
        // move count persist.
        DestroyImmediate(m_instance.gameObject);
    }

    /// <summary>
    /// Starts the step at m_currentStep. An empty queue, or an index past the end, throws when the
    /// step is read.
    /// </summary>
    public void launchTutorialSteps()
    {
        // During a level-up it returns without starting anything. Nothing here retries, so a later
        // call has to relaunch.
        if (m_uiPanel != null &&
            m_uiPanel.isLevelUping)
        {
            return;
        }

        if (m_tutorialStatus == TutorialStatus.IN_GAME_TUTORIAL_ING)
        {
            // Every launched step first disables the UI buttons and all tile colliders. A step
            // that needs input re-enables just its tile with setClickAbleTile, and only the end of
            // the queue turns everything back on.
            if (m_uiPanel != null)
            {
                m_uiPanel.setButtonAvailable(false);
            }

            if (m_boardSystem != null)
            {
                m_boardSystem.turnAllTilesCollider(false);
            }

            LogUtil.Log("Tutorial Launch Step: " + m_tutorialSteps[m_currentStep].ToString());
            // The coroutine is started by method name, so each step value must match an
            // IEnumerator method of this class. Only coroutines started by name can be stopped
            // later with StopCoroutine(string).
            StartCoroutine(m_tutorialSteps[m_currentStep].ToString());
        }
    }

    /// <summary>
    /// DestroyImmediate removes the markers within the same frame. The next step starts
    /// synchronously inside the same onTutorialStepFinish call and never sees the old markers.
    /// </summary>
    public void clearMarkers()
    {
        if (m_tileHoarding != null)
        {
            DestroyImmediate(m_tileHoarding.gameObject);
            m_tileHoarding = null;
        }

        if (m_arrowPointer != null)
        {
            DestroyImmediate(m_arrowPointer.gameObject);
            m_arrowPointer = null;
        }

        if (m_handPointer != null)
        {
            DestroyImmediate(m_handPointer.gameObject);
            m_handPointer = null;
        }

        // The guide pop-up is kept while m_disallowDeletePop is set. BASIC_06 sets the flag and
        // BASIC_07 clears it, so that pop-up is removed at the end of BASIC_07.
        if (m_tutorialGuidePop != null && !m_disallowDeletePop)
        {
            DestroyImmediate(m_tutorialGuidePop.gameObject);
            m_tutorialGuidePop = null;
        }

        // Tile effects follow the same rule under m_disallowDeleteTileEffect; the loop destroys
        // from the front until the list is empty.
        if (!m_disallowDeleteTileEffect)
        {
            while (m_tileEffectList.Count > 0)
            {
                DestroyImmediate(m_tileEffectList[0]);
                m_tileEffectList.RemoveAt(0);
            }
            m_tileEffectList.Clear();
        }
    }

    /// <summary>
    /// Parameterless form, passed as the pop-up callback. C# overload resolution picks this
    /// overload for onTutorialStepFinish() calls, so it forwards true explicitly.
    /// </summary>
    public void onTutorialStepFinish()
    {
        onTutorialStepFinish(true);
    }

    /// <summary>
    /// Advances the queue by exactly one step per call, without checking which step or pop-up made
    /// the call.
    /// </summary>
    public void onTutorialStepFinish(bool _yes = true)
    {
        // The bound check covers a call made after the last step has already finished.
        if (m_currentStep < m_tutorialSteps.Count)
        {
            StopCoroutine(m_tutorialSteps[m_currentStep].ToString());   
        }
        
        // Example: in the 8-step intercept queue, finishing index 7 (WORMHOLE_END) makes the index
        // 8, which equals Count, so the else branch ends the tutorial.
        m_currentStep++;
        clearMarkers();

        // The next step starts synchronously. A step that calls this at its start (BASIC_INIT)
        // hands control to the following step before its own trailing yield.
        if (m_currentStep < m_tutorialSteps.Count)
        {
            launchTutorialSteps();
        }
        else
        {
            if (m_uiPanel != null)
            {
                m_uiPanel.setButtonAvailable(true);
            }

            if (m_boardSystem != null)
            {
                m_boardSystem.turnAllTilesCollider(true);
            }

            // Update sees this on the next frame and destroys the object through
            // onStatusTutorialEnd.
            m_tutorialStatus = TutorialStatus.TUTORIAL_END;
        }
    }

    /// <summary>
    /// Each marker helper clones its prefab under this object, so destroying the object also
    /// removes the marker, and stores the script in the field that clearMarkers destroys.
    /// </summary>
    private void setTileHoarding(Pos _pos, GlobalDefination.Direction _direction, int _tileCount)
    {
        GameObject temp = (GameObject)Instantiate(m_prefabTileHoarding);
        temp.transform.parent = m_instance.transform;

        m_tileHoarding = temp.GetComponent<TileHoarding>();
        m_tileHoarding.setHoarding(_pos, _direction, _tileCount);
    }

    /// <summary>
    /// The pointer starts at _startPos and moves to _endPos; steps pass the same position twice to
    /// make it tap in place.
    /// </summary>
    private void setHandPointer(Vector3 _startPos, Vector3 _endPos, bool _click, bool _repeatable)
    {
        GameObject temp = (GameObject)Instantiate(m_prefabHandPointer);
        temp.transform.parent = m_instance.transform;

        m_handPointer = temp.GetComponent<HandPointer>();
        m_handPointer.init();
        m_handPointer.setPointerPosition(_startPos);
        m_handPointer.movePointerToPosition(_endPos, _click, _repeatable);
    }

    private void setArrowPointer(Vector3 _position, float _rotation)
    {
        GameObject temp = (GameObject)Instantiate(m_prefabArrowPointer);
        temp.transform.parent = m_instance.transform;

        m_arrowPointer = temp.GetComponent<ArrowPointer>();
        m_arrowPointer.setArrowPosition(_position);
        m_arrowPointer.setArrowRotation(_rotation);
    }

    private void setGuidePop(Vector3 _position, string _text)
    {
        GameObject temp = (GameObject)Instantiate(m_prefabGuidePop);
        temp.transform.parent = m_instance.transform;
        temp.transform.position = _position;

        m_tutorialGuidePop = temp.GetComponent<UiWithText>();
        m_tutorialGuidePop.setTextStr(_text);
    }

    /// <summary>
    /// Parented to the board tile at (x, y), not to this object, so it moves with the tile and is
    /// tracked in m_tileEffectList for removal. It needs m_boardSystem to be set.
    /// </summary>
    private void addTilePointEffect(int x, int y)
    {
        GameObject temp = (GameObject)Instantiate(m_prefabPointingTileEffect);
        // The transform is parented first and the world position set afterwards, so the parent
        // does not shift the final position.
        temp.transform.parent = m_boardSystem.getTileObjectTransform(x, y);
        temp.transform.position = Util.getTilePosAt(x, y, 40);
        m_tileEffectList.Add(temp);
    }

    /*
     * Basic Tutorial
     */
    IEnumerator BASIC_INIT()
    {
        // Resets the inventory and wipes the save data before the scripted tiles and drops are
        // written.
        PlayerSystem.getInstance().getInventory().resetTutorialInventory();

        PlayerSystem.getInstance().getGameData().clearSaveData();
        initGameData();
        initDropSequence();
        // Board and panel are initialised only after the scripted data is in place.
        m_boardSystem.init();
        m_uiPanel.init();

        ShopSystem.getInstance().resetFirstGameShop();

        // Advances by itself, so BASIC_01 starts within this call.
        onTutorialStepFinish();
        yield return null;
    }

    /// <summary>
    /// Opens a queued big pop-up whose callback advances the queue when the player dismisses it;
    /// the coroutine itself only opens it.
    /// </summary>
    IEnumerator BASIC_01()
    {
        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(StringTable.getString(1));
        tempScript.setTextMessage(StringTable.getString(2));
        tempScript.setTextMeshPositionLower();
        tempScript.setTheCallback(onTutorialStepFinish);

        //Make the pop Up centered at board.
        Vector3 popUpPos = tempScript.gameObject.transform.position;
        // Raises the pop-up by 20 from the position the manager assigned.
        popUpPos.y += 20.0f;
        tempScript.setPos(popUpPos);
        yield return null;
    }

    /// <summary>
    /// Board steps like this one open no pop-up and do not call onTutorialStepFinish. The coroutine
    /// ends after one frame and the step stays current until another caller advances the queue.
    /// </summary>
    IEnumerator BASIC_02()
    {
        Pos tempPos = new Pos(4, 2);
        // Only the tile at (4,2) is made clickable, because launchTutorialSteps disabled every
        // collider; the hand slides from it to (3,2).
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.LEFT, 2);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(3, 2, 90.0f), true, true);
        setGuidePop(new Vector3(0, -65, 35), StringTable.getString(3));
        yield return null;
    }

    //3rd plant
    IEnumerator BASIC_03()
    {
        Pos tempPos = new Pos(4, 0);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.DOWN, 3);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(4, 2, 90.0f), true, true);
        setGuidePop(new Vector3(0, -65, 35), StringTable.getString(4));
        addTilePointEffect(tempPos.x, tempPos.y);
        addTilePointEffect(5, 1);
        addTilePointEffect(5, 2);
        yield return null;
    }

    //4th plant
    IEnumerator BASIC_04()
    {
        // The markers appear 0.3 s after the step starts, once the previous step's markers have
        // already been cleared.
        yield return new WaitForSeconds(0.3f);

        Pos tempPos = new Pos(0, 0);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.RIGHT, 5);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(4, 0, 90.0f), true, true);
        setGuidePop(new Vector3(0, 0, 35), StringTable.getString(6));
        addTilePointEffect(3, 0);
        addTilePointEffect(4, 1);
        addTilePointEffect(2, 0);
        yield return null;
    }

    /// <summary>
    /// Lowers the pop-up by 30 and places an arrow at tile (4,1) rotated 180. The arrow is a
    /// marker, so it disappears when the pop-up's callback advances the queue.
    /// </summary>
    IEnumerator BASIC_05()
    {
        yield return new WaitForSeconds(0.3f);

        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(string.Empty);
        tempScript.setTextMessage(StringTable.getString(5));
        tempScript.setTutorialPic(Util.getTextureByName("ttr_pic_01alien"));
        tempScript.setTheCallback(onTutorialStepFinish);

        //Make the pop Up centered at board.
        Vector3 popUpPos = tempScript.gameObject.transform.position;
        popUpPos = popUpPos - new Vector3(0, 30, 0);
        tempScript.setPos(popUpPos);

        setArrowPointer(Util.getTilePosAt(new Pos(4, 1), 90.0f), 180.0f);

        yield return null;
    }

    IEnumerator BASIC_06()
    {
        Pos tempPos = new Pos(0, 3);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.UP, 4);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(0, 0, 90.0f), true, true);
        setGuidePop(new Vector3(0, -120, 35), StringTable.getString(7));
        // Kept across the step change: BASIC_07 creates no guide pop-up or tile effects and shows
        // these instead.
        m_disallowDeletePop = true;
        m_disallowDeleteTileEffect = true;
        addTilePointEffect(1, 4);
        addTilePointEffect(2, 4);
        addTilePointEffect(2, 2);
        addTilePointEffect(3, 3);
        yield return null;
    }

    IEnumerator BASIC_07()
    {
        Pos tempPos = new Pos(3, 3);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.LEFT, 4);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(0, 3, 90.0f), true, true);
        // Clearing the flags here, not at the end, means the inherited pop-up and effects are
        // destroyed when BASIC_07 finishes.
        m_disallowDeletePop = false;
        m_disallowDeleteTileEffect = false;
        yield return null;
    }

    IEnumerator BASIC_08()
    {
        yield return new WaitForSeconds(0.3f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(8));
        tempScript.setTheCallback(onTutorialStepFinish);

        //Make the pop Up centered at board.
        Vector3 popUpPos = tempScript.gameObject.transform.position;
        popUpPos = popUpPos + new Vector3(0, 60, 0);
        tempScript.setPos(popUpPos);
        // The arrow points at the energy display from the panel; this is why the panel reference
        // must be set.
        setArrowPointer(m_uiPanel.getEnergyLocation(), 270.0f);
        yield return null;
    }

    IEnumerator BASIC_09()
    {
        Pos tempPos = new Pos(4, 3);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.LEFT, 2);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(3, 3, 90.0f), true, true);
        setGuidePop(new Vector3(0, 120, 35), StringTable.getString(9));
        addTilePointEffect(3, 2);
        addTilePointEffect(4, 3);
        addTilePointEffect(3, 4);
        yield return null;
    }

    //7th plant
    IEnumerator BASIC_10()
    {
        yield return new WaitForSeconds(0.3f);

        Pos tempPos = new Pos(3, 3);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.RIGHT, 2);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(4, 3, 90.0f), true, true);
        setGuidePop(new Vector3(0, 120, 35), StringTable.getString(11));
        addTilePointEffect(3, 3);
        addTilePointEffect(5, 2);
        addTilePointEffect(5, 3);
        yield return null;
    }

    IEnumerator BASIC_11()
    {
        yield return new WaitForSeconds(0.3f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(13));
        tempScript.setTheCallback(onTutorialStepFinish);

        //Backup popup location
        Vector3 popUpPos = tempScript.gameObject.transform.position;

        //Set arrow  
        setArrowPointer(m_uiPanel.getEnergyLocation(), 270.0f);

        // y is set absolutely to 95 here, whereas BASIC_08 adds 60 to the assigned position.
        popUpPos.y = 95;
        tempScript.setPos(popUpPos);
        yield return null;
    }

    //8th plant
    IEnumerator BASIC_12()
    {
        Pos tempPos = new Pos(3, 1);
        m_boardSystem.setClickAbleTile(tempPos);
        setTileHoarding(tempPos, GlobalDefination.Direction.DOWN, 3);
        setHandPointer(Util.getTilePosAt(tempPos, 90.0f), Util.getTilePosAt(3, 3, 90.0f), true, true);
        setGuidePop(new Vector3(0, -80, 35), StringTable.getString(14));
        addTilePointEffect(3, 1);
        addTilePointEffect(4, 2);
        addTilePointEffect(4, 3);
        yield return null;
    }

    IEnumerator BASIC_13()
    {
        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(string.Empty);
        tempScript.setTextMessage(StringTable.getString(10));
        tempScript.setTutorialPic(Util.getTextureByName("ttr_pic_02plant"));
        tempScript.setTheCallback(onTutorialStepFinish);

        //Make the pop Up centered at board.
        Vector3 popUpPos = tempScript.gameObject.transform.position;
        popUpPos.y = -58;
        tempScript.setPos(popUpPos);

        setArrowPointer(m_uiPanel.getItemButtonLocation(ItemID.FRUIT), 180.0f);
        yield return null;
    }

    /// <summary>
    /// The hand runs from the fruit button to tile (2,5). Only that tile is clickable, and the
    /// fruit button is called with false for this step.
    /// </summary>
    IEnumerator BASIC_14()
    {
        Pos tempPos = new Pos(2, 5);
        setTileHoarding(tempPos, GlobalDefination.Direction.UP, 2);
        setHandPointer(m_uiPanel.getItemButtonLocation(ItemID.FRUIT), Util.getTilePosAt(tempPos, 90.0f), true, true);
        setArrowPointer(Util.getTilePosAt(tempPos, 90.0f), 270.0f);
        m_boardSystem.setClickAbleTile(tempPos);
        m_uiPanel.setIventoryButtonAvailable(ItemID.FRUIT, false);

        setGuidePop(new Vector3(0, 30, 35), StringTable.getString(16));
        yield return null;
    }

    /// <summary>
    /// Assumes the panel's confirmation check has just made a PopUpConfirmation the last pop-up;
    /// otherwise the as cast yields null and the next line throws.
    /// </summary>
    IEnumerator BASIC_14a()
    {
        m_uiPanel.onCheckConfirmationDragItemUsed();

        // The No button is disabled, so Yes, whose callback advances to BASIC_14b, is the only way
        // on.
        PopUpConfirmation tempPopScript = PopUpManager.getInstance().getLastPopUp() as PopUpConfirmation;
        tempPopScript.setTheCallback(onTutorialStepFinish);
        tempPopScript.disableNoButton();

        Vector3 tempButtonPos = tempPopScript.getYesBtnLocation();
        setHandPointer(tempButtonPos, tempButtonPos, true, true);
        yield return null;
    }

    IEnumerator BASIC_14b()
    {
        // SendMessage calls onUseItemConfirmation(true) by name on the panel's GameObject. The
        // step does not advance itself.
        m_uiPanel.SendMessage("onUseItemConfirmation", true);
        yield return null;
    }

    //Set Tutorin on F key. 
    IEnumerator BASIC_15()
    {
        yield return new WaitForSeconds(0.3f);
        // The fork button is made available here and is switched off again in BASIC_19, where the
        // drag is taught.
        m_uiPanel.setIventoryButtonAvailable(ItemID.FORK, true);

        Vector3 fPos = m_uiPanel.getItemButtonLocation(ItemID.FORK);
        setHandPointer(fPos, fPos, true, true);
        setGuidePop(new Vector3(0, -30, 35), StringTable.getString(17));

        yield return null;
    }

    IEnumerator BASIC_16()
    {
        PopUpConfirmation tempPopScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_NOT_ENOUGH_CONFIRMATION,
            GlobalDefination.PopInsertType.QUEUE) as PopUpConfirmation;
        tempPopScript.setTheCallback(onTutorialStepFinish);

        // String 12 is a format string that receives the fork's display name; the result is
        // upper-cased before display.
        string textMsg = string.Format(StringTable.getString(12), PlayerSystem.getInstance().getInventory().getItemName(ItemID.FORK));
        tempPopScript.setTextMessage(textMsg.ToUpper());
        tempPopScript.disableNoButton();

        Vector3 tempButtonPos = tempPopScript.getYesBtnLocation();
        setHandPointer(tempButtonPos, tempButtonPos, true, true);

        yield return null;
    }

    IEnumerator BASIC_17()
    {
        // The shop is stacked with every entry disabled, on the item tab, and its callback
        // advances to BASIC_18.
        PopUpShop tempPopScript = PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_SHOP) as PopUpShop;
        tempPopScript.disableAllClickable();
        tempPopScript.setShopTabType(GlobalDefination.ShopTabType.ITEM);
        tempPopScript.setTheCallback(onTutorialStepFinish);

        Vector3 tempPos = tempPopScript.getShopIdPosition(ShopId.ITEM_2);
        tempPos = tempPos + new Vector3(50, -8, 0);

        PopUpManager.getInstance().checkNextPop();

        // checkNextPop has already shown the shop. After 0.5 s only ITEM_2 is re-enabled and
        // tapped by the hand, at the entry's position shifted by (50,-8,0), a position computed
        // before the wait.
        yield return new WaitForSeconds(0.5f);
        tempPopScript.setShopIdEnabled(ShopId.ITEM_2, true);
        setHandPointer(tempPos, tempPos, true, true);
        yield return null;
    }

    IEnumerator BASIC_18()
    {
        // Refreshes the panel, then locks ITEM_2 again and makes the shop's close button the way
        // forward; setTutorialClosePop returns that button's position for the hand.
        m_uiPanel.onRefreshUiPanel();

        PopUpShop tempPopScript = PopUpManager.getInstance().getLastPopUp() as PopUpShop;
        tempPopScript.setShopIdEnabled(ShopId.ITEM_2, false);
        tempPopScript.setTheCallback(onTutorialStepFinish);
        Vector3 tempButtonPos = tempPopScript.setTutorialClosePop();

        setHandPointer(tempButtonPos, tempButtonPos, true, true);
        yield return null;
    }
    
    IEnumerator BASIC_19()
    {
        yield return new WaitForSeconds(0.5f);

        Pos tempPos = new Pos(4, 5);
        setTileHoarding(tempPos, GlobalDefination.Direction.LEFT, 1);
        // The hand drags from the fork button to tile (4,5), mirroring the fruit drag in BASIC_14.
        setHandPointer(m_uiPanel.getItemButtonLocation(ItemID.FORK), Util.getTilePosAt(tempPos, 90.0f), true, true);
        setArrowPointer(Util.getTilePosAt(tempPos, 90.0f), 180.0f);
        m_boardSystem.setClickAbleTile(tempPos);
        m_uiPanel.setIventoryButtonAvailable(ItemID.FORK, false);

        /*
         * Disable Mouse down because if it's activated, the event will be immediately tiggered.
         */
        m_boardSystem.setMouseDownReceiver(false);

        setGuidePop(new Vector3(0, 81, 35), StringTable.getString(18));
        addTilePointEffect(3, 3);
        addTilePointEffect(4, 2);
        addTilePointEffect(5, 3);
        yield return null;
    }

    IEnumerator BASIC_19a()
    {
        // Mouse-down input, switched off in BASIC_19, is restored before the confirmation is
        // checked; BASIC_19a otherwise follows the same pattern as BASIC_14a.
        m_boardSystem.setMouseDownReceiver(true);
        m_uiPanel.onCheckConfirmationDragItemUsed();

        PopUpConfirmation tempPopScript = PopUpManager.getInstance().getLastPopUp() as PopUpConfirmation;
        tempPopScript.setTheCallback(onTutorialStepFinish);
        tempPopScript.disableNoButton();

        Vector3 tempButtonPos = tempPopScript.getYesBtnLocation();
        setHandPointer(tempButtonPos, tempButtonPos, true, true);
        yield return null;
    }

    IEnumerator BASIC_19b()
    {
        m_uiPanel.SendMessage("onUseItemConfirmation", true);
        yield return null;
    }

    /// <summary>
    /// The final basic pop-up's callback advances to BASIC_END.
    /// </summary>
    IEnumerator BASIC_20()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP, 
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(19));
        tempScript.setTheCallback(onTutorialStepFinish);
        yield return null;
    }

    /// <summary>
    /// With only the basic steps queued, this is the last step, so its onTutorialStepFinish call
    /// restores input and sets TUTORIAL_END.
    /// </summary>
    IEnumerator BASIC_END()
    {
        //init Drop system to First time;
        DropSystem temp = GameObject.Find("DropSystem").GetComponent<DropSystem>();
        // The scripted drops are replaced: the list is reset, one BUG_DAY_IDLE is queued, then the
        // first-time list is added after it.
        temp.resetDropList();
        string[] tempString = { "BUG_DAY_IDLE" };
        temp.addDropSequences(tempString);
        temp.addFirstTimeDropList();

        m_boardSystem.onTutorialFinish();
       
        PlayerSystem.getInstance().getSetting().setBasicTutorialDone();
        PlayerSystem.getInstance().saveTutorial();
        // Zeroes the wormhole move counter once the basic tutorial is flagged done and saved.
        resetMoveCount();

        onTutorialStepFinish();
        yield return null;
    }

    /*
     * Wormhole Tutorial
     **/
    IEnumerator WORMHOLE_INIT()
    {
        // Only acts when warp is not already active, and does not advance by itself.
        if (!PlayerSystem.getInstance().getGameData().isWarpActive())
        {
            bool neededRefresh = false;

            // Gold is raised by 1000 when isItemEnough reports less than 1000, so 400 becomes
            // 1400. WORMHOLE_01a shows the same 1000 and 20.
            if (!PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.GOLD, 1000))
            {
                PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 1000);
                neededRefresh = true;
            }

            // Energy below 20 gets 20 added, so 5 becomes 25; energy of 20 or more is left
            // unchanged.
            if (PlayerSystem.getInstance().getGameData().getEnergyLeftValue() < 20)
            {
                PlayerSystem.getInstance().getGameData().addEnergyLeftValue(20);
                neededRefresh = true;
            }

            // The panel is refreshed once, however many of the two values changed.
            if (neededRefresh)
            {
                m_uiPanel.onRefreshUiPanel();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Only the warp button is made clickable; the guide pop-up stays until the queue advances.
    /// </summary>
    IEnumerator WORMHOLE_01()
    {
        m_uiPanel.setWarpButtonClickable();
        Vector3 tempButtonPos = m_uiPanel.getWarpButtonPosition();
        setHandPointer(tempButtonPos, tempButtonPos, true, true);
        setGuidePop(new Vector3(0, 0, 35), StringTable.getString(20));
        yield return null;
    }

    IEnumerator WORMHOLE_01a()
    {
        // Stacks the purchase confirmation with the figures 1000 and 20 and no No button.
        // checkNextPop displays it, and its callback advances to WORMHOLE_01b.
        PopUpBuyWormholeConfirmation tempPopScript = PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_BUYWARP_CONFIRMATION) as PopUpBuyWormholeConfirmation;
        string textMsg = StringTable.getString(29);
        tempPopScript.setTextMessage(textMsg.ToUpper(), StringTable.getString(30).ToUpper(), 1000, 20);
        tempPopScript.disableNoButton();
        tempPopScript.setTheCallback(onTutorialStepFinish);

        Vector3 tempButtonPos = tempPopScript.getYesBtnLocation();
        setHandPointer(tempButtonPos, tempButtonPos, true, true);
        PopUpManager.getInstance().checkNextPop();
        yield return null;
    }

    IEnumerator WORMHOLE_01b()
    {
        // Invokes onBuyWarpConfirmation(true) on the panel by name to complete the purchase; the
        // step does not advance itself.
        m_uiPanel.SendMessage("onBuyWarpConfirmation", true);
        yield return null;
    }

    IEnumerator WORMHOLE_02()
    {
        // Waits 0.7 s before the explanation pop-up. In the intercept sequence this is the first
        // step after WORMHOLE_INIT.
        yield return new WaitForSeconds(0.7f);
        var tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(string.Empty);
        tempScript.setTextMessage(StringTable.getString(31));
        tempScript.setTutorialPic(Util.getTextureByName("ttr_pic_07wormhole"));
        tempScript.setTheCallback(onTutorialStepFinish);
        yield return null;
    }

    IEnumerator WORMHOLE_02a()
    {
        // Re-enables every tile collider that launchTutorialSteps turned off, so the board is
        // playable while this step waits to be advanced from elsewhere; WORMHOLE_03a and 03b do
        // the same.
        m_boardSystem.turnAllTilesCollider(true);
        yield return null;
    }

    IEnumerator WORMHOLE_03()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(32));
        tempScript.setTheCallback(onTutorialStepFinish);
        yield return null;
    }

    IEnumerator WORMHOLE_03a()
    {
        m_boardSystem.turnAllTilesCollider(true);

        yield return null;
    }

    IEnumerator WORMHOLE_03b()
    {
        m_boardSystem.turnAllTilesCollider(true);
        yield return null;
    }

    IEnumerator WORMHOLE_04()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(27));
        tempScript.setTheCallback(onTutorialStepFinish);
        yield return null;
    }

    /// <summary>
    /// Flagging the warp tutorial as done stops incrementMoveCheckWormholeTutorial and
    /// buyWormholeCheckTutorial from queuing it again.
    /// </summary>
    IEnumerator WORMHOLE_END()
    {
        m_boardSystem.onTutorialFinish();
        PlayerSystem.getInstance().getSetting().setWarpTutorialDone();
        PlayerSystem.getInstance().saveTutorial();
        onTutorialStepFinish();
        yield return null;
    }

    /*
     * Single pop tutorial
     * */
    IEnumerator BLANK_INIT_TUTORIAL()
    {
        // If no pop-up is stacked and the board accepts input, it advances at once. Otherwise it
        // yields one frame and ends without advancing, and it stays the current step until
        // something calls onTutorialStepFinish or relaunches it.
        if(PopUpManager.getInstance().hasPopStack() || !BaseBoardSystem.isAvailableForInput)
        {
            yield return null;
        }
        else
        {
            onTutorialStepFinish();
        }
    }

    IEnumerator SHOW_1STGAME_ENERGY_TUTORIAL()
    {
        yield return new WaitForSeconds(0.5f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(28));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(m_uiPanel.getEnergyLocation(), 270.0f);

        // The done flag is saved when the pop-up opens, not when it is dismissed, so leaving the
        // game during the pop-up does not bring it back; the second energy step does the same.
        PlayerSystem.getInstance().getSetting().setEnergy1TutorialDone();
        PlayerSystem.getInstance().saveTutorial();
    }

    IEnumerator SHOW_2NDGAME_ENERGY_TUTORIAL()
    {
        yield return new WaitForSeconds(0.5f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(35));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(m_uiPanel.getEnergyLocation(), 270.0f);

        PlayerSystem.getInstance().getSetting().setEnergy2TutorialDone();
        PlayerSystem.getInstance().saveTutorial();
    }

    IEnumerator SHOW_WORMHOLE_FILLED_TUTORIAL()
    {
        yield return new WaitForSeconds(0.5f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(36));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(m_uiPanel.getWarpButtonPosition(), 180.0f);

        // Same open-time save as the energy steps, so checkWormholeFilledTutorial stops queuing
        // this step from here on.
        PlayerSystem.getInstance().getSetting().setWarpFillTutorialDone();
        PlayerSystem.getInstance().saveTutorial();
    }

    IEnumerator NAUGHTY_BOTS_01()
    {
        yield return new WaitForSeconds(0.5f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(15));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(Util.getTilePosAt(m_tutorialPos, 90.0f), 180.0f);

        Vector3 tempPos = tempScript.gameObject.transform.position;
        LogUtil.Log("Tutorial Pos: " + m_tutorialPos.x + "," + m_tutorialPos.y);
        // A bot row above 2 puts the pop-up at y 95, otherwise at -95: a bot at (3,4) gives 95 and
        // a bot at (3,1) gives -95.
        if (m_tutorialPos.y > 2)
        {
            tempPos.y = 95.0f;
        }
        else
        {
            tempPos.y = -95.0f;
        }
        tempScript.setPos(tempPos);
        yield return null;
    }

    IEnumerator NAUGHTY_BOTS_02()
    {
        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(string.Empty);
        tempScript.setTextMessage(StringTable.getString(34));
        tempScript.setTutorialPic(Util.getTextureByName("ttr_pic_03bot"));
        tempScript.setTheCallback(onTutorialStepFinish);

        //Make the pop Up centered at board.
        Vector3 popUpPos = tempScript.gameObject.transform.position;
        popUpPos.y = -15;
        tempScript.setPos(popUpPos);

        setArrowPointer(m_uiPanel.getItemButtonLocation(ItemID.FORK), 180.0f);
        // The naughty-bots flag is saved at the second step, so checkNaughtyBotsTutorial keeps
        // returning true until this pop-up opens.
        PlayerSystem.getInstance().getSetting().setNaughtyBotsTutorialDone();
        PlayerSystem.getInstance().saveTutorial();
        yield return null;
    }

    /**
     * Power up Item Intro
     * **/
    IEnumerator SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_INIT()
    {
        // Re-initialises the panel before the intro pop-ups, then advances straight away.
        m_uiPanel.init();
        onTutorialStepFinish();
        yield return null;
    }

    IEnumerator SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_01()
    {
        yield return new WaitForSeconds(0.5f);

        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(StringTable.getString(119));
        tempScript.setTextMessage(StringTable.getString(120));
        tempScript.setTutorialPic(Util.getTextureByName("ttr_pic_08reward"));
        tempScript.setTheCallback(onTutorialStepFinish);
    }

    IEnumerator SHOW_2NDGAME_POWERUP_INTRO_TUTORIAL_02()
    {
        DropSystem tempDropSystem = GameObject.Find("DropSystem").GetComponent<DropSystem>();
        tempDropSystem.resetDropList();
        // Switches the drops back to the first-time list before the pop-up opens.
        tempDropSystem.addFirstTimeDropList();

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(123));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(m_uiPanel.getSettingButtonPosition(), 180.0f);

        PlayerSystem.getInstance().getSetting().setPowerUpIntroTutorialDone();
        PlayerSystem.getInstance().saveTutorial();
        yield return null;
    }

    /// <summary>
    /// Text for the four item types that have an intro; any other ID gets a placeholder text.
    /// </summary>
    string getPowerItemIntroductionStringById(ItemID _id)
    {
        switch (_id)
        {
            case ItemID.SHUFFLE:
                return StringTable.getString(121);
            case ItemID.K_BUG:
                return StringTable.getString(22);
            case ItemID.G_PLANT:
                return StringTable.getString(24);
            case ItemID.CONVERTER:
                return StringTable.getString(26);
        }

        // getPowerItemIntroductionPic uses the same switch and falls back to the plant picture for
        // any other ID.
        return "this shouldn't happens!";
    }

    string getPowerItemIntroductionPic(ItemID _id)
    {
        switch (_id)
        {
            case ItemID.SHUFFLE:
                return "ttr_pic_10shockwave";
            case ItemID.K_BUG:
                return "ttr_pic_04killer";
            case ItemID.G_PLANT:
                return "ttr_pic_05foster";
            case ItemID.CONVERTER:
                return "ttr_pic_06convert";
        }

        return "ttr_pic_02plant";
    }

    IEnumerator INTRODUCE_POWERITEM_TUTORIAL()
    {
        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(PlayerSystem.getInstance().getInventory().getItemName(m_introductionItemID));
        tempScript.setTextMessage(getPowerItemIntroductionStringById(m_introductionItemID));
        tempScript.setTutorialPic(Util.getTextureByName(getPowerItemIntroductionPic(m_introductionItemID)));
        tempScript.setTheCallback(onTutorialStepFinish);
        yield return null;
    }

    IEnumerator INTRODUCE_POWERITEM_TUTORIAL_END()
    {
        // Replays the click on the introduced item's panel button, then clears the ID before
        // advancing, so the ID is still valid while onUiPanelItemClick runs.
        m_uiPanel.onUiPanelItemClick(m_introductionItemID);
        m_introductionItemID = ItemID.NONE;

        onTutorialStepFinish();
        yield return null;
    }


    IEnumerator FIRST_TIME_POWERUP_TUTORIAL_01()
    {
        yield return new WaitForSeconds(0.3f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(122));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(m_uiPanel.getEnergyLocation(), 270.0f);

        PlayerSystem.getInstance().getSetting().setPowerUpUsed1TutorialDone();
        PlayerSystem.getInstance().saveTutorial();
        yield return null;
    }
    
    IEnumerator SECOND_TIME_POWERUP_TUTORIAL_01()
    {
        yield return new WaitForSeconds(0.3f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(124));
        tempScript.setTheCallback(onTutorialStepFinish);

        setArrowPointer(m_uiPanel.getGoldButtonClickPosition(), 180.0f);
        yield return null;
    }

    IEnumerator SECOND_TIME_POWERUP_TUTORIAL_02()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(125));
        tempScript.setTheCallback(onTutorialStepFinish);

        PlayerSystem.getInstance().getSetting().setPowerUpUsed2TutorialDone();
        PlayerSystem.getInstance().saveTutorial();
        yield return null;
    }

    /*
     * Fast Pace Popups
     * */
    IEnumerator FP_ACTIVATED_TUTORIAL_01()
    {
        PopUpTutorialBigPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
        tempScript.setTitle(StringTable.getString(168));
        tempScript.setTextMessage(StringTable.getString(177));
        tempScript.setTheCallback(onTutorialStepFinish);

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.LEVEL_UP2);

        // Grants 5 FP_EXENTRY along with the announcement, and records the run through
        // saveFPTutorial, the save used by the fast-paced steps.
        PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.FP_EXENTRY, 5);

        PlayerSystem.getInstance().getSetting().setFPActivatedRun();
        PlayerSystem.getInstance().saveFPTutorial();
        yield return null;
    }

    IEnumerator FP_INTRO_TUTORIAL_01()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(string.Empty);
        tempScript.setTheCallback(onTutorialStepFinish);
        tempScript.changeTutorialBgPic(Util.getTextureByName("blitz_tutorial_01"));
        tempScript.rePositionContinueButton();
        yield return null;
    }

    IEnumerator FP_INTRO_TUTORIAL_02()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(string.Empty);
        tempScript.setTheCallback(onTutorialStepFinish);
        tempScript.changeTutorialBgPic(Util.getTextureByName("blitz_tutorial_02"));
        tempScript.rePositionContinueButton();
        yield return null;
    }

    IEnumerator FP_INTRO_TUTORIAL_03()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(string.Empty);
        tempScript.setTheCallback(onTutorialStepFinish);
        tempScript.changeTutorialBgPic(Util.getTextureByName("blitz_tutorial_03"));
        tempScript.destroyContinueButton();
        var tempPos = tempScript.gameObject.transform.position;
        tempPos.y = 113.9147f;
        tempPos.x = -1.959556f;
        tempScript.setPos(tempPos);

        // With the continue button gone, a ButtonBasic added to the pop-up manager's mask makes a
        // click on the mask send onTutorialContinueClick to this pop-up; FP_INTRO_TUTORIAL_END
        // removes that component.
        var tempButton = PopUpManager.getInstance().m_mask.AddComponent<ButtonBasic>();
        tempButton.setButtonNoMouseOver();
        tempButton.messagee = tempScript.gameObject;
        tempButton.message = GlobalDefination.ControllerAction.onTutorialContinueClick;
        yield return null;
    }

    IEnumerator FP_INTRO_TUTORIAL_END()
    {
        // Destroy is deferred to the end of the frame, unlike the DestroyImmediate calls
        // elsewhere, and removes only the added ButtonBasic, not the mask.
        Destroy(PopUpManager.getInstance().m_mask.GetComponent<ButtonBasic>());
        FastPaceBackEnd.Instance.startTheGameFromTutorial();
        PlayerSystem.getInstance().getSetting().setFPIntroRun();
        PlayerSystem.getInstance().saveFPTutorial();
        onTutorialStepFinish();
        yield return null;
    }

    IEnumerator FP_POWERUP_AVAILABLE_TUTORIAL_01()
    {
        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(StringTable.getString(169));
        tempScript.setTheCallback(onTutorialStepFinish);

        Vector3 tempPos = tempScript.gameObject.transform.position;
        tempPos.y = -60.0f;
        tempScript.setPos(tempPos);

        // The arrow uses a fixed position rather than one read from the panel, so this step works
        // without a panel reference.
        setArrowPointer(new Vector3(85.0f, -168.0f, 45.0f), 180.0f);

        yield return null;
    }

    IEnumerator FP_POWERUP_AVAILABLE_TUTORIAL_END()
    {
        FastPaceBackEnd.Instance.startTheGameFromTutorial();
        PlayerSystem.getInstance().getSetting().setFPPowerUpsIntroRun();
        PlayerSystem.getInstance().saveFPTutorial();
        onTutorialStepFinish();
        yield return null;
    }

    /*
     * Magnet O wormhole popup tutorial
     * */
    IEnumerator MAGNETO_POWERUP_INTRO_01()
    {
        yield return new WaitForSeconds(0.5f);

        PopUpTutorialSmallPrompt tempScript = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_SMALL_POP,
            GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialSmallPrompt;
        tempScript.setTextMessage(string.Empty);
        tempScript.setTheCallback(onTutorialStepFinish);
        tempScript.changeTutorialBgPic(Util.getTextureByName("corewormhole_tutorial"));
        tempScript.rePositionContinueButton();
        yield return null;
    }

    IEnumerator MAGNETO_POWERUP_INTRO_END()
    {
        // Unlike the other end steps, this one does not call onTutorialStepFinish, so the queue
        // stays on it and TUTORIAL_END is not set from here.
        m_boardSystem.onTutorialFinish();

        PlayerSystem.getInstance().getSetting().setMagnetTutorialRun();
        PlayerSystem.getInstance().saveFPTutorial();
        yield return null;
    }
}

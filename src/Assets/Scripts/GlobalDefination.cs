/*
 * Shared enums and callback delegates used across scenes: scene ids that follow the build order,
 * pop-up prefab names and how pop-ups are queued and shown, button handler names, the board's turn
 * states, and smaller tile, move, shop and item choices.
 */
namespace GlobalDefination
{
	public delegate void onVoidFunction();
	public delegate void onBoolFunction(bool _yes);
	public delegate void onVoidActionFunction(bool _success, string _error);

	// order = build index
	public enum Scene
	{
		SPLASH_SCREEN,
		MAIN_MENU,
		IN_GAME,
		BEGIN_GAME,
		ALIENS_COLLECTION,
		FASTPACE_SELECTION,
		FASTPACE_MODE,
		/// <summary>
		/// NIL is the same value as NONE, and both come after every scene, so a new scene must be
		/// added before them to keep the build-index order.
		/// </summary>
		NONE,
		NIL = NONE,
	}

	// names are the prefab names under Prefab/PopUp/
	public enum PopType
	{
		/// <summary>
		/// The name is the only link to the prefab under Prefab/PopUp/, so renaming a value means
		/// renaming its prefab too.
		/// </summary>
		POP_CONFIRMATION,
		POP_INFORMATION,
		POP_NOT_ENOUGH_CONFIRMATION,
		POP_BUYWARP_CONFIRMATION,
		POP_CREDIT,
		POP_ENDGAME,
		POP_FREEGOLD,
		POP_GPLAY_SETTING,
		POP_HELP,
		POP_HIGHSCORE,
		POP_MAX_ALIEN_REWARD,
		POP_OPTION,
		POP_SHOP,
		POP_MENU_STORE,
		POP_FASTPACE_SHOP,
		POP_SHOP_NOT_ENOUGH_GOLD,
		POP_SHOP_NOT_ENOUGH_SPARK,
		POP_TUTORIAL_BIG_POP,
		POP_TUTORIAL_SMALL_POP,
		POP_LEVEL_UP,
		POP_BOOST_INFO,
	}

	public enum PopInsertType
	{
		QUEUE,
		IMMEDIATELY,
		/// <summary>
		/// IMMEDIATE is an alias of IMMEDIATELY, so a switch may name only one of them, because
		/// both labels would be the same constant.
		/// </summary>
		IMMEDIATE = IMMEDIATELY,
		RIGHT_AFTER_THIS,
	}

	public enum PopUpMethod
	{
		DIRECT,
		FADE,
		MOVE,
	}

	// names of the handlers a button reaches with SendMessage
	public enum ControllerAction
	{
		/// <summary>
		/// NONE = 0 keeps the default value of an unset field apart from every real handler name.
		/// </summary>
		NONE = 0,
		// main menu
		onMainMenuClickPlay,
		onMainMenuClickFastPace,
		onMainMenuClickBack,
		onMainMenuGPlayClick,
		onMainMenuClickHelp,
		onMainMenuStoreClick,
		onMainMenuClickAliensCollection,
		changeToBeginGame,
		openOptionPop,
		toggleDebugConsole,
		// pop-ups
		closeThePop,
		onConfirmationYes,
		onConfirmationNo,
		onHelpClickOk,
		onHighScoreHiveClick,
		onHighScoreFPClick,
		onGPlayButton,
		onOptToggleSound,
		onOptToggleMusic,
		onOptRestart,
		onOptAliensCollection,
		onOptAchievement,
		onOptLeaderboard,
		onOptHighScore,
		onOptHelp,
		onOptCredit,
		onOptRestore,
		onOptHome,
		onOptQuitGame,
		onOptResumeGame,
		onFreeGoldFacebookClick,
		onFreeGoldTwitterClick,
		onFreeGoldYoutubeClick,
		onFreeGoldTapjoyClick,
		onEndGameShareButtonClick,
		onEndGamePlayButtonClick,
		onEndGameViewMyHiveClick,
		onViewMyHiveClickAnywhere,
		onEndGameClickGoldBooster,
		onShopTabItemClick,
		onShopTabGoldClick,
		onShopItemEntryClick,
		onShopCoreWormholeInfoClick,
		onTutorialClickItemTab,
		onTutorialCloseShop,
		onTutorialContinueClick,
		onUploadingCancel,
		// blitz selection and play
		onlvlClickPowerSelections,
		onlvlClickSelectedPower,
		onlvlSelectBuyGold,
		onlvlSelectPlayGame,
		onlvlSelectBack,
		onFastPaceClickBuyTicket,
		onFastPacePause,
		onFastPaceActivePower,
		// hive play
		onUiPanelItemClick,
		onUiPanelWarpClick,
		onUiPanelGoldClick,
		// aliens collection, hive begin game
		onAliensCollectionClick,
		onAliensCollectionBack,
		onBeginGameSlotClick,
		onBeginGameBoostClick,
		onBeginGameRoll,
	}

	public enum BoardStatus
	{
		ERROR_INPUT,
		WAITING_FOR_INPUT,
		TILE_INHAND_MOVING,
		ITEM_INHAND_MOVING,
		MAGNET_TARGETTING,
		TILE_MOVING_ITSELF,
		TILES_FALLING,
		CHECK_BREAK_STONE,
		STONE_BREAKING,
		CHECK_COMBINATION,
		COMBINING,
		REACH_TOP_TILE_PRE_ACTION,
		REACH_TOP_TILE_ACTION,
		GENERATE_NEW_TILES,
		TILES_SHUFFLING,
		POWERUP_EFFECTS,
		SAVE_GAME,
		CHECK_END_GAME,
		END_GAME_PRE,
		END_GAME,
	}

	public enum TileDataStatus
	{
		NONE,
		CHECK,
		FOUND_MATCH,
		BUG_CHECK,
		FREEZE,
	}

	public enum TileMoveOrientation
	{
		NONE,
		HORIZONTAL,
		VERTICAL,
	}

	public enum MoveType
	{
		DEFAULT,
		TILE_FALLING,
	}

	public enum Direction
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
		DOWN,
	}

	// saved by number: keep the order
	public enum AchievementType
	{
		HIVE_LEVEL,
		COMBO,
		RISE_2_LEVEL,
		USE_ITEM,
		WORMHOLE_USED,
		EVOLVE,
		GAMECOUNT,
		COLLECT_GOLD,
		ENERGY_USED,
		GAME_SCORE,
		KILL_BOT,
		ALIEN_SPECIES,
		FP_EVOLVE,
		FP_EVOLVE_SAME,
		FP_GAMECOUNT,
		FP_GAMETIME,
		/// <summary>
		/// Add new kinds after FP_GAMESCORE; inserting one earlier shifts the saved numbers of
		/// every later kind.
		/// </summary>
		FP_GAMESCORE,
	}

	// NONE first: PopUpShop starts with no tab shown
	public enum ShopTabType
	{
		NONE,
		ITEM,
		GOLD,
	}

	public enum FloatingType
	{
		ENERGY,
		GOLD,
		FP_TICKET,
		SCORE,
	}

	// IUT_USE: in-game item button (drag to use); IUT_BUY: shop button
	public enum ItemUseType
	{
		IUT_USE,
		IUT_BUY,
	}
}

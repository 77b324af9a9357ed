/*
 * Keeps one player's long-term progress: achievement counters and how many times each of 24
 * top-tier evolved aliens has been produced, and it uses that progress to pick which alien to
 * evolve next. init builds the default tables first, then overlays whatever was saved under the
 * player's "_hMD" key, so any saved entry that matches no table row is dropped. Save data is
 * written in format version 3, as pipe-separated text where each half carries its own MD5 hash.
 * Saves in formats 0 to 2 are read once, converted and written back as version 3. Every change to
 * a counter or achievement goes through Save right away, and the candidate lists used by
 * getNextEvolveAlien are rebuilt whenever an alien counter changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerMetaData {
	/// <summary>
	/// Number of alien batches; it sizes m_listOfMaxChoices, so every m_batch value in
	/// m_maxAlienList must be below it or initListOfChoices indexes out of range.
	/// </summary>
	const int SUPREME_BATCH = 2;
	
	/// <summary>
	/// Format of the loaded data; once init or reset has run it is always 3, because that is the
	/// only format getMetaDataString writes.
	/// </summary>
	protected int m_version;
	
	/// <summary>
	/// Default achievement rows, found by the pair (type, second type); saved data only updates
	/// rows already here and never adds new ones.
	/// </summary>
	protected List<achievementEntry> m_achievementList;
	/// <summary>
	/// One row per top-tier alien holding its evolve count; updated by copying the row out,
	/// changing it and writing it back at the same index.
	/// </summary>
	protected List<maxAlienEvolutionStruct> m_maxAlienList;
	
	/// <summary>
	/// Per-batch lists of aliens whose counter is still 0, indexed by m_batch; rebuilt by
	/// initListOfChoices.
	/// </summary>
	protected List< List<SupremeScript.SUPREME_TYPE>> m_listOfMaxChoices;
	/// <summary>
	/// Aliens produced fewer than 9 times, used once every batch list is empty.
	/// </summary>
	protected List<SupremeScript.SUPREME_TYPE> m_listOfMaxChoices2;
	
	
	public PlayerMetaData(){
		
	}
	
	/// <summary>
	/// Must run before any other member, since the lists it builds are dereferenced everywhere
	/// else; the defaults are created before parsing so the parsers have rows to match against.
	/// </summary>
	public void init(){
		initAchievementData();
		initMaxAlienList();
		
		// Empty string is the fallback, so a player with no saved data takes the reset path below.
		string _data = PlayerSaveSystem.getInstance().getStringData(PlayerSystem.CurrentPlayer + "_hMD", string.Empty);
		LogUtil.Log("Load Meta Data: " + _data);
		
		// Layout by version: 0 and 1 are "v|payload|hash", 2 is "v|payload", and 3 is
		// "v|aliens|aliensHash|achievements|achievementsHash".
		if (_data != string.Empty) {
			string[] _dataComponent = _data.Split('|');
			
			// The first field selects the parser; any version other than 0 to 3 falls to the
			// default branch and wipes the data.
			m_version = int.Parse(_dataComponent[0]);
			
			switch (m_version) {
				case 0:
					// The legacy payload is accepted only if its MD5 matches the stored hash;
					// otherwise everything is reset to defaults.
					if (Util.verifyMd5Hash(_dataComponent[1], _dataComponent[2])) {
						if (!processMetaData_0(_dataComponent[1])) {
							this.reset();
						}
						else {
							// After a legacy load succeeds the data is upgraded: the version
							// becomes 3, every achievement is marked unreported, and Save rewrites
							// it in the current format so this branch runs only once.
							m_version = 3;
							
							// As global hasn't setup yet, set all the achievement to isReported=false
							setAllAchievementToNotSent();
							Save();
							
						}
					}
					else {
						Debug.LogError("Player Meta Data founded changed! Meta Data Version: " + m_version);
						this.reset();
					}
					break;
					
				// Same flow as version 0, using the version 1 parser.
				case 1:
					if (Util.verifyMd5Hash(_dataComponent[1], _dataComponent[2])) {
						if (!processMetaData_1(_dataComponent[1])) {
							this.reset();
						}
						else {
							m_version = 3;
							
							// As global hasn't setup yet, set all the achievement to isReported=false
							setAllAchievementToNotSent();
							Save();
						}
					}
					else {
						Debug.LogError("Player Meta Data founded changed! Meta Data Version: " + m_version);
						this.reset();
					}
					break;
					
				// Version 2 has no hash field, so the payload goes straight to the parser; a false
				// result resets everything.
				case 2:
					if (!processMetaData_2(_dataComponent[1])) {
						this.reset();
					}
					else {
						m_version = 3;
						
						// As global hasn't setup yet, set all the achievement to isReported=false
						setAllAchievementToNotSent();
						Save();
					}
					break;
					
				case 3:
					// A current-format save needs at least five fields (version, two strings and
					// two hashes); anything shorter is treated as corrupt and reset.
					if( _dataComponent.Length <= 4 ) {
						this.reset();
						break;
					}
					
					// This path does no upgrade and no Save, because the data is already in the
					// current format.
					processMetaData(_dataComponent[1], _dataComponent[2], _dataComponent[3], _dataComponent[4]);
					break;
									
				default:
					this.reset();
					break;
			}
		}
		else {
			// reset all the data
			this.reset();
		}
		
		// Runs on every path, including after a reset, so the choice lists always reflect the
		// loaded or default counters.
		initListOfChoices();
	}
	
	/// <summary>
	/// Writes the whole state under the current player's key; callers invoke it after each change
	/// instead of batching.
	/// </summary>
	public void Save() {
		string _data = getMetaDataString();
		PlayerSaveSystem.getInstance().setStringData(PlayerSystem.CurrentPlayer  + "_hMD", _data);
	}
	
	/// <summary>
	/// Sorts aliens into candidate pools. Batch lists hold aliens with counter 0 grouped by batch,
	/// and the second list holds any alien with counter below 9. For example, ALIEN_EVOLVE_13 with
	/// counter 0 and batch 1 lands in m_listOfMaxChoices[1] and also in m_listOfMaxChoices2.
	/// </summary>
	protected void initListOfChoices(){
		m_listOfMaxChoices = new List< List <SupremeScript.SUPREME_TYPE> > ();
		// One empty list per batch is created first, so a batch with no undiscovered aliens still
		// has a list whose Count is 0.
		for (int i=0;i<SUPREME_BATCH;i++){
			
			List <SupremeScript.SUPREME_TYPE> _list = new List<SupremeScript.SUPREME_TYPE> ();
			m_listOfMaxChoices.Add(_list);
			
		}
		
		// List order is kept, so each batch list follows the declaration order in
		// initMaxAlienList.
		for (int i=0;i<m_maxAlienList.Count;i++){
			if(m_maxAlienList[i].m_counter == 0){
				m_listOfMaxChoices[m_maxAlienList[i].m_batch].Add(m_maxAlienList[i].m_alienType);
			}
		}
		
		
		m_listOfMaxChoices2 = new List<SupremeScript.SUPREME_TYPE> ();
		for (int i=0;i<m_maxAlienList.Count;i++){
			if(m_maxAlienList[i].m_counter < 9){
				m_listOfMaxChoices2.Add(m_maxAlienList[i].m_alienType);
			}
		}
		
	}
	
	
	
	/// <summary>
	/// Rebuilds every achievement row with zero progress. The second argument is a sub-key matched
	/// exactly by findAchievementIndex. The third lists comma-separated "identifier:threshold"
	/// pairs. Each (type, second type) pair appears once, so a lookup always finds one row. Row
	/// order is the order written by getMetaDataString.
	/// </summary>
	protected void initAchievementData() {
		m_achievementList = new List<achievementEntry>();
		// Thresholds here climb 4, 6, 8, 10; the identifiers are opaque strings passed to
		// setAchievementFromData and used as written.
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.HIVE_LEVEL, string.Empty, "CgkIj8K7itoBEAIQAg:4,CgkIj8K7itoBEAIQAw:6,CgkIj8K7itoBEAIQBA:8,CgkIj8K7itoBEAIQBQ:10", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.COMBO, string.Empty, "CgkIj8K7itoBEAIQBg:5,CgkIj8K7itoBEAIQBw:10,CgkIj8K7itoBEAIQCA:15", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.RISE_2_LEVEL, string.Empty, "CgkIj8K7itoBEAIQCQ:1", false));
		// "ONEGAME" is a plain sub-key string, so callers must pass the same literal to reach this
		// row rather than the same type with another sub-key.
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, "ONEGAME", "CgkIj8K7itoBEAIQCg:50", false));
		// The sub-key is the enum member's name, so callers must pass Enum.GetName of the same
		// ItemID value to reach this row.
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, Enum.GetName(typeof(ItemID), ItemID.SHUFFLE), "CgkIj8K7itoBEAIQCw:50,CgkIj8K7itoBEAIQDA:200,CgkIj8K7itoBEAIQDQ:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, Enum.GetName(typeof(ItemID), ItemID.K_BUG), "CgkIj8K7itoBEAIQDw:50,CgkIj8K7itoBEAIQEA:200,CgkIj8K7itoBEAIQEQ:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, Enum.GetName(typeof(ItemID), ItemID.G_PLANT), "CgkIj8K7itoBEAIQEg:50,CgkIj8K7itoBEAIQEw:200,CgkIj8K7itoBEAIQFA:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, Enum.GetName(typeof(ItemID), ItemID.CONVERTER), "CgkIj8K7itoBEAIQFQ:50,CgkIj8K7itoBEAIQFg:200,CgkIj8K7itoBEAIQFw:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, Enum.GetName(typeof(ItemID), ItemID.FRUIT), "CgkIj8K7itoBEAIQGQ:50,CgkIj8K7itoBEAIQGg:200,CgkIj8K7itoBEAIQGw:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.USE_ITEM, Enum.GetName(typeof(ItemID), ItemID.FORK), "CgkIj8K7itoBEAIQHA:50,CgkIj8K7itoBEAIQHQ:200,CgkIj8K7itoBEAIQHg:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.WORMHOLE_USED, "ONEGAME", "CgkIj8K7itoBEAIQHw:30", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.WORMHOLE_USED, string.Empty, "CgkIj8K7itoBEAIQIA:50,CgkIj8K7itoBEAIQIQ:200,CgkIj8K7itoBEAIQIg:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.ALIEN_04), "CgkIj8K7itoBEAIQIw:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.ALIEN_07), "CgkIj8K7itoBEAIQJA:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.FRUIT_05), "CgkIj8K7itoBEAIQJQ:1,CgkIj8K7itoBEAIQJg:30,CgkIj8K7itoBEAIQJw:100,CgkIj8K7itoBEAIQKA:300", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.COMBINED_FREEZEDBUG), "CgkIj8K7itoBEAIQKQ:1,CgkIj8K7itoBEAIQKg:30,CgkIj8K7itoBEAIQKw:100,CgkIj8K7itoBEAIQLA:300", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_1), "CgkIj8K7itoBEAIQLQ:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_2), "CgkIj8K7itoBEAIQLg:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_3), "CgkIj8K7itoBEAIQLw:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_4), "CgkIj8K7itoBEAIQMA:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_5), "CgkIj8K7itoBEAIQMQ:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_6), "CgkIj8K7itoBEAIQMg:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_7), "CgkIj8K7itoBEAIQMw:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_8), "CgkIj8K7itoBEAIQNA:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_9), "CgkIj8K7itoBEAIQNQ:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_10), "CgkIj8K7itoBEAIQNg:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_11), "CgkIj8K7itoBEAIQNw:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.EVOLVE, Enum.GetName(typeof(SupremeScript.SUPREME_TYPE), SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_12), "CgkIj8K7itoBEAIQOA:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.GAMECOUNT, string.Empty, "CgkIj8K7itoBEAIQOQ:30,CgkIj8K7itoBEAIQOg:150,CgkIj8K7itoBEAIQOw:500", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, "CgkIj8K7itoBEAIQPA:50000,CgkIj8K7itoBEAIQPQ:500000,CgkIj8K7itoBEAIQPg:1000000", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.ENERGY_USED, "ONEGAME", "CgkIj8K7itoBEAIQPw:500,CgkIj8K7itoBEAIQQA:1000,CgkIj8K7itoBEAIQQQ:2000", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.GAME_SCORE, "ONEGAME", "CgkIj8K7itoBEAIQQg:50000,CgkIj8K7itoBEAIQQw:100000,CgkIj8K7itoBEAIQRA:250000", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.KILL_BOT, string.Empty, "CgkIj8K7itoBEAIQRQ:100,CgkIj8K7itoBEAIQRg:500,CgkIj8K7itoBEAIQRw:1000", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.ALIEN_SPECIES, string.Empty, "CgkIj8K7itoBEAIQSA:12", true));
		
		// FP_EVOLVE rows share cell-type sub-keys with EVOLVE rows but are separate entries,
		// because the lookup matches on type and sub-key together.
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.FP_EVOLVE, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.FRUIT_05), "CgkIj8K7itoBEAIQSQ:1,CgkIj8K7itoBEAIQSg:3", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.FP_EVOLVE, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.ALIEN_08), "CgkIj8K7itoBEAIQSw:1,CgkIj8K7itoBEAIQTA:3,CgkIj8K7itoBEAIQTQ:5", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.FP_EVOLVE_SAME, Enum.GetName(typeof(TileScript.CELL_TYPE), TileScript.CELL_TYPE.ALIEN_08), "CgkIj8K7itoBEAIQTg:1", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.FP_GAMECOUNT, string.Empty, "CgkIj8K7itoBEAIQTw:500,CgkIj8K7itoBEAIQUA:3000,CgkIj8K7itoBEAIQUQ:10000", true));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.FP_GAMETIME, string.Empty, "CgkIj8K7itoBEAIQUg:120,CgkIj8K7itoBEAIQUw:180,CgkIj8K7itoBEAIQVA:300", false));
		m_achievementList.Add( new achievementEntry(GlobalDefination.AchievementType.FP_GAMESCORE, string.Empty, "CgkIj8K7itoBEAIQVQ:1000000,CgkIj8K7itoBEAIQVg:10000000", false));
		
	}
	
	/// <summary>
	/// Creates the 24 alien rows with their name and description taken from the string table.
	/// Counters start at the field default, and only the last twelve set m_batch to 1. Called by
	/// init and by resetAlienStruct.
	/// </summary>
	protected void initMaxAlienList(){
		
		m_maxAlienList = new List<maxAlienEvolutionStruct>();
		
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_1, m_name = StringTable.getString(90), m_description = StringTable.getString(91)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_2, m_name = StringTable.getString(92), m_description = StringTable.getString(93)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_3, m_name = StringTable.getString(94), m_description = StringTable.getString(95)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_4, m_name = StringTable.getString(96), m_description = StringTable.getString(97)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_5, m_name = StringTable.getString(98), m_description = StringTable.getString(99)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_6, m_name = StringTable.getString(100), m_description = StringTable.getString(101)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_7, m_name = StringTable.getString(102), m_description = StringTable.getString(103)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_8, m_name = StringTable.getString(104), m_description = StringTable.getString(105)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_9, m_name = StringTable.getString(106), m_description = StringTable.getString(107)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_10, m_name = StringTable.getString(108), m_description = StringTable.getString(109)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_11, m_name = StringTable.getString(110), m_description = StringTable.getString(111)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_12, m_name = StringTable.getString(112), m_description = StringTable.getString(113)});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_13, m_name = StringTable.getString(179), m_description = StringTable.getString(180), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_14, m_name = StringTable.getString(181), m_description = StringTable.getString(182), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_15, m_name = StringTable.getString(183), m_description = StringTable.getString(184), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_16, m_name = StringTable.getString(185), m_description = StringTable.getString(186), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_17, m_name = StringTable.getString(187), m_description = StringTable.getString(188), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_18, m_name = StringTable.getString(189), m_description = StringTable.getString(190), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_19, m_name = StringTable.getString(191), m_description = StringTable.getString(192), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_20, m_name = StringTable.getString(193), m_description = StringTable.getString(194), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_21, m_name = StringTable.getString(195), m_description = StringTable.getString(196), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_22, m_name = StringTable.getString(197), m_description = StringTable.getString(198), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_23, m_name = StringTable.getString(199), m_description = StringTable.getString(200), m_batch = 1});
		m_maxAlienList.Add(new maxAlienEvolutionStruct(){m_alienType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_24, m_name = StringTable.getString(201), m_description = StringTable.getString(202), m_batch = 1});
		
	}
	
	
	
	/// <summary>
	/// Reads version 3 data: first the alien counters as "type:count" pairs, then the achievement
	/// entries. Each entry is parsed inside its own try, so one malformed entry is logged and
	/// skipped while the rest still load. Rows not named in the save keep their defaults.
	/// </summary>
	protected void processMetaData(string _alienStructStr, string _alienHash, string _achieveStr, string _achieveHash) {
		// Each half has its own hash; if either one fails, the whole state is reset and saved, so
		// partly tampered data is never loaded.
		if (!Util.verifyMd5Hash(_alienStructStr, _alienHash) || !Util.verifyMd5Hash(_achieveStr, _achieveHash)) {
			Debug.LogError("Player Meta Data founded changed! Meta Data Version: " + m_version);
			this.reset();
			return;
		}
		
		// Deal with MAX alien data first
		string[] _maxComponent = _alienStructStr.Split (',');
		for (int i=0; i< _maxComponent.Length; i++) {
			
			try{
				string[] _maxEvolveStr = _maxComponent[i].ToString().Split(':');
				
				// The alien type is stored as its integer enum value; for example, "7:2" looks up
				// the row whose type value is 7 and sets its counter to 2. An unknown value gives
				// -1 and is ignored.
				int _maxIndex = findEvolveAlienIndex((SupremeScript.SUPREME_TYPE) int.Parse(_maxEvolveStr[0]));
				
				if (_maxIndex != -1) {
					maxAlienEvolutionStruct _maxEvolveStruct = m_maxAlienList[_maxIndex];
					_maxEvolveStruct.m_counter = int.Parse (_maxEvolveStr[1]);
					m_maxAlienList[_maxIndex] = _maxEvolveStruct;
				}
				
			}catch{
				// Reached on a missing ':' or a non-numeric part; only this entry is lost.
				Debug.LogError("Error in Alien Struct: " + _maxComponent[i]);
			}
		}
		

		// Deal with Achievement second
		string[] _carr = _achieveStr.Split(',');
		
		for (int i=0; i<_carr.Length; i++) {
			
			// Entries split on '-' into numeric type, sub-key, integer counter and a fourth field;
			// for example, "3-ONEGAME-40-x" gives type 3, sub-key ONEGAME, counter 40 and field x
			// passed on.
			string[] _achieveString = _carr[i].ToString ().Split ('-');
			
			try {				
				// Parse failures and entries with fewer than four parts throw into the catch
				// below, which logs and skips that entry.
				GlobalDefination.AchievementType _achvType = (GlobalDefination.AchievementType) int.Parse(_achieveString[0]);
				
				// Search the index to get the actual data
				int _achvIndex = findAchievementIndex(_achvType, _achieveString[1]);
				
				if (_achvIndex != -1) {
					m_achievementList[_achvIndex].setAchievementFromData(int.Parse(_achieveString[2]), _achieveString[3]);
				}
			
			} catch {
				Debug.LogError("Error Transforming AchievementType : " + _achieveString[0]); 	
			}
			
		}

	}
	
	

	
	/// <summary>
	/// Builds the version 3 string that init parses:
	/// "3|aliens|md5(aliens)|achievements|md5(achievements)". Aliens are written as
	/// "intValue:counter" joined by commas. For example, two rows with values 5 and 6 and counters
	/// 3 and 0 give "5:3,6:0". Achievement text comes from each row's getAchievementDataString.
	/// </summary>
	protected string getMetaDataString(){
		// Transfer the MAX Alien data
		string _data = string.Empty;
		string _maxAlienStr = string.Empty;
		
		string _achievementStr = string.Empty;
		
		int i,j;
		
		for (i=0; i<m_maxAlienList.Count; i++) {
			// The char ':' is converted to text because a string sits on its left, giving "5:3"
			// and not a numeric sum.
			_maxAlienStr += ((int) m_maxAlienList[i].m_alienType).ToString() + ':' + m_maxAlienList[i].m_counter.ToString();
			// A comma goes between items only, never after the last one, so Split in
			// processMetaData yields no empty trailing entry.
			if (i != m_maxAlienList.Count -1){
				_maxAlienStr += ',';
			}
		}
		
		
		for (j=0; j<m_achievementList.Count; j++){
			_achievementStr += m_achievementList[j].getAchievementDataString();
			if (j != m_achievementList.Count -1){
				_achievementStr += ',';
			}
		}

		
		// Construct the Data
		_data = string.Format("{0}|{1}|{2}|{3}|{4}", 
			3, 
			_maxAlienStr, 
			Util.getMd5Hash(_maxAlienStr), 
			_achievementStr,
			Util.getMd5Hash(_achievementStr));
			
		// The literal version 3 here must match the case in init that calls processMetaData.
		return _data;
	}
	
	
	/// <summary>
	/// Restores default achievements and aliens and saves them at once. Choice lists are not
	/// rebuilt here; init calls initListOfChoices after this.
	/// </summary>
	public void reset(){
		m_version = 3;
		resetAchievement();
		resetAlienStruct();
		Save ();
	}
	
	/// <summary>
	/// Discards all alien counters by recreating the default rows.
	/// </summary>
	public void resetAlienStruct() {
		m_version = 3;
		initMaxAlienList();
	}
	
	/// <summary>
	/// GameAgent's resetAchievement is called before the local rows are rebuilt with zero progress.
	/// </summary>
	public void resetAchievement() {
		GameAgent.Instance.resetAchievement();
		initAchievementData ();
	}
	

	
	/// <summary>
	/// Exact match on both type and sub-key; returns -1 when no row matches, which every caller
	/// checks before indexing.
	/// </summary>
	private int findAchievementIndex(GlobalDefination.AchievementType _type, string _secondType){
		return m_achievementList.FindIndex(delegate (achievementEntry ni) {
			return ni.AchvType == _type && ni.Type2 == _secondType;
		});
	}

	
	/// <summary>
	/// An unknown type or sub-key reads as 0 instead of failing.
	/// </summary>
	public int getAchievementCounter(GlobalDefination.AchievementType _achvType, string _secondType = ""){
		int _achvIndex = findAchievementIndex(_achvType, _secondType);

		if (_achvIndex != -1) {
			return m_achievementList[_achvIndex].AchvCounter;
		}
		else {
			return 0;
		}
	}
	
	/// <summary>
	/// Adds _amount through the row's own logic and always saves when the row exists; unknown keys
	/// do nothing.
	/// </summary>
	public void addIntoAchievement(GlobalDefination.AchievementType _achvType, string _secondType = "", int _amount = 1){
		
		int _achvIndex = findAchievementIndex(_achvType, _secondType);
		
		if (_achvIndex != -1) {
			m_achievementList[_achvIndex].addAchievementFromGame(_amount);
			Save();
		}
	}

	public void setIntoAchievement(GlobalDefination.AchievementType _achvType, string _secondType, int _amount){
				
		int _achvIndex = findAchievementIndex(_achvType, _secondType);
		
		if (_achvIndex != -1) {
			{
				// Saves only when the row reports a change, so repeated sets with the same value
				// don't write to storage.
				bool _needSave = m_achievementList[_achvIndex].setAchievementFromGame(_amount);
				if (_needSave){
					Save();
				}
			}
		}
	}
	
	/// <summary>
	/// Calls setReportToFalse on every row; init does this after upgrading legacy data.
	/// </summary>
	public void setAllAchievementToNotSent (){
		for (int i=0; i< m_achievementList.Count; i++) {						
			m_achievementList[i].setReportToFalse();
		}
	}
		
	
	/// <summary>
	/// True only when every alien counter is non-zero; on an empty list it would also return true.
	/// </summary>
	public bool isAllAliensFound ()
	{
		for (int i=0; i<m_maxAlienList.Count; i++) {
			if(m_maxAlienList[i].m_counter == 0){
				return false;
			}
		}
		
		return true;
	}
	
		
	/// <summary>
	/// Discovered means counter above 0; a type not in the table counts as undiscovered.
	/// </summary>
	public bool isAlienDiscovered (SupremeScript.SUPREME_TYPE _alienType) {
		int _index = findEvolveAlienIndex(_alienType);
		
		if (_index != -1) {
			return m_maxAlienList[_index].m_counter > 0;			
		}
		
		return false;
	}
	
	/// <summary>
	/// Linear search by type; returns -1 when the type has no row.
	/// </summary>
	private int findEvolveAlienIndex(SupremeScript.SUPREME_TYPE _type){
		return m_maxAlienList.FindIndex (delegate(maxAlienEvolutionStruct ni) {
			return ni.m_alienType == _type;
		});
	}
	
	/// <summary>
	/// Picks the next alien in priority order. ALIEN_EVOLVE_1 comes first until it has been made
	/// once. Then a random undiscovered alien from the lowest non-empty batch. Then a random alien
	/// made fewer than 9 times, and finally any alien. ALIEN_SPECIES goes up by one when the pick
	/// is an undiscovered alien, but this method does not change counters: addGeneratedAlienType
	/// must record the alien, or the same alien stays undiscovered on the next call.
	/// </summary>
	public SupremeScript.SUPREME_TYPE getNextEvolveAlien() {
		
		int _index = findEvolveAlienIndex (SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_1);
		
		// The result depends on whether ALIEN_EVOLVE_1 still has counter 0, so it is handled on
		// its own before the batch lists are checked.
		if (m_maxAlienList[_index].m_counter == 0) {
			addIntoAchievement(GlobalDefination.AchievementType.ALIEN_SPECIES, string.Empty, 1);
			
			
			return SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_1;
		}
		
		// Return the first batch of max alien first;
		for (int _batch=0; _batch < SUPREME_BATCH; _batch++) {
			
			// Batch 0 must be empty before batch 1 can be chosen, so the second twelve aliens
			// appear only after all of the first twelve are discovered.
			if (m_listOfMaxChoices[_batch].Count > 0){
				
				addIntoAchievement(GlobalDefination.AchievementType.ALIEN_SPECIES, string.Empty, 1);
				
				// Random.Range with int arguments excludes the maximum, so the index stays within
				// 0..Count-1.
				return m_listOfMaxChoices[_batch][UnityEngine.Random.Range(0, m_listOfMaxChoices[_batch].Count)];
			}
		}
		
		// Once every alien is discovered, picks favour those made fewer than 9 times, with no
		// species increment. If all reach 9, the fallback after this picks evenly from the full
		// table.
		if (m_listOfMaxChoices2.Count > 0) {
			return m_listOfMaxChoices2[UnityEngine.Random.Range (0, m_listOfMaxChoices2.Count)];
		}
		
		// else, return everything!
		return m_maxAlienList[UnityEngine.Random.Range (0, m_maxAlienList.Count)].m_alienType;
	}
	
	/// <summary>
	/// True once every batch 0 alien has been produced at least once; it depends on
	/// initListOfChoices having run.
	/// </summary>
	public bool isBatchOneSupremeUnlocks {
		get {
			return m_listOfMaxChoices[0].Count == 0;
		}
	}
	
	/// <summary>
	/// Records one more production of the given alien, saves, and rebuilds the choice lists so the
	/// next getNextEvolveAlien call sees the new count. Unknown types are ignored without saving.
	/// </summary>
	public void addGeneratedAlienType(SupremeScript.SUPREME_TYPE _type){
		int _index = findEvolveAlienIndex(_type);
		
		if (_index != -1) {
			// Increase the amount of the evolve alien
			maxAlienEvolutionStruct _maxEvolveStruct = m_maxAlienList[_index];
			_maxEvolveStruct.m_counter+= 1;
			m_maxAlienList[_index] = _maxEvolveStruct;
			
			// Save it
			Save ();
			
			initListOfChoices();
		}
		
	}
	
	/// <summary>
	/// Returns a new array filled from the list, so callers get their own array rather than the
	/// internal list.
	/// </summary>
	public maxAlienEvolutionStruct[] ListOfMaxAliens() {
		maxAlienEvolutionStruct[] _collection = new maxAlienEvolutionStruct[m_maxAlienList.Count];
		m_maxAlienList.CopyTo(_collection);
		return _collection;
	}
	
	/// <summary>
	/// An unknown type yields default(maxAlienEvolutionStruct), not an error; callers should check
	/// m_alienType or the counter before using it.
	/// </summary>
	public maxAlienEvolutionStruct getMaxAlienByType(SupremeScript.SUPREME_TYPE _type){
		// Get the index first:
		int _index = findEvolveAlienIndex(_type);
		
		if (_index != -1){
			return m_maxAlienList[_index];
		}
		
		// The default value has a zero counter and no strings set.
		return default (maxAlienEvolutionStruct);
	}


	#region LEGACY_DATA
	
	/// <summary>
	/// Reads version 0 data "achievements;aliens". Achievement and alien types may be written as
	/// enum names, since Enum.Parse accepts names as well as numbers. Unlike the current parser,
	/// any bad entry aborts the whole load and returns false, which makes init reset everything.
	/// </summary>
	protected bool processMetaData_0(string _tmp) {
		try{
			// A payload without ';' leaves _carr with one element, so reading _carr[1] throws and
			// the load fails.
			string[] _carr = _tmp.Split(';');

			string[] _component = _carr[0].ToString().Split (',');
			for (int i=0; i<_component.Length; i++) {
				
				string[] _stringComponent = _component[i].ToString ().Split ('-');
				// The parsed type goes through int and back to the enum type; the match still
				// needs an existing row with the same sub-key.
				int _achvIndex = findAchievementIndex((GlobalDefination.AchievementType) (int) Enum.Parse(typeof(GlobalDefination.AchievementType), _stringComponent[0]), _stringComponent[1]);
				
				if (_achvIndex != -1) {
					m_achievementList[_achvIndex].setAchievementFromData(int.Parse(_stringComponent[2]), _stringComponent[3]);
				}
				
			}
			
			// The second section holds "type:count" pairs, as in the current format, but types may
			// be names.
			string[] _maxComponent = _carr[1].ToString().Split (',');
			for (int i=0; i< _maxComponent.Length; i++) {
				
				string[] _maxEvolveStr = _maxComponent[i].ToString().Split(':');
				
				int _maxIndex = findEvolveAlienIndex((SupremeScript.SUPREME_TYPE) (int) Enum.Parse(typeof(SupremeScript.SUPREME_TYPE), _maxEvolveStr[0]));
				
				if (_maxIndex != -1) {
					maxAlienEvolutionStruct _maxEvolveStruct = m_maxAlienList[_maxIndex];
					_maxEvolveStruct.m_counter = int.Parse (_maxEvolveStr[1]);
					m_maxAlienList[_maxIndex] = _maxEvolveStruct;
				}
				
				
			}
			
		}
		catch(Exception e){
			// Rows already overlaid before the failure remain, but init discards them through
			// reset once this returns false.
			Debug.Log (e.ToString());
			return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// Same format and handling as version 0; kept as its own method so init can send each version
	/// to a matching parser.
	/// </summary>
	protected bool processMetaData_1(string _tmp) {
		
		try {
			
			string[] _carr = _tmp.Split(';');

			string[] _component = _carr[0].ToString().Split (',');

			for (int i=0; i<_component.Length; i++) {
				
				string[] _stringComponent = _component[i].ToString ().Split ('-');
				int _achvIndex = findAchievementIndex((GlobalDefination.AchievementType) (int) Enum.Parse(typeof(GlobalDefination.AchievementType), _stringComponent[0]), _stringComponent[1]);
				
				if (_achvIndex != -1) {
					m_achievementList[_achvIndex].setAchievementFromData(int.Parse(_stringComponent[2]), _stringComponent[3]);
				}
				
			}

			string[] _maxComponent = _carr[1].ToString().Split (',');

			for (int i=0; i< _maxComponent.Length; i++) {
				
				string[] _maxEvolveStr = _maxComponent[i].ToString().Split(':');

				int _maxIndex = findEvolveAlienIndex((SupremeScript.SUPREME_TYPE) (int) Enum.Parse(typeof(SupremeScript.SUPREME_TYPE), _maxEvolveStr[0]));
				
				if (_maxIndex != -1) {
					maxAlienEvolutionStruct _maxEvolveStruct = m_maxAlienList[_maxIndex];
					_maxEvolveStruct.m_counter = int.Parse (_maxEvolveStr[1]);
					m_maxAlienList[_maxIndex] = _maxEvolveStruct;
				}
			}

		}
		catch(Exception e){
			Debug.Log (e.ToString());
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Reads version 2 data. Each entry has its own try, so bad entries are logged and skipped
	/// rather than failing the load. Achievements go through setAchievementFromData_2 instead of
	/// setAchievementFromData. Only a structural failure, such as a missing ';' section, returns
	/// false.
	/// </summary>
	protected bool processMetaData_2(string _tmp) {
		
		try {
			
			string[] _carr = _tmp.Split(';');

			string[] _component = _carr[0].ToString().Split (',');
			
			// The initial value is overwritten for every entry before use; it is declared outside
			// the loop only to hold each parsed type.
			GlobalDefination.AchievementType _achievementType = GlobalDefination.AchievementType.EVOLVE;
			
			for (int i=0; i<_component.Length; i++) {
				
				string[] _stringComponent = _component[i].ToString ().Split ('-');
				
				try {
					_achievementType = (GlobalDefination.AchievementType) (int) Enum.Parse(typeof(GlobalDefination.AchievementType), _stringComponent[0]);

					int _achvIndex = findAchievementIndex(_achievementType, _stringComponent[1]);
					


					if (_achvIndex != -1) {
						m_achievementList[_achvIndex].setAchievementFromData_2(int.Parse(_stringComponent[2]), _stringComponent[3]);
					}
				}
				catch{
					// Only this entry is skipped; the loop continues with the next achievement.
					Debug.Log ("Error Transforming Achievement String : " + _component[i]);
				}
				
			}

			Debug.Log ("After Achievements!");

			// If the payload has no ';', this throws to the outer catch and the whole version 2
			// load fails, even though achievements were already applied.
			string[] _maxComponent = _carr[1].ToString().Split (',');
			
			for (int i=0; i<_maxComponent.Length; i++) {
				
				try {
					string[] _maxEvolveStr = _maxComponent[i].ToString().Split(':');

					int _maxIndex = findEvolveAlienIndex((SupremeScript.SUPREME_TYPE) (int) Enum.Parse(typeof(SupremeScript.SUPREME_TYPE), _maxEvolveStr[0]));
					
					if (_maxIndex != -1) {
						maxAlienEvolutionStruct _maxEvolveStruct = m_maxAlienList[_maxIndex];
						_maxEvolveStruct.m_counter = int.Parse (_maxEvolveStr[1]);
						m_maxAlienList[_maxIndex] = _maxEvolveStruct;
					}	
				} 
				catch{
					// A bad alien entry leaves that row's counter at its default.
					Debug.Log ("Error transforming Supreme Alien Count: " + _maxComponent[i]);
				}
			}
			
		}
		catch(Exception e){
			// Returning false makes init reset all data to defaults.
			Debug.Log (e.ToString());
			return false;
		}
		
		return true;
	}
	
	#endregion
	
}

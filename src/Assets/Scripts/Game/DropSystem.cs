/*
 * Turns designer-set lists of tile names and counts into a queue of tile types to drop onto the
 * board, with a separate stone queue for fast-pace play. createNewList picks a set by mode,
 * progress and first-play state, applies hive boost changes, then spreads each entry's copies over
 * random lanes and appends the lanes in random order to the shared queue. Callers pop one tile at
 * a time with getNextDrops or getNextStoneDrop, and a pop that leaves three or fewer names
 * triggers a refill. m_isFirstTime comes from save state in Start and is cleared by every build,
 * so later sets use the subsequent lists unless a reset, addFirstTimeDropList or Boost_04 at level
 * below 2 selects the first-time ones. getCreateMapTilesData and getCreateFastPaceTilesData give
 * the starting board makeup, and the fast-pace one also rebuilds both queues.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable for filling in Inspector in editor
/// </summary>
[Serializable]
public class DropElementType
{
    /// <summary>
    /// Must match a TileScript.CELL_TYPE member name exactly, because queued names are turned back
    /// into tile types with Enum.Parse when popped.
    /// </summary>
    public string m_elementName;
    /// <summary>
    /// Number of copies of this tile in one drop set; the largest count in a set also decides how
    /// many lanes that set is spread over.
    /// </summary>
    public int m_elementCount;

    public DropElementType()
    {

    }

    /// <summary>
    /// The clone.
    /// </summary>
    /// <returns>The clone.</returns>
    public DropElementType clone()
    {
        // Boost changes are made on a clone because the working list holds references to the
        // inspector entries, and editing those would change every later set.
        return new DropElementType { m_elementName = m_elementName, m_elementCount = m_elementCount };
    }
}

/// <summary>
/// 
/// All the drops will be previously caculated in the back end. An array of element will be pass to here
/// and cached in List<string> m_comingElements
/// using this class to help inspector view since Array type doens't display in inspector editor
/// </summary>
public class DropSystem : MonoBehaviour
{
    /// <summary>
    /// When true, Start builds nothing and createNewList uses the fast-pace choice of first or
    /// subsequent list plus static drops instead of the progress tiers.
    /// </summary>
    public bool m_isFastPace = false;
    /// <summary>
    /// Used by the normal tier while first-time lists are selected, and in fast-pace whenever no
    /// supreme alien is running.
    /// </summary>
    public List<DropElementType> m_firstTimeDrops;
    /// <summary>
    /// Used by the normal tier after the first set, and in fast-pace while a supreme alien is
    /// running.
    /// </summary>
    public List<DropElementType> m_subsequenceTimeDrops;
    /// <summary>
    /// Tier used until batchOneSupremeUnlocks is set.
    /// </summary>
    public List<DropElementType> m_beforeSupremeFirstDrops;
    public List<DropElementType> m_beforeSupremeSubsequenceDrops;
    /// <summary>
    /// Tier used while the player has fewer than 3 ALIEN_SPECIES achievements.
    /// </summary>
    public List<DropElementType> m_superEasyFirstDrops;
    public List<DropElementType> m_superEasySubsequenceDrops;
    /// <summary>
    /// Only source for the stone queue built by insertStoneDropList.
    /// </summary>
    public List<DropElementType> m_fastPaceStoneDrops;
    /// <summary>
    /// Consumed one entry per fast-pace set, front first; once empty, fast-pace sets get no extra
    /// entry.
    /// </summary>
    public List<DropElementType> m_fastPaceStaticDrops;

    public TextMesh m_setCountTextMesh;
    public TextMesh m_setNameTextMesh;
    
    /// <summary>
    /// Pending tile names, popped from the front; createNewList appends to it rather than replacing
    /// it.
    /// </summary>
    private List<string> m_comingElements = new List<string>();
    /// <summary>
    /// Selects first-time lists on the next build; createNewList clears it, while resetDropList and
    /// addFirstTimeDropList set it again.
    /// </summary>
    private bool m_isFirstTime = true;
    private List<string> m_stoneComingElements = new List<string>();

    private void Start()
    {
        // With a tutorial running or in fast-pace mode, no queue is built here.
        if (!TutorialSystem.hasTutorial && !m_isFastPace)
        {
            // A player with no save game starts on the first-time lists.
            m_isFirstTime = !PlayerSystem.getInstance().getGameData().HasSaveGame;
            createNewList();
        }
        // The set counter is only shown when debug logging is on.
        if (m_setCountTextMesh != null)
        m_setCountTextMesh.renderer.enabled = LogUtil.m_isDebugOn;
    }

	/// <summary>
	/// Starting board for normal play, 35 tiles either way, since Boost_06 only swaps one ALIEN_01
	/// for an ALIEN_04 (11 + 1 instead of 12).
	/// </summary>
	public arrangementTileData[] getCreateMapTilesData()
	{
		List<arrangementTileData> _tmpData = new List<arrangementTileData>();
        if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Boost_06))
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.ALIEN_01, _number = 11 });
			_tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.ALIEN_04, _number = 1 });
        }
        else
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.ALIEN_01, _number = 12 });
        }
		_tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.ALIEN_02, _number = 3});
		_tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.ALIEN_03, _number = 1});
		_tmpData.Add(new arrangementTileData{_type = TileScript.CELL_TYPE.FRUIT_01, _number = 10});
		_tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.FRUIT_02, _number = 2});
		_tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.MINE_DAY, _number = 7});
		return _tmpData.ToArray();
	}

    /// <summary>
    /// Both queues are emptied before rebuilding, so only fresh sets are queued when the board
    /// starts. The board is 36 tiles either way: early-born trades one FRUIT_01 for an ALIEN_04 (1
    /// + 8 versus 9), and the crystal and mystery flags each only change the type of six tiles.
    /// </summary>
    public arrangementTileData[] getCreateFastPaceTilesData()
    {
        m_comingElements = new List<string>();
		m_stoneComingElements = new List<string>();
        createNewList();
        insertStoneDropList();
        List<arrangementTileData> _tmpData = new List<arrangementTileData>();

        if (FastPaceBackEnd.Instance.isEarlyBorn)
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.ALIEN_04, _number = 1 });
			 _tmpData.Add(new arrangementTileData{_type = TileScript.CELL_TYPE.FRUIT_01, _number = 8});
        }
        else
        {
            _tmpData.Add(new arrangementTileData{_type = TileScript.CELL_TYPE.FRUIT_01, _number = 9});
        }
        _tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.FRUIT_02, _number = 2});
        _tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.ALIEN_01, _number = 11});
		_tmpData.Add(new arrangementTileData {_type = TileScript.CELL_TYPE.ALIEN_02, _number = 2});

        if (FastPaceBackEnd.Instance.isPureCrystal)
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.PURE_CRYSTAL, _number = 6 });
        }
        else
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.MINE_DAY, _number = 6 });
        }

        if (FastPaceBackEnd.Instance.isMysteryStone)
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.MYSTERY_STONE, _number = 6 });
        }
        else
        {
            _tmpData.Add(new arrangementTileData { _type = TileScript.CELL_TYPE.STONE, _number = 6 });
        }

		return _tmpData.ToArray();
    }

    /// <summary>
    /// Renames STONE entries in place in the first-time, subsequent and fast-pace stone lists; the
    /// easy tiers and static drops keep STONE. Since the inspector entries themselves change, every
    /// later build uses the new name, while names already queued stay as they were.
    /// </summary>
    public void changeStoneToMysteryStone()
    {
        for (int i = 0; i < m_firstTimeDrops.Count; i++)     if (m_firstTimeDrops[i].m_elementName == TileScript.CELL_TYPE.STONE.ToString()) { m_firstTimeDrops[i].m_elementName = TileScript.CELL_TYPE.MYSTERY_STONE.ToString(); }
        for (int i = 0; i < m_subsequenceTimeDrops.Count; i++) if (m_subsequenceTimeDrops[i].m_elementName == TileScript.CELL_TYPE.STONE.ToString()) { m_subsequenceTimeDrops[i].m_elementName = TileScript.CELL_TYPE.MYSTERY_STONE.ToString(); }
        for (int i = 0; i < m_fastPaceStoneDrops.Count; i++) if (m_fastPaceStoneDrops[i].m_elementName == TileScript.CELL_TYPE.STONE.ToString()) { m_fastPaceStoneDrops[i].m_elementName = TileScript.CELL_TYPE.MYSTERY_STONE.ToString(); }
    }

    /// <summary>
    /// Same in-place rename over the same three lists, turning MINE_DAY into PURE_CRYSTAL for all
    /// later builds.
    /// </summary>
    public void changeMineToPureCrystals()
    {
        for (int i = 0; i < m_firstTimeDrops.Count; i++) if (m_firstTimeDrops[i].m_elementName == TileScript.CELL_TYPE.MINE_DAY.ToString()) { m_firstTimeDrops[i].m_elementName = TileScript.CELL_TYPE.PURE_CRYSTAL.ToString(); }
        for (int i = 0; i < m_subsequenceTimeDrops.Count; i++) if (m_subsequenceTimeDrops[i].m_elementName == TileScript.CELL_TYPE.MINE_DAY.ToString()) { m_subsequenceTimeDrops[i].m_elementName = TileScript.CELL_TYPE.PURE_CRYSTAL.ToString(); }
        for (int i = 0; i < m_fastPaceStoneDrops.Count; i++) if (m_fastPaceStoneDrops[i].m_elementName == TileScript.CELL_TYPE.MINE_DAY.ToString()) { m_fastPaceStoneDrops[i].m_elementName = TileScript.CELL_TYPE.PURE_CRYSTAL.ToString(); }
    }

    /// <summary>
    /// Replaces the whole pending queue with a sequence built elsewhere, recreating the list if it
    /// is null.
    /// </summary>
    public void setDropSequences(string[] _elements)
    {
        if (m_comingElements != null)
        {
            m_comingElements.Clear();
        }
        else
        {
            m_comingElements = new List<string>();
        }

        m_comingElements.AddRange(_elements);
    }

    public void addDropSequences(string[] _elements)
    {
        // Appends after the names already queued, keeping their order.
        m_comingElements.AddRange(_elements);
    }

    public TileScript.CELL_TYPE getNextDrops()
    {
        // An empty queue throws here from the list indexer.
        string _response = m_comingElements[0];
        m_comingElements.RemoveAt(0);

        // Enum.Parse throws for a name that is not a CELL_TYPE member, so list entries must use
        // exact member names.
        TileScript.CELL_TYPE _type = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), _response);

        // When three or fewer names remain a new set is appended; StartCoroutine runs the
        // coroutine up to its first yield at once, so createNewList finishes before this method
        // returns.
        if (m_comingElements.Count <= 3)
        {
            StartCoroutine(addNewDropList());
        }
        return _type;
    }

    private IEnumerator addNewDropList()
    {
        createNewList();
        yield return null;
    }

    /// <summary>
    /// Drops everything pending and queues a fresh first-time set.
    /// </summary>
    public void resetDropList()
    {
        m_comingElements = new List<string>();
        m_isFirstTime = true;
        createNewList();
    }

    /// <summary>
    /// used towards the end game to inject the first time drop list back in
    /// </summary>
    public void addFirstTimeDropList()
    {
        // Unlike resetDropList, keeps the pending queue and appends the first-time set after it.
        m_isFirstTime = true;
        createNewList();
    }

    /// <summary>
    /// Builds one drop set, appends it to m_comingElements and clears m_isFirstTime.
    /// </summary>
    public void createNewList()
    {
        List<DropElementType> _elementList = new List<DropElementType>();
        int _dropSetCount = 0;

        if (m_isFastPace)
        {
            // Fast-pace picks its base list only by whether a supreme alien is running, ignoring
            // m_isFirstTime.
            if (FastPaceBackEnd.Instance.isSupremeAlienRunning)
            {
                _elementList.AddRange(m_subsequenceTimeDrops.ToArray());
            }
            else
            {
                _elementList.AddRange(m_firstTimeDrops.ToArray());	
            }

            #region FPD use Static Drops
            // Each fast-pace set removes the front static entry; an entry with no name is removed
            // without adding anything, so it leaves one set without an extra.
            if (m_fastPaceStaticDrops.Count > 0)
            {
                if (m_fastPaceStaticDrops[0].m_elementName != string.Empty)
                {
                    _elementList.Add(m_fastPaceStaticDrops[0]);
                }
                m_fastPaceStaticDrops.RemoveAt(0);
            }
            #endregion
        }
        else
        {
            string _name = string.Empty;

            // Tier by progress: under 3 ALIEN_SPECIES achievements gives the super easy set, then
            // the before-supreme set until batchOneSupremeUnlocks, then the normal set.
            if (PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.ALIEN_SPECIES) < 3)
            {
                _name = "Super Easy Set";
                // Boost_04 with a level below 2 also selects the first-time list, whatever
                // m_isFirstTime says.
                if (m_isFirstTime || (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Boost_04) && PlayerSystem.getInstance().getGameData().getLvlValue() < 2))
                {
                    _elementList.AddRange(m_superEasyFirstDrops.ToArray());
                }
                else
                {
                    _elementList.AddRange(m_superEasySubsequenceDrops.ToArray());
                }
            }
            else if (!PlayerSystem.getInstance().getMetaData().isBatchOneSupremeUnlocks)
            {
                _name = "Easy Set";
                if (m_isFirstTime || (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Boost_04) && PlayerSystem.getInstance().getGameData().getLvlValue() < 2))
                {
                    _elementList.AddRange(m_beforeSupremeFirstDrops.ToArray());
                }
                else
                {
                    _elementList.AddRange(m_beforeSupremeSubsequenceDrops.ToArray());
                }
            }
            else
            {
                _name = "Normal Set";
                if (m_isFirstTime || (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Boost_04) && PlayerSystem.getInstance().getGameData().getLvlValue() < 2))
                {
                    _elementList.AddRange(m_firstTimeDrops.ToArray());
                }
                else
                {
                    _elementList.AddRange(m_subsequenceTimeDrops.ToArray());
                }
            }

            #region Boost Bots
            // Boost_05 halves each BUG_DAY_IDLE count with integer division, so 5 becomes 2 and 1
            // becomes 0.
            if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Boost_05))
            {
                var _type = TileScript.CELL_TYPE.BUG_DAY_IDLE;
                for (var i = 0; i < _elementList.Count; i++)
                {
                    if (_elementList[i].m_elementName == _type.ToString())
                    {
                        LogUtil.Log("Half Trouble!");
                        DropElementType _clonedElement = _elementList[i].clone();
                        _clonedElement.m_elementCount /= 2;
                        _elementList[i] = _clonedElement;
                    }
                }
            }
            #endregion

            // The saved set counter goes up once per normal-mode build and is the clock for the
            // Supreme schedules below; fast-pace builds do not advance it.
            _dropSetCount = PlayerSystem.getInstance().getGameData().getDropSetCount();
            _dropSetCount++;
            m_setCountTextMesh.text = _dropSetCount.ToString();
            PlayerSystem.getInstance().getGameData().setDropSetCount(_dropSetCount);
            m_setNameTextMesh.text = _name.ToUpper();

            #region Supreme 02 - Less Naughty Bot
            if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_02))
            {
                HiveBoostInGame _extraBotArrival = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_02);
                // Schedule shared by the Supreme blocks: it fires when the set count equals
                // m_intVar1 and then every m_intVar2 sets, so 5 and 3 give sets 5, 8, 11.
                // m_intVar2 is a divisor once the count passes m_intVar1, so it must not be zero.
                if (_dropSetCount - _extraBotArrival.m_intVar1 == 0 || (_dropSetCount > _extraBotArrival.m_intVar1 && (_dropSetCount - _extraBotArrival.m_intVar1) % _extraBotArrival.m_intVar2 == 0))
                {
                    LogUtil.Log("Supreme_02 - Less Naughty Bot");
                    var _type = TileScript.CELL_TYPE.BUG_DAY_IDLE;
                    for (var i = 0; i < _elementList.Count; i++)
                    {
                        if (_elementList[i].m_elementName == _type.ToString())
                        {
                            var _clonedElement = _elementList[i].clone();
                            // Runs after the Boost_05 halving, so a count of 5 becomes 2 and then
                            // 1.
                            _clonedElement.m_elementCount--;
                            _elementList[i] = _clonedElement;
                        }
                    }
                }
            }
            #endregion

            #region Supreme 10 - Magic Fruit Bud
            if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_10))
            {
                HiveBoostInGame _magicFruitBudArrival = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_10);
                if (_dropSetCount - _magicFruitBudArrival.m_intVar1 == 0 || (_dropSetCount > _magicFruitBudArrival.m_intVar1 && (_dropSetCount - _magicFruitBudArrival.m_intVar1) % _magicFruitBudArrival.m_intVar2 == 0))
                {
                    LogUtil.Log("Supreme_10 - Magic Fruit Bud");
                    // The single FRUIT_04 is its own entry, so it lands in one random lane.
                    var _newElement = new DropElementType() { m_elementName = TileScript.CELL_TYPE.FRUIT_04.ToString(), m_elementCount = 1 };
                    _elementList.Add(_newElement);
                }
            }
            #endregion

            #region Supreme 13 - Additional Crystal
            if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_13))
            {
                HiveBoostInGame _addTheMissingCrystal = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_13);
                if (_dropSetCount - _addTheMissingCrystal.m_intVar1 == 0 || (_dropSetCount > _addTheMissingCrystal.m_intVar1 && (_dropSetCount - _addTheMissingCrystal.m_intVar1) % _addTheMissingCrystal.m_intVar2 == 0))
                {
                    var _type = TileScript.CELL_TYPE.MINE_DAY;
                    for (var i = 0; i < _elementList.Count; i++)
                    {
                        if (_elementList[i].m_elementName == _type.ToString())
                        {
                            LogUtil.Log("Supreme_13 - Additional Crystal");
                            var _clonedElement = _elementList[i].clone();
                            // Each MINE_DAY entry gets one more copy on scheduled sets.
                            _clonedElement.m_elementCount++;
                            _elementList[i] = _clonedElement;
                        }
                    }
                }
            }
            #endregion

            #region Supreme 17 - Alien Cocoon
            if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_17))
            {
                var _alienCocoonArrival = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_17);
                if (_dropSetCount - _alienCocoonArrival.m_intVar1 == 0 || (_dropSetCount > _alienCocoonArrival.m_intVar1 && (_dropSetCount - _alienCocoonArrival.m_intVar1) % _alienCocoonArrival.m_intVar2 == 0))
                {
                    LogUtil.Log("Supreme_17 - Alien Cocoon");
                    var _newElement = new DropElementType() { m_elementName = TileScript.CELL_TYPE.ALIEN_06.ToString(), m_elementCount = 1 };
                    _elementList.Add(_newElement);
                }
            }
            #endregion
        }

        /// Finding the longest subset of drops
        int maxNumberOfDrops = 0;
        // Lane count equals the largest single count, so each copy of the most common tile gets
        // its own lane; maxNumberOfDrops is the size of the whole set.
        int maxSameDrops = getLongestLength(_elementList, out maxNumberOfDrops);
        List<int> _indecies = new List<int>();
        List<List<string>> _intermediateListHolder = new List<List<string>>();

        /// Initing the _indeces indicate how many lanes will be involved
        /// and the intermediate list holder
        for (int i = 0; i < maxSameDrops; i++)
        {
            _indecies.Add(i);
            _intermediateListHolder.Add(new List<string>());
        }

        /// Sanity Check
        if (maxSameDrops > maxNumberOfDrops / 2)
        {
            // Rejects a set where one tile is more than half of it, using integer division: 7
            // tiles with a largest count of 4 fails because 4 > 3. Nothing is appended and
            // m_isFirstTime is cleared, so the next try uses the subsequent lists.
            Debug.LogError("There must be at least 1 pair are the same!");
            m_isFirstTime = false;
            return;
        }
        
        // Example: A×3, B×2, C×1 gives three lanes; A goes into all three, B into two random lanes
        // and C into one, e.g. [A,B,C], [A,B], [A]. A lane never holds the same name twice, and
        // inside a lane names follow the element list order.
        for (int i = 0; i < _elementList.Count; i++)
        {
            List<int> _tmpIndicies = new List<int>();
            // A fresh copy of every lane index per element makes its copies take distinct lanes;
            // no count is larger than the lane total, so the copy never runs out.
            _tmpIndicies.AddRange(_indecies.ToArray());
            for (int j = 0; j < _elementList[i].m_elementCount; j++)
            {
                /// Randomly chose a lane
                int _rndIndex = UnityEngine.Random.Range(0, _tmpIndicies.Count);

                /// Put them into the intermediate list holder
                _intermediateListHolder[_tmpIndicies[_rndIndex]].Add(_elementList[i].m_elementName);

                /// Remove it from the list so we won't go at the same lane next time
                _tmpIndicies.RemoveAt(_rndIndex);
            }
        }

        #region Consolidate it back to 1 dimension queue
        // Lanes are appended whole in random order, e.g. [A], [A,B,C], [A,B] gives A A B C A B, so
        // the same name can still meet across a lane boundary.
        while (_indecies.Count > 0)
        {
            int _rndIndex = UnityEngine.Random.Range(0, _indecies.Count);
            m_comingElements.AddRange(_intermediateListHolder[_indecies[_rndIndex]].ToArray());
            _indecies.RemoveAt(_rndIndex);
        }
        #endregion

        // Cleared after every build, so only one set is drawn from first-time lists per request.
        m_isFirstTime = false;
    }

    /// <summary>
    /// Returns the largest single count and outputs the summed count; an empty list gives 0 and 0,
    /// so createNewList appends nothing.
    /// </summary>
    private int getLongestLength(List<DropElementType> _list, out int totalCount)
    {
        totalCount = 0;
        int _result = 0;

        foreach (DropElementType _type in _list)
        {
            totalCount += _type.m_elementCount;
            if (_result < _type.m_elementCount)
            {
                _result = _type.m_elementCount;
            }
        }

        return _result;
    }

    #region Stone
    private IEnumerator insertNewStoneList()
    {
        insertStoneDropList();
        yield return null;
    }


    /// <summary>
    /// Same lane spreading as createNewList, applied to m_fastPaceStoneDrops and appended to the
    /// stone queue, with no boost changes and no effect on m_isFirstTime.
    /// </summary>
    public void insertStoneDropList()
    {
        #region Sanity Check
        // An empty stone list leaves the stone queue as it is.
        if (m_fastPaceStoneDrops.Count <= 0) return;
        #endregion

        List<DropElementType> _elementList = new List<DropElementType>();
        _elementList.AddRange(m_fastPaceStoneDrops.ToArray());

        /// Finding the longest subset of drops
        int maxNumberOfDrops = 0;
        int maxSameDrops = getLongestLength(_elementList, out maxNumberOfDrops);
        List<int> _indecies = new List<int>();
        List<List<string>> _intermediateListHolder = new List<List<string>>();

        /// Initing the _indeces indicate how many lanes will be involved
        /// and the intermediate list holder
        for (int i = 0; i < maxSameDrops; i++)
        {
            _indecies.Add(i);
            _intermediateListHolder.Add(new List<string>());
        }

        /// Sanity Check
        if (maxSameDrops > maxNumberOfDrops / 2)
        {
            // Same more-than-half rule; nothing is appended.
            Debug.LogError("There must be at least 1 pair are the same!");
            return;
        }

        for (int i = 0; i < _elementList.Count; i++)
        {
            List<int> _tmpIndicies = new List<int>();
            _tmpIndicies.AddRange(_indecies.ToArray());
            for (int j = 0; j < _elementList[i].m_elementCount; j++)
            {
                /// Randomly chose a lane
                int _rndIndex = UnityEngine.Random.Range(0, _tmpIndicies.Count);

                /// Put them into the intermediate list holder
                _intermediateListHolder[_tmpIndicies[_rndIndex]].Add(_elementList[i].m_elementName);

                /// Remove it from the list so we won't go at the same lane next time
                _tmpIndicies.RemoveAt(_rndIndex);
            }
        }

        #region Consolidate it back to 1 dimension queue
        while (_indecies.Count > 0)
        {
            int _rndIndex = UnityEngine.Random.Range(0, _indecies.Count);
            m_stoneComingElements.AddRange(_intermediateListHolder[_indecies[_rndIndex]].ToArray());
            _indecies.RemoveAt(_rndIndex);
        }
        #endregion
    }

    /// <summary>
    /// Works like getNextDrops on the stone queue, refilling at three or fewer; it throws when the
    /// queue is empty, as it stays when the stone list is empty.
    /// </summary>
    public TileScript.CELL_TYPE getNextStoneDrop()
    {
        string _response = m_stoneComingElements[0];
        m_stoneComingElements.RemoveAt(0);

        TileScript.CELL_TYPE _type = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), _response);
        if (m_stoneComingElements.Count <= 3)
        {
            StartCoroutine(insertNewStoneList());
        }
        return _type;
    }
    #endregion
}

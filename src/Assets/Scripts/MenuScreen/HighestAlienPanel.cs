/*
 * Shows collected max-level aliens as a snake-ordered grid: row 0 fills left to right, row 1 right
 * to left, with m_maxAlienPerRow tiles per row. initAliensPanel must run first to create the list
 * and lay out the saved aliens. generateMaxAlien records a new alien and stacks the reward pop-up
 * with its callbacks. It then appends a hidden tile at the first snake slots and moves the older
 * tiles one slot on. checkAliensEvolve later reveals the hidden tiles and resets their count.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighestAlienPanel : MonoBehaviour
{
    public int m_maxAlienPerRow = 5;

    public GameObject m_tilePrefab;

    public MovementSystem   m_moveSystem;
    public ButtonWarp       m_wormHolePart;

    public UiPanel          m_uiPanelScript;

    // protected vars.
    protected List<MaxAlienShowCaseStruct> m_maxAlienList;

    /// <summary>
    /// Number of newly added tiles still hidden at the end of m_maxAlienList; they take snake slots
    /// 1..count.
    /// </summary>
    protected int m_flyingAlienCount;

    /// <summary>
    /// Whether warp was active when the pop-up opened; onMaxAlienAdded triggers warp only if it was
    /// not.
    /// </summary>
    protected bool m_beforeClosePopWarpPowerStatus;
    
    /// <summary>
    /// Set by generateMaxAlien and cleared by the pop-up's completion callback; read by
    /// isAnyAlienFlySky.
    /// </summary>
    protected bool m_alienFlyHigh;

    public Vector3 generateMaxAlien()
    {
        SupremeScript.SUPREME_TYPE _maxLevelAlien = PlayerSystem.getInstance().getMetaData().getNextEvolveAlien();

        // The analytics events are sent only when the species achievement counter is exactly 1.
        if (PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.ALIEN_SPECIES) == 1)
        {
            GAAgent.Instance.sendEvent("HiveMode_First_Supreme_Alien", "GameCount", 
                                   PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT).ToString());
            GAAgent.Instance.sendEvent("HiveMode_First_Supreme_Alien", "Level", PlayerSystem.getInstance().getGameData().getLvlValue().ToString());
        }
        PlayerSystem.getInstance().getMetaData().addGeneratedAlienType(_maxLevelAlien);
        
        BoostSystem.Instance.addNewAlien(_maxLevelAlien);
        
        PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.EVOLVE, _maxLevelAlien.ToString(), 1);
        
        PopUpMaxAlien _popUp = PopUpManager.getInstance().getPopUpByType(GlobalDefination.PopType.POP_MAX_ALIEN_REWARD) as PopUpMaxAlien;
        
        // Clears the callback on any pop-up of this type that is already found, before a new one
        // is stacked with this panel's callbacks.
        if (_popUp != null)
        {
            _popUp.setTheCallback(null);
        }

        PopUpMaxAlien _theMaxAlienPop = PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_MAX_ALIEN_REWARD) as PopUpMaxAlien;    
        _theMaxAlienPop.setAlienDetail(_maxLevelAlien, false, true);
        _theMaxAlienPop.setAppearingCallback(onMaxAlienAppeared);
        _theMaxAlienPop.setTheCallback(onMaxAlienAdded);
        
        m_alienFlyHigh = true;
        
        m_beforeClosePopWarpPowerStatus = PlayerSystem.getInstance().getGameData().isWarpActive();
        
        PlayerSystem.getInstance().getGameData().addMaxLevelAlienValue(_maxLevelAlien);

        // Incremented before createAlien, so the new tile takes slot m_flyingAlienCount; e.g. the
        // first new alien lands at row 0, column 0.
        m_flyingAlienCount++;

        Vector3 _result = createAlien(_maxLevelAlien, m_flyingAlienCount);
        
        moveAliensNextPlace();
        
        return _result;
    }

    protected void onMaxAlienAppeared()
    {
        PlayerSystem.getInstance().getGameData().calcMaxAlienReward();

        m_wormHolePart.setUpdateFreezed(true);
    }
    
    protected void onMaxAlienAdded()
    {
        m_alienFlyHigh = false;
        
        m_wormHolePart.maxAlienTypeTriggered();
        
        m_wormHolePart.setUpdateFreezed(false);
        m_wormHolePart.updateDisplay();
        
        // Check whether need to active the warp drive.
        if(!m_beforeClosePopWarpPowerStatus)
        {
            m_uiPanelScript.onMaxAlienUseWarp();
        }
    }
    
    protected void moveAliensNextPlace()
    {
        for (int i = 0; i < m_maxAlienList.Count; i++)
        {
            // Only the older tiles move; the last m_flyingAlienCount entries are new tiles already
            // at their slots. E.g. with 4 entries and 1 flying, indices 0–2 each step one slot
            // along the snake.
            if (i < (m_maxAlienList.Count - m_flyingAlienCount))
            {
                MaxAlienShowCaseStruct _tempStruct = m_maxAlienList[i];
                
                Pos _nextLocation = getNextLocation(_tempStruct.m_row, _tempStruct.m_column);

                _tempStruct.m_row = _nextLocation.y;
                _tempStruct.m_column = _nextLocation.x;

                // Check is there 2 back2back moving right/left at same time?
                if (m_flyingAlienCount > 1)
                {
                    m_moveSystem.resetMoveDataTargetDestination(_tempStruct.m_moveIndex, getPositionByLocation(_tempStruct.m_row, _tempStruct.m_column));
                }
                else
                {
                    m_moveSystem.addNewMoveData(new MoveData(_tempStruct.m_script.gameObject, getPositionByLocation(_tempStruct.m_row, _tempStruct.m_column), 0.4f, 0f, false), out _tempStruct.m_moveIndex);
                }

                // MaxAlienShowCaseStruct is a value type, so the changed copy must be written back
                // into the list.
                m_maxAlienList[i] = _tempStruct;
            }
        }
    }
    
    public struct MaxAlienShowCaseStruct
    {
        public int m_row;
        public int m_column;
        public SupremeScript m_script;
        public SupremeScript.SUPREME_TYPE m_type;

        public int m_moveIndex;
    }
    
    public Vector3 m_startPos = new Vector3(-122.0f, 213.0f, 94f);
    
    public Vector2 m_tileSize = new Vector2(60.0f, 60.0f);
    
    public void checkAliensEvolve()
    {
        // The flying aliens are the last m_flyingAlienCount entries; each one gets an effect at
        // its position and is shown.
        for(int i = 1; i <= m_flyingAlienCount; i++)
        {
            EffectSystem.addMaxAlienEffect(m_maxAlienList[m_maxAlienList.Count - i].m_script.gameObject.transform.position);

            m_maxAlienList[m_maxAlienList.Count - i].m_script.gameObject.SetActive(true);
        }
        
        m_flyingAlienCount = 0;
    }
    
    public bool isAnyAlienFlySky()
    {
        return m_alienFlyHigh;
    }
    
    /// <summary>
    /// Creates a tile under this panel at the grid position, strips its collider, sets it up as a
    /// still tile and appends its record. It returns the tile's world position.
    /// </summary>
    protected Vector3 createAlien(SupremeScript.SUPREME_TYPE _type, int column, int row, bool _active = true)
    {
        GameObject _tileObject = Instantiate(m_tilePrefab) as GameObject;
        _tileObject.name = "MaxAlien-"+m_maxAlienList.Count;
         
        _tileObject.transform.parent = gameObject.transform;
        
        MaxAlienShowCaseStruct _showCase = new MaxAlienShowCaseStruct();
        _showCase.m_row     = row;
        _showCase.m_column  = column;
        _showCase.m_script  = _tileObject.GetComponent<SupremeScript>();
        _showCase.m_type    = _type;


        _tileObject.transform.position = getPositionByLocation(row, column);
        
        _tileObject.SetActive(_active);
        
        _showCase.m_script.removeCollider();

        _showCase.m_script.setupTile(_type, 0, TILE_TYPE.STILL);
        
        m_maxAlienList.Add(_showCase);
        
        return  _tileObject.transform.position;
    }

    protected Vector3 createAlien(SupremeScript.SUPREME_TYPE _type, int flyingCount, bool _active = false)
    {
        // The slot comes from m_flyingAlienCount; tiles created through this overload are hidden
        // by default.
        Pos _currLocation = getLocationByFlyingCount(m_flyingAlienCount);
        
        return createAlien(_type, _currLocation.x, _currLocation.y, _active);
    }
    
    public void initAliensPanel()
    {
        m_maxAlienList      = new List<MaxAlienShowCaseStruct>();
        
        m_flyingAlienCount  = 0;
        
        SupremeScript.SUPREME_TYPE[] _listOfAlien = PlayerSystem.getInstance().getGameData().getMaxLevelAlienList();
        
        // set the starting point.
        int column = 0;
        int row = 0;

        // The saved list is walked backwards, so the last entry takes row 0, column 0 and earlier
        // entries follow the snake path.
        for(int i = _listOfAlien.Length - 1; i >= 0; i--)
        {
            createAlien(_listOfAlien[i], column, row);
            
            Pos _nextLocation = getNextLocation(row, column);
            row = _nextLocation.y;
            column = _nextLocation.x;
        }
    }
    
    protected Vector3 getPositionByLocation(int row, int column)
    {
        // E.g. row 1, column 2 gives m_startPos + (120, 60, 0) with the default 60x60 tiles.
        return m_startPos + new Vector3(column * m_tileSize.x, row * m_tileSize.y, 0f);
    }
    
    protected Pos getNextLocation(int row, int column)
    {
        // Pos holds x as the column and y as the row.
        Pos _temp = new Pos(column, row);
        
        // Even rows advance right and odd rows advance left; at a row end the position moves up
        // one row in the same column. E.g. with 5 per row, (row 0, col 4) goes to (row 1, col 4),
        // then (row 1, col 3).
        if(_temp.y %2 == 0)
        {
            if(_temp.x == (m_maxAlienPerRow-1))
                _temp.y ++;
            else
                _temp.x++;
        }
        else
        {
            if(_temp.x == 0)
                _temp.y++;
            else
                _temp.x--;
        }
        
        return _temp;
    }

    protected Pos getLocationByFlyingCount(int flyCount)
    {
        // Maps a 1-based slot to the same snake order as getNextLocation; e.g. with 5 per row,
        // slot 7 is index 6, which gives row 1, column 1, mirrored to column 3 on the odd row.
        flyCount -= 1; // start off 0
        int row     = flyCount / m_maxAlienPerRow;
        int column  = flyCount % m_maxAlienPerRow;

        if(row % 2 == 1)
        {
            column = (m_maxAlienPerRow-1) - column;
        }
        
        return new Pos(column, row);
    }
}

/*
 * Keeps the state of a 6 by 6 board as a grid of TileData and drives it frame by frame. Update
 * dispatches on m_boardStatus to virtual handlers, most of them empty here, which a board subclass
 * overrides to move the status along. A press (onMouseDown) takes a tile in hand; the two drag
 * styles, blank sliding and wormhole wrapping, then rewrite the grid through setTileAt and mark
 * the moved tiles CHECK. checkCombinationTrigger turns those marks into FOUND_MATCH groups, and
 * generateNewTiles lets tiles fall and fills empty cells through MovementSystem and DropSystem.
 * initBase must run before input or refill, because it makes the lists they use, and
 * createEmptyMap must run before createNewMap or mapDataToTiles.
 */
using System.Collections.Generic;
using UnityEngine;
using Status = GlobalDefination.BoardStatus;

/// <summary>
/// One cell of the 6x6 board.
/// </summary>
public class TileData
{
	public GameObject obj;
	public TileScript script;
	/// <summary>
	/// EMPTY_SLOT marks a cell for createNewMap and generateNewTiles to fill.
	/// </summary>
	public TileScript.CELL_TYPE type = TileScript.CELL_TYPE.EMPTY_SLOT;
	public Vector3 objPos;
	/// <summary>
	/// The cell's grid coordinates (x column, y row); setLoc and setTileAt keep them equal to the
	/// cell's index in m_tileData whenever the data moves.
	/// </summary>
	public Pos objOriLoc = new Pos();
	public GlobalDefination.TileDataStatus status;
	public GlobalDefination.Direction bugPartner;
	/// <summary>
	/// The size of the group this tile combines in, as set by checkCombinationTrigger; for example,
	/// 4 for a group of four equal tiles.
	/// </summary>
	public int combineChainCount;
	public Pos combineTileLoc = new Pos();
	/// <summary>
	/// Visited flag for checkTile's search. Every search must be followed by clearChainCheck, or
	/// later searches skip these cells.
	/// </summary>
	public bool chainCheck;

	public void setLoc(int _x, int _y)
	{
		objOriLoc = new Pos(_x, _y);
	}

	public bool isLocSame(Pos _pos)
	{
		return objOriLoc.isTheSame(_pos);
	}

	public void setObjPos(Vector3 _pos)
	{
		objPos = _pos;
	}

	public void setCheck()
	{
		status = GlobalDefination.TileDataStatus.CHECK;
	}

	public void setFreeze()
	{
		status = GlobalDefination.TileDataStatus.FREEZE;
	}

	// the cell is emptied: its object went to the unused list
	public void clearTile()
	{
		// The grid location and objPos are kept, so the cell can be refilled in place.
		obj = null;
		script = null;
		type = TileScript.CELL_TYPE.EMPTY_SLOT;
		status = GlobalDefination.TileDataStatus.NONE;
		combineChainCount = 0;
		chainCheck = false;
	}
}

/// <summary>
/// Board shared by the Hive (BoardSystem) and Blitz (FastPaceBoard) modes: tile data, the status loop, input, moves, combinations, refill.
/// </summary>
public class BaseBoardSystem : MonoBehaviour
{
	/// <summary>
	/// Seconds per row fallen: a tile dropping three rows takes 0.3 s.
	/// </summary>
	protected const float TILE_FALLING_TIME = 0.1f;
	/// <summary>
	/// Upper bound of the random delay added to each new tile's fall, so new tiles do not all land
	/// together.
	/// </summary>
	protected const float TILE_RANDOM_FALLING_COST = 0.05f;
	protected const float TILE_COMBINE_TIME = 0.2f;
	/// <summary>
	/// World units per cell. The drag thresholds and the wormhole wrap span (6 × 46 = 276) are
	/// measured in it.
	/// </summary>
	private const float TILE_SIZE = 46f;
	private const float DRAG_START = 8f;

	/// <summary>
	/// Set by each board's Awake, so the last board to wake replaces any earlier one. The static
	/// input properties read it.
	/// </summary>
	private static BaseBoardSystem m_currentBoard;

	// buttons and the board take a press only while no board is busy (a tile or item in hand, moving, combining, refilling, ending)
	public static bool isAvailableForInput
	{
		get
		{
			if (m_currentBoard == null)
			{
				return true;
			}
			Status s = m_currentBoard.m_boardStatus;
			// Any other status blocks input. For example, TILE_INHAND_MOVING returns false, so a
			// button pressed during a tile drag is refused.
			return s == Status.WAITING_FOR_INPUT || s == Status.ITEM_INHAND_MOVING || s == Status.MAGNET_TARGETTING || s == Status.END_GAME;
		}
	}

	public static bool isTargettingMagnet
	{
		get { return m_currentBoard != null && m_currentBoard.m_boardStatus == Status.MAGNET_TARGETTING; }
	}

	public static bool m_emergencyClickStatus;

	// the live board (null before it is made)
	public TileData[,] TileDataMap
	{
		get { return m_tileData; }
	}

	public GameObject m_tileInstancePrefab;
	public BasicSpriteSetup m_bgObject;
	public DropSystem m_dropScript;
	public MovementSystem m_movementScript;

	/// <summary>
	/// Chooses what Update does each frame; handlers and input change it.
	/// </summary>
	protected Status m_boardStatus;
	/// <summary>
	/// An optional extra per-frame callback.
	/// </summary>
	protected GlobalDefination.onVoidFunction m_update;
	protected bool m_isBoardInit;
	protected TileData[,] m_tileData;
	/// <summary>
	/// Where the blank cell is. The blank style slides toward it, and the wormhole style updates it
	/// when the blank moves with its line.
	/// </summary>
	protected Pos m_lastBlankPos = new Pos();
	/// <summary>
	/// Types and counts that createNewMap deals out.
	/// </summary>
	protected arrangementTileData[] m_newTilesData;
	/// <summary>
	/// Tile objects kept for reuse; generateNewTiles takes them from the end of the list.
	/// </summary>
	protected List<GameObject> m_unUsedObjects;
	/// <summary>
	/// The tiles the current drag moves: from the pressed tile up to the blank (blank style), or
	/// the whole row or column in grid order (wormhole style).
	/// </summary>
	protected List<TileData> m_affectedTileList;
	protected Pos m_startClickedTile = new Pos();
	protected Vector3 m_startClickedPos;
	protected float m_tileDepth;
	protected GlobalDefination.TileMoveOrientation m_orientation;
	protected GameObject m_clonedTile;
	protected GameObject m_clonedTile2;
	protected Vector3 m_clonedPos;
	protected Vector3 m_clonedPos2;
	private bool m_mouseDownEnabled = true;

	// the board of the scene: it gets the InputManager's onMouseDown/onMouseUp (and Blitz's onBackAndroidClick) from the start
	private void Awake()
	{
		// The board also hands itself to the input manager here, before any Start runs.
		m_currentBoard = this;
		GameSystem.getInstance().setInputManagerBoard(gameObject);
	}

	// lists and tile depth (the board object's z)
	protected void initBase()
	{
		m_unUsedObjects = new List<GameObject>();
		m_affectedTileList = new List<TileData>();
		m_orientation = GlobalDefination.TileMoveOrientation.NONE;
		// Tiles are created and placed at the board object's own depth.
		m_tileDepth = transform.position.z;
	}

	public void setMouseDownReceiver(bool _enabled)
	{
		m_mouseDownEnabled = _enabled;
	}

	private void Update()
	{
		if (m_update != null)
		{
			// This runs before the map check, so the callback works even before the board exists.
			m_update();
		}
		// The status loop does nothing until createEmptyMap has made the grid.
		if (m_tileData == null)
		{
			return;
		}
		switch (m_boardStatus)
		{
		case Status.TILE_INHAND_MOVING: onStatusTileInHandMoving(); break;
		case Status.ITEM_INHAND_MOVING: onStatusItemInHandMoving(); break;
		case Status.MAGNET_TARGETTING: onStatusMagnetTargetting(); break;
		case Status.TILE_MOVING_ITSELF: onStatusTileMovingItSelf(); break;
		case Status.TILES_FALLING:
			// Waits until MovementSystem reports no movement, then moves on. The default
			// break-stone handler passes straight on to CHECK_COMBINATION.
			if (!m_movementScript.isMovementTriggered)
			{
				m_boardStatus = Status.CHECK_BREAK_STONE;
			}
			break;
		case Status.CHECK_BREAK_STONE: onStatusCheckBreakStone(); break;
		case Status.CHECK_COMBINATION: onStatusCheckCombination(); break;
		case Status.COMBINING: onStatusCheckCombining(); break;
		case Status.REACH_TOP_TILE_PRE_ACTION: onStatusCheckBeforeDepart(); break;
		case Status.REACH_TOP_TILE_ACTION: onStatusCheckReachTop(); break;
		case Status.GENERATE_NEW_TILES: onStatusGenerateNewTilesIfAny(); break;
		case Status.TILES_SHUFFLING: onStatusTileShuffling(); break;
		case Status.SAVE_GAME: onStatusSaveGame(); break;
		case Status.CHECK_END_GAME: onStatusCheckEndGame(); break;
		case Status.END_GAME_PRE: onStatusEndGamePre(); break;
		}
	}

	#region map
	protected void createEmptyMap()
	{
		// The grid is indexed [x, y]. j = 0 is the top row: generateNewTiles drops tiles toward j
		// = 5 and starts new ones at row -1.
		m_tileData = new TileData[6, 6];
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				m_tileData[i, j] = new TileData();
				m_tileData[i, j].setLoc(i, j);
			}
		}
	}

	// deals m_newTilesData into the empty cells at random, avoiding three or more equal tiles connected where it can
	protected virtual void createNewMap()
	{
		// The pool holds one entry per tile; for example, {ALIEN_01, 3} and {ALIEN_02, 2} give
		// five entries. Once the pool runs out, the remaining empty cells stay EMPTY_SLOT.
		List<TileScript.CELL_TYPE> pool = new List<TileScript.CELL_TYPE>();
		foreach (arrangementTileData data in m_newTilesData)
		{
			for (int k = 0; k < data._number; ++k)
			{
				pool.Add(data._type);
			}
		}
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6 && pool.Count > 0; ++i)
			{
				if (m_tileData[i, j].type != TileScript.CELL_TYPE.EMPTY_SLOT)
				{
					continue;
				}
				// Tries the pool entries in order, wrapping round from a random start. With 4
				// entries and start 2, it tries 2, 3, 0, 1. The type is written into the cell
				// first so that checkTile counts the cell itself. If every entry makes a group of
				// three, pick stays at start and the random entry is used anyway.
				int start = Random.Range(0, pool.Count);
				int pick = start;
				for (int k = 0; k < pool.Count; ++k)
				{
					int index = (start + k) % pool.Count;
					m_tileData[i, j].type = pool[index];
					List<Pos> visited;
					Pos last;
					int size = checkTile(i, j, pool[index], out visited, out last).Length;
					clearChainCheck(visited);
					if (size < 3)
					{
						pick = index;
						break;
					}
				}
				m_tileData[i, j].type = pool[pick];
				pool.RemoveAt(pick);
			}
		}
	}

	// a tile object for every cell that holds a type, at its place
	protected virtual void mapDataToTiles()
	{
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				TileData tile = m_tileData[i, j];
				// Resets the location so objOriLoc matches the cell's index even if the data was
				// moved earlier.
				tile.setLoc(i, j);
				if (tile.type == TileScript.CELL_TYPE.EMPTY_SLOT)
				{
					continue;
				}
				tile.obj = Instantiate(m_tileInstancePrefab, Util.getTilePosAt(i, j, m_tileDepth), Quaternion.identity) as GameObject;
				tile.obj.transform.parent = transform;
				tile.script = tile.obj.GetComponent<TileScript>();
				tile.script.setupTile(tile.type);
				tile.objPos = tile.obj.transform.position;
			}
		}
	}

	// fills every empty cell with the next drop (a recycled object first), falling in from above the board; new tiles are to be checked
	protected bool generateNewTiles()
	{
		bool generated = false;
		for (int i = 0; i < 6; ++i)
		{
			// `to` is the lowest cell in the column not yet filled by compaction. The while loop
			// skips BLANK_SLOT cells, so the blank never moves and tiles fall past it.
			int to = 5;
			for (int j = 5; j >= 0; --j)
			{
				TileData tile = m_tileData[i, j];
				if (tile.type == TileScript.CELL_TYPE.BLANK_SLOT || tile.type == TileScript.CELL_TYPE.EMPTY_SLOT)
				{
					continue;
				}
				while (m_tileData[i, to].type == TileScript.CELL_TYPE.BLANK_SLOT)
				{
					--to;
				}
				// The tile at j changes places with the empty cell at `to`. Example: rows 4 and 5
				// empty, tile at row 3. The tile moves to row 5 and falls 2 rows in 0.2 s, and the
				// empty data moves up to row 3 to be filled next.
				if (to != j)
				{
					TileData empty = m_tileData[i, to];
					setTileAt(tile, i, to);
					setTileAt(empty, i, j);
					tile.setCheck();
					m_movementScript.addNewMoveData(new MoveData(tile.obj, tile.objPos, TILE_FALLING_TIME * (to - j), 0f, false, GlobalDefination.MoveType.TILE_FALLING, Audio.NONE, false));
					generated = true;
				}
				--to;
			}
		}
		// Fills from the bottom row up. Each new object starts at row -1, above the board, so a
		// tile for row j falls j + 1 rows. A new tile for row 5 takes 0.6 s plus up to 0.05 s.
		for (int j = 5; j >= 0; --j)
		{
			for (int i = 0; i < 6; ++i)
			{
				TileData tile = m_tileData[i, j];
				if (tile.type != TileScript.CELL_TYPE.EMPTY_SLOT)
				{
					continue;
				}
				GameObject obj;
				if (m_unUsedObjects.Count > 0)
				{
					// Reuses the last recycled object, renamed like a fresh clone and made active
					// again. Otherwise a new instance is made under the board.
					obj = m_unUsedObjects[m_unUsedObjects.Count - 1];
					m_unUsedObjects.RemoveAt(m_unUsedObjects.Count - 1);
					obj.name = m_tileInstancePrefab.name + "(Clone)";
					obj.SetActive(true);
				}
				else
				{
					obj = Instantiate(m_tileInstancePrefab) as GameObject;
					obj.transform.parent = transform;
				}
				obj.transform.position = Util.getTilePosAt(i, -1, m_tileDepth);
				tile.obj = obj;
				tile.script = obj.GetComponent<TileScript>();
				tile.type = m_dropScript.getNextDrops();
				tile.script.setupTile(tile.type);
				// objPos is the target cell; the object itself starts above the board and the
				// queued move brings it down.
				tile.objPos = Util.getTilePosAt(i, j, m_tileDepth);
				tile.setCheck();
				m_movementScript.addNewMoveData(new MoveData(obj, tile.objPos, TILE_FALLING_TIME * (j + 1) + Random.Range(0f, TILE_RANDOM_FALLING_COST),
					0f, false, GlobalDefination.MoveType.TILE_FALLING, Audio.TILE_DROP, false));
				generated = true;
			}
		}
		// False means nothing fell and no cell was filled.
		return generated;
	}

	// puts a tile's data at a cell (its objPos keeps its depth); the object is not moved
	private void setTileAt(TileData _tile, int _x, int _y)
	{
		// The tile's objPos keeps its z; the object is not moved. Callers either queue a move or
		// set the position themselves.
		m_tileData[_x, _y] = _tile;
		_tile.setLoc(_x, _y);
		_tile.objPos = Util.getTilePosAt(_x, _y, _tile.objPos.z);
	}

	// the two tiles change places; both slide there with the next triggerMovement and are to be checked
	protected virtual void swapTile(Pos _pos1, Pos _pos2)
	{
		// Both tiles are read before either is written, so neither is lost. A tile with no object
		// (an empty cell) has its data moved but queues no animation.
		TileData tile1 = m_tileData[_pos1.x, _pos1.y];
		TileData tile2 = m_tileData[_pos2.x, _pos2.y];
		setTileAt(tile1, _pos2.x, _pos2.y);
		setTileAt(tile2, _pos1.x, _pos1.y);
		foreach (TileData tile in new TileData[] { tile1, tile2 })
		{
			tile.setCheck();
			if (tile.obj != null)
			{
				m_movementScript.addNewMoveData(new MoveData(tile.obj, tile.objPos, 0.3f, 0f, false, GlobalDefination.MoveType.DEFAULT, Audio.NONE, false));
			}
		}
	}
	#endregion

	#region combination
	private static bool isCombinable(TileScript.CELL_TYPE _type)
	{
		// This range test depends on the declared order of CELL_TYPE.
		return (_type >= TileScript.CELL_TYPE.ALIEN_01 && _type <= TileScript.CELL_TYPE.MINE_DAY) || _type == TileScript.CELL_TYPE.PURE_CRYSTAL;
	}

	private void clearChainCheck(List<Pos> _list)
	{
		foreach (Pos pos in _list)
		{
			m_tileData[pos.x, pos.y].chainCheck = false;
		}
	}

	// the tiles of _type connected to (x, y), itself included; they are marked chainCheck (listed in _middlePosList for the caller
	// to clear); _lastPos is where they combine: the checked tile
	protected Pos[] checkTile(int _x, int _y, TileScript.CELL_TYPE _type, out List<Pos> _middlePosList, out Pos _lastPos)
	{
		// A breadth-first fill from (x, y) over the directions Util.getAvailableDirectionPos gives
		// for each cell. Equality comes from Util.areTileTypeSame. The start cell is included even
		// if its type differs from _type. The returned array holds the same positions as
		// _middlePosList.
		_middlePosList = new List<Pos>();
		_lastPos = new Pos(_x, _y);
		m_tileData[_x, _y].chainCheck = true;
		_middlePosList.Add(_lastPos);
		for (int k = 0; k < _middlePosList.Count; ++k)
		{
			Pos pos = _middlePosList[k];
			foreach (Pos dir in Util.getAvailableDirectionPos(pos))
			{
				TileData next = m_tileData[pos.x + dir.x, pos.y + dir.y];
				if (!next.chainCheck && Util.areTileTypeSame(next.type, _type))
				{
					next.chainCheck = true;
					_middlePosList.Add(new Pos(pos.x + dir.x, pos.y + dir.y));
				}
			}
		}
		return _middlePosList.ToArray();
	}

	// every checked tile in a group of three or more equal tiles marks the group FOUND_MATCH, combining at that tile;
	// other checked tiles are done
	protected bool checkCombinationTrigger()
	{
		bool found = false;
		// Scans from (5, 5) back to (0, 0). Each CHECK mark is consumed (set to NONE) once. The
		// members of a matched group become FOUND_MATCH, so they are no longer CHECK and are
		// skipped later in the scan. The group therefore combines at the first checked member met.
		// Example: three checked tiles at (1,5), (2,5), (3,5) all combine at (3,5).
		for (int j = 5; j >= 0; --j)
		{
			for (int i = 5; i >= 0; --i)
			{
				TileData tile = m_tileData[i, j];
				if (tile.status != GlobalDefination.TileDataStatus.CHECK)
				{
					continue;
				}
				tile.status = GlobalDefination.TileDataStatus.NONE;
				if (!isCombinable(tile.type))
				{
					continue;
				}
				List<Pos> visited;
				Pos last;
				Pos[] group = checkTile(i, j, tile.type, out visited, out last);
				clearChainCheck(visited);
				if (group.Length < 3)
				{
					continue;
				}
				foreach (Pos pos in group)
				{
					m_tileData[pos.x, pos.y].status = GlobalDefination.TileDataStatus.FOUND_MATCH;
					m_tileData[pos.x, pos.y].combineTileLoc = last;
					m_tileData[pos.x, pos.y].combineChainCount = group.Length;
				}
				found = true;
			}
		}
		return found;
	}

	// whether a checked tile would combine; changes nothing
	protected bool checkAnyCombine()
	{
		// Scans from the top-left and returns on the first group of three. It clears its
		// chainCheck marks and leaves every status as it was.
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if (m_tileData[i, j].status == GlobalDefination.TileDataStatus.CHECK && isCombinable(m_tileData[i, j].type))
				{
					List<Pos> visited;
					Pos last;
					int size = checkTile(i, j, m_tileData[i, j].type, out visited, out last).Length;
					clearChainCheck(visited);
					if (size >= 3)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	// up to _count cells nearest to _pos (not itself, nor the blank), cells of _type first at each step; _checked marks the visited
	protected List<Pos> getNearbyTile(Pos _pos, bool[,] _checked, TileScript.CELL_TYPE _type, int _count)
	{
		List<Pos> queue = new List<Pos>();
		queue.Add(_pos);
		_checked[_pos.x, _pos.y] = true;
		// A breadth-first search from _pos that never enters blank cells. Neighbours of _type are
		// inserted just after the entry being expanded, ahead of older unexpanded entries, so they
		// are expanded first; other neighbours go to the back. Expansion stops once the queue
		// holds more than _count entries (including _pos). _pos is then removed, and at most
		// _count positions are returned. The caller's _checked array keeps its marks afterwards.
		for (int k = 0; k < queue.Count && queue.Count <= _count; ++k)
		{
			int insertAt = k + 1;
			foreach (Pos dir in Util.getAvailableDirectionPos(queue[k]))
			{
				Pos next = new Pos(queue[k].x + dir.x, queue[k].y + dir.y);
				if (!_checked[next.x, next.y] && m_tileData[next.x, next.y].type != TileScript.CELL_TYPE.BLANK_SLOT)
				{
					_checked[next.x, next.y] = true;
					queue.Insert(m_tileData[next.x, next.y].type == _type ? insertAt++ : queue.Count, next);
				}
			}
		}
		queue.RemoveAt(0);
		return queue.GetRange(0, Mathf.Min(_count, queue.Count));
	}
	#endregion

	#region input
	// a press on a tile while waiting for input takes the tile in hand
	protected virtual bool onMouseDown(GameObject _mouseDownObj)
	{
		// Finds the pressed cell by comparing every cell's object. It records the grid cell and
		// the world point for later drag maths, and returns true only when it takes the press.
		if (!m_mouseDownEnabled || m_tileData == null || m_boardStatus != Status.WAITING_FOR_INPUT || _mouseDownObj == null)
		{
			return false;
		}
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if (m_tileData[i, j].obj == _mouseDownObj)
				{
					m_startClickedTile = new Pos(i, j);
					m_startClickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					m_boardStatus = Status.TILE_INHAND_MOVING;
					return true;
				}
			}
		}
		return false;
	}

	protected void onMouseUp(Vector3 _mousePosition)
	{
		if (m_tileData == null)
		{
			return;
		}
		// Only these three statuses react to a release; in any other status the release is
		// ignored.
		switch (m_boardStatus)
		{
		case Status.TILE_INHAND_MOVING: onMouseUpTileInHand(_mousePosition); break;
		case Status.ITEM_INHAND_MOVING: onMouseUpItemInHand(); break;
		case Status.MAGNET_TARGETTING: onMouseUpMagnetTargetting(); break;
		}
	}

	/// <summary>
	/// Destroys the wrap clones and resets the drag state. wormHoleStyleMoving picks a line only
	/// while the orientation is NONE, so this must run before the next drag.
	/// </summary>
	protected void clearMovingCalculationSet()
	{
		if (m_clonedTile != null)
		{
			Destroy(m_clonedTile);
		}
		if (m_clonedTile2 != null)
		{
			Destroy(m_clonedTile2);
		}
		m_clonedTile = null;
		m_clonedTile2 = null;
		m_affectedTileList.Clear();
		m_orientation = GlobalDefination.TileMoveOrientation.NONE;
		m_startClickedTile = new Pos();
	}
	#endregion

	#region blank style: the tiles from the pressed one up to the blank slide one step, the blank takes the pressed place
	private Pos blankStep()
	{
		// The unit step from the pressed tile toward the blank. Example: pressed (1,2), blank
		// (4,2) gives (1,0). The blank diagonal to the pressed tile gives two non-zero parts, and
		// pressing the blank itself gives (0,0).
		return new Pos(System.Math.Sign(m_lastBlankPos.x - m_startClickedTile.x), System.Math.Sign(m_lastBlankPos.y - m_startClickedTile.y));
	}

	// the pressed tile must be in line with the blank and nothing frozen between; else the press is dropped
	protected bool mouseDownCheckBlankStyle()
	{
		Pos step = blankStep();
		m_affectedTileList.Clear();
		// True only when exactly one part is non-zero, that is, the blank is in the same row or
		// column and is not the pressed cell itself. The loop collects tiles up to the blank but
		// not the blank, and stops at the first frozen tile.
		bool inLine = (step.x == 0) != (step.y == 0);
		for (Pos pos = m_startClickedTile; inLine && !pos.isTheSame(m_lastBlankPos); pos = new Pos(pos.x + step.x, pos.y + step.y))
		{
			inLine = !m_tileData[pos.x, pos.y].script.isFrozen;
			m_affectedTileList.Add(m_tileData[pos.x, pos.y]);
		}
		if (!inLine)
		{
			m_affectedTileList.Clear();
			m_boardStatus = Status.WAITING_FOR_INPUT;
			return false;
		}
		m_orientation = step.x != 0 ? GlobalDefination.TileMoveOrientation.HORIZONTAL : GlobalDefination.TileMoveOrientation.VERTICAL;
		return true;
	}

	private float blankShift(Vector3 _diff, out Pos _step)
	{
		_step = blankStep();
		// Projects the drag onto the step. World y is negated because grid y grows downward. The
		// result is clamped to one tile: with step (1,0), a drag of +30 x gives 30, +60 gives 46,
		// and a drag away from the blank gives 0.
		return Mathf.Clamp(_diff.x * _step.x - _diff.y * _step.y, 0f, TILE_SIZE);
	}

	protected void blankPosStyleMoving(Vector3 _diff)
	{
		Pos step;
		float shift = blankShift(_diff, out step);
		foreach (TileData tile in m_affectedTileList)
		{
			tile.obj.transform.position = tile.objPos + new Vector3(step.x, -step.y, 0f) * shift;
		}
	}

	// dragged half a tile or more toward the blank: the move is made and the moved tiles are to be checked; else they go back
	protected bool isBlankPosStyleMovementHappens(Vector3 _mousePosition)
	{
		if (m_affectedTileList.Count == 0)
		{
			return false;
		}
		Pos step;
		// The move happens only when the shift reaches 23 units, half a tile.
		bool moved = blankShift(_mousePosition - m_startClickedPos, out step) >= TILE_SIZE / 2f;
		TileData blank = m_tileData[m_lastBlankPos.x, m_lastBlankPos.y];
		if (moved)
		{
			// Runs from the tile next to the blank back toward the pressed tile. The blank was
			// saved before the loop, so each write lands in a cell whose data has already moved on
			// or is held in `blank`, and nothing is lost.
			for (int k = m_affectedTileList.Count - 1; k >= 0; --k)
			{
				TileData tile = m_affectedTileList[k];
				setTileAt(tile, tile.objOriLoc.x + step.x, tile.objOriLoc.y + step.y);
				tile.setCheck();
			}
			setTileAt(blank, m_startClickedTile.x, m_startClickedTile.y);
			m_lastBlankPos = new Pos(m_startClickedTile.x, m_startClickedTile.y);
		}
		// The blank joins the list so its object snaps too. Every object snaps to its objPos: the
		// new cell if the move happened, the old one if it did not.
		m_affectedTileList.Add(blank);
		foreach (TileData tile in m_affectedTileList)
		{
			tile.obj.transform.position = tile.objPos;
		}
		return moved;
	}
	#endregion

	#region wormhole style: the pressed tile's row or column slides and wraps round
	private float lineShift(Vector3 _diff)
	{
		// Positive means rightward for a row and downward in grid y for a column.
		return m_orientation == GlobalDefination.TileMoveOrientation.HORIZONTAL ? _diff.x : -_diff.y;
	}

	private Vector3 lineOffset(float _offset)
	{
		return m_orientation == GlobalDefination.TileMoveOrientation.HORIZONTAL ? new Vector3(_offset, 0f, 0f) : new Vector3(0f, -_offset, 0f);
	}

	// the line is chosen once the drag passes DRAG_START; m_clonedTile/m_clonedTile2 show the part of the tile that wraps to the other end
	protected void wormHoleStyleMoving(Vector3 _diff)
	{
		if (m_orientation == GlobalDefination.TileMoveOrientation.NONE)
		{
			if (Mathf.Abs(_diff.x) < DRAG_START && Mathf.Abs(_diff.y) < DRAG_START)
			{
				return;
			}
			// Picks the axis with the larger drag; a tie goes horizontal. The list holds the line
			// in grid order, and the offset maths below relies on index k being each tile's cell.
			m_orientation = Mathf.Abs(_diff.x) >= Mathf.Abs(_diff.y) ? GlobalDefination.TileMoveOrientation.HORIZONTAL : GlobalDefination.TileMoveOrientation.VERTICAL;
			m_affectedTileList.Clear();
			for (int k = 0; k < 6; ++k)
			{
				m_affectedTileList.Add(m_orientation == GlobalDefination.TileMoveOrientation.HORIZONTAL ? m_tileData[k, m_startClickedTile.y] : m_tileData[m_startClickedTile.x, k]);
			}
		}
		if (m_clonedTile == null || m_clonedTile2 == null)
		{
			makeClone(ref m_clonedTile);
			makeClone(ref m_clonedTile2);
		}
		// Both clones are hidden each frame and shown again only where a tile crosses an end of
		// the line.
		m_clonedTile.SetActive(false);
		m_clonedTile2.SetActive(false);
		float span = TILE_SIZE * 6f;
		float shift = lineShift(_diff);
		for (int k = 0; k < 6; ++k)
		{
			TileData tile = m_affectedTileList[k];
			// Wraps tile k's place along the line into [-23, 253). Example: shift 30 and k = 5
			// give (230 + 30 + 23) % 276 = 7, then -16, so tile 5 is drawn partly past the start.
			// The next line adds the span back because C# % keeps the sign of negative values.
			float offset = (k * TILE_SIZE + shift + TILE_SIZE / 2f) % span;
			offset = (offset < 0f ? offset + span : offset) - TILE_SIZE / 2f;
			tile.obj.transform.position = tile.objPos + lineOffset(offset - k * TILE_SIZE);
			// A tile hanging past either end gets a still copy at the other end, one span away. In
			// the shift-30 example, m_clonedTile2 is shown at 260. The copy sits one unit nearer
			// the camera than the board.
			if (offset < 0f || offset > span - TILE_SIZE)
			{
				GameObject clone = offset < 0f ? m_clonedTile2 : m_clonedTile;
				clone.SetActive(true);
				TileScript script = clone.GetComponent<TileScript>();
				script.setupTile(tile.type, 0f, TILE_TYPE.STILL);
				script.setAlpha(1f);
				Vector3 pos = tile.objPos + lineOffset((offset < 0f ? offset + span : offset - span) - k * TILE_SIZE);
				clone.transform.position = new Vector3(pos.x, pos.y, m_tileDepth - 1f);
			}
		}
	}

	private void makeClone(ref GameObject _clone)
	{
		if (_clone == null)
		{
			_clone = Instantiate(m_tileInstancePrefab) as GameObject;
			_clone.transform.parent = transform;
			// The clone has no collider, so presses can never hit it.
			Destroy(_clone.collider);
		}
	}

	// the line slides by the nearest whole number of tiles (wrapping); moved tiles are to be checked; no slide: they go back
	protected bool isWormHoleStyleMovementHappens(Vector3 _mousePosition)
	{
		if (m_orientation == GlobalDefination.TileMoveOrientation.NONE || m_affectedTileList.Count < 6)
		{
			return false;
		}
		// The drag is rounded to whole tiles and then brought into 0..5, since C# % keeps the
		// sign. Example: -70 units gives -1.52, which rounds to -2, giving (-2 % 6 + 6) % 6 = 4,
		// the same as sliding 4 tiles right.
		int steps = (Mathf.RoundToInt(lineShift(_mousePosition - m_startClickedPos) / TILE_SIZE) % 6 + 6) % 6;
		// Element 0 gives the line's fixed coordinate: its row for a horizontal line, its column
		// for a vertical one.
		Pos first = m_affectedTileList[0].objOriLoc;
		List<TileData> line = new List<TileData>(m_affectedTileList);
		for (int k = 0; k < 6; ++k)
		{
			TileData tile = line[k];
			int index = (k + steps) % 6;
			if (m_orientation == GlobalDefination.TileMoveOrientation.HORIZONTAL)
			{
				setTileAt(tile, index, first.y);
			}
			else
			{
				setTileAt(tile, first.x, index);
			}
			tile.obj.transform.position = tile.objPos;
			// Tiles are marked for checking only if the line really moved; a drag of exactly six
			// tiles gives 0 steps, and nothing changes.
			if (steps != 0)
			{
				tile.setCheck();
			}
			if (tile.type == TileScript.CELL_TYPE.BLANK_SLOT)
			{
				m_lastBlankPos = tile.objOriLoc;
			}
		}
		return steps != 0;
	}
	#endregion

	#region status handlers (defaults; each board overrides what it uses)
	protected virtual void triggerCombining()
	{
	}

	protected virtual void onMouseUpTileInHand(Vector3 _mousePosition)
	{
	}

	protected virtual void onMouseUpItemInHand()
	{
	}

	protected virtual void onMouseUpMagnetTargetting()
	{
	}

	protected virtual void onStatusTileInHandMoving()
	{
	}

	protected virtual void onStatusItemInHandMoving()
	{
	}

	protected virtual void onStatusMagnetTargetting()
	{
	}

	protected virtual void onStatusTileMovingItSelf()
	{
	}

	/// <summary>
	/// Handlers left empty keep the status unchanged, so Update calls them again every frame until
	/// an override moves on. The defaults here pass straight to the next step.
	/// </summary>
	protected virtual void onStatusCheckBreakStone()
	{
		m_boardStatus = Status.CHECK_COMBINATION;
	}

	protected virtual void onStatusCheckCombination()
	{
	}

	// the combining tiles have arrived
	protected virtual void onStatusCheckCombining()
	{
		// The status stays COMBINING until MovementSystem has finished every queued move.
		if (!m_movementScript.isMovementTriggered)
		{
			onStatusCombinedActionDone();
		}
	}

	protected virtual void onStatusCombinedActionDone()
	{
		m_boardStatus = Status.GENERATE_NEW_TILES;
	}

	protected virtual void onStatusCheckReachTop()
	{
	}

	protected virtual void onStatusCheckBeforeDepart()
	{
	}

	protected virtual void onStatusGenerateNewTilesIfAny()
	{
	}

	protected virtual void onStatusTileShuffling()
	{
	}

	protected virtual void onStatusSaveGame()
	{
		// By default SAVE_GAME, then CHECK_END_GAME, then WAITING_FOR_INPUT, one step per frame.
		m_boardStatus = Status.CHECK_END_GAME;
	}

	protected virtual void onStatusCheckEndGame()
	{
		m_boardStatus = Status.WAITING_FOR_INPUT;
	}

	protected virtual void onStatusEndGamePre()
	{
	}
	#endregion
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the 6x6 board.
/// </summary>
public class TileData
{
	public GameObject obj;
	public TileScript script;
	public TileScript.CELL_TYPE type;
	public Vector3 objPos;
	public Pos objOriLoc;
	public GlobalDefination.TileDataStatus status;
	public GlobalDefination.Direction bugPartner;
	public int combineChainCount;
	public Pos combineTileLoc;
	public bool chainCheck;

	public void setLoc(int _x, int _y)
	{
		throw new System.NotImplementedException();
	}

	public bool isLocSame(Pos _pos)
	{
		throw new System.NotImplementedException();
	}

	public void setObjPos(Vector3 _pos)
	{
		throw new System.NotImplementedException();
	}

	public void setCheck()
	{
		throw new System.NotImplementedException();
	}

	public void setFreeze()
	{
		throw new System.NotImplementedException();
	}

	public void clearTile()
	{
		throw new System.NotImplementedException();
	}
}

/// <summary>
/// Board shared by the Hive (BoardSystem) and Blitz (FastPaceBoard) modes.
/// </summary>
public class BaseBoardSystem : MonoBehaviour
{
	protected const float TILE_FALLING_TIME = 0.1f;
	protected const float TILE_RANDOM_FALLING_COST = 0.05f;
	protected const float TILE_COMBINE_TIME = 0.2f;

	public static bool isAvailableForInput = true;
	public static bool isTargettingMagnet;
	public static bool m_emergencyClickStatus;

	public GameObject m_tileInstancePrefab;
	public BasicSpriteSetup m_bgObject;
	public DropSystem m_dropScript;
	public MovementSystem m_movementScript;

	protected GlobalDefination.BoardStatus m_boardStatus;
	protected GlobalDefination.onVoidFunction m_update;
	protected bool m_isBoardInit;
	protected TileData[,] m_tileData;
	protected Pos m_lastBlankPos;
	protected arrangementTileData[] m_newTilesData;
	protected List<GameObject> m_unUsedObjects;
	protected List<TileData> m_affectedTileList;
	protected Pos m_startClickedTile;
	protected Vector3 m_startClickedPos;
	protected float m_tileDepth;
	protected GlobalDefination.TileMoveOrientation m_orientation;
	protected GameObject m_clonedTile;
	protected GameObject m_clonedTile2;
	protected Vector3 m_clonedPos;
	protected Vector3 m_clonedPos2;

	protected void initBase()
	{
		throw new System.NotImplementedException();
	}

	public void setMouseDownReceiver(bool _enabled)
	{
		throw new System.NotImplementedException();
	}

	protected void createEmptyMap()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void createNewMap()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void mapDataToTiles()
	{
		throw new System.NotImplementedException();
	}

	protected bool generateNewTiles()
	{
		throw new System.NotImplementedException();
	}

	protected bool checkAnyCombine()
	{
		throw new System.NotImplementedException();
	}

	protected bool checkCombinationTrigger()
	{
		throw new System.NotImplementedException();
	}

	protected Pos[] checkTile(int _x, int _y, TileScript.CELL_TYPE _type, out List<Pos> _middlePosList, out Pos _lastPos)
	{
		throw new System.NotImplementedException();
	}

	protected List<Pos> getNearbyTile(Pos _pos, bool[,] _checked, TileScript.CELL_TYPE _type, int _count)
	{
		throw new System.NotImplementedException();
	}

	protected virtual void swapTile(Pos _pos1, Pos _pos2)
	{
		throw new System.NotImplementedException();
	}

	protected virtual bool onMouseDown(GameObject _mouseDownObj)
	{
		throw new System.NotImplementedException();
	}

	protected void onMouseUp(Vector3 _mousePosition)
	{
		throw new System.NotImplementedException();
	}

	protected bool mouseDownCheckBlankStyle()
	{
		throw new System.NotImplementedException();
	}

	protected void clearMovingCalculationSet()
	{
		throw new System.NotImplementedException();
	}

	protected bool isBlankPosStyleMovementHappens(Vector3 _mousePosition)
	{
		throw new System.NotImplementedException();
	}

	protected bool isWormHoleStyleMovementHappens(Vector3 _mousePosition)
	{
		throw new System.NotImplementedException();
	}

	protected void blankPosStyleMoving(Vector3 _diff)
	{
		throw new System.NotImplementedException();
	}

	protected void wormHoleStyleMoving(Vector3 _diff)
	{
		throw new System.NotImplementedException();
	}

	protected virtual void triggerCombining()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onMouseUpTileInHand(Vector3 _mousePosition)
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onMouseUpItemInHand()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onMouseUpMagnetTargetting()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusTileInHandMoving()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusItemInHandMoving()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusMagnetTargetting()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusTileMovingItSelf()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCheckBreakStone()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCheckCombination()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCheckCombining()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCombinedActionDone()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCheckReachTop()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCheckBeforeDepart()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusGenerateNewTilesIfAny()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusTileShuffling()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusSaveGame()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusCheckEndGame()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onStatusEndGamePre()
	{
		throw new System.NotImplementedException();
	}
}

/*
 * Works as a state machine over m_boardStatus for a 6 by 6 board. Each onStatus override or
 * coroutine finishes by setting the status that selects the next step. A turn starts from a drag
 * or a two-tap indicator move. It then runs through stone breaking, combination checks, tile
 * upgrades, queued max-upgrade effects and new-tile drops, and comes back to waiting for input.
 * FastPaceBackEnd is fed score, combo, timer and reward data at each step, and m_uiPanel supplies
 * effect targets and screens. After game over, m_endGameState steps through stone clearing,
 * multiplier, power-up and level payouts, and each stage returns to END_GAME_PRE so the next one
 * can run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FastPaceBoard : BaseBoardSystem
{
	/// <summary>
	/// Distance per second covered by the automatic two-tap move. It is scaled by Time.deltaTime
	/// each frame and subtracted from m_autoMoveDistance.
	/// </summary>
	private const float SPEED_MOVING = 700.0f;

	public FastPaceUiPanel m_uiPanel;

	/// <summary>
	/// Positions of tiles that reached their final upgrade. onStatusCheckBeforeDepart takes them
	/// front first, one entry per call. The list must exist before the first combination, so
	/// initFastPaceBoard creates it.
	/// </summary>
	protected List<Pos> m_maxUpgradeQueue;
	/// <summary>
	/// Stone tiles matched in the latest onStatusCheckBreakStone scan. The list is rebuilt on each
	/// scan and read by showBreakStonesEffect.
	/// </summary>
	protected List<Pos> m_stoneList;

	/// <summary>
	/// Stages run in declaration order because onStatusEndGamePre and breakAllStones advance the
	/// state with ++, so reordering members changes the payout sequence.
	/// </summary>
	protected enum EndGameState
	{
		PENDING_ENDGAME,
		SHOW_END_GAME_EFFECT_DONE,
		BREAK_STONE_CALCULATION_DONE,
		MULTIPLIER_CLEARUP_CALCULATION_DONE,
		POWERUP_CALCULATION_DONE,
		LEVEL_CALCULATION_DONE,
		END_GAME_DONE
	}
	/// <summary>
	/// Reset to PENDING_ENDGAME by setGameStart and by a paid revive. While it holds that value,
	/// the combination check still drives the timer, and the max-alien effect opens the supreme UI
	/// instead of paying end-game rewards.
	/// </summary>
	protected EndGameState m_endGameState;
	
	protected GameObject m_tileIndicator;
	protected bool m_isIndicatorOnOff;
	/// <summary>
	/// Tile the indicator marks; (-1, -1) means no indicator is shown.
	/// </summary>
	protected Pos m_indicatorStartPos;

	/// <summary>
	/// Remaining distance of the automatic move, in the same units as SPEED_MOVING; tiles three
	/// cells apart give 3 * 46 = 138.
	/// </summary>
	protected float m_autoMoveDistance;
	/// <summary>
	/// Direction sign of the automatic move: +1 or -1, since it is a nonzero difference divided by
	/// its own absolute value.
	/// </summary>
	protected int m_multiplier;

	/// <summary>
	/// Where the automatic move ends; it is passed to onMouseUpTileInHand when the distance runs
	/// out.
	/// </summary>
	protected Vector3 m_indicatorEndPos;
	/// <summary>
	/// Offset from the start position that accumulates and is fed to wormHoleStyleMoving; it is
	/// reset to zero before each automatic move.
	/// </summary>
	protected Vector3 m_autoMoveDiff;
	
	/// <summary>
	/// Builds the single indicator tile once from the normal tile prefab and keeps it hidden under
	/// the board until setIndicator places it.
	/// </summary>
	private void generateIndicatorObject()
	{
		m_tileIndicator = Instantiate(m_tileInstancePrefab) as GameObject;
		m_tileIndicator.SetActive(false);
		m_tileIndicator.name = "tile_Indicator";
		m_tileIndicator.transform.parent = gameObject.transform;
		m_tileIndicator.GetComponent<TileScript>().setupTile( TileScript.CELL_TYPE.INDICATOR_MOVE, 0.0f, TILE_TYPE.STILL);

		// With its collider removed, the indicator is not hit by clicks aimed at the tile it
		// covers.
		Destroy(m_tileIndicator.collider);

		m_isIndicatorOnOff = false;
		m_indicatorStartPos = new Pos(-1, -1);
	}

	/// <summary>
	/// Hides the indicator and restores the (-1, -1) start so the next tap begins a fresh
	/// selection.
	/// </summary>
	private void clearIndicator()
	{
		m_tileIndicator.SetActive(false);
		m_isIndicatorOnOff = false;
		m_indicatorStartPos = new Pos(-1, -1);
	}

	/// <summary>
	/// Places the indicator over the given tile, shifted one unit along z, and records that tile as
	/// the start of a two-tap move.
	/// </summary>
	private void setIndicator(Pos _indiPos)
	{
		m_tileIndicator.transform.position = m_tileData[_indiPos.x, _indiPos.y].objPos - new Vector3(0,0,1);
		m_tileIndicator.SetActive(true);
		m_isIndicatorOnOff = true;
		m_indicatorStartPos = new Pos(_indiPos.x, _indiPos.y);
	}

	/// <summary>
	/// Runs once before setGameStart or setTutorialRun. The board registers with the backend first,
	/// then builds the map, whose setup reads backend flags.
	/// </summary>
	public void initFastPaceBoard()
	{
		FastPaceBackEnd.Instance.setBoard(this);

		initBase();
		
		m_bgObject.setTextureByName(m_bgObject.m_textureName);
		
		initTheMap();
		generateIndicatorObject();
		
		// This overwrites the TILES_FALLING status set by mapDataToTiles. The drop animation plays
		// while input stays blocked, until setGameStart or setTutorialRun sets WAITING_FOR_INPUT.
		m_boardStatus = GlobalDefination.BoardStatus.ERROR_INPUT;

		m_maxUpgradeQueue = new List<Pos>();
	}
	
	/// <summary>
	/// Unlike setGameStart, this leaves m_endGameState untouched.
	/// </summary>
	public void setTutorialRun()
	{
		m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
	}

	public void setGameStart()
	{
		m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
		m_endGameState = EndGameState.PENDING_ENDGAME;
	}
	
	/// <summary>
	/// Applies the mode's stone and mine variants to the drop script before it generates the start
	/// tiles, so the first board already uses them.
	/// </summary>
	private void initTheMap()
	{
		if (FastPaceBackEnd.Instance.isMysteryStone == true)
		{
			m_dropScript.changeStoneToMysteryStone();
		}

		if (FastPaceBackEnd.Instance.isPureCrystal == true)
		{
			m_dropScript.changeMineToPureCrystals();
		}

		createEmptyMap();

		m_newTilesData = m_dropScript.getCreateFastPaceTilesData();
		
		createNewMap();
		
		mapDataToTiles();
	}
	
	// drop new tiles
	protected override void mapDataToTiles()
	{
		// Each of the 36 tiles spawns at row -1 of its column and is queued to move to its cell,
		// and both timing values depend on row j. The second value is TILE_FALLING_TIME * 10 plus
		// 0.2 per column for j = 0, and only 0.2 per column for j = 5. The first value grows from
		// 2 to 12 times TILE_FALLING_TIME, plus a random share.
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				// instantiate new tile
				m_tileData[i, j].obj = Instantiate(m_tileInstancePrefab, 
				                                   Util.getTilePosAt(i, -1, m_tileDepth), 
				                                   new Quaternion(0, 0, 0, 0)) as GameObject;
				m_tileData[i, j].obj.transform.parent = gameObject.transform;
				m_tileData[i, j].script = m_tileData[i, j].obj.GetComponent(typeof(TileScript)) as TileScript;
				
				m_tileData[i, j].script.setBoardTileType(true);	
				m_tileData[i, j].script.setupTile( m_tileData[i, j].type, 0.0f, TILE_TYPE.STILL);
				m_tileData[i, j].objPos = Util.getTilePosAt(i, j, m_tileDepth);
				m_tileData[i, j].setLoc(i, j);

				m_movementScript.addNewMoveData(new MoveData( m_tileData[i, j].obj,                                               
				                                              m_tileData[i, j].objPos, 
				                                              TILE_FALLING_TIME * (j + 1) * 2 + Random.Range(0.0f, TILE_RANDOM_FALLING_COST * 2.0f),
				                                              TILE_FALLING_TIME * (6 - j - 1) * 2 + i * 0.2f,
				                                              false, GlobalDefination.MoveType.TILE_FALLING,
				                                              Audio.TILE_DROP,
				                                              false));
			}
		}
		
		// Movement starts for all tiles together, after every MoveData has been queued.
		m_boardStatus = GlobalDefination.BoardStatus.TILES_FALLING;
		
		m_movementScript.triggerMovement();
	}	

	/// <summary>
	/// Toggles both live tiles and the recycled objects, since recycled objects stay in
	/// m_unUsedObjects as scene objects.
	/// </summary>
	public void hideAllTiles()
	{
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if(m_tileData[i, j].obj != null)
				{
					m_tileData[i, j].obj.SetActive(false);
				}
			}
		}

		for(int i=0; i<m_unUsedObjects.Count; ++i)
		{
			m_unUsedObjects[i].SetActive(false);
		}
	}

	public void showAllTiles()
	{
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if(m_tileData[i, j].obj != null)
				{
					m_tileData[i, j].obj.SetActive(true);
					// Reshowing also stops animations on live tiles, while recycled objects are
					// only reactivated.
					m_tileData[i, j].script.stopAnimationIfAny(true);
				}
			}
		}

		for(int i=0; i<m_unUsedObjects.Count; ++i)
		{
			m_unUsedObjects[i].SetActive(true);
		}
	}

	#region Base Status Functions
	/// <summary>
	/// Follows the pointer while dragging, using its offset from the click start with z zeroed so
	/// the move stays in the board plane.
	/// </summary>
	protected override void onStatusTileInHandMoving()
	{
		Vector3 diff = Camera.main.ScreenToWorldPoint(Input.mousePosition) - m_startClickedPos;
		diff.z = 0;
		wormHoleStyleMoving(diff);

		// Once the drag has an orientation, any pending indicator is dropped, so a drag cancels a
		// half-done two-tap move.
		if(m_isIndicatorOnOff == true && m_orientation != GlobalDefination.TileMoveOrientation.NONE)
		{
			clearIndicator();
		}

	}
	
	/// <summary>
	/// Tells a finished drag from a tap. A drag that moved tiles goes on to the stone check. A tap
	/// sets the indicator, or clears it when the same tile is tapped again, or moves it when the
	/// second tap shares neither row nor column. When the second tap shares a row or column, it
	/// starts an automatic move.
	/// </summary>
	protected override void onMouseUpTileInHand(Vector3 _mousePosition)
	{
		// Tile where the press began, which for a tap is the tapped tile.
		Pos nowTilePos = m_startClickedTile;
		
		bool wormHoleMovementHappens = false;
		
		wormHoleMovementHappens = isWormHoleStyleMovementHappens(_mousePosition);

		clearMovingCalculationSet();

		if(wormHoleMovementHappens == true)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.MOVE_RELEASE);

			m_boardStatus = GlobalDefination.BoardStatus.CHECK_BREAK_STONE;
			clearIndicator();
		}
		else
		{
			if(m_isIndicatorOnOff == true)
			{
				if (m_indicatorStartPos.isTheSame(nowTilePos) == true)
				{
					m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
					clearIndicator();
				}
				else
				{
					// When the tap is in the indicator's column, the whole column slides
					// vertically from the indicator tile toward the tapped one.
					if(nowTilePos.x == m_indicatorStartPos.x)
					{
						// The start click is rewritten to the indicator tile, so the automatic
						// move behaves as if the drag began there.
						m_startClickedTile = m_indicatorStartPos;
						m_startClickedPos = m_tileData[m_indicatorStartPos.x, m_indicatorStartPos.y].objPos;
						m_indicatorEndPos = m_tileData[nowTilePos.x, nowTilePos.y].objPos;

						m_orientation = GlobalDefination.TileMoveOrientation.VERTICAL;
						// Distance is 46 per cell. From indicator y = 4 to a tap at y = 1 it is
						// 138, and the sign below is (4 - 1) / 3 = +1; from y = 1 to y = 4 the
						// sign is -1.
						m_autoMoveDistance = Mathf.Abs(nowTilePos.y - m_indicatorStartPos.y) * 46f;

						// Ex: from 1 - 4, need to multiply 1
						// Ex: from 4 - 1, need to multiply -1
						m_multiplier = (m_indicatorStartPos.y - nowTilePos.y) / Mathf.Abs(m_indicatorStartPos.y - nowTilePos.y);

						m_autoMoveDiff = new Vector3(0,0,0);

						// Two helper copies sit at rows 0 and 5 of the column, one step off the
						// tile depth, and both take the type of the row 5 tile. The row 0 copy
						// starts transparent and the row 5 copy starts opaque.
						m_clonedTile = (GameObject)Instantiate(m_tileInstancePrefab, 
						                                       Util.getTilePosAt(m_startClickedTile.x, 0, m_tileDepth - 1), 
						                                       new Quaternion(0, 0, 0, 0));
						m_clonedTile.GetComponent<TileScript>().setupTile(m_tileData[m_startClickedTile.x, 5].type, 0.0f, TILE_TYPE.STILL);
						
						m_clonedTile2 = (GameObject)Instantiate(m_tileInstancePrefab, 
						                                        Util.getTilePosAt(m_startClickedTile.x, 5, m_tileDepth - 1), 
						                                        new Quaternion(0, 0, 0, 0));
						m_clonedTile2.GetComponent<TileScript>().setupTile(m_tileData[m_startClickedTile.x, 5].type, 0.0f, TILE_TYPE.STILL);
						
						// All six tiles of the column go into m_affectedTileList for the movement
						// code.
						for(int j = 0; j < 6; ++j)
						{
							m_affectedTileList.Add(m_tileData[m_indicatorStartPos.x, j]);
						}	
						
						m_clonedTile.transform.parent = gameObject.transform;
						m_clonedTile.GetComponent<TileScript>().setAlpha(0f);
						m_clonedPos = m_clonedTile.transform.position;
						
						m_clonedTile2.transform.parent = gameObject.transform;
						m_clonedTile2.GetComponent<TileScript>().setAlpha(1f);
						m_clonedPos2 = m_clonedTile2.transform.position;
						
						// From here, onStatusTileMovingItSelf advances the move each frame.
						m_boardStatus = GlobalDefination.BoardStatus.TILE_MOVING_ITSELF;

						clearIndicator();
					}
					else if(nowTilePos.y == m_indicatorStartPos.y)
					{
						m_startClickedTile = m_indicatorStartPos;
						m_startClickedPos = m_tileData[m_indicatorStartPos.x, m_indicatorStartPos.y].objPos;
						m_indicatorEndPos = m_tileData[nowTilePos.x, nowTilePos.y].objPos;

						m_orientation = GlobalDefination.TileMoveOrientation.HORIZONTAL;
						// Horizontal distance uses the same 46 per cell, but the sign is tapped
						// minus start: x = 1 to x = 4 gives +1, and x = 4 to x = 1 gives -1.
						m_autoMoveDistance = Mathf.Abs(nowTilePos.x - m_indicatorStartPos.x) * 46f;

						// Ex: from 1 - 4, need to multiply 1
						// Ex: from 4 - 1, need to multiply -1
						m_multiplier = (nowTilePos.x - m_indicatorStartPos.x) / Mathf.Abs(nowTilePos.x - m_indicatorStartPos.x);

						m_autoMoveDiff = new Vector3(0,0,0);

						// The same helper pair as the vertical case, placed at columns 0 and 5 of
						// the row and typed from the column 5 tile.
						m_clonedTile = (GameObject)Instantiate(m_tileInstancePrefab, 
						                                       Util.getTilePosAt(0, m_startClickedTile.y, m_tileDepth - 1), 
						                                       new Quaternion(0, 0, 0, 0));
						m_clonedTile.GetComponent<TileScript>().setupTile(m_tileData[5, m_startClickedTile.y].type, 0.0f, TILE_TYPE.STILL);
						
						m_clonedTile2 = (GameObject)Instantiate(m_tileInstancePrefab, 
						                                        Util.getTilePosAt(5, m_startClickedTile.y, m_tileDepth - 1), 
						                                        new Quaternion(0, 0, 0, 0));
						m_clonedTile2.GetComponent<TileScript>().setupTile(m_tileData[5, m_startClickedTile.y].type, 0.0f, TILE_TYPE.STILL);
						
						for(int j = 0; j < 6; ++j)
						{
							m_affectedTileList.Add(m_tileData[j, m_indicatorStartPos.y]);
						}	
						
						m_clonedTile.transform.parent = gameObject.transform;
						m_clonedTile.GetComponent<TileScript>().setAlpha(0f);
						m_clonedPos = m_clonedTile.transform.position;
						
						m_clonedTile2.transform.parent = gameObject.transform;
						m_clonedTile2.GetComponent<TileScript>().setAlpha(1f);
						m_clonedPos2 = m_clonedTile2.transform.position;
						
						m_boardStatus = GlobalDefination.BoardStatus.TILE_MOVING_ITSELF;

						clearIndicator();
					}
					else
					{
						// A second tap off the indicator's row and column moves the indicator
						// there instead of moving tiles.
						setIndicator(nowTilePos);

						m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
					}
				}
			}
			else
			{
				setIndicator(nowTilePos);

				m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
			}
		}
	}
	
	/// <summary>
	/// With a match, this starts combining and moves to COMBINING. With none, the turn ends and the
	/// end-game check follows.
	/// </summary>
	protected override void onStatusCheckCombination()
	{
		if (checkCombinationTrigger())
		{
			triggerCombining();
			
			m_movementScript.triggerMovement();
			
			m_boardStatus = GlobalDefination.BoardStatus.COMBINING;
			
			// The timer stops only once the backend reports more than one combo; it restarts when
			// a later check finds no match.
			if(FastPaceBackEnd.Instance.isComboOverOne() == true)
			{
				FastPaceBackEnd.Instance.pauseTimer();
			}
		}
		else
		{
			// Timer and turn bookkeeping run only during normal play, so end-game stages that pass
			// through this check do not touch the clock.
			if(m_endGameState == EndGameState.PENDING_ENDGAME)
			{
				FastPaceBackEnd.Instance.startTimer();
				FastPaceBackEnd.Instance.processTurnCalculation();
				FastPaceBackEnd.Instance.resetTurnCalculation();

				FastPaceBackEnd.Instance.checkTimeFinish();
			}

			m_boardStatus = GlobalDefination.BoardStatus.CHECK_END_GAME;
		}
	}
	
	// prepare certain new uiActions AFTER combining action
	protected override void onStatusCombinedActionDone()
	{
		// checkAllCombination returns true when a tile reached its final upgrade. That sends the
		// board to REACH_TOP_TILE_PRE_ACTION instead of straight to new tiles.
		if (checkAllCombination())
		{
			m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_PRE_ACTION;
		}
		else
		{
			m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
		}
	}
	
	// prepare certain new uiActions BEFORE proceed to generate new tiles
	protected override void onStatusCheckBeforeDepart()
	{
		// to process all the uiActions in queue
		if(m_maxUpgradeQueue.Count > 0)
		{
			// Handles one queued entry per call. The timer stops, and the status is
			// REACH_TOP_TILE_ACTION while the effect plays. Both effect coroutines end by setting
			// REACH_TOP_TILE_PRE_ACTION again.
			FastPaceBackEnd.Instance.pauseTimer();

			m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_ACTION;

			TileScript.CELL_TYPE type = m_tileData[m_maxUpgradeQueue[0].x, m_maxUpgradeQueue[0].y].type;
			switch(type)
			{
			case TileScript.CELL_TYPE.ALIEN_08:
				FastPaceBackEnd.Instance.startSupremeAlienRewards();
				StartCoroutine( showMaxAlienEffects(m_maxUpgradeQueue[0]) );
				break;
			case TileScript.CELL_TYPE.FRUIT_05:
				FastPaceBackEnd.Instance.addIntoMagicFruitCount(1);
				// The chain count is read before recycleTile clears the tile data.
				int tempCount = m_tileData[m_maxUpgradeQueue[0].x, m_maxUpgradeQueue[0].y].combineChainCount;

				recycleTile(m_maxUpgradeQueue[0].x, m_maxUpgradeQueue[0].y);

				StartCoroutine( showMagicFruitEffects(tempCount) );
				break;
			}
			
			m_maxUpgradeQueue.RemoveAt(0);
		}
		else
		{
			// New tiles fill the gaps only after the queue is empty.
			m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
		}
	}
	
	/// <summary>
	/// Polls each frame until the combine movement ends, then picks the next step.
	/// </summary>
	protected override void onStatusCheckCombining()
	{ 
		if( !m_movementScript.isMovementTriggered )
		{
			onStatusCombinedActionDone();
		}
	}
	
	/// <summary>
	/// Waits for the shuffle swaps to finish moving before checking stones.
	/// </summary>
	protected override void onStatusTileShuffling()
	{
		if(!m_movementScript.isMovementTriggered)
		{
			m_boardStatus = GlobalDefination.BoardStatus.CHECK_BREAK_STONE;
		}
	}

	/// <summary>
	/// Gold is calculated once for each refill that drops tiles; with nothing to refill, the turn
	/// goes to the stone check.
	/// </summary>
	protected override void onStatusGenerateNewTilesIfAny()
	{
		if(generateNewTiles())
		{ 
			m_boardStatus = GlobalDefination.BoardStatus.TILES_FALLING;
			m_movementScript.triggerMovement();

			FastPaceBackEnd.Instance.processGoldCalculation();
		}
		else
		{
			m_boardStatus = GlobalDefination.BoardStatus.CHECK_BREAK_STONE;
		}
	}
	
	/// <summary>
	/// Ends the game only on the backend's game-over flag; otherwise the board accepts input again.
	/// </summary>
	protected override void onStatusCheckEndGame()
	{
		if(FastPaceBackEnd.Instance.isGameOver == true)
		{
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
		}
		else
		{
			m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
		}
	}	

	#endregion

	#region UI Actions Function

	/// <summary>
	/// Upgrades each tile still marked FOUND_MATCH after triggerCombining and reports whether any
	/// reached its final upgrade. The number of such tiles is added to the backend combo count
	/// first.
	/// </summary>
	private bool checkAllCombination()
	{
		bool isUpgraded = false;
		
		List<Pos> combinedList = new List<Pos>();
		
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if(m_tileData[i, j].status == GlobalDefination.TileDataStatus.FOUND_MATCH)
				{
					combinedList.Add(new Pos(i, j) );
				}
			}
		}
		
		FastPaceBackEnd.Instance.addComboCount( combinedList.Count );
		
		// Counts final upgrades that end on an alien tile. The evolve achievement is recorded with
		// that count only when more than one happens in the same pass.
		int tempAlienCounter = 0;

		for(int i=0; i<combinedList.Count; ++i)
		{	
			if(upgradeTile(combinedList[i].x, combinedList[i].y, true))
			{
				if(m_tileData[combinedList[i].x, combinedList[i].y].script.isAlienType() == true)
				{
					++tempAlienCounter;
				}
				isUpgraded = true;
			}
		}

		if(tempAlienCounter > 1)
		{
			PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.FP_EVOLVE, 
			                                                            TileScript.CELL_TYPE.ALIEN_08.ToString(), 
			                                                            tempAlienCounter);
		}
		
		return isUpgraded;
	}
	

	/// <summary>
	/// Advances one tile a single step through the upgrade table and returns true only at the final
	/// step, which also queues the position. Passing _calculation false upgrades without paying the
	/// tile reward, as the power-ups and magic fruit do.
	/// </summary>
	private bool upgradeTile(int x, int y, bool _calculation = true)
	{
		bool isMaxUpgrade = false;
		bool isStillUpgradable = false;

		int currentCount = m_tileData[x, y].combineChainCount;

		// The table reports whether this step is the last one and whether the tile keeps a type on
		// the board; a tile that is not still upgradable is recycled below.
		TileScript.CELL_TYPE upgradedType = FastPaceBackEnd.getNextUpgradedTile(m_tileData[x, y].type, out isMaxUpgrade, out isStillUpgradable);

		m_tileData[x, y].type = upgradedType;

		if(_calculation == true)
		{
			FastPaceBackEnd.Instance.processTileReward(upgradedType, currentCount);
		}

		// A combined mine pays out at once, with effects flying from the tile to the timer and to
		// the gold counter.
		if(upgradedType == TileScript.CELL_TYPE.COMBINED_MINED)
		{
			// mine effect
			EffectSystem.addFastPaceEnergyEffect(Util.getTilePosAt(x, y, 45f), m_uiPanel.getTimerPosition());
			EffectSystem.addFastPaceGoldEffect(Util.getTilePosAt(x, y, 45f), m_uiPanel.m_earnedGoldEffectsPosition);
		}

		// upgraded, no matter it is max or not  = needs to replay animation and update multiplier
		// need to keep the upgraded tile
		if(isStillUpgradable == true)
		{
			// setCheck marks the tile for the next match scan, so an upgrade can chain into a new
			// combination.
			m_tileData[x, y].script.setupTile( upgradedType, 0.0f, TILE_TYPE.STILL);
			m_tileData[x, y].setCheck();
		}
		else
		{
			// all tiles beened recycled, except the final fruit
			recycleTile(x, y);
		}

		if(isMaxUpgrade == true)
		{
			// The chain count read at the start is written back here, so onStatusCheckBeforeDepart
			// can still read it for the FRUIT_05 reward.
			m_maxUpgradeQueue.Add(new Pos(x, y));

			// This code become Important for magic fruit
			m_tileData[x, y].combineChainCount = currentCount;
		}
		
		return isMaxUpgrade;
	}

	/// <summary>
	/// Each matched tile's multiplier goes to the backend at its position. Tiles away from their
	/// combine location slide there and are recycled. The tile at the location stays, plays the
	/// combine sound and effect, and keeps FOUND_MATCH for checkAllCombination.
	/// </summary>
	protected override void triggerCombining()
	{
		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if(m_tileData[i, j].status == GlobalDefination.TileDataStatus.FOUND_MATCH)
				{
					m_tileData[i, j].status = GlobalDefination.TileDataStatus.FOUND_MATCH;

					if(m_tileData[i, j].isLocSame(m_tileData[i, j].combineTileLoc) == false)
					{
						FastPaceBackEnd.Instance.addInMultiplier(m_tileData[i, j].script.getTileMultiplier(), m_tileData[i, j].objPos);
						m_tileData[i, j].script.resetMultiplier();

						// The slide keeps the tile's own z, so it moves only within its layer.
						m_movementScript.addNewMoveData(new MoveData( m_tileData[i, j].obj,
						                                              Util.getTilePosAt(m_tileData[i, j].combineTileLoc.x, 
						                                                                m_tileData[i, j].combineTileLoc.y, 
						                                                                m_tileData[i, j].objPos.z),
						                                              TILE_COMBINE_TIME,
						                                              0.0f,
						                                              false, GlobalDefination.MoveType.DEFAULT,
						                                              Audio.NONE,
						                                              true));

						// The cell is cleared right away even though its object is still queued to
						// slide to the combine location.
						recycleTile(i, j);
					}
					else
					{
						FastPaceBackEnd.Instance.addInMultiplier(m_tileData[i, j].script.getTileMultiplier(), m_tileData[i, j].objPos);
						m_tileData[i, j].script.resetMultiplier();

						MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_tileData[i, j].script.combineSoundId());
						m_tileData[i, j].script.showCombineEffect();
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the tile's object into m_unUsedObjects, empties its type and clears the cell. Callers
	/// that need the tile's data afterwards read it first, as the FRUIT_05 branch does.
	/// </summary>
	private void recycleTile(int x, int y)
	{
		// reset name, put into unused list	
		
		m_tileData[x, y].obj.name = "unUsedTile";
		m_unUsedObjects.Add(m_tileData[x, y].obj);
		
		m_tileData[x, y].script.setTypeToEmpty();

		// no obj created after that
		m_tileData[x, y].clearTile();
	}


	/// <summary>
	/// Every fruit from FRUIT_01 up to but not including FRUIT_05 gets an effect and, after 0.5
	/// seconds, one upgrade. Each is scored by its new type, and the total goes to the backend as
	/// bonus score. The range test relies on the fruit members being consecutive in CELL_TYPE.
	/// </summary>
	private IEnumerator showMagicFruitEffects(int _chainCount)
	{
		FastPaceBackEnd.Instance.showMagicFruitScore(_chainCount);

		List <Pos> _temporaryList = new List<Pos>();

		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				TileScript.CELL_TYPE _type = m_tileData[i, j].type;
				if(_type >= TileScript.CELL_TYPE.FRUIT_01 && _type < TileScript.CELL_TYPE.FRUIT_05)
				{
					_temporaryList.Add(new Pos(i, j));

					GameObject _effect = EffectSystem.addFastPaceMagicFruitPowerUpEffect(i, j);
					_effect.transform.parent = m_tileData[i,j].obj.transform;
				}
			}
		}
		
		if(_temporaryList.Count > 0)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.POWER_MAGIC_FRUIT);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		int tempMaxAlienCounter = 0; 
		int tempExtraScore = 0;
		for (int i=0; i<_temporaryList.Count; ++i)
		{
			// Upgrades here pay no tile reward, and any tile reaching its final step is queued in
			// m_maxUpgradeQueue like other final upgrades.
			if(upgradeTile(_temporaryList[i].x, _temporaryList[i].y, false))
			{
				if(m_tileData[_temporaryList[i].x, _temporaryList[i].y].script.isAlienType() == true)
				{
					++tempMaxAlienCounter;
				}
			}

			int tempScore;
			int tempGold;
			float tempTime;
			FastPaceBackEnd.getTileScoreGoldTimeCalculation(m_tileData[_temporaryList[i].x, _temporaryList[i].y].type, 
			                                                out tempScore, out tempGold, out tempTime);

			tempExtraScore += tempScore;
		}
		FastPaceBackEnd.Instance.addInMagicFruitEffectScore(tempExtraScore);

		if(tempMaxAlienCounter > 1)
		{
			PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.FP_EVOLVE_SAME, 
			                                                            TileScript.CELL_TYPE.ALIEN_08.ToString(), 1);
		}
		
		// Ends with the same status the max-alien effect sets when it finishes.
		m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_PRE_ACTION;
	}

	#endregion

	#region PowerUp

	/// <summary>
	/// Dispatches the selected active power-up. Shock wave and magnet start board movement
	/// directly, while fertilizer and crystal collector run as coroutines that set the status
	/// themselves.
	/// </summary>
	public void activateActivePowerUp()
	{
		switch(FastPaceBackEnd.Instance.ActivePowerUpId)
		{
		case PowerSelection.ActivePowerSelection01:
			activateShockWave();
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.POWER_SHUFFLE);
			break;
		case PowerSelection.ActivePowerSelection02:
			activateMagnet();
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_MIGHTYBOT);
			break;
		case PowerSelection.ActivePowerSelection03:
			StartCoroutine(activateFertilizer());
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.POWER_FOSTER);
			break;
		case PowerSelection.ActivePowerSelection04:
			StartCoroutine(activateCrystalCollector());
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_CRYSTALCOLLECTOR);
			break;
		}
	}

	/// <summary>
	/// Removes every PURE_CRYSTAL and MINE_DAY tile with energy and gold effects, and
	/// POWERUP_EFFECTS holds the board during the 0.3 second wait. If nothing was collected, the
	/// board returns to input with no refill and no count.
	/// </summary>
	private IEnumerator activateCrystalCollector()
	{
		m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;

		int _mineCount = 0;
		for (int y = 0; y < 6; ++y)
		{
			for (int x = 0; x < 6; ++x)
			{
				if(m_tileData[x, y].type == TileScript.CELL_TYPE.PURE_CRYSTAL ||
				   m_tileData[x, y].type == TileScript.CELL_TYPE.MINE_DAY)
				{
					++_mineCount;

					EffectSystem.addFastPaceEnergyEffect(m_tileData[x, y].objPos, m_uiPanel.getTimerPosition());
					EffectSystem.addFastPaceGoldEffect(Util.getTilePosAt(x, y, 45f), m_uiPanel.m_earnedGoldEffectsPosition);

					m_tileData[x, y].script.resetMultiplier();
					recycleTile(x, y);
				}
			}
		}

		yield return new WaitForSeconds(0.3f);

		if(_mineCount > 0)
		{
			m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
			FastPaceBackEnd.Instance.addInCrystalCollectorCount(_mineCount);
		}
		else
		{
			m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
		}
	}

	/// <summary>
	/// Each FRUIT_01 moves up one step without a tile reward and is marked for checking by
	/// upgradeTile; the combination check runs after 0.3 seconds.
	/// </summary>
	private IEnumerator activateFertilizer()
	{
		m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;

		for (int y = 0; y < 6; ++y)
		{
			for (int x = 0; x < 6; ++x)
			{
				if(m_tileData[x, y].type == TileScript.CELL_TYPE.FRUIT_01)
				{
					EffectSystem.addFertilizerPowerUpEffect(x, y);
					upgradeTile(x, y, false);
				}
			}
		}

		yield return new WaitForSeconds(0.3f);

		m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
	}

	/// <summary>
	/// Shuffles the whole board by pairing off random cells. The 36 cells give exactly 18 swaps
	/// with each cell in one pair, and the even count means the second pick never meets an empty
	/// list.
	/// </summary>
	protected void activateShockWave()
	{
		List<Pos> tempList = new List<Pos>();
		
		for(int y = 0; y < 6; ++y)
		{
			for(int x = 0; x < 6; ++x)
			{
				tempList.Add(new Pos(x, y));
			}
		}
		
		while(tempList.Count > 0)
		{
			int randomIdx = Random.Range(0, tempList.Count);
			Pos pos1 = tempList[randomIdx];
			tempList.RemoveAt(randomIdx);
			
			randomIdx = Random.Range(0, tempList.Count);
			Pos pos2 = tempList[randomIdx];
			tempList.RemoveAt(randomIdx);
			
			swapTile(pos1, pos2);
		}
		
		
		// setMovement
		m_boardStatus = GlobalDefination.BoardStatus.TILES_SHUFFLING;
		// onStatusTileShuffling waits for this movement, then checks stones.
		m_movementScript.triggerMovement();
	}

	/// <summary>
	/// Gathers the stones toward the middle of the board. The stone type follows the mystery-stone
	/// mode, and nothing happens with fewer than two stones.
	/// </summary>
	protected void activateMagnet()
	{
		List <Pos> tempList = new List<Pos>();
		TileScript.CELL_TYPE _type = TileScript.CELL_TYPE.STONE;
		if(FastPaceBackEnd.Instance.isMysteryStone == true)
		{
			_type = TileScript.CELL_TYPE.MYSTERY_STONE;
		}

		bool[,] tempCheckArray = new bool[6, 6];

		for (int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				if(m_tileData[i, j].type == _type)
				{
					tempList.Add(new Pos(i, j) );
				}

				tempCheckArray[i, j] = false;
			}
		}
		
		if(tempList.Count > 1)
		{
			// Targets are (2, 2) followed by the tiles getNearbyTile returns for the stone count.
			Pos tempPos = new Pos(2, 2);
			
			List <Pos> tempSearch = new List <Pos> ();
			tempSearch.Add(tempPos);
			tempSearch.AddRange(getNearbyTile(tempPos, tempCheckArray, _type, tempList.Count));
			
			// A stone already on a target stays put and both entries are removed, so j only
			// advances when no match was found. The remaining stones pair with the remaining
			// targets by index: with stones at (2, 2) and (5, 0) and targets (2, 2) and (2, 3),
			// (2, 2) stays and (5, 0) swaps with (2, 3).
			for(int j = 0; j < tempList.Count; )
			{
				int position = -1;
				
				for(int i = 0; i < tempSearch.Count; ++i)
				{
					if(tempList[j].isTheSame(tempSearch[i]) == true)
					{
						position = i;
						break;
					}
				}
				
				if(position != -1)
				{
					// leave these tiles out
					m_tileData[tempList[j].x, tempList[j].y].setCheck();
					tempList.RemoveAt(j);
					tempSearch.RemoveAt(position);
				}
				else
				{
					++j;
				}
			}
			
			if(tempList.Count > 0)
			{
				for (int i=0; i<tempList.Count; ++i)
				{
					swapTile(tempList[i], tempSearch[i]);				
				}

				// Only when stones actually moved is the centre tile marked and movement started;
				// if every stone was already in place, the status is unchanged.
				m_tileData[tempPos.x, tempPos.y].setCheck();
				
				// setMovement
				m_boardStatus = GlobalDefination.BoardStatus.TILES_SHUFFLING;
				m_movementScript.triggerMovement();
			}
		}
	}

	/// <summary>
	/// Honoured only while the board waits for input; a request under any other status is ignored
	/// here.
	/// </summary>
	public void setTheGameEndFlag()
	{
		if(m_boardStatus == GlobalDefination.BoardStatus.WAITING_FOR_INPUT)
		{
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
		}
	}

	/// <summary>
	/// Sets END_GAME_PRE regardless of the current status, so the stage held in m_endGameState runs
	/// next.
	/// </summary>
	public void showEndGameDone()
	{
		m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
	}


	/// <summary>
	/// Plays the final-alien sequence, then recycles the tile and sets REACH_TOP_TILE_PRE_ACTION.
	/// It lasts about 2.65 seconds during play (0.2 + 0.3 + 0.65 + 1.5) and 2.15 seconds in
	/// end-game stages.
	/// </summary>
	private IEnumerator showMaxAlienEffects(Pos _alienPos)
	{
		// The tile is moved to depth m_tileDepth - 10, apart from the other tiles' layer.
		m_tileData[_alienPos.x, _alienPos.y].obj.transform.position = new Vector3( 
		                                                                    m_tileData[_alienPos.x, _alienPos.y].obj.transform.position.x,
		                                                                    m_tileData[_alienPos.x, _alienPos.y].obj.transform.position.y,
		                                                                    m_tileDepth - 10);

		// This magic 0.2 help the buzz not shown up
		yield return new WaitForSeconds(0.2f);

		m_tileData[_alienPos.x, _alienPos.y].script.playTileAnimation(TileScript.CELL_TYPE.ALIEN_08, TILE_TYPE.STANCE);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_MAX_ALIEN);

		// Tiles in columns 0 to 3 are turned around for the stance and turned back before
		// recycling, since the object is reused.
		if(_alienPos.x <= 3)
		{
			m_tileData[_alienPos.x, _alienPos.y].obj.transform.localRotation = new Quaternion(0, 180, 0, 0);
		}

		yield return new WaitForSeconds(0.3f);

		// The tile flies to (50, 200) over 0.6 seconds, and the 0.65 second wait lets it arrive
		// before the arrival effect.
		iTween.MoveTo( m_tileData[_alienPos.x, _alienPos.y].obj, new Vector3(50, 200, m_tileDepth), 0.6f);

		GameObject _eff = EffectSystem.addMaxAlienFlyEffect(m_tileData[_alienPos.x, _alienPos.y].objPos);
		_eff.transform.parent = m_tileData[_alienPos.x, _alienPos.y].obj.transform;

		yield return new WaitForSeconds(0.65f);

		EffectSystem.addMaxAlienEffect(new Vector3(50, 200, m_tileDepth - 1));

		m_tileData[_alienPos.x, _alienPos.y].obj.transform.position -= new Vector3(0, 500, 0);

		m_uiPanel.showSupremeAlien();

		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.MAX_ALIEN);

		// During play, the supreme mode UI starts; in end-game stages, only the end-game supreme
		// rewards are paid.
		if(m_endGameState == EndGameState.PENDING_ENDGAME)
		{
			FastPaceBackEnd.Instance.startSupremeAlienUi();

			m_uiPanel.setSupremeModeHappens();

			yield return new WaitForSeconds(1.5f);

			m_uiPanel.startAnimateSupremeAlien();
		}else{
			yield return new WaitForSeconds(1.0f);

			FastPaceBackEnd.Instance.endGameSupremeAlienRewards();
		}

		if(_alienPos.x <= 3)
		{
			m_tileData[_alienPos.x, _alienPos.y].obj.transform.localRotation = new Quaternion(0, 0, 0, 0);
		}
		
		recycleTile(_alienPos.x, _alienPos.y);

		m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_PRE_ACTION;

		yield return null;
	}

	/// <summary>
	/// Scans stone tiles marked CHECK for runs of three or more. Each run is marked FOUND_MATCH,
	/// with its last position as the combine location and its length as the chain count.
	/// </summary>
	protected override void onStatusCheckBreakStone()
	{
		m_stoneList = new List<Pos>();

		for(int j = 0; j < 6; ++j)
		{
			for (int i = 0; i < 6; ++i)
			{
				// Track the first type tiles
				if(m_tileData[i, j].type == TileScript.CELL_TYPE.STONE ||
				   m_tileData[i, j].type == TileScript.CELL_TYPE.MYSTERY_STONE)
				{
					// Tiles already set to FOUND_MATCH by an earlier run fail this test, so a run
					// enters m_stoneList only once.
					if(m_tileData[i, j].status == GlobalDefination.TileDataStatus.CHECK)
					{
						List<Pos> middlePosList = null;
						Pos lastPos = new Pos(i, j);

						Pos[] tempList = checkTile(i, j, m_tileData[i, j].type, out middlePosList, out lastPos);

						// need to set the combine tile list
						m_tileData[i, j].combineChainCount = tempList.Length;

						if(tempList.Length >= 3)
						{
							// setIntoCombineList
							for(int k = 0; k < tempList.Length; ++k)
							{
								m_tileData[tempList[k].x, tempList[k].y].status = GlobalDefination.TileDataStatus.FOUND_MATCH;
								m_tileData[tempList[k].x, tempList[k].y].combineTileLoc = lastPos;
								m_tileData[tempList[k].x, tempList[k].y].combineChainCount = tempList.Length;
							}
							
							m_stoneList.AddRange(tempList);
						}
						else
						{
							// setNonFound
							m_tileData[i, j].status = GlobalDefination.TileDataStatus.NONE;
						}
						
						// Clearing chainCheck on the middle tiles lets later scans walk through
						// them again.
						if(middlePosList != null)
						{
							for(int k = 0; k < middlePosList.Count; ++k)
							{
								m_tileData[middlePosList[k].x, middlePosList[k].y].chainCheck = false;
							}
						}
					}
				}
			}
		}

		if(m_stoneList.Count > 0)
		{
			m_boardStatus = GlobalDefination.BoardStatus.STONE_BREAKING;
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_BREAK_STONE);
			StartCoroutine(showBreakStonesEffect());
		}
		else
		{
			m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
		}
	}

	/// <summary>
	/// Opens the pause screen only while input is accepted, so the back key does nothing
	/// mid-animation.
	/// </summary>
	private void onBackAndroidClick()
	{
		if(isAvailableForInput == true)
		{
			m_uiPanel.onFastPacePause();
		}
	}

	/// <summary>
	/// Every stone in a matched run becomes the next drop type. Only the stone at the combine
	/// location adds one combo, pays the tile reward for the run length and carries a multiplier of
	/// that length. All converted tiles are marked for the combination check that follows after 0.3
	/// seconds.
	/// </summary>
	private IEnumerator showBreakStonesEffect()
	{
		for(int i=0; i<m_stoneList.Count; ++i)
		{
			int _x = m_stoneList[i].x;
			int _y = m_stoneList[i].y;
			EffectSystem.addFPBreakStoneEffect(_x, _y);
			
			if (m_tileData[_x, _y].isLocSame(m_tileData[_x, _y].combineTileLoc) == false)
			{
				TileScript.CELL_TYPE _upgradeTile = m_dropScript.getNextStoneDrop();
				
				m_tileData[_x, _y].type = _upgradeTile;
				m_tileData[_x, _y].script.setupTile( _upgradeTile, 0.0f, TILE_TYPE.STILL);
				m_tileData[_x, _y].setCheck(); 
			}
			else
			{	
				FastPaceBackEnd.Instance.addComboCount(1);

				FastPaceBackEnd.Instance.processTileReward(m_tileData[_x, _y].type, m_tileData[_x, _y].combineChainCount);

				TileScript.CELL_TYPE _upgradeTile = m_dropScript.getNextStoneDrop();
				
				m_tileData[_x, _y].type = _upgradeTile;
				m_tileData[_x, _y].script.setupTile( _upgradeTile, 0.0f, TILE_TYPE.STILL);
				
				m_tileData[_x, _y].script.setMultiplier( m_tileData[_x, _y].combineChainCount, 
				                                         FastPaceBackEnd.Instance.isMysteryStone,
				                                         m_tileInstancePrefab );
				
				m_tileData[_x, _y].setCheck();
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		
		m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;			
	}


	/// <summary>
	/// Breaks every stone left on the board, counting one combo for the whole batch, and returns to
	/// CHECK_COMBINATION so the new tiles can combine. The stage repeats with the same
	/// m_endGameState until a pass finds no stones. That pass advances the stage and runs the final
	/// turn and gold calculation.
	/// </summary>
	private IEnumerator breakAllStones()
	{
		int _breakStone = 0;
		for (int j=0; j<6; ++j)
		{
			for (int i=0; i<6; ++i)
			{
				if(m_tileData[i, j].type == TileScript.CELL_TYPE.STONE ||
				   m_tileData[i, j].type == TileScript.CELL_TYPE.MYSTERY_STONE)
				{
					++_breakStone;

					if(_breakStone == 1)
					{
						FastPaceBackEnd.Instance.addComboCount(1);
					}

					EffectSystem.addFPBreakStoneEffect(i, j);

					TileScript.CELL_TYPE _upgradeTile = m_dropScript.getNextStoneDrop();
					
					m_tileData[i, j].type = _upgradeTile;
					m_tileData[i, j].script.setupTile( _upgradeTile, 0.0f, TILE_TYPE.STILL);
					m_tileData[i, j].setCheck(); 
				}
			}
		}
		
		if(_breakStone > 0)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_BREAK_STONE);

			FastPaceBackEnd.Instance.addEndGameStoneCount(_breakStone);

			yield return new WaitForSeconds(0.3f);
			
			m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;	
		}
		else
		{
			m_endGameState++;

			FastPaceBackEnd.Instance.processTurnCalculation();
			FastPaceBackEnd.Instance.processGoldCalculation();
			FastPaceBackEnd.Instance.resetTurnCalculation();

			m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
		}
	}

	/// <summary>
	/// Sums every multiplier above 1, with a 0.6 second effect per tile, then reports the total;
	/// tiles at x2 and x3 add 5 after 1.2 seconds.
	/// </summary>
	private IEnumerator calculateMultipliers()
	{
		int _count = 0;
		for (int j=0; j<6; ++j)
		{
			for (int i=0; i<6; ++i)
			{
				if(m_tileData[i, j].script.getTileMultiplier() > 1)
				{
					_count += m_tileData[i, j].script.getTileMultiplier();

					m_tileData[i, j].script.resetMultiplier();

					EffectSystem.addFastPaceGoldEffect(Util.getTilePosAt(i, j, 45f), m_uiPanel.m_earnedGoldEffectsPosition);
					MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
					
					yield return new WaitForSeconds(0.6f);	
				}
			}
		}

		FastPaceBackEnd.Instance.addEndGameMultiplierCount(_count);

		m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
	}

	/// <summary>
	/// Plays one score effect per remaining use of the active power-up, 0.6 seconds apart. Then the
	/// backend scores the unused uses and the button is dimmed. With no power-up selected, the
	/// stage passes at once.
	/// </summary>
	private IEnumerator calculateActiveUnusedPowerUp()
	{
		if(FastPaceBackEnd.Instance.ActivePowerUpId != PowerSelection.ActivePowerSelectionNone)
		{
			for(int i=0; i<FastPaceBackEnd.Instance.ActivePowerUpUseTime; ++i)
			{
				EffectSystem.addFastPaceScoreEffect(m_uiPanel.m_activePowerUpTextMesh.transform.position, m_uiPanel.m_scoreEffectsPosition);
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BONUS_ITEM_1);
				
				yield return new WaitForSeconds(0.6f);	
			}
			FastPaceBackEnd.Instance.calculateUnUsedActivePowerUp();

			m_uiPanel.updateActivePowerUp();
			m_uiPanel.m_activePowerUpButtons.setButtonEnabledDim(false);
		}
		
		m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
		yield return null;
	}

	/// <summary>
	/// Plays one gold effect per level, 0.35 seconds apart, then the backend adds the level gold;
	/// level 4 takes 1.4 seconds.
	/// </summary>
	private IEnumerator calculateLevelGold()
	{
		for(int i=0; i<FastPaceBackEnd.Instance.Level; ++i)
		{
			EffectSystem.addFastPaceGoldEffect(m_uiPanel.m_levelTextMesh.transform.position, m_uiPanel.m_earnedGoldEffectsPosition);
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
			
			yield return new WaitForSeconds(0.35f);	
		}
		FastPaceBackEnd.Instance.calculateLevelGold();

		m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
		yield return null;
	}

	/// <summary>
	/// Leaves the status at END_GAME, so no stage follows the result screen.
	/// </summary>
	private IEnumerator readyToShowResult()
	{
		yield return new WaitForSeconds(1.5f);
		
		m_uiPanel.showEndGameResult();
	}

	/// <summary>
	/// Each stage sets END_GAME while its work runs, and its coroutine sets END_GAME_PRE when done.
	/// The state advances here except in the show-effect stage, where breakAllStones or the revive
	/// answer moves on, and in the last stage.
	/// </summary>
	protected override void onStatusEndGamePre()
	{
		switch(m_endGameState)
		{
		// The first stage hands over to the end-game UI, and END_GAME keeps the board idle until
		// END_GAME_PRE is set again, as showEndGameDone does.
		case EndGameState.PENDING_ENDGAME:
			
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
			clearIndicator();
			m_uiPanel.showEndGame();
			FastPaceBackEnd.Instance.resetTurnCalculation();
			m_endGameState++;
			break;
		case EndGameState.SHOW_END_GAME_EFFECT_DONE:
			
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
			// calculate the data here
			if(FastPaceBackEnd.Instance.isSecondChancePopShown == false && 
			   PlayerSystem.getInstance().getMetaData().getAchievementCounter( GlobalDefination.AchievementType.FP_GAMECOUNT, string.Empty ) > 1)
			{
				// The revive offer appears once per game, and only after the FP_GAMECOUNT counter
				// passes 1.
				show2ndChancePopUp();
			}
			else
			{
				StartCoroutine(breakAllStones());
			}
			break;
		case EndGameState.BREAK_STONE_CALCULATION_DONE:
			
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
			StartCoroutine(calculateMultipliers());
			m_endGameState++;
			break;
		case EndGameState.MULTIPLIER_CLEARUP_CALCULATION_DONE:
			
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
			StartCoroutine(calculateActiveUnusedPowerUp());
			m_endGameState++;
			break;
		case EndGameState.POWERUP_CALCULATION_DONE:
			
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
			StartCoroutine(calculateLevelGold());
			m_endGameState++;
			break;
		case EndGameState.LEVEL_CALCULATION_DONE:
			
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
			StartCoroutine(readyToShowResult());
			break;
		}
	}

	/// <summary>
	/// Moves the line each frame by 700 * deltaTime in the direction of m_multiplier. At 60 frames
	/// per second that is about 11.7 per frame, so a three-cell move of 138 takes 12 frames.
	/// </summary>
	protected override void onStatusTileMovingItSelf()
	{
		float timeRatio = SPEED_MOVING * Time.deltaTime;

		if(m_orientation == GlobalDefination.TileMoveOrientation.HORIZONTAL)
		{
			m_autoMoveDiff.x = m_autoMoveDiff.x + timeRatio * m_multiplier;
		}
		else
		{
			m_autoMoveDiff.y = m_autoMoveDiff.y + timeRatio * m_multiplier;
		}
		LogUtil.Log("m_autoMoveDiff : " + m_autoMoveDiff.x + ", " + m_autoMoveDiff.y);

		wormHoleStyleMoving(m_autoMoveDiff);

		m_autoMoveDistance -= timeRatio;

		if(m_autoMoveDistance <= 0)
		{
			// When the distance is used up, the move ends through the same release handling as a
			// drag, as if released at the target tile.
			onMouseUpTileInHand(m_indicatorEndPos);
		}
	}

	#endregion


	#region 2nd Chance
	/// <summary>
	/// Sets WAITING_FOR_INPUT while the confirmation is open. The message shows the 2000 gold
	/// price, the revive time and the player's gold with thousand separators.
	/// </summary>
	protected void show2ndChancePopUp()
	{
		m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;

		PopUpConfirmation _popUpComp = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_CONFIRMATION, 
		                                                                  GlobalDefination.PopInsertType.QUEUE) as PopUpConfirmation;
		_popUpComp.setTextMessage(string.Format(StringTable.getString(226).ToUpper(), 2000, FastPaceBackEnd.REVIVE_TIME, PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.GOLD).ToString("N0")));
		
		_popUpComp.setTheCallback(this.on2ndChanceCallback);

	}

	/// <summary>
	/// Declining marks the offer as shown and returns to END_GAME_PRE, so the same stage runs again
	/// and now breaks stones. Accepting with at least 2000 gold spends it, saves, revives and
	/// restarts play from PENDING_ENDGAME.
	/// </summary>
	private void on2ndChanceCallback(bool _yes)
	{
		if(_yes == false)
		{
			FastPaceBackEnd.Instance.setSecondChancePopShown();
			m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
		}
		else
		{
			if (PlayerSystem.getInstance().getInventory().isItemEnough( ItemID.GOLD, 2000) == true)
			{
				PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, -2000);
				PlayerSystem.getInstance().saveAfterShop();

				FastPaceBackEnd.Instance.setSecondChancePopShown();
				FastPaceBackEnd.Instance.reviveForSecondChance();
				m_endGameState = EndGameState.PENDING_ENDGAME;

				m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;

				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
			}
			else
			{
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ERROR_TILE);
				// popup shop
				PopUpShop _popUpComp = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_SHOP_NOT_ENOUGH_GOLD, 
				                                                          GlobalDefination.PopInsertType.QUEUE) as PopUpShop;
				
				// Without enough gold, a gold shop opens, and closing it calls show2ndChancePopUp
				// to reopen the revive offer, so the player gets the choice again.
				_popUpComp.setShopTabType(GlobalDefination.ShopTabType.GOLD);
				_popUpComp.setTxtMsg(StringTable.getString(77).ToUpper() );
				_popUpComp.setCloseCallback(this.show2ndChancePopUp);
				_popUpComp.setOpenPlace(PopUpShop.ShopOpenPlace.BLITZ_2NDLIFE);                             
			}
		}
	}

	#endregion
}

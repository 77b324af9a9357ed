/*
 * Drives a 6 by 6 tile board as a status machine: each overridden onStatus handler looks at the
 * board and sets m_boardStatus to the next stage. A turn runs from input through combination,
 * upgrades, tiles leaving toward the UI panel, new tiles, saving and the end-game check. Tile
 * state lives in m_tileData, indexed [x, y], while m_lastBlankPos tracks the blank slot that
 * movement revolves around and swapTile keeps it current. At the end of each turn, and for a new
 * map, decideBugPower picks a facing for each active bug (alone or paired with a neighbouring bug)
 * so that it freezes one nearby tile, and displayBugPower draws those freezes. Power items are
 * resolved by useItem, mostly as coroutines that hold POWERUP_EFFECTS while effects play and then
 * return control to the normal flow, and game over offers a paid second chance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// BoardSystem.
/// </summary>
public class BoardSystem : BaseBoardSystem
{
		public UiPanel m_uiPanelScript;
		/// <summary>
		/// Tile-shaped object that follows the pointer while an item is dragged; null when no drag
		/// is in progress, and dragItem destroys any earlier one before creating a new one.
		/// </summary>
		protected GameObject m_dragObj;
		/// <summary>
		/// Tiles playing the max-alien flight; onStatusCheckBeforeDepart waits until every one
		/// reports isAnimationDone before tiles start moving toward the UI.
		/// </summary>
		protected List<TileScript> m_animatedTileList;
		public MagnetArrow m_magnetEffect;
		/// <summary>
		/// Tile the magnet is aimed at; set to (-1, -1) when the pointer is off the board or over
		/// the blank slot.
		/// </summary>
		protected Pos m_magnetTargetPos;
		/// <summary>
		/// Two reusable overlays: slot 0 marks the main tile and slot 1 the second tile for
		/// two-tile items such as the magic fruit.
		/// </summary>
		protected GameObject[] m_highlights;//Game object to highlight tiles when needed.

		/// <summary>
		/// Gold earned during one useItem call; bonuses add to it, and it is paid out and reset to
		/// zero at the end of that call.
		/// </summary>
		protected int m_goldCount;
		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start ()
		{
				// The sprite packing coroutine is started by string name, so renaming that
				// coroutine would break this call without a compile error.
				if (TileSpriteSheet.SpriteSheetReady == false) {
						TileSpriteSheet.Instance.StartCoroutine ("startPackTileSprite");
				}
		m_dragObj = null;
		m_animatedTileList = new List<TileScript> ();
		initBase();
		// Input stays blocked in ERROR_INPUT until init switches the board to WAITING_FOR_INPUT.
		m_boardStatus = GlobalDefination.BoardStatus.ERROR_INPUT;
				// When a tutorial is present init is not called here, so the board stays blocked
				// until something calls the public init.
				if (TutorialSystem.hasTutorial == false) {
						init ();
				
				}
		}

		/// <summary>
		/// Builds the highlight overlays and the map, opens input and marks the board initialised;
		/// the save and the end of the interstitial ad period happen only once the basic tutorial
		/// is done.
		/// </summary>
		public void init ()
		{
				generateStatusTileObjects ();
				onStatusGenerateMaps ();
				m_update = null;
				m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
				m_isBoardInit = true;
				if (PlayerSystem.getInstance ().getSetting ().isBasicTutorialDone == true) {
						onStatusSaveGame ();
						GameSystem.endAdvertisementInterstitialPeriod ();
				}

				TutorialSystem.checkPowerUpIntroTutorial ();
				
		}
		/// <summary>
		/// Gets a value indicating whether this instance is init.
		/// </summary>
		/// <value><c>true</c> if this instance is init; otherwise, <c>false</c>.</value>
		public bool isInit {
				get{ return m_isBoardInit;}
		}
		
	/// <summary>
	/// Creates the two highlight overlays from the tile prefab, hidden and parented to the board.
	/// </summary>
	private void generateStatusTileObjects ()
	{

			m_highlights = new GameObject[2];
			m_highlights [0] = Instantiate (m_tileInstancePrefab)as GameObject;
			m_highlights [0].SetActive (false);
			m_highlights [0].name = "highlight_tile_0";
			m_highlights [0].transform.parent=this.gameObject.transform;
			// Removing the collider leaves the overlay purely visual, with no collider to be hit
			// by clicks.
			Destroy (m_highlights [0].collider);
			
			m_highlights [1] = Instantiate (m_tileInstancePrefab)as GameObject;
			m_highlights [1].SetActive (false);
			m_highlights [1].name = "highlight_tile_1";
			m_highlights [1].transform.parent = this.gameObject.transform;
			Destroy (m_highlights [1].collider);
			
	}

		private void clearAllHighLights ()
		{
				m_highlights [0].SetActive (false);
				m_highlights [1].SetActive (false);
		}

		/// <summary>
		/// _tileCount selects the overlay slot (0 or 1); the overlay is set up with the highlight
		/// type, placed at the board tile's position shifted by -1 on z, and shown.
		/// </summary>
		private void setHighLight (TileScript.CELL_TYPE _highLightType, int _x, int _y, int _tileCount)
		{
				m_highlights [_tileCount].GetComponent<TileScript>().setupTile (_highLightType, 0);
				m_highlights [_tileCount].transform.position = m_tileData [_x, _y].obj.transform.position - new Vector3 (0, 0, 1);
				m_highlights [_tileCount].SetActive (true);
		}

	protected void onStatusGenerateMaps ()
	{
			// The empty map is created first so that loadOldMap or createNewMap can write into
			// existing m_tileData cells.
			createEmptyMap();
			if (PlayerSystem.getInstance ().getGameData ().HasSaveGame == true) {
					loadOldMap ();
			} else {
					createNewMap ();
			}
			
			generateTilesOnMap ();
			m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
			
	}

		/// <summary>
		/// Restores types from the saved flat array, where cell (i, j) sits at index j * 6 + i; for
		/// example (2, 1) reads index 8. Each BLANK_SLOT found updates m_lastBlankPos, so the last
		/// one in row order wins.
		/// </summary>
		protected void loadOldMap ()
		{
				TileScript.CELL_TYPE[] tileMap = PlayerSystem.getInstance ().getGameData ().getTiles ();
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								m_tileData [i, j].type = tileMap [j * 6 + i];
								if (m_tileData [i, j].type == TileScript.CELL_TYPE.BLANK_SLOT) {
										m_lastBlankPos = m_tileData [i, j].objOriLoc;
								}
						}
				}
        
		}

		protected override void createNewMap ()
		{
				// A new map starts with its blank at cell (3, 3), placed before the base class
				// fills the rest from the drop script's data.
				m_lastBlankPos = new Pos (3, 3);
        m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].type = TileScript.CELL_TYPE.BLANK_SLOT;
				m_newTilesData = m_dropScript.getCreateMapTilesData ();
				base.createNewMap ();
		
		}
		
		/// <summary>
		/// Bug facings are chosen only for a fresh map; a loaded map keeps the facing stored in
		/// each bug's saved type. In warp mode bugs are forced idle and the blank is hidden, and
		/// displayBugPower then draws the freezes the current types imply.
		/// </summary>
		private void generateTilesOnMap ()
		{
				mapDataToTiles ();
				if (!PlayerSystem.getInstance().getGameData().HasSaveGame)
				{
					decideBugPower();
				}
        if (PlayerSystem.getInstance().getGameData().isWarpActive())
        {
          setAllBugIdle();
          m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
        }
				displayBugPower ();

		}
    /// <summary>
    /// Resets every active bug to BUG_DAY_IDLE, which makes displayBugPower draw no freeze for it.
    /// </summary>
    private void setAllBugIdle()
    {
        for (int j = 0; j < 6; j++)
        {
            for (int i = 0; i < 6; i++)
            {
                if (m_tileData[i, j].script.isActiveBug)
                {
                    changeTheTile(i, j, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                }

            }
        }
    }
		/// <summary>
		/// Unfreezes every cell except EMPTY_SLOT ones, lifting the freezes from the previous bug
		/// pass before combinations are checked or power items act.
		/// </summary>
		private void clearAllFreezePower ()
		{
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								if(m_tileData[i, j].type!=TileScript.CELL_TYPE.EMPTY_SLOT)
                                    m_tileData[i, j].script.setFreezed(false, null);
						}
				}
		}
	/// <summary>
	/// For each active bug not yet marked BUG_CHECK, chooses a facing that freezes one neighbouring
	/// tile accepted by tryFreezeTile. A bug next to another active bug forms a pair, and the two
	/// facings are stepped together through Util.getDoubleBugNextDirection; a lone bug steps
	/// clockwise with Util.getNextClockWiseBugTile. If the partner is the same as in the previous
	/// pass, stepping continues from the current types; otherwise it restarts from idle. Bugs that
	/// get a facing, or run out of tries, are marked BUG_CHECK so the scan skips them, notably the
	/// second bug of a pair.
	/// </summary>
	private void decideBugPower ()
	{
      // In warp mode bugs stay as they are and no facing is chosen.
      if (PlayerSystem.getInstance().getGameData().isWarpActive())
      {
        return;
      }
			for (int j=0; j<6; j++) {
					for (int i=0; i<6; i++) {
							if (m_tileData [i, j].script.isActiveBug && m_tileData [i, j].status != GlobalDefination.TileDataStatus.BUG_CHECK) {
                                // The partner from the previous pass decides below whether
                                // stepping continues from the current facing or starts over.
                                GlobalDefination.Direction originDirection = m_tileData[i, j].bugPartner;
									bool noPartner = false;
									GlobalDefination.TileMoveOrientation orien = GlobalDefination.TileMoveOrientation.NONE;
									Pos[] availableDirection = Util.getAvailableDirectionPos (new Pos (i, j));
                                    Pos firstPos = new Pos(i, j);
                                    Pos secondPos = new Pos(-1, -1);
									// The first neighbour offset that holds an active bug becomes
									// the partner; any later active neighbours are ignored.
									for (int p=0; p<availableDirection.Length; p++) {
										int tempX = i + availableDirection [p].x;
										int tempY = j + availableDirection [p].y;
										if (m_tileData [tempX, tempY].script.isActiveBug == true) {
												m_tileData [i, j].bugPartner = Util.getDirectionByPos (availableDirection [p]);
												noPartner = true;
											// When the partner is LEFT or DOWN, the neighbour
											// becomes first; seen from either bug, the same two
											// tiles then land in the same first and second slots
											// as long as the two directions are opposites.
											if (m_tileData[i,j].bugPartner==GlobalDefination.Direction.LEFT || m_tileData[i,j].bugPartner==GlobalDefination.Direction.DOWN)
											{
												firstPos=new Pos(tempX, tempY);
                        secondPos = new Pos(i, j);
											}
											else
											{
                        secondPos = new Pos(tempX, tempY);
											}
											// The orientation tells getDoubleBugNextDirection
											// whether the pair lies side by side or one above the
											// other.
											if(m_tileData[i,j].bugPartner==GlobalDefination.Direction.LEFT || m_tileData[i,j].bugPartner==GlobalDefination.Direction.RIGHT)
											{
													orien=GlobalDefination.TileMoveOrientation.HORIZONTAL;
											}
											else
											{
													orien=GlobalDefination.TileMoveOrientation.VERTICAL;
											}
												break;
										}
									}
									// noPartner stays false only when no active neighbour was
									// found, and the partner is then cleared to NONE before the
									// comparison with originDirection.
									if (noPartner == false) {
											m_tileData [i, j].bugPartner = GlobalDefination.Direction.NONE;
									}
                                    // Same partner as in the previous pass: the facings carry on
                                    // from where they are.
                                    if (m_tileData[i, j].bugPartner == originDirection)
                                    {
                                        
                                        if (m_tileData[i, j].bugPartner != GlobalDefination.Direction.NONE)
                                        {
                                            TileScript.CELL_TYPE firstTileType = m_tileData[firstPos.x, firstPos.y].type;
                                            TileScript.CELL_TYPE secondTileType = m_tileData[secondPos.x, secondPos.y].type;
                                            int loopLimit = 0;
                                            bool moveToSecondTile = false;
                                            Pos targetPos=new Pos();
                                            // Up to six joint steps are tried; the first step
                                            // whose target passes tryFreezeTile applies both new
                                            // types, marks both bugs BUG_CHECK and freezes the
                                            // target.
                                            do
                                            {
                                                Util.getDoubleBugNextDirection(firstTileType, secondTileType, orien, out firstTileType, out secondTileType, out moveToSecondTile);
                                                // When moveToSecondTile is set and the first bug
                                                // isn't idle, the target is the tile that firstPos
                                                // faces; otherwise the second bug's facing is used
                                                // if it isn't idle.
                                                if (moveToSecondTile&&firstTileType!=TileScript.CELL_TYPE.BUG_DAY_IDLE)
                                                {
                                                    targetPos = Util.getPosWithDirection(firstPos, firstTileType);
                                                }
                                                else if (secondTileType != TileScript.CELL_TYPE.BUG_DAY_IDLE)
                                                {
                                                    targetPos = Util.getPosWithDirection(secondPos, secondTileType);
                                                }
                                               
                                                if (tryFreezeTile(targetPos))
                                                {
                                                    changeTheTile(firstPos.x, firstPos.y, firstTileType);
                                                    m_tileData[firstPos.x, firstPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                    changeTheTile(secondPos.x, secondPos.y, secondTileType);
                                                    m_tileData[secondPos.x, secondPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                    m_tileData[targetPos.x, targetPos.y].setFreeze();
                                                    // break leaves before loopLimit++, so loopLimit
                                                    // equals 6 below only when all six steps failed.
                                                    break;
                                                }
                                                loopLimit++;
                                            }
                                            while (loopLimit < 6);
                                            // After six failures both bugs are set idle and still
                                            // marked BUG_CHECK, so neither is processed again in
                                            // this pass.
                                            if (loopLimit == 6)
                                            {
                                                changeTheTile(firstPos.x, firstPos.y, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                                m_tileData[firstPos.x, firstPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                changeTheTile(secondPos.x, secondPos.y, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                                m_tileData[secondPos.x, secondPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                            }
                                        }
                                        else
                                            if (Util.isPosAtCorner(new Pos(i, j)))
                                            {
                                                changeTheTile(i, j, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                            }
                                            else
                                            {
                                                // A lone bug away from the corners tries at most
                                                // four clockwise facings, starting with the one
                                                // after its current type; firstPos still equals (i,
                                                // j) here because it only moves when a partner
                                                // exists.
                                                TileScript.CELL_TYPE currentType = m_tileData[i, j].type;

                                                Pos targetPos=new Pos();
                                                int loopLimit = 0;
                                                do
                                                {
                                                    currentType = Util.getNextClockWiseBugTile(currentType);

                                                    targetPos = Util.getPosWithDirection(firstPos, currentType);

                                                    if (tryFreezeTile(targetPos))
                                                    {
                                                        changeTheTile(i, j, currentType);
                                                        m_tileData[i, j].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                        m_tileData[targetPos.x, targetPos.y].setFreeze();
                                                        break;
                                                    }
                                                    loopLimit++;
                                                }
                                                while (loopLimit < 4);
                                                // loopLimit reaches 4 only when no facing gave a
                                                // freezable target, and the bug then goes idle.
                                                if (loopLimit == 4)
                                                {
                                                    changeTheTile(i, j, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                                    m_tileData[i, j].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                }
                                            }
                                    }
                                    else
                                        if (m_tileData[i, j].bugPartner != GlobalDefination.Direction.NONE)
                                        {
                                            // Partner changed since the previous pass: both
                                            // facings restart from BUG_DAY_IDLE and up to six
                                            // joint steps are tried as above.
                                            TileScript.CELL_TYPE firstTileType = TileScript.CELL_TYPE.BUG_DAY_IDLE;
                                            TileScript.CELL_TYPE secondTileType = TileScript.CELL_TYPE.BUG_DAY_IDLE;
                                            int loopLimit = 0;
                                            bool moveToSecondTile = false;
                                            Pos targetPos=new Pos();
                                            do
                                            {
                                                Util.getDoubleBugNextDirection(firstTileType, secondTileType, orien, out firstTileType, out secondTileType, out moveToSecondTile);
                                                if (moveToSecondTile && firstTileType != TileScript.CELL_TYPE.BUG_DAY_IDLE)
                                                {
                                                    targetPos = Util.getPosWithDirection(firstPos, firstTileType);
                                                }
                                                else if (secondTileType != TileScript.CELL_TYPE.BUG_DAY_IDLE)
                                                {
                                                    targetPos = Util.getPosWithDirection(secondPos, secondTileType);
                                                }

                                                if (tryFreezeTile(targetPos))
                                                {
                                                    changeTheTile(firstPos.x, firstPos.y, firstTileType);
                                                    m_tileData[firstPos.x, firstPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                    changeTheTile(secondPos.x, secondPos.y, secondTileType);
                                                    m_tileData[secondPos.x, secondPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                    m_tileData[targetPos.x, targetPos.y].setFreeze();
                                                    break;
                                                }
                                                loopLimit++;
                                            }
                                            while (loopLimit < 6);
                                            if (loopLimit == 6)
                                            {
                                                changeTheTile(firstPos.x, firstPos.y, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                                m_tileData[firstPos.x, firstPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                changeTheTile(secondPos.x, secondPos.y, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                                m_tileData[secondPos.x, secondPos.y].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                            }



                                        }
                                        else
                                            if (Util.isPosAtCorner(new Pos(i, j)))
                                            {
                                                changeTheTile(i, j, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                            }
                                            else
                                            {
                                                TileScript.CELL_TYPE currentType = m_tileData[i, j].type;
                                                // A bug still facing where its former partner was is
                                                // reset to idle first, so the clockwise search
                                                // starts over instead of continuing from that
                                                // facing.
                                                if ((originDirection == GlobalDefination.Direction.LEFT && currentType == TileScript.CELL_TYPE.BUG_DAY_LEFT) ||
                                                    (originDirection == GlobalDefination.Direction.RIGHT && currentType == TileScript.CELL_TYPE.BUG_DAY_RIGHT) ||
                                                    (originDirection == GlobalDefination.Direction.UP && currentType == TileScript.CELL_TYPE.BUG_DAY_UP) ||
                                                    (originDirection == GlobalDefination.Direction.DOWN && currentType == TileScript.CELL_TYPE.BUG_DAY_DOWN))
                                                {
                                                    currentType = TileScript.CELL_TYPE.BUG_DAY_IDLE;
                                                }
                                                Pos targetPos=new Pos();
                                                int loopLimit = 0;
                                                do
                                                {
                                                    currentType = Util.getNextClockWiseBugTile(currentType);

                                                    targetPos = Util.getPosWithDirection(firstPos, currentType);

                                                    if (tryFreezeTile(targetPos))
                                                    {
                                                        changeTheTile(i, j, currentType);
                                                        m_tileData[i, j].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                        m_tileData[targetPos.x, targetPos.y].setFreeze();
                                                        break;
                                                    }
                                                    loopLimit++;
                                                }
                                                while (loopLimit < 4);
                                                if (loopLimit == 4)
                                                {
                                                    changeTheTile(i, j, TileScript.CELL_TYPE.BUG_DAY_IDLE);
                                                    m_tileData[i, j].status = GlobalDefination.TileDataStatus.BUG_CHECK;
                                                }
                                            }
							}
					}
			}
	}

		/// <summary>
		/// Sets every tile's status to NONE, which also removes the BUG_CHECK marks left by
		/// decideBugPower. It then freezes the neighbour each directional bug faces unless that
		/// neighbour is itself an active bug. The rotation passed to setFreezed matches the facing:
		/// 0 for up, 180 for down, 90 for left and -90 for right.
		/// </summary>
		private void displayBugPower ()
		{
        // Remembers the last bug that froze something; it stays (-1, -1) when none did, and the
        // tutorial hook is then skipped.
        Pos showMirror = new Pos(-1, -1);
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								m_tileData [i, j].status = GlobalDefination.TileDataStatus.NONE;
								switch (m_tileData [i, j].type) {
								case TileScript.CELL_TYPE.BUG_DAY_UP:
										if (m_tileData [i, j - 1].script.isActiveBug==false) {
												m_tileData [i, j - 1].script.setFreezed (true, m_tileInstancePrefab);
                                                showMirror = new Pos(i, j);
										}
										break;
								case TileScript.CELL_TYPE.BUG_DAY_DOWN:
										if (m_tileData [i, j + 1].script.isActiveBug==false) {
												m_tileData [i, j + 1].script.setFreezed (true, m_tileInstancePrefab, 180);
                                                showMirror = new Pos(i, j);
										}
										break;
								case TileScript.CELL_TYPE.BUG_DAY_LEFT:
										if (m_tileData [i - 1, j].script.isActiveBug==false) {
												m_tileData [i - 1, j].script.setFreezed (true, m_tileInstancePrefab, 90);
                                                showMirror = new Pos(i, j);
										}
										break;
								case TileScript.CELL_TYPE.BUG_DAY_RIGHT:
										if (m_tileData [i + 1, j].script.isActiveBug==false) {
												m_tileData [i + 1, j].script.setFreezed (true, m_tileInstancePrefab, -90);
                                                showMirror = new Pos(i, j);
										}
										break;
								default:
										break;
								}
						}
				}
        if (showMirror.isTheSame(-1, -1) == false && TutorialSystem.checkNaughtyBotsTutorial() == true)
        {
            TutorialSystem.getInstance().setupNaughtyBotsTutorial(showMirror);
        }
				
		}

		/// <summary>
		/// Accepts a target only if it is on the 6 by 6 board, not already FREEZE, not the blank
		/// and not an active bug. A target next to the blank is accepted only while the blank has
		/// more than one non-FREEZE neighbour, the target included, so after it is frozen at least
		/// one neighbour stays open. Example: blank at (3, 3) with three of its four neighbours
		/// already FREEZE and the target the fourth gives openDirection 1 and a refusal.
		/// </summary>
		private bool tryFreezeTile (Pos _nPos)
		{
				if (_nPos.x < 0 || _nPos.x >= 6 || _nPos.y < 0 || _nPos.y >= 6) {
						return false;
				}
				if (m_tileData [_nPos.x, _nPos.y].status == GlobalDefination.TileDataStatus.FREEZE ||
						m_tileData [_nPos.x, _nPos.y].script.isBlankTile == true ||
						m_tileData [_nPos.x, _nPos.y].script.isActiveBug == true) {
						return false;
				}
				// Manhattan distance check: (1, 3) against a blank at (3, 3) gives 2, so it is
				// accepted without counting open sides.
				if (Mathf.Abs (_nPos.x - m_lastBlankPos.x) + Mathf.Abs (_nPos.y - m_lastBlankPos.y) > 1) {
						return true;
				}
				Pos[] availableDirection = Util.getAvailableDirectionPos (m_lastBlankPos);
				int openDirection = 0;
				for (int p=0; p<availableDirection.Length; p++) {
						if (m_tileData [m_lastBlankPos.x + availableDirection [p].x, m_lastBlankPos.y + availableDirection [p].y].status != GlobalDefination.TileDataStatus.FREEZE) {
								openDirection++;
						}
				}
				return openDirection > 1;
		}

		/// <summary>
		/// Manages the generate new tiles if any.
		/// </summary>
		protected override void onStatusGenerateNewTilesIfAny ()
		{
				// When tiles were generated they are set falling; if that drop made no
				// combination, the turn is settled here with the UI turn calculation and a reset
				// of all statuses. With nothing generated the board goes back to the combination
				// check.
				if (generateNewTiles ()) {
						m_boardStatus = GlobalDefination.BoardStatus.TILES_FALLING;
						m_movementScript.triggerMovement ();
						if (!checkAnyCombine ()) {
								m_uiPanelScript.applyTurnCalculation ();
								setAllTileDone ();
						}
				} else {
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
				}
		}


		private void setAllTileDone ()
		{
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								m_tileData [i, j].status = GlobalDefination.TileDataStatus.NONE;
						}
				}
		}
		/// <summary>
		/// Manages the combined action done.
		/// </summary>
		protected override void onStatusCombinedActionDone ()
		{
				// checkAllCombination returns true only if some upgraded tile is flying toward the
				// UI. If any max-alien flight is still playing, the pre-action stage waits for it;
				// otherwise tile movement starts at once.
				if (checkAllCombination () == true) {
						if (m_animatedTileList.Count > 0) {
								m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_PRE_ACTION;
						} else {
							m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_ACTION;
							m_movementScript.triggerMovement();
						}
				} else {
						m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
				}
		}
		/// <summary>
		/// Manages the reach top check.
		/// </summary>
		protected override void onStatusCheckReachTop ()
		{
				// Waits for the movement script to finish the flights, then refreshes the UI panel
				// and has it check max alien evolution before new tiles are generated.
				if (m_movementScript.isMovementTriggered == false) {
						m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
						m_uiPanelScript.onRefreshUiPanel ();
						m_uiPanelScript.onCheckMaxAliensEvolve();
				}
		}
		/// <summary>
		/// Manages the check before depart.
		/// </summary>
		protected override void onStatusCheckBeforeDepart ()
		{
				int j = 0;
				// Removes finished animations in place; the index advances only when nothing was
				// removed, so no entry is skipped after a RemoveAt.
				while (j < m_animatedTileList.Count) {
						if (m_animatedTileList [j].isAnimationDone) {
								m_animatedTileList.RemoveAt (j);
						} else {
								j++;
						}
				}
				if (m_animatedTileList.Count == 0) {
						
						m_boardStatus = GlobalDefination.BoardStatus.REACH_TOP_TILE_ACTION;
            m_movementScript.triggerMovement();

				}
		}

		/// <summary>
		/// Matched positions are gathered before any upgrade, so changes made by upgradeTile don't
		/// affect which cells count as matches; the combo count added is the number of matched
		/// cells.
		/// </summary>
		private bool checkAllCombination ()
		{
				bool combined = false;
				List<Pos> matchTileList = new List<Pos> ();
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								if (m_tileData [i, j].status == GlobalDefination.TileDataStatus.FOUND_MATCH) {
										matchTileList.Add (new Pos (i, j));
								}
						}
				}
				PlayerSystem.getInstance().getGameData().addComboCount(matchTileList.Count);
				for (int j=0; j<matchTileList.Count; j++) {
						if (upgradeTile (matchTileList [j].x, matchTileList[j].y)) {
								combined = true;
						}
				}
				
				return combined;
				
		}
		/// <summary>
		/// Determines whether this instance upgrade tile the specified x y.
		/// </summary>
		/// <returns><c>true</c> if this instance upgrade tile the specified x y; otherwise, <c>false</c>.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		private bool upgradeTile (int x, int y)
		{
				// The new type comes from the tile script using the chain count, and the original
				// type is read before m_tileData is overwritten, so the UI scoring gets both.
				TileScript.CELL_TYPE tType = m_tileData [x, y].script.upgradeTile (m_tileData [x, y].combineChainCount);
				TileScript.CELL_TYPE tOriType = m_tileData [x, y].type;
				checkUpgradeTileAchievement (tType);
				m_tileData [x, y].type = tType;
				m_uiPanelScript.processTileCombinationCalculation (tOriType, tType, m_tileData [x, y].combineChainCount);
				Vector3 uiLoc;
				bool movingOut = false;
				// When the UI panel reports that the new type has reached the top, the tile leaves
				// the board: its object is renamed, queued in m_unUsedObjects and its script
				// emptied. Otherwise the tile stays and is marked with setCheck.
				if (m_uiPanelScript.checkTileReachTop (tType, out uiLoc, out movingOut)) {
						m_tileData [x, y].obj.name = "unUsedTile";
						m_unUsedObjects.Add (m_tileData [x, y].obj);
						m_tileData [x, y].script.setTypeToEmpty ();
						Audio soundId=Audio.ITEMS_PURCHASED;
						// A max alien (ALIEN_08) also plays its flight, is tracked in
						// m_animatedTileList, and uses its own sound instead of the default.
						if (tType == TileScript.CELL_TYPE.ALIEN_08)
						{
							m_tileData[x, y].script.playMaxAlienFlyToSky();
							m_animatedTileList.Add(m_tileData[x, y].script);
							soundId=Audio.MAX_ALIEN;
						}
						// movingOut picks between flying the object to uiLoc over 0.4 seconds and
						// hiding it at once; the return value tells checkAllCombination whether a
						// flight was queued.
						if (movingOut == true) {
				
								m_movementScript.addNewMoveData (new MoveData (m_tileData [x, y].obj, uiLoc, 0.4f, 0, false, GlobalDefination.MoveType.DEFAULT,soundId, true));
						} else {
								m_tileData [x, y].obj.SetActive (false);
						}
						m_tileData [x, y].clearTile ();
						return movingOut;
				} else {
						m_tileData [x, y].setCheck();
						return false;
				}
				
		}
		/// <summary>
		/// Checks the upgrade tile achievement. Use the Add/SetIntoAchievments
		/// </summary>
		/// <param name="_type">Type.</param>
		private void checkUpgradeTileAchievement (TileScript.CELL_TYPE _type)
		{
		// ALIEN_04 and ALIEN_07 set their evolve achievement entry to 1, while FRUIT_05 and
		// COMBINED_FREEZEDBUG add to theirs; other types record nothing.
		switch (_type) {
		case TileScript.CELL_TYPE.ALIEN_04:
			PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.EVOLVE, _type.ToString(),1);
			break;
		case TileScript.CELL_TYPE.ALIEN_07:
			PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.EVOLVE, _type.ToString(),1);
			break;
		case TileScript.CELL_TYPE.FRUIT_05:
			PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.EVOLVE, _type.ToString());
			break;
		case TileScript.CELL_TYPE.COMBINED_FREEZEDBUG:
			PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.EVOLVE, _type.ToString());
			break;
		}
		}
		
		/// <summary>
		/// Manages the end game check.
		/// </summary>
		protected override void onStatusCheckEndGame ()
		{
				// On game over the second-chance offer is skipped when the GAMECOUNT counter is
				// below 2 or a second chance was already given, and the game ends directly.
				if (m_uiPanelScript.isGameOver==true) {
					if (PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) < 2
						|| PlayerSystem.getInstance().getGameData().is2ndChanceGiven == true) {
							// The game counter is updated before stackTutorialIfAny, which reads
							// it to pick the reward prompt.
							PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.GAMECOUNT);
							m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
							stackTutorialIfAny();
							PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_ENDGAME);
							EffectSystem.addEndGameEffects();
							// Invoke takes the method name as a string, so renaming endTheGame or
							// showExtraLifePop breaks these delayed calls without a compile error;
							// the call comes 3.5 seconds after the end-game effects start.
							Invoke ("endTheGame", 3.5f);
							MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.WINNING);
							MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
							m_uiPanelScript.showEndGame();
						}
					else
					{
						//Else wait for the extra life option.

						m_boardStatus = GlobalDefination.BoardStatus.END_GAME_PRE;
						EffectSystem.addEndGameEffects();
						Invoke ("showExtraLifePop", 3.5f);
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.WINNING);
						MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
					}


				} else {
            // The game goes on: in warp mode the blank stays hidden; otherwise it is shown and
            // placed back at depth m_tileDepth + 2, the same depth swapTile uses, with its stored
            // position updated to match.
            if (PlayerSystem.getInstance().getGameData().isWarpActive())
            {
              m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
            }
            else
            {
              m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = true;
              m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.transform.position = Util.getTilePosAt(m_lastBlankPos, m_tileDepth + 2);
              m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].setObjPos(m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.transform.position);
            }
						m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
						
						if (TutorialSystem.hasTutorial == true && TutorialSystem.isTutorialRunning == true) {
								TutorialSystem.getInstance ().onTutorialStepFinish (true);
						}
				}
		}

		/// <summary>
		/// Reopens input and queues the second-chance confirmation, with a message formatted from
		/// the 5000 gold price that on2ndChanceCallback charges and
		/// PlayerInGameState.SECOND_CHANCE_ENERGY.
		/// </summary>
		private void showExtraLifePop ()
		{
				m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
				 
				 PopUpConfirmation confirmationPop = PopUpManager.getInstance ().openPop (GlobalDefination.PopType.POP_CONFIRMATION, GlobalDefination.PopInsertType.QUEUE)as PopUpConfirmation;
		confirmationPop.setTextMessage (string.Format(StringTable.getString (225).ToUpper (),	5000,
		                               PlayerInGameState.SECOND_CHANCE_ENERGY));
				confirmationPop.setTheCallback (on2ndChanceCallback);
		}

		private void on2ndChanceCallback (bool _yes)
		{
				// Declining records the second chance as used and ends the game without the 3.5
				// second delay, since the end-game effects already played in onStatusCheckEndGame.
				if (_yes == false) {
						PlayerSystem.getInstance ().getGameData().set2ndChance(true);
            GAAgent.Instance.sendEvent("HiveMode_EndGame", "SecondChance", "NO");
            PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.GAMECOUNT, string.Empty);
						m_boardStatus = GlobalDefination.BoardStatus.END_GAME;
						stackTutorialIfAny();
						PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_ENDGAME);
						
						m_uiPanelScript.showEndGame();
						endTheGame();
						return;
				}

        // Accepting with at least 5000 gold deducts it, grants the second chance and moves to
        // SAVE_GAME, which saves the board and leads back to the end-game check.
        if (PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.GOLD, 5000))
        {
            PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, -5000);
            PlayerSystem.getInstance().getGameData().set2ndChance(true);
            PlayerSystem.getInstance().getGameData().give2ndChance();
            GAAgent.Instance.sendEvent("HiveMode_EndGame", "SecondChance", "YES");
            m_uiPanelScript.m_energyUi.checkEnergyNeedWarn();
		        m_uiPanelScript.onRefreshUiPanel ();

		        MonoSingleton<AudioManager>.Instance.PlayBGM(true, 0.6f);
						m_boardStatus = GlobalDefination.BoardStatus.SAVE_GAME;
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
				} else {
						// Without enough gold the gold shop opens; closing it calls
						// onEndGameShopDone, which shows the confirmation again, so the player is
						// asked until they pay or decline.
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.ERROR_TILE);
						PopUpShop shopPop = PopUpManager.getInstance ().openPop (GlobalDefination.PopType.POP_SHOP_NOT_ENOUGH_GOLD, GlobalDefination.PopInsertType.QUEUE)as PopUpShop;
						shopPop.setShopTabType (GlobalDefination.ShopTabType.GOLD);
						shopPop.setTheCallback (m_uiPanelScript.onRefreshUiPanel);
						shopPop.setTxtMsg (StringTable.getString (77).ToUpper ());
						shopPop.setCloseCallback(onEndGameShopDone);
						shopPop.setOpenPlace(PopUpShop.ShopOpenPlace.HIVE_2NDLIFE);

				}
		}

		private void onEndGameShopDone ()
		{
				showExtraLifePop ();
		}

		private void stackTutorialIfAny ()
		{
		// The counter already includes this game: 1 grants one each of four items and saves both
		// inventory and player data, 2 and 3 stack an information prompt, and other values show
		// nothing.
		int continuedTimes = PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty);
				if (continuedTimes==1) {
						PopUpTutorialBigPrompt temp = PopUpManager.getInstance ().stackPop (GlobalDefination.PopType.POP_TUTORIAL_BIG_POP) as PopUpTutorialBigPrompt;
						temp.setTitle (string.Empty);
						temp.setTutorialPic(Util.getTextureByName( "ttr_pic_08reward"));
						temp.setTextMessage (StringTable.getString (117));
						temp.setAppearingCallback (onUnlockItemsAppear);
            PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.SHUFFLE, 1);
            PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.K_BUG, 1);
            PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.G_PLANT, 1);
            PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.CONVERTER, 1);
            PlayerSystem.getInstance().getInventory().Save();
            PlayerSaveSystem.getInstance().Save();
        }
		else if (continuedTimes == 2)
		{
			PopUpTutorialBigPrompt temp = PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP) as PopUpTutorialBigPrompt;
			temp.setTitle(string.Empty);
			temp.setTextMessage(StringTable.getString(82));
			temp.setTutorialPic(Util.getTextureByName("ttr_pic_09boost"));
			temp.setAppearingCallback(onUnlockBoostAppear);
		} else if (continuedTimes == 3)
		{
			PopUpTutorialBigPrompt temp = PopUpManager.getInstance().stackPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP) as PopUpTutorialBigPrompt;
			temp.setTitle(StringTable.getString(163));
			temp.setTutorialPic(Util.getTextureByName("ttr_pic_11blitz"));
			temp.setTextMessage(StringTable.getString(58));
			temp.setAppearingCallback(onUnlockBoostAppear);
		}
		}

		private void onUnlockItemsAppear ()
		{
				m_uiPanelScript.removeItemLockedSign ();
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.LEVEL_UP2);
		}

		private void onUnlockBoostAppear ()
		{
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.LEVEL_UP2);
		}
		/// <summary>
		/// Lets the popup manager show the next stacked popup, such as the end-game popup stacked
		/// before.
		/// </summary>
		private void endTheGame ()
		{
				PopUpManager.getInstance ().checkNextPop ();
				
		}
		/// <summary>
		/// Manages the save game.
		/// </summary>
		protected override void onStatusSaveGame ()
		{
				// Saving is skipped while a tutorial exists or runs; either way the flow continues
				// to the end-game check.
				if (TutorialSystem.hasTutorial == false && TutorialSystem.isTutorialRunning == false) {

						// Same flat row-by-row layout that loadOldMap reads: index j * 6 + i.
						TileScript.CELL_TYPE[] tileMap = new TileScript.CELL_TYPE[36];
						for (int j=0; j<6; j++) {
								for (int i=0; i<6; i++) {
										tileMap [j * 6 + i] = m_tileData [i, j].type;
								}
						}
				PlayerSystem.getInstance().getGameData().setTiles(tileMap);

        PlayerSystem.getInstance().saveEachTurn();
				}
				
				m_boardStatus = GlobalDefination.BoardStatus.CHECK_END_GAME;
		}
		/// <summary>
		/// Manages the combination check.
		/// </summary>
		protected override void onStatusCheckCombination ()
		{
        // Freezes from the last bug pass are lifted before combinations are checked.
        clearAllFreezePower();
        if (checkCombinationTrigger())
        {
            
            triggerCombining();
            m_boardStatus = GlobalDefination.BoardStatus.COMBINING;
            m_movementScript.triggerMovement();
        }
        else
        {
            // No combination left means the turn is over: the per-turn wormhole and shock wave
            // flags are reset, and bug facings are chosen and drawn for the next turn before
            // saving.
            m_uiPanelScript.onUpdateEachEndTurn();
            PlayerSystem.getInstance().getGameData().setTurnWormhole(false);
            PlayerSystem.getInstance().getGameData().setShockWave(false);
            decideBugPower();
            displayBugPower();
            m_boardStatus = GlobalDefination.BoardStatus.SAVE_GAME;
        }
		}

		public void setupHiveBgTexture (Texture2D _texture)
		{
				m_bgObject.unloadTexture ();
				m_bgObject.setTexture (_texture);
		}
		public Transform getTileObjectTransform(int x, int y)
		{
			return m_tileData[x, y].obj.transform;
		}
		/// <summary>
		/// Keeps the stored type and the tile's visuals in step; the rotation defaults to 0.
		/// </summary>
		private void changeTheTile (int _x , int _y, TileScript.CELL_TYPE _type , float _rotation =0)
		{
				m_tileData [_x, _y].type = _type;
				m_tileData [_x, _y].script.setupTile (_type, _rotation);
		}
		protected override void swapTile (Pos _pos1, Pos _pos2)
		{
				// After the base swap, whichever position now holds the blank becomes
				// m_lastBlankPos and gets its stored position at depth m_tileDepth + 2; shuffle
				// and magnet swaps rely on this to keep the blank tracked.
				base.swapTile (_pos1, _pos2);
				if (m_tileData [_pos1.x, _pos1.y].type == TileScript.CELL_TYPE.BLANK_SLOT) {
						m_lastBlankPos=_pos1;
						m_tileData [_pos1.x, _pos1.y].setObjPos (Util.getTilePosAt(_pos1.x, _pos1.y ,m_tileDepth + 2));
				}
				if (m_tileData [_pos2.x, _pos2.y].type == TileScript.CELL_TYPE.BLANK_SLOT) {
						m_lastBlankPos=_pos2;
						m_tileData [_pos2.x, _pos2.y].setObjPos (Util.getTilePosAt(_pos2.x, _pos2.y ,m_tileDepth + 2));
				}

				}
		protected override void onStatusTileShuffling ()
		{
				// Once the shuffle or magnet movement finishes, the new layout is checked for
				// combinations.
				if (m_movementScript.isMovementTriggered == false) {
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
				}
		}

		/// <summary>
		/// Turns every FRUIT_01 into FRUIT_02 after a 0.6 second effect, marks each with setCheck
		/// and pauses 0.8 seconds before the combination check. With no FRUIT_01 on the board the
		/// item changes nothing and the flow goes to the end-game check.
		/// </summary>
		IEnumerator growAllSmallPlantToBig ()
		{
				
				List<Pos> listOfFruit1 = new List<Pos> ();
			
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								if (m_tileData [i, j].type == TileScript.CELL_TYPE.FRUIT_01) {
										EffectSystem.addFertilizerPowerUpEffect(i,j);
										listOfFruit1.Add (new Pos (i, j));				
								}
						}
				}
				if (listOfFruit1.Count > 0) {
						m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;
            m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
						yield return new WaitForSeconds (0.6f);

						for (int j=0; j<listOfFruit1.Count; j++) {
								changeTheTile (listOfFruit1 [j].x, listOfFruit1 [j].y, TileScript.CELL_TYPE.FRUIT_02);
								m_tileData [listOfFruit1 [j].x, listOfFruit1 [j].y].setCheck ();
						}
						yield return new WaitForSeconds (0.8f);
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
				} else {
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_END_GAME;
				}
		}

		/// <summary>
		/// Same pattern as growAllSmallPlantToBig with shorter waits: every ALIEN_01 becomes
		/// MINE_DAY.
		/// </summary>
		IEnumerator convertEggToMine ()
		{
				List<Pos> listOfEgg = new List<Pos> ();
				
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
                if (m_tileData[i, j].type == TileScript.CELL_TYPE.ALIEN_01)
                {
                    EffectSystem.addConverterPowerUpEffect(i, j);
                    listOfEgg.Add(new Pos(i, j));
                }
						}
				}
				if (listOfEgg.Count > 0) {
						m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;
            m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
						yield return new WaitForSeconds (0.4f);
						
						for (int j=0; j<listOfEgg.Count; j++) {
								changeTheTile (listOfEgg [j].x, listOfEgg [j].y, TileScript.CELL_TYPE.MINE_DAY);
								m_tileData [listOfEgg [j].x, listOfEgg [j].y].setCheck ();
						}
						yield return new WaitForSeconds (0.6f);
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
				} else {
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_END_GAME;
				}
		}

		/// <summary>
		/// Removes every active bug after clearing freezes. The Supreme_20 gold bonus is added
		/// before the first yield, so it is already in m_goldCount when StartCoroutine returns to
		/// useItem; with m_intVar1 of 5 and 3 bugs it adds 15.
		/// </summary>
		IEnumerator killAllBugs ()
		{
				clearAllFreezePower ();
				List<Pos> bugList = new List<Pos> ();
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								if (m_tileData [i, j].script.isActiveBug) {
                    EffectSystem.addBotsKillerEffect(i, j);
										bugList.Add (new Pos (i, j));
								}
						}
				}
				if (bugList.Count > 0) {

			if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_20))
			{
				HiveBoostInGame temp = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_20);
				m_goldCount += temp.m_intVar1 * bugList.Count;
				LogUtil.Log("Supreme_20 : " + bugList.Count);
			}
					PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.KILL_BOT,string.Empty,bugList.Count);
						m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;
						yield return new WaitForSeconds (0.2f);

						// Each removed bug's object is hidden, recycled into m_unUsedObjects and
						// its cell cleared, leaving holes that GENERATE_NEW_TILES refills.
						for (int j=0; j<bugList.Count; j++) {
								m_tileData [bugList [j].x, bugList [j].y].obj.SetActive (false);
								m_tileData [bugList [j].x, bugList [j].y].obj.name = "unUsedTile";
								m_tileData [bugList [j].x, bugList [j].y].script.setTypeToEmpty ();
								m_unUsedObjects.Add (m_tileData [bugList [j].x, bugList [j].y].obj);
								m_tileData [bugList [j].x, bugList [j].y].clearTile ();
						}
						yield return new WaitForSeconds (0.3f);
            m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
						m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
				} else {
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_END_GAME;
				}

				
		}

		/// <summary>
		/// Pairs positions at random without replacement: 36 cells give 18 swaps, each cell is
		/// swapped exactly once, and the even count means a second pick always exists. swapTile
		/// keeps m_lastBlankPos current, and the shock wave flag stays set until the turn ends in
		/// onStatusCheckCombination.
		/// </summary>
		private void shuffleTheTiles ()
		{
				clearAllFreezePower ();
				List<Pos> tempPosList = new List<Pos> ();
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								tempPosList.Add (new Pos (i, j));
						}
				}
				while (tempPosList.Count > 0) {
						int rnd = Random.Range (0, tempPosList.Count);
						Pos tempPos1 = tempPosList [rnd];
						tempPosList.RemoveAt (rnd);
						rnd = Random.Range (0, tempPosList.Count);
						Pos tempPos2 = tempPosList [rnd];
						tempPosList.RemoveAt (rnd);
						
						swapTile (tempPos1, tempPos2);
				}
				m_boardStatus = GlobalDefination.BoardStatus.TILES_SHUFFLING;
				PlayerSystem.getInstance().getGameData().setShockWave(true);
				m_movementScript.triggerMovement ();
        m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
		}

		/// <summary>
		/// Uses the two tiles chosen while dragging: the tile under the drop point becomes a
		/// FOUND_MATCH with combineChainCount 3 and carries the effect, and the other is recycled
		/// and moved onto the drop point. After 0.4 seconds the movement runs and the board enters
		/// COMBINING, so the normal upgrade path handles the match.
		/// </summary>
		IEnumerator onFruitUsed ()
		{
				clearAllHighLights ();
				for (int i=0; i<m_affectedTileList.Count; i++) {
						Pos processPos = m_affectedTileList [i].objOriLoc;
						// The check is against m_startClickedTile, so the order of the two entries
						// in m_affectedTileList doesn't matter here.
						if (m_affectedTileList [i].isLocSame (m_startClickedTile)) {
								m_tileData [processPos.x, processPos.y].status = GlobalDefination.TileDataStatus.FOUND_MATCH;
								m_tileData [processPos.x, processPos.y].combineChainCount = 3;
                GameObject tempEffect = EffectSystem.addMagicFruitPowerUpEffect(processPos.x, processPos.y);
                tempEffect.transform.parent = m_tileData[processPos.x, processPos.y].obj.transform;
						} else {

				m_tileData[processPos.x,processPos.y].obj.name="unUsedTile";
              m_tileData[processPos.x, processPos.y].script.setTypeToEmpty();
								m_unUsedObjects.Add (m_tileData [processPos.x, processPos.y].obj);
						m_movementScript.addNewMoveData(new MoveData(m_tileData[processPos.x, processPos.y].obj, Util.getTilePosAt(m_startClickedTile.x, 
						m_startClickedTile.y,m_tileDepth),TILE_COMBINE_TIME,0,false,GlobalDefination.MoveType.DEFAULT,Audio.NONE));
								m_tileData [processPos.x, processPos.y].clearTile ();
						}
				
				}

				m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;
				yield return new WaitForSeconds (0.4f);
				m_affectedTileList.Clear ();
				clearAllFreezePower ();
				m_movementScript.triggerMovement ();
				m_boardStatus = GlobalDefination.BoardStatus.COMBINING;
        m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;						
		}

		/// <summary>
		/// Removes the chosen tile after a blaster effect. An active bug counts toward KILL_BOT
		/// and, with Supreme_20, adds its gold before the first yield so useItem can pay it.
		/// CalcRemoveTilePunishment runs for each removed type, and the board then moves on to
		/// generating new tiles.
		/// </summary>
		IEnumerator onForkUsed ()
		{
				m_boardStatus = GlobalDefination.BoardStatus.POWERUP_EFFECTS;
				for (int i=0; i<m_affectedTileList.Count; i++) {
            EffectSystem.addBlasterEffect(m_affectedTileList[i].objOriLoc.x, m_affectedTileList[i].objOriLoc.y);
						if (m_affectedTileList [i].script.isActiveBug) {
								PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.KILL_BOT);
					if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_20))
					{
						HiveBoostInGame temp = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_20);
						m_goldCount += temp.m_intVar1;
						LogUtil.Log("Supreme_20 : 1");
					}
				
						}
				}
				yield return new WaitForSeconds (0.3f);
				clearAllHighLights ();
				for (int i=0; i<m_affectedTileList.Count; i++) {
				PlayerSystem.getInstance().getGameData().CalcRemoveTilePunishment(m_affectedTileList[i].type);
						Pos processPos = m_affectedTileList [i].objOriLoc;
						m_tileData [processPos.x, processPos.y].obj.SetActive (false);
						m_tileData [processPos.x, processPos.y].obj.name = "unUsedTile";
						m_tileData [processPos.x, processPos.y].script.setTypeToEmpty ();
						m_unUsedObjects.Add (m_tileData [processPos.x, processPos.y].obj);
						m_tileData [processPos.x, processPos.y].clearTile ();
				}
				yield return new WaitForSeconds (0.2f);
				m_affectedTileList.Clear ();
				clearAllFreezePower ();
        m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
				m_boardStatus = GlobalDefination.BoardStatus.GENERATE_NEW_TILES;
		}
		/// <summary>
		/// Uses the item.
		/// </summary>
		/// <param name="_itemId">Item identifier.</param>
		public void useItem (ItemID _itemId)
		{
			// Runs the chosen item and then settles gold for this call. Coroutines run up to their
			// first yield inside StartCoroutine, so gold added by killAllBugs or onForkUsed is
			// counted below. Example: 20 gold from bugs plus the booster's (int)(20 * 0.5) = 10
			// gives 30; a Supreme_11 bonus is added after the booster and is not multiplied.
			m_goldCount = 0;
				switch (_itemId) { 
				case ItemID.FRUIT:
						StartCoroutine (onFruitUsed ());
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.POWER_MAGIC_FRUIT);
						break;
				case ItemID.FORK:
						StartCoroutine (onForkUsed ());
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.POWER_SLOT_REMOVE);
						break;
				case ItemID.K_BUG:
						
						StartCoroutine (killAllBugs ());
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.POWER_ROBOTS_KILL);
						break;
				case ItemID.SHUFFLE:
						
						shuffleTheTiles ();
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.POWER_SHUFFLE);
						break;
				case ItemID.CONVERTER:
						
						StartCoroutine (convertEggToMine ());
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.POWER_EGG2MINE);
						break;
				case ItemID.G_PLANT:
						
						StartCoroutine (growAllSmallPlantToBig ());
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.POWER_FOSTER);
						break;
				default:
						break;
				}
		PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.USE_ITEM, _itemId.ToString());
		PlayerSystem.getInstance().getGameData().addPowerItemUseCount(1);
				if (PlayerSystem.getInstance().getSetting ().isGoldBoosterOn () == true) {
						m_goldCount += (int)(m_goldCount * 0.5f);
				}
		if (PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_11))
		{
			HiveBoostInGame temp = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_11);
			m_goldCount += temp.m_intVar1;
		}

		if (m_goldCount > 0)
		{
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, m_goldCount);
			m_uiPanelScript.addMoneyEffect(m_goldCount.ToString("N0"));
			m_uiPanelScript.onRefreshUiPanel();
			m_goldCount = 0;
		}

				// Analytics are sent only outside tutorials.
				if (TutorialSystem.isTutorialRunning == false) {
            GAAgent.Instance.sendEvent("HiveMode_InGame", "UseItem", PlayerSystem.getInstance().getInventory().getItemName(_itemId));
				}
		}
		/// <summary>
		/// Drags the item when use.
		/// </summary>
		/// <param name="_itemId">Item identifier.</param>
		public void dragItem (ItemID _itemId)
		{
				// Any earlier drag object is destroyed first, so only one follows the pointer.
				if (m_dragObj != null) {
						Destroy (m_dragObj);
				}
				m_dragObj = Instantiate (m_tileInstancePrefab, Camera.main.ScreenToWorldPoint (Input.mousePosition), new Quaternion (0, 0, 0, 0))as GameObject;
				
				m_dragObj.GetComponent<TileScript>().setupTile(PlayerSystem.getInstance().getInventory().getItemCellTypeName(_itemId), 0);
		
				if (m_dragObj != null) {
						m_dragObj.transform.parent = this.gameObject.transform;
				}
				m_boardStatus = GlobalDefination.BoardStatus.ITEM_INHAND_MOVING;
				// The target list and clicked tile are reset so targets from an earlier drag are
				// not reused.
				m_affectedTileList.Clear ();
				m_startClickedTile = new Pos ();
		}
		/// <summary>
		/// Activates the warp powerup.
		/// </summary>
		public void activateWarpPower ()
		{
        // Entering warp mode: bugs go idle and freezes are lifted, the blank is hidden, and the
        // board is saved, which also moves the flow to CHECK_END_GAME.
        setAllBugIdle();
				clearAllFreezePower ();
        m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
				onStatusSaveGame ();
				TutorialSystem.checkMagnetoIntroTutorial ();

				
		}
		/// <summary>
		/// Boards the worm hole move tile.
		/// </summary>
		/// <param name="_yes">If set to <c>true</c> yes.</param>
		public void onBoardWormHoleMoveTile (bool _yes)
		{
				// Yes moves every tile 15 units toward negative z and lowers m_tileDepth by 15; no
				// moves them back by the same amount, so a yes followed by a no restores the
				// depth. Example: depth 10 becomes -5, then 10 again.
				float shrinkDepth = 15;
				if (_yes == false) {
						shrinkDepth *= -1;
				}
				m_tileDepth -= shrinkDepth;
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								m_tileData [i, j].obj.transform.position -= new Vector3 (0, 0, shrinkDepth);
								m_tileData [i, j].setObjPos (m_tileData [i, j].obj.transform.position);
						}
				}
		}
		/// <summary>
		/// Sets the input freezed.
		/// </summary>
		public void setInputFreezed ()
		{
		// ERROR_INPUT blocks input until another step sets a waiting status.
		m_boardStatus=GlobalDefination.BoardStatus.ERROR_INPUT;
		}
		/// <summary>
		/// Raises the mouse down event.
		/// </summary>
		/// <param name="_mouseDownObj">Mouse down object.</param>
		protected override bool onMouseDown (GameObject _mouseDownObj)
		{
				// Blank-style dragging starts only outside warp mode; in warp mode this override
				// always reports false.
				if(base.onMouseDown (_mouseDownObj) == true && PlayerSystem.getInstance().getGameData().isWarpActive()==false)
				{
						return mouseDownCheckBlankStyle();
				}
		
				return false;
		}
		/// <summary>
		/// Raises the mouse up tile in hand event.
		/// </summary>
		/// <param name="_mousePosition">Mouse position.</param>
		protected override void onMouseUpTileInHand (Vector3 _mousePosition)
		{
				bool moveIsHappen = false;

				moveIsHappen = TileMovingComplete (_mousePosition);
				// The moving calculation set is cleared whether or not a move happened.
				clearMovingCalculationSet ();
				if (moveIsHappen == true) {
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.MOVE_RELEASE);
						m_boardStatus = GlobalDefination.BoardStatus.CHECK_COMBINATION;
            m_tileData[m_lastBlankPos.x, m_lastBlankPos.y].obj.renderer.enabled = false;
						if (TutorialSystem.hasTutorial) {
								TutorialSystem.getInstance ().clearMarkers ();
						}
				} else {
						m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
				}
		

		}
		/// <summary>
		/// Raises the mouse up item in hand event.
		/// </summary>
		protected override void onMouseUpItemInHand ()
		{
				// A drop over a valid target hands over to the tutorial step or the UI
				// confirmation; a drop over nothing cancels the drag.
				if (m_dragObj != null) {
						Destroy (m_dragObj);
						if (m_affectedTileList.Count > 0) {
								if (TutorialSystem.hasTutorial) {
										TutorialSystem.getInstance ().onTutorialStepFinish (true);
								} else {
										m_uiPanelScript.onCheckConfirmationDragItemUsed ();
								}
								MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.MOVE_RELEASE);
						} else {
								releaseFromDragItem ();
						}
				}
		}
		/// <summary>
		/// Sets the clickable tile.
		/// </summary>
		/// <param name="_pos">Position.</param>
		public void setClickAbleTile (Pos _pos)
		{
				m_tileData [_pos.x, _pos.y].obj.collider.enabled = true;

		}
		/// <summary>
		/// Turns all tiles collider.
		/// </summary>
		/// <param name="_enabled">If set to <c>true</c> enabled.</param>
		public void turnAllTilesCollider (bool _enabled)
		{
				// Ignored until init has set m_isBoardInit.
				if (m_isBoardInit == false) {
						return;
				}
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								m_tileData [i, j].obj.collider.enabled = _enabled;	
						}
				}
		}

		/// <summary>
		/// Stores the board in the flat save layout without calling saveEachTurn, then moves to the
		/// end-game check.
		/// </summary>
		public void onTutorialFinish ()
		{
				TileScript.CELL_TYPE[] tileMap = new TileScript.CELL_TYPE[36];
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								tileMap [j * 6 + i] = m_tileData [i, j].type;
						}
				}
				 PlayerSystem.getInstance().getGameData().setTiles(tileMap);
				m_boardStatus = GlobalDefination.BoardStatus.CHECK_END_GAME;
		}

		/// <summary>
		/// Cancels an item drag: clears overlays, targets and the start point, reopens input and
		/// tells the UI panel no item is in use.
		/// </summary>
		public void releaseFromDragItem ()
		{
				clearAllHighLights ();
				m_affectedTileList.Clear ();
				m_startClickedTile = new Pos ();
				m_startClickedPos = new Vector3 ();
				m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
				m_uiPanelScript.setUseItemEmpty ();
		}


		#region Blank Position Calculation

		/// <summary>
		/// A normal move costs 1 energy and adds 1 to the warp count; in warp mode a successful
		/// wormhole move consumes warp power and moves the blank tile's object by +2 on z.
		/// </summary>
		protected bool TileMovingComplete (Vector3 _mousePosition)
		{
				if (PlayerSystem.getInstance().getGameData().isWarpActive() == false) {
						if (isBlankPosStyleMovementHappens (_mousePosition)) {
				m_uiPanelScript.reduceEnergy(1);
                m_uiPanelScript.addWarpCount(1);
								TutorialSystem.incrementMoveCheckWormholeTutorial ();
								return true;
						}
						return false;
			
				} else {
						if (isWormHoleStyleMovementHappens (_mousePosition)) {
								m_uiPanelScript.applyUseWarpPower (false);
								m_tileData [m_lastBlankPos.x, m_lastBlankPos.y].obj.transform.position += new Vector3 (0, 0, 2);
								return true;
						}
						return false;
				}
		
		}


		#region override functions
		/// <summary>
		/// Raises the item in hand moving event.
		/// </summary>
		protected override void onStatusItemInHandMoving ()
		{
				// The drag object follows the pointer at z -1. Targets are recomputed only when
				// the pointer enters a different tile, and leaving the board clears them.
				if (m_dragObj != null) {
						Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
						mousePos.z = -1f;
						m_dragObj.transform.position = mousePos;				
						Pos mouseToTilePos = new Pos (Util.getTileXByMousePos (mousePos.x), Util.getTileYByMousePos (mousePos.y));
						if (Util.arePosOutOfBox (mouseToTilePos)) {
				
								m_startClickedTile = new Pos ();
								clearAllHighLights ();
								m_affectedTileList.Clear ();
								return;
						}
						if (m_startClickedTile.isTheSame (mouseToTilePos.x, mouseToTilePos.y) == false) {
								m_startClickedTile = mouseToTilePos;
								clearAllHighLights ();
								m_affectedTileList.Clear ();
								// The magic fruit needs the pointed tile and its first neighbour
								// of the same type, both unfrozen and the pointed tile clickable;
								// the pointed tile takes overlay slot 0 and list entry 0, its
								// neighbour slot 1 and entry 1.
								if(m_uiPanelScript.SelectedItemId==ItemID.FRUIT){
								
								Pos[] availableDirection=	Util.getAvailableDirectionPos(mouseToTilePos);
									for(int i=0; i<availableDirection.Length; i++){
									if(m_tileData[mouseToTilePos.x, mouseToTilePos.y].obj.collider.enabled==true&&
											Util.areTileTypeSame(m_tileData[mouseToTilePos.x, mouseToTilePos.y].type, m_tileData[mouseToTilePos.x+availableDirection[i].x, mouseToTilePos.y+availableDirection[i].y].type) &&
									    m_tileData[mouseToTilePos.x, mouseToTilePos.y].script.isFrozen==false&&
									   m_tileData[mouseToTilePos.x+availableDirection[i].x, mouseToTilePos.y+availableDirection[i].y].script.isFrozen==false){
										setHighLight(TileScript.CELL_TYPE.POWER_HIGHLIGHT_FRUIT, mouseToTilePos.x, mouseToTilePos.y, 0);
										setHighLight(TileScript.CELL_TYPE.POWER_HIGHLIGHT_FRUIT, mouseToTilePos.x+availableDirection[i].x, mouseToTilePos.y+availableDirection[i].y, 1);
										m_affectedTileList.Add(m_tileData[mouseToTilePos.x, mouseToTilePos.y]);
										m_affectedTileList.Add (m_tileData [mouseToTilePos.x + availableDirection[i].x, mouseToTilePos.y + availableDirection[i].y]);
										break;
								}
							}
						}else if(m_uiPanelScript.SelectedItemId==ItemID.FORK){
						// The fork targets one clickable, unfrozen tile that isn't the blank.
						if(m_tileData[mouseToTilePos.x, mouseToTilePos.y].obj.collider.enabled==true && m_tileData[mouseToTilePos.x, mouseToTilePos.y].script.isFrozen==false &&
						  	m_tileData[mouseToTilePos.x, mouseToTilePos.y].type!=TileScript.CELL_TYPE.BLANK_SLOT){
							setHighLight(TileScript.CELL_TYPE.POWER_HIGHLIGHT_FORK, mouseToTilePos.x, mouseToTilePos.y, 0);
							m_affectedTileList.Add (m_tileData [mouseToTilePos.x, mouseToTilePos.y]);
						}
						}
				}

				}

		}
		/// <summary>
		/// Manages the tile in hand moving.
		/// </summary>
		protected override void onStatusTileInHandMoving ()
		{
				// Drag offset from where the press started, flattened to the board plane; warp
				// mode decides between blank-style and wormhole-style moving.
				Vector3 calculatedPos = Camera.main.ScreenToWorldPoint (Input.mousePosition) - m_startClickedPos;
				calculatedPos.z = 0;
				if (PlayerSystem.getInstance().getGameData().isWarpActive() == false) {
						blankPosStyleMoving (calculatedPos);
				} else {
						wormHoleStyleMoving (calculatedPos);
				}
		}
		
		/// <summary>
		/// For each FOUND_MATCH cell, tiles away from their combineTileLoc are recycled and flown
		/// there over TILE_COMBINE_TIME at their own depth, while the tile already at that spot
		/// plays the combine sound and effect. Statuses stay FOUND_MATCH, so checkAllCombination
		/// finds them after the movement.
		/// </summary>
		protected override void triggerCombining ()
		{

				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								if (m_tileData [i, j].status != GlobalDefination.TileDataStatus.FOUND_MATCH) {
										continue;
								}
								m_tileData [i, j].status = GlobalDefination.TileDataStatus.FOUND_MATCH;
								if (m_tileData [i, j].isLocSame (m_tileData [i, j].combineTileLoc) == false) {
										m_tileData [i, j].obj.name = "unUsedTile";
										m_unUsedObjects.Add (m_tileData [i, j].obj);
										m_tileData [i, j].script.setTypeToEmpty ();
										m_movementScript.addNewMoveData (new MoveData (m_tileData [i, j].obj, Util.getTilePosAt(m_tileData [i, j].combineTileLoc.x, 
											m_tileData [i, j].combineTileLoc.y, m_tileData[i,j].objPos.z), TILE_COMBINE_TIME, 0, false, GlobalDefination.MoveType.DEFAULT,Audio.NONE));
										m_tileData [i, j].clearTile ();
								} else {
						MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_tileData[i, j].script.combineSoundId());
										m_tileData[i,j].script.showCombineEffect();
								}
			
						}
				}
				
		}

		/// <summary>
		/// Shows the magnet arrow and switches to targeting, where onStatusMagnetTargetting tracks
		/// the pointer.
		/// </summary>
		public void triggerMagnet ()
		{
				m_magnetEffect.activateMagnetArrow ();
				m_boardStatus = GlobalDefination.BoardStatus.MAGNET_TARGETTING;
		
		
		}

		protected override void onStatusMagnetTargetting ()
		{
				Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				// Magnet-specific helpers map the pointer to a tile.
				Pos mouseToTilePos = new Pos (Util.getTileXMagnet (mousePos.x), Util.getTileYMagnet (mousePos.y));
				m_magnetEffect.updateMagnetArrow (mousePos);	
				// Off-board positions and the blank can't be targeted; the target resets to (-1,
				// -1), and the mouse-up handler then cancels.
				if (Util.arePosOutOfBox (mouseToTilePos) || m_lastBlankPos.isTheSame (mouseToTilePos)) {						
						m_magnetTargetPos = new Pos (-1, -1);
						clearAllHighLights ();
						return;
				}
				// The overlay is redrawn only when the target changes.
				if (m_magnetTargetPos.isTheSame (mouseToTilePos.x, mouseToTilePos.y) == false) {
						m_magnetTargetPos = mouseToTilePos;
						clearAllHighLights ();
						setHighLight (TileScript.CELL_TYPE.POWER_HIGHLIGHT_MAGNET, mouseToTilePos.x, mouseToTilePos.y, 0);
				}

		}

		/// <summary>
		/// Pulls every tile of the target's type next to it using warp power. At least 2 warp power
		/// must be left; otherwise an information popup shows the requirement and input reopens.
		/// </summary>
		protected override void onMouseUpMagnetTargetting ()
		{
				LogUtil.Log ("onMouse Up Magnet! x:" + m_magnetTargetPos.x + ", " + m_magnetTargetPos.y);
				m_magnetEffect.deactivateMagnetArrow ();
				if(Util.arePosOutOfBox (m_magnetTargetPos)){
						m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
						return;
				}
				clearAllHighLights ();
		
				LogUtil.Log ("Wormhole Move Count: " + PlayerSystem.getInstance().getGameData().getWarpPowerLeftCount());
				if (PlayerSystem.getInstance().getGameData().getWarpPowerLeftCount() < 2) 
				{
						PopUpConfirmation l_pop =PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_INFORMATION,GlobalDefination.PopInsertType.IMMEDIATE) as PopUpConfirmation;
						l_pop.setTextMessage(string.Format(StringTable.getString (224).ToUpper (), 2));
						m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
						return;
				}
				List<Pos> sameTypeTiles = new List<Pos> ();
				TileScript.CELL_TYPE magnetTargetType = m_tileData [m_magnetTargetPos.x, m_magnetTargetPos.y].type;
				bool[,] checkedTiles = new bool[6,6];
				for (int j=0; j<6; j++) {
						for (int i=0; i<6; i++) {
								
								if (m_tileData [i, j].type == magnetTargetType) {
										sameTypeTiles.Add (new Pos(i,j));
								}
								checkedTiles [i, j] = false;
						}
				}
				// At least two tiles of the type are needed. Target positions are the magnet tile
				// plus those from getNearbyTile; tiles already standing on a target position are
				// dropped from both lists, and the rest are swapped pairwise by index into the
				// remaining positions. Example: tiles {T, A, P, Q} with positions {T, A, N1, N2}
				// leave P swapped to N1 and Q to N2.
				if (sameTypeTiles.Count > 1) {
						List<Pos> targetTopPosToBeCombine = new List<Pos>();
						targetTopPosToBeCombine.Add(m_magnetTargetPos);
				targetTopPosToBeCombine.AddRange(getNearbyTile(m_magnetTargetPos, checkedTiles, magnetTargetType, sameTypeTiles.Count));
						for (int i=0; i<sameTypeTiles.Count;) {
								bool reject=false;
								int targetTileIndex = -1;
								for(int j=0; j<targetTopPosToBeCombine.Count; j++){
										if(sameTypeTiles[i].isTheSame(targetTopPosToBeCombine[j])){
												targetTileIndex=j;
												reject=true;
												break;
										}	
								}
								if (reject == true) {
										sameTypeTiles.RemoveAt (i);
										targetTopPosToBeCombine.RemoveAt (targetTileIndex);
								} else {
										i++;	
								}
						}
			
						// When every tile was already in place nothing moves and no warp power is
						// spent.
						if (sameTypeTiles.Count > 0) {
								for (int i=0; i<sameTypeTiles.Count; i++) {
										swapTile (sameTypeTiles [i], targetTopPosToBeCombine [i]);
										m_tileData [targetTopPosToBeCombine [i].x, targetTopPosToBeCombine [i].y].status = GlobalDefination.TileDataStatus.NONE;
								}
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_MIGHTYBOT);
								// The magnet tile is marked with setCheck, warp power is consumed,
								// and TILES_SHUFFLING waits for the swaps to finish before
								// combinations are checked.
								m_tileData[m_magnetTargetPos.x, m_magnetTargetPos.y].setCheck();
								m_uiPanelScript.applyUseWarpPower(true);
								m_boardStatus = GlobalDefination.BoardStatus.TILES_SHUFFLING;
                m_movementScript.triggerMovement();
						} else {
								m_magnetTargetPos = new Pos ();
								m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
						}
				
				} else {
						m_magnetTargetPos=new Pos();
						m_boardStatus = GlobalDefination.BoardStatus.WAITING_FOR_INPUT;
				}
		}
		#endregion
		#endregion
}

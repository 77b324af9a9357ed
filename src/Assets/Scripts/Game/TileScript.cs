/*
 * Drives one game tile: its CELL_TYPE picks a frame animation from the shared sprite sheet, and
 * that animation's UVs are written into the tile's mesh. setupTile switches the type and shows
 * frame 0. playTheAnimation steps through the frames, and checkTileAnimationProcess, which runs on
 * board tiles, starts idle animations on a random timer every half second. A second tile object
 * held in m_freezedObj serves as both the freeze overlay and the multiplier badge; setFreezed,
 * setMultiplier, resetMultiplier and OnDestroy create, retype or destroy it. upgradeTile moves a
 * type one step along its family, and small helpers map types to sounds, effects and family
 * checks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#region TILE_ANIMATION_MODULE
public class TileScript : MonoBehaviour 
{
	/// <summary>
	/// Values are compared by range throughout the class, so each family must stay contiguous and
	/// in this order. Member names are also joined with a TILE_TYPE name to look up animations, so
	/// renaming a member changes which animation is found.
	/// </summary>
	public enum CELL_TYPE
	{
        BLANK_SLOT      = 0,

		#region ALIEN_TILE
		ALIEN_01        = 1,
		ALIEN_02        = 2,
		/// <summary>
		/// Chained values: ALIEN_03 is 3, and so on up to ALIEN_08 at 8, directly below BUG_DAY_UP
		/// at 9.
		/// </summary>
		ALIEN_03        = ALIEN_02 + 1,
		ALIEN_04        = ALIEN_03 + 1,
		ALIEN_05        = ALIEN_04 + 1,
		ALIEN_06        = ALIEN_05 + 1,
		ALIEN_07        = ALIEN_06 + 1,
		ALIEN_08        = ALIEN_07 + 1,
		#endregion

		#region BUG_DAY_TILE
		BUG_DAY_UP       = 9,
		BUG_DAY_DOWN     = 10,
		BUG_DAY_LEFT     = 11,
		BUG_DAY_RIGHT    = 12,
		BUG_DAY_IDLE     = 13,
		BUG_DAY_FROZE    = 14,
		#endregion

		#region BUG_DAY_HOLD_ITEM
		COMBINED_FREEZEDBUG = 15,
		BUG_FREEZE          = 16,
		#endregion

		#region FRUIT_TILE
		FRUIT_01            = 17,
		FRUIT_02            = 18,
		FRUIT_03            = 19,
		FRUIT_04            = 20,
		FRUIT_05            = 21,
		#endregion

		MINE_DAY            = 22,

		#region POWER_HIGHLIGHT_TILE
		POWER_HIGHLIGHT_FRUIT = 23,
		POWER_HIGHLIGHT_FORK  = 24,
		INDICATOR_MOVE        = 25,
		POWER_HIGHLIGHT_MAGNET = 26,
		#endregion

		#region EVOLVE
		ALIEN_EVOLVE_1       = 27,
		ALIEN_EVOLVE_2       = 28,
		ALIEN_EVOLVE_3       = 29,
		ALIEN_EVOLVE_4       = 30,
		ALIEN_EVOLVE_5       = 31,
		ALIEN_EVOLVE_6       = 32,
		ALIEN_EVOLVE_7       = 33,
		ALIEN_EVOLVE_8       = 34,
		ALIEN_EVOLVE_9       = 35,
		ALIEN_EVOLVE_10      = 36,
		ALIEN_EVOLVE_11      = 37,
        ALIEN_EVOLVE_12      = 38,
		#endregion

		#region MINE_STONE
		STONE              = 39,
		MYSTERY_STONE      = 40,
		PURE_CRYSTAL       = 41,
		#endregion

		#region MULTIPLIER
		MULTIPLIER_1       = 42,
		MULTIPLIER_2       = 43,
		MULTIPLIER_3       = 44,
		MULTIPLIER_4       = 45,
		MULTIPLIER_5       = 46,
		MULTIPLIER_6       = 47,
		MULTIPLIER_7       = 48,
		MULTIPLIER_8       = 49,
		#endregion

		/// <summary>
		/// The negative values lie below every range check in this class, so they match no family.
		/// </summary>
		EMPTY_SLOT       = -1,
		COMBINED_MINED   = -2,
		COMBINED_CRYSTAL = -3,
	};

	public Renderer m_renderer {get;private set;}
	public Transform m_transform {get;private set;}
	public MeshFilter m_filter {get;private set;}

	/// <summary>
	/// Starts as EMPTY_SLOT, so a first setupTile(EMPTY_SLOT) returns early and sets no frame.
	/// </summary>
	public CELL_TYPE m_type = CELL_TYPE.EMPTY_SLOT;
	/// <summary>
	/// Holds one extra tile object, used either as the freeze overlay or as the multiplier badge.
	/// </summary>
	private GameObject m_freezedObj;
	private bool m_isFreezed;
    private Audio m_soundType;

	//==================================Animation Process=================================
	protected tileAnimation m_tileAniInfo;
	protected int m_aniIndex;
	/// <summary>
	/// False while a playTheAnimation coroutine is running; the idle checker and stopAnimationIfAny
	/// read it.
	/// </summary>
	protected bool m_isAnimationDone = true;
	/// <summary>
	/// Keeps the running frame coroutine so stopAnimationIfAny can stop that exact instance.
	/// </summary>
	protected IEnumerator m_aniRoutine;
	/// <summary>
	/// Runs once when playTheAnimation finishes, then is cleared.
	/// </summary>
	protected GlobalDefination.onVoidFunction m_aniCallBack = null;
	protected bool m_isBoardTileType = false;
	protected bool m_isStartCheckingTileAnimation = false;
	/// <summary>
	/// Countdown in seconds until the next idle animation; checkTileAnimationProcess lowers it by
	/// 0.5 on each tick.
	/// </summary>
	protected float m_nextTimeAnimationStart = 0;
	protected int m_multiplier = 1;
	protected bool m_isPlayingBigBubble = false;

  void Awake()
  { 
		m_renderer  = gameObject.renderer;
		m_transform = gameObject.transform;
        m_filter    = gameObject.GetComponent<MeshFilter>();
  }

	void Start()
	{
		// Assigning to sharedMaterial changes the texture for every renderer that shares this
		// material.
		m_renderer.sharedMaterial.mainTexture = TileSpriteSheet.Instance.mainTex;
	}

	public bool isAnimationDone
	{
		get { return m_isAnimationDone; }
	}

	//=================================================================
	// Common Game Tile Functionality
	//=================================================================

	public void setupTile( CELL_TYPE type, float rotation = 0, TILE_TYPE aniType = TILE_TYPE.STILL)
	{
		// Also sets the texture here, in case setupTile runs before Start has.
		if(m_renderer.sharedMaterial.mainTexture == null)
			m_renderer.sharedMaterial.mainTexture = TileSpriteSheet.Instance.mainTex;

		// When the type is unchanged, rotation and aniType are ignored and any running animation
		// keeps playing.
		if(m_type == type)
			return;

		// Stops without showing the still frame, because the new type's frame is set below.
		stopAnimationIfAny(false);

		m_type = type;

		if(m_type == CELL_TYPE.BLANK_SLOT)
		{
			// Blank slots are pushed 2 units back in z; each switch into BLANK_SLOT adds another
			// 2.
			m_transform.position = m_transform.position + new Vector3(0f, 0f, 2f);
		}

		// Rotate is relative, so rotations add up across calls with different types.
		m_transform.Rotate(new Vector3(0,0,1),rotation);

        m_aniIndex          = 0;
        // The lookup name is the type and animation names joined, e.g. ALIEN_03 with STILL gives
        // "ALIEN_03_STILL".
        m_tileAniInfo       = TileSpriteSheet.Instance.getTileAnimationByName(type.ToString() + "_" + aniType.ToString());
		m_filter.mesh.uv    = m_tileAniInfo.getUVsByIndex(m_aniIndex);

		if(isTypeAnimatorType())
		{
			// A random first delay of 0–15 s keeps animated tiles from starting their idle
			// animations together.
			m_nextTimeAnimationStart = UnityEngine.Random.Range(0, 15f);
		}
	}

	public void setBoardTileType(bool _isBoardTile)
	{
		m_isBoardTileType = _isBoardTile;
		if(m_isBoardTileType)
		{
			// Unity stops coroutines when the object is disabled, so OnEnable starts this loop
			// again for board tiles.
			StartCoroutine("checkTileAnimationProcess");
		}
	}

	public void stopAnimationIfAny(bool _showStill)
	{
		if(!m_isAnimationDone)
		{
			m_isAnimationDone = true;
			StopCoroutine(m_aniRoutine);
		}
		if(_showStill)
		{
			showStillFrame();
		}
	}

	void OnEnable()
	{
		if(m_isBoardTileType)
		{
			StartCoroutine("checkTileAnimationProcess");
		}
	}

	private void showStillFrame()
	{
		// Empty slots have no still animation to look up, so they keep their current UVs.
		if(m_type == CELL_TYPE.EMPTY_SLOT)
		{
			return;
		}

		m_aniIndex          = 0;
		m_tileAniInfo 		= TileSpriteSheet.Instance.getTileAnimationByName( m_type.ToString() + "_" + TILE_TYPE.STILL);
		m_filter.mesh.uv = m_tileAniInfo.getUVsByIndex(m_aniIndex);
	}

	//=================================================================
	// Cell Animation Pattern
	//=================================================================

	public void playTileAnimation( CELL_TYPE type, TILE_TYPE aniType = TILE_TYPE.STANCE)
	{
		// Because the flag is set false first, playTheAnimation always waits one frame before it
		// starts.
		m_isAnimationDone = false;
		m_tileAniInfo = TileSpriteSheet.Instance.getTileAnimationByName( type.ToString() + "_" + aniType);
		StartCoroutine( m_aniRoutine = playTheAnimation());
	}

	//=================================================================
	// specefic animation
	//=================================================================
	public void playMaxAlienFlyToSky()
	{
		// Always plays the ALIEN_08 stance, whatever this tile's type, after a 0.2 s delay; the
		// callback then attaches the fly effect as a child.
		CELL_TYPE _aType = CELL_TYPE.ALIEN_08;
		TILE_TYPE _aniType = TILE_TYPE.STANCE;
		m_tileAniInfo = TileSpriteSheet.Instance.getTileAnimationByName( _aType.ToString() + "_" + _aniType);
		m_aniCallBack = onPlayFlyTail;
		StartCoroutine( m_aniRoutine = playTheAnimation(delay:0.2f));
	}

	private void onPlayFlyTail()
	{
		GameObject _flyEffectObj = EffectSystem.addMaxAlienFlyEffect( m_transform.position);
		_flyEffectObj.transform.parent = m_transform;
	}

	public void StartAnimateBugFreezePower()
	{
		// One wobble period lasts 0.35 to 0.5 s.
		float _timeAnimation = 0.35f + UnityEngine.Random.Range(0, 0.15f);
		// The tile is first stretched 2.5% wide and 1.5% short, then ping-pongs to the opposite
		// shape forever.
		Vector3 _smallScale = new Vector3( m_transform.localScale.x * 1.025f, m_transform.localScale.y * 0.985f, 1.0f);
		Vector3 _nextSize = new Vector3( m_transform.localScale.x * 0.975f, m_transform.localScale.y * 1.015f, 1.0f);

		m_transform.localScale = _smallScale;
		
		iTween.ScaleTo( gameObject, iTween.Hash("scale", _nextSize,
												"time", _timeAnimation,
												"loopType", iTween.LoopType.pingPong,
		                                        "easeType", iTween.EaseType.linear));
	}

	public void StartAnimateMoveErrorPower(Vector3 oriScale)
	{
		// The guard keeps a second call from restarting the squash chain midway; the flag clears
		// in onMoveErrorDone or setFreezed.
		if(m_isPlayingBigBubble)
		{
			return;
		}

		// Stops the looping wobble so that the squash tweens can take over the scale.
		iTween.Stop(gameObject);

		m_isPlayingBigBubble = true;

		float _timeAnimation = 0.075f;
		// First of three 0.075 s steps: wide (125% x, 95% y), then tall in onMoveErrorHalfWay,
		// then a small wobble; oriScale rides through oncompleteparams.
		Vector3 _nextSize = new Vector3( oriScale.x * 1.25f, oriScale.y * 0.95f, 1.0f);

		iTween.ScaleTo( gameObject, iTween.Hash("scale", _nextSize,
												"time", _timeAnimation,
		                                        "easeType", iTween.EaseType.linear,
										        "oncomplete", "onMoveErrorHalfWay",
			      							    "oncompletetarget", gameObject,
			      							    "oncompleteparams", oriScale));
	}

	protected void onMoveErrorHalfWay(Vector3 oriScale)
	{
		float _timeAnimation = 0.075f;
		Vector3 _nextSize = new Vector3( oriScale.x * 0.95f, oriScale.y * 1.25f, 1.0f);

		iTween.ScaleTo( gameObject, iTween.Hash("scale", _nextSize,
												"time", _timeAnimation,
		                                        "easeType", iTween.EaseType.linear,
		                                        "oncomplete", "onMoveErrorQuarterWay",
			      							    "oncompletetarget", gameObject,
			      							    "oncompleteparams", oriScale));
	}

	protected void onMoveErrorQuarterWay(Vector3 oriScale)
	{
		float _timeAnimation = 0.075f;
		// Ends on the same pair of scales that StartAnimateBugFreezePower uses, so the idle wobble
		// resumes where the squash left off.
		Vector3 _maxSize = new Vector3( oriScale.x * 1.025f, oriScale.y * 0.985f, 1.0f);
		Vector3 _nextSize = new Vector3( oriScale.x * 0.975f, oriScale.y * 1.015f, 1.0f);

		iTween.ScaleTo( gameObject, iTween.Hash("scale", _maxSize,
												"time", _timeAnimation,
		                                        "easeType", iTween.EaseType.linear,
		                                        "oncomplete", "onMoveErrorDone",
		                                        "oncompletetarget", gameObject,
		                                        "oncompleteparams", _nextSize));


	}

	protected void onMoveErrorDone(Vector3 nextSize)
	{
		// Cleared before the wobble starts, so another bubble can interrupt the looping wobble.
		m_isPlayingBigBubble = false;
		float _timeAnimation = 0.35f + UnityEngine.Random.Range(0, 0.15f);
		iTween.ScaleTo( gameObject, iTween.Hash("scale", nextSize,
												"time", _timeAnimation,
												"loopType", iTween.LoopType.pingPong,
		                                        "easeType", iTween.EaseType.linear));
	}

	public void animateFreezeObjectBigBubble()
	{
		if( m_freezedObj != null)
		{
			TileScript _script = m_freezedObj.GetComponent<TileScript>();
			// The overlay's squash is sized from this tile's scale, not from the overlay's own
			// scale.
			_script.StartAnimateMoveErrorPower( m_transform.localScale);
		}
	}

	//=================================================================
	// Animation Pattern
	//=================================================================
	IEnumerator playTheAnimation( float delay = 0, bool _repeatOnce = false)
	{
		// If another animation is marked as running, this waits only one frame, not until that
		// animation ends.
		if( m_isAnimationDone == false)
		{
			yield return null;
		}
		m_isAnimationDone  = false;

		yield return new WaitForSeconds( delay);

		m_aniIndex 			= 0;
		int _iterationCount = m_tileAniInfo.m_animationTextureList.Count;
		if( m_tileAniInfo.m_isPingPong)
		{
			// A ping-pong animation plays back down without repeating the last frame, so 4 frames
			// give 7 steps.
			_iterationCount = (_iterationCount * 2) - 1;
		}
		bool _reverse 		= false;
		bool _breakHappen 	= false;

		bool _isLooping = m_tileAniInfo.m_isLooping;

		do
		{
			for( int i = 0; i < _iterationCount; i++)
			{
				// A non-animated entry ends both loops at once, with the index reset to 0.
				if( m_tileAniInfo.isAnimationTileInfo == false)
				{
					m_aniIndex = 0;
					_breakHappen = true;
					break;
				}
				m_filter.mesh.uv	= m_tileAniInfo.getUVsByIndex( m_aniIndex);
				// The direction flips to backward on the last frame and to forward on frame 0;
				// getNextIndex uses the flag to pick the next index.
				if( m_aniIndex == m_tileAniInfo.m_animationTextureList.Count - 1)
				{
					_reverse = true;
				}
				else
					if( m_aniIndex == 0)
				{
					_reverse = false;
				}
				m_aniIndex = m_tileAniInfo.getNextIndex( m_aniIndex, _reverse);
				// Each frame lasts 1/fps seconds, e.g. about 0.083 s at 12 fps.
				yield return new WaitForSeconds( 1f / m_tileAniInfo.m_framePerSeconds);
			}
			if( _repeatOnce || _isLooping)
			{
				// Setting the index back to 0 is what makes the do-while run another pass; for
				// _repeatOnce that happens only once.
				m_aniIndex = 0;
				_repeatOnce = false;
			}
		}while( m_aniIndex == 0 && !_breakHappen);


		m_isAnimationDone 	= true;
		m_aniIndex			= 0;

		// The callback is taken only after the done flag is set, so it can start new work on this
		// tile.
		if( m_aniCallBack != null)
		{
			m_aniCallBack();
			m_aniCallBack = null;
		}
		yield return null;
	}

	IEnumerator checkTileAnimationProcess()
	{
		while( true)
		{
			// Only idle-animating types that are not frozen and not already animating count down.
			if (isTypeAnimatorType() && !m_isFreezed && m_isAnimationDone)
			{
				if( m_nextTimeAnimationStart > 0)
				{
					m_nextTimeAnimationStart -= 0.5f;
				}
				else
				{
					// After the first one, idle animations fire every 10 to 25 s.
					m_nextTimeAnimationStart = 10 + UnityEngine.Random.Range(0, 15f);
					
					TILE_TYPE _aniType 	= TILE_TYPE.ANIMATION1;
					m_tileAniInfo 		= TileSpriteSheet.Instance.getTileAnimationByName( m_type.ToString() + "_" + _aniType);
					m_aniCallBack 		= showStillFrame;
					float _chance 		= UnityEngine.Random.Range(0f, 1f);
					// There is a 10% chance of one extra pass of the idle animation;
					// showStillFrame restores frame 0 afterwards.
					StartCoroutine( m_aniRoutine = playTheAnimation(0, _chance < 0.1f));
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	private bool isTypeAnimatorType()
	{
		// Only ALIEN_03 to ALIEN_07 (values 3–7) and BUG_DAY_FROZE play idle animations.
		return(  m_type >= CELL_TYPE.ALIEN_03 && m_type <= CELL_TYPE.ALIEN_07) ||
			  m_type == CELL_TYPE.BUG_DAY_FROZE;
	}

	void OnDisable()
	{
		// Only resets the number; the badge object in m_freezedObj is not touched here.
		m_multiplier = 1;
	}
    
	//--------------------------------
	// Upgrade Logic
	//---------------------------------
	public CELL_TYPE upgradeTile( int _chainCount)
	{
		CELL_TYPE _nextType = m_type;
		// When getUpgradedType reports no upgrade, the tile is unchanged, but its out value is
		// still returned: a MINE_DAY tile returns COMBINED_MINED and stays MINE_DAY.
		if( getUpgradedType( _chainCount, out _nextType))
		{
			setupTile( _nextType);
		}
		if( isTypeAnimatorType() && isAnimationDone)
		{
			// A zero countdown makes the idle animation fire on the checker's next tick.
			m_nextTimeAnimationStart = 0f;
		}
		return _nextType;
	}

	protected bool getUpgradedType( int _chainCount, out CELL_TYPE _cellType)
	{
		bool _isUpgradeable = false;
		_cellType = m_type;

		// ALIEN_01 to ALIEN_07 step up by one; ALIEN_08 is left unchanged and reports false.
		if( _cellType >= CELL_TYPE.ALIEN_01 && _cellType < CELL_TYPE.ALIEN_08 )
		{
			_isUpgradeable = true;

			_cellType = _cellType + 1;		
		}
		else
			if( _cellType >= CELL_TYPE.BUG_DAY_UP && _cellType <= CELL_TYPE.BUG_DAY_FROZE )
		{
			_isUpgradeable = true;
			// Any active bug becomes BUG_DAY_FROZE, and a frozen bug becomes COMBINED_FREEZEDBUG.
			if( _cellType == CELL_TYPE.BUG_DAY_FROZE)
				_cellType = CELL_TYPE.COMBINED_FREEZEDBUG;
			else
				_cellType = CELL_TYPE.BUG_DAY_FROZE;
		}
		else
			if( _cellType >= CELL_TYPE.FRUIT_01 && _cellType <= CELL_TYPE.FRUIT_05 )
		{
			_isUpgradeable = true;
			
			// FRUIT_05 + 1 is 22, MINE_DAY, so the last fruit upgrades into a mine.
			_cellType = _cellType + 1;
		}
		else
			if( _cellType >= CELL_TYPE.MINE_DAY )
		{
			_cellType = CELL_TYPE.COMBINED_MINED;
		}

		return _isUpgradeable;
	}

	public void showCombineEffect()
	{
		GameObject _combineObj = EffectSystem.addCombineEffect( m_type, m_transform.position);
		
		// For these three types the effect is not parented, so it stays where it was spawned,
		// independent of the tile.
		if( m_type != CELL_TYPE.MINE_DAY && m_type != CELL_TYPE.BUG_DAY_FROZE && m_type != CELL_TYPE.FRUIT_04)
		{
			_combineObj.transform.parent = m_transform;
		}
	}

	public Audio combineSoundId()
	{
		if( m_type >= CELL_TYPE.ALIEN_01 && m_type <= CELL_TYPE.ALIEN_08 )
		{
            return Audio.MATCH_ALIEN;
		}
		if( m_type >= CELL_TYPE.BUG_DAY_UP && m_type <= CELL_TYPE.BUG_DAY_FROZE )
		{
			return Audio.MATCH_ROBOT;
		}
		if( m_type >= CELL_TYPE.FRUIT_01 && m_type <= CELL_TYPE.FRUIT_05 )
		{
			return Audio.MATCH_PLANT;
		}
		if( m_type == CELL_TYPE.MINE_DAY || m_type == CELL_TYPE.PURE_CRYSTAL )
		{
			return Audio.MATCH_MINE;
		}

        // Types outside the listed families fall back to the alien sound.
        return Audio.MATCH_ALIEN;
	}

	public CELL_TYPE convertToMine()
	{
		setupTile( CELL_TYPE.MINE_DAY);
        return m_type;
	}
    
	void OnDestroy()
	{
		if(m_freezedObj)
		{
			GameObject.Destroy(m_freezedObj);
			m_freezedObj = null;
		}
	}

	public bool isFrozen
	{
		get { return m_isFreezed; }
	}

	public bool isActiveBug
	{
		get { return (m_type >= CELL_TYPE.BUG_DAY_UP && m_type <= CELL_TYPE.BUG_DAY_IDLE); }
	}

	public bool isBlankTile
	{
		get { return m_type == CELL_TYPE.BLANK_SLOT; }	
	}

    public void setTypeToEmpty()
	{
		// Sets the type without setupTile, so the mesh keeps its old UVs. DetachChildren unparents
		// effects and a multiplier badge, which setMultiplier parents to the tile.
		m_type = CELL_TYPE.EMPTY_SLOT;
		m_transform.DetachChildren();
	}

	public void setFreezed(bool isFreezed, GameObject _prefab = null, float _rotation = 0)
	{
		// Acts only when the state changes. Freezing instantiates _prefab, which must carry a
		// TileScript, since its component is used below.
		if(m_isFreezed != isFreezed)
		{
			m_isFreezed = isFreezed;
			if(m_isFreezed)
			{
				stopAnimationIfAny(true);

				m_freezedObj = GameObject.Instantiate(_prefab) as GameObject;
				// The freeze overlay is a sibling of the tile, placed 1 unit lower in z, so moving
				// the tile does not move it.
				m_freezedObj.transform.parent = m_transform.parent;
				m_freezedObj.transform.position = m_transform.position + new Vector3(0,0,-1);
				m_freezedObj.transform.localScale = m_transform.localScale;

				m_freezedObj.name += "(freezed)";
				// Removes the copy's collider, leaving the tile beneath as the one with a
				// collider.
				Destroy(m_freezedObj.collider);	

                TileScript _tileScript = m_freezedObj.GetComponent<TileScript>();
                _tileScript.setupTile(CELL_TYPE.BUG_FREEZE, _rotation);
				_tileScript.StartAnimateBugFreezePower();
			}
			else
			{
				GameObject.Destroy(m_freezedObj);
				m_freezedObj = null;
			}
			m_isPlayingBigBubble = false;
		}
	}

	public void setMultiplier( int _chainCount, bool _isMysteryStone, GameObject _prefab = null)
	{
		CELL_TYPE _mulType = CELL_TYPE.EMPTY_SLOT;
		// For chains up to 3 the multiplier is 1, so no badge is made and any existing
		// m_freezedObj is destroyed.
		m_multiplier = getMulFromChain( _chainCount, _isMysteryStone, out _mulType);

		if( m_multiplier > 1)
		{
			// An existing m_freezedObj, freeze overlay or badge, is reused and retyped below.
			if( m_freezedObj == null)
			{
				m_freezedObj = GameObject.Instantiate( _prefab) as GameObject;
				m_freezedObj.transform.localScale = m_transform.localScale;
				// Unlike the freeze overlay, the badge is a child of the tile and moves with it.
				m_freezedObj.transform.parent = m_transform;
				m_freezedObj.transform.position = m_transform.position + new Vector3(0,0,-1);
				m_freezedObj.name += "(freezed)";
				Destroy(m_freezedObj.collider);	
			}
		
			TileScript _tileScript = m_freezedObj.GetComponent<TileScript>();
			_tileScript.setupTile( _mulType);
		}
		else
		{
			if( m_freezedObj != null)
			{
				GameObject.Destroy( m_freezedObj);
				m_freezedObj = null;
			}
		}
	}

	protected int getMulFromChain(int _chainCount, bool _isMysteryStone, out CELL_TYPE _type)
	{
		if( _isMysteryStone)
		{
			// Mystery stones pay more: a chain of 5 gives MULTIPLIER_5 and ×6 here, but
			// MULTIPLIER_2 and ×3 for a normal tile. The default case also catches 0 and negative
			// counts.
			switch( _chainCount)
			{
				case 1:
				case 2:
				case 3:
					_type = CELL_TYPE.MULTIPLIER_1;
					return 1;
				case 4:
					_type = CELL_TYPE.MULTIPLIER_3;
					return 4;
				case 5:
					_type = CELL_TYPE.MULTIPLIER_5;
					return 6;
				case 6:
					_type = CELL_TYPE.MULTIPLIER_6;
					return 8;
				case 7:
					_type = CELL_TYPE.MULTIPLIER_7;
					return 10;
				default:
					_type = CELL_TYPE.MULTIPLIER_8;
					return 12;
			}
		}
		else
		{
			switch( _chainCount)
			{
				case 1:
				case 2:
				case 3:
					_type = CELL_TYPE.MULTIPLIER_1;
					return 1;
				case 4:
					_type = CELL_TYPE.MULTIPLIER_1;
					return 2;
				case 5:
					_type = CELL_TYPE.MULTIPLIER_2;
					return 3;
				case 6:
					_type = CELL_TYPE.MULTIPLIER_3;
					return 4;
				case 7:
					_type = CELL_TYPE.MULTIPLIER_4;
					return 5;
				default:
					_type = CELL_TYPE.MULTIPLIER_5;
					return 6;
			}
		}
	}

	public int getTileMultiplier()
	{
		return m_multiplier;
	}

	public void resetMultiplier()
	{
		// m_multiplier is reset only when an object exists to destroy.
		if( m_freezedObj != null)
		{
			GameObject.Destroy( m_freezedObj);
			m_freezedObj = null;
			m_multiplier = 1;
		}
	}
    
	public void setAlpha(float rate)
	{
		// Reading renderer.material gives this renderer its own material copy, so the alpha does
		// not reach tiles using the shared material.
		Color _c = gameObject.renderer.material.color;
		_c.a = rate;
		gameObject.renderer.material.color = _c;
	}

    public void setPlaySound(Audio _type)
    {
        m_soundType = _type;
    }

    private void playSound()
    {
        // INVALID_SOUND_ID means no sound is played.
        if(m_soundType != Audio.INVALID_SOUND_ID)
        {
            AudioManager.Instance.PlaySoundEffect(m_soundType);    
        }
    }

	public void removeCollider()
	{
		if(gameObject.collider != null)
		{
			Destroy(gameObject.collider);
		}
	}

	public bool isAlienType()
	{
		return m_type >= CELL_TYPE.ALIEN_01 && 
			m_type <= CELL_TYPE.ALIEN_08;	
	}

	/// <summary>
	/// Static forms of the family checks, for types not attached to a tile.
	/// </summary>
	public static bool checkIsAlienType(CELL_TYPE _type)
	{
		return _type >= CELL_TYPE.ALIEN_01 && 
			_type <= CELL_TYPE.ALIEN_08;	
	}

	public static bool checkIsPlantType(CELL_TYPE _type)
	{
		return _type >= CELL_TYPE.FRUIT_01 && 
			_type <= CELL_TYPE.FRUIT_05;	
	}
}
#endregion

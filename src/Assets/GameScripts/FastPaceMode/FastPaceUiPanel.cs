/*
 * Drives the fast-pace mode HUD. It registers itself with FastPaceBackEnd, and once switched on it
 * copies the back end's score, gold, level and timer strings into text meshes each frame. It also
 * reshapes three quad meshes into fill bars from the back end's percentages. Coroutines play a
 * sliding counter banner for the start countdown, the times-up message and the revive; these gate
 * the pause and active power-up buttons and tell the board when to init, start and finish. The
 * supreme-alien effects, warning flash and floating score and gold popups are triggered from
 * outside through public methods.
 */
using UnityEngine;
using System.Collections;

public class FastPaceUiPanel : MonoBehaviour 
{
	public FastPaceBoard m_board;
	public FastPacePausePanel m_pausePanel;
	public FastPaceEndPanel m_endPanel;
	public GameObject m_bottomPanel;
	public TextMesh m_scoreTextMesh;
	public TextMesh m_goldTextMesh;
	public TextMesh m_levelTextMesh;
	public ButtonToggle m_goldTexture;
	public MeshFilter m_timerMeshFilter;
	/// <summary>
	/// Untouched copies of each bar mesh's vertices and UVs, taken once in Start. Every update
	/// clones these rather than editing the live mesh, because once an edge has moved no vertex
	/// sits at 0.5 any more, and later updates would find nothing to move.
	/// </summary>
	protected Vector3[] m_timerOriVertices;
	protected Vector2[] m_timerOriUVs;
	public MeshFilter m_supremeTimerMeshFilter;
	protected Vector3[] m_supremeTimerOriVertices;
	protected Vector2[] m_supremeTimerOriUVs;
	public MeshFilter m_levelMeshFilter;
	protected Vector3[] m_levelOriVertices;
	protected Vector2[] m_levelOriUVs;
	
	/// <summary>
	/// Per-frame HUD refresh hook. While it is null the text and bars stay frozen, and
	/// onFastPacePause also reads null as the game not being in play.
	/// </summary>
	protected GlobalDefination.onVoidFunction m_update;
	/// <summary>
	/// Set while the times-up banner is shown and cleared by a revive or a start; read by
	/// isEndGameShown and OnApplicationPause.
	/// </summary>
	protected bool m_showEndGame = false;
	/// <summary>
	/// True from the end of the start or revive countdown onward; together with m_showEndGame it
	/// decides whether an app pause opens the pause panel.
	/// </summary>
	protected bool m_showStartGame = false;
	public GameObject m_FloatingPrefab;
	
	public Vector3 m_scoreEffectsPosition;
	public Vector3 m_earnedGoldEffectsPosition;
	public Vector3 m_timerEffectsPosition;
	
	public BasicSpriteSetup[] m_passivePowerUps;
	public ButtonBasic m_activePowerUpButtons;
	public ButtonBasic m_pauseButton;
	public TextMesh m_activePowerUpTextMesh;
	
	public TextMesh m_timerTextMesh;
	public AnimatedSprites m_supremeAlienEffect;
	public ParticleSystem m_supremeAlienParticleSystem;
	public ParticleSystem m_supremeAlienParticleSystem2;
	public GameObject m_warningBg;
	
	public TextMesh m_startCounterTextMesh;
	public GameObject m_counterBg;
	protected int m_startCounter = 3;
	
	public GameObject m_speakerObj;
	public GameObject m_speakerObj2;
	public GameObject m_speakerObj3;
	protected Vector3 m_speakerScale;
	protected Vector3 m_speakerScale2;
	protected Vector3 m_speakerScale3;
	public TextMesh m_supremeTextMesh;
	
	void Start () 
	{
		// Registration comes first so the back end can reach this panel. The mesh caching below
		// must run before updateLevel and updateTimer, which clone the cached arrays.
		FastPaceBackEnd.Instance.setUiPanel(this);
		// MeshFilter.mesh gives this filter its own mesh instance, so the vertex and UV edits in
		// the update methods do not alter the shared asset.
		m_timerOriVertices = m_timerMeshFilter.mesh.vertices;
		m_timerOriUVs = m_timerMeshFilter.mesh.uv;
		m_supremeTimerOriVertices = m_supremeTimerMeshFilter.mesh.vertices;
		m_supremeTimerOriUVs = m_supremeTimerMeshFilter.mesh.uv;
		
		m_levelOriVertices = m_levelMeshFilter.mesh.vertices;
		m_levelOriUVs = m_levelMeshFilter.mesh.uv;
		
		// The gold icon's texture follows whether the gold booster setting is on.
		m_goldTexture.setTexture(PlayerSystem.getInstance().getSetting().isGoldBoosterOn());
		updateLevel();
		updateTimer();
		updateScore();
		updateEarnedGold();
		initPowerUpSelections();
		m_showStartGame = false;
		m_startCounterTextMesh.gameObject.SetActive(false);
		m_counterBg.SetActive(false);
		m_warningBg.SetActive(false);
		m_supremeAlienEffect.setCallbackInFrame(5, onSupremeHitGround);
		
		m_speakerObj.SetActive(false);
		m_speakerObj2.SetActive(false);
		m_speakerObj3.SetActive(false);
		// The supreme text starts fully transparent at 1.5 scale. onSupremeHitGround flashes it by
		// fading and scaling from visible, smaller values back to these.
		m_supremeTextMesh.gameObject.renderer.material.color = new Color(1,1,1,0);
		m_supremeTextMesh.gameObject.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
		m_speakerScale = m_speakerObj.transform.localScale;
		m_speakerScale2 = m_speakerObj2.transform.localScale;
		m_speakerScale3 = m_speakerObj3.transform.localScale;
		// Buttons stay unavailable until a countdown coroutine finishes. The null check guards the
		// active power-up button, which may be unassigned or destroyed by initPowerUpSelections.
		m_pauseButton.setAvailable(false);
		if(m_activePowerUpButtons != null)
		{
			m_activePowerUpButtons.setAvailable(false);
		}
		// In a tutorial run the countdown is not started here, and onStartGame has to be called
		// later to begin play.
		if(TutorialSystem.checkFPStartGameTutorial())
		{
			m_board.setTutorialRun();
		}
		else
		{
			onStartGame();
		}
	}
	
	void Update () 
	{
		if(m_update != null)
		{
			m_update();
		}
	}
	
	private void onFastPaceUiUpdate()
	{
		updateTimer();
		updateScore();
		updateEarnedGold();
		updateLevel();
	}
	
	public void setUpdateOn()
	{
		m_update = onFastPaceUiUpdate;
	}
	
	public void setUpdateOff()
	{
		m_update = null;
	}
	
	public void onFastPacePause()
	{
		// Ignored after game over, and while the HUD update is off: before a countdown finishes or
		// after setUpdateOff.
		if(FastPaceBackEnd.Instance.isGameOver || m_update == null)
			return;
		m_pausePanel.showThePausePanel();
	}
	
	public void onStartGame()
	{
		StartCoroutine(startGameCountDown());
	}
	
	/// <summary>
	/// Fires the chosen active power-up when the back end allows it. When addActivePowerUpUseTime
	/// returns false the button is dimmed, and the remaining-uses text is refreshed either way.
	/// </summary>
	private void onFastPaceActivePower()
	{
		if(FastPaceBackEnd.Instance.isActivePowerUpUseable)
		{
			m_board.activateActivePowerUp();
			if(!FastPaceBackEnd.Instance.addActivePowerUpUseTime())
			{
				m_activePowerUpButtons.setButtonEnabledDim(false);
			}
			updateActivePowerUp();
		}
	}
	
	/// <summary>
	/// Packs the non-NONE passive power-ups into the first sprite slots and destroys the leftover
	/// slots. For example, ids [A, NONE, B] with three slots fill slots 0 and 1 and destroy slot 2.
	/// More non-NONE ids than slots would index past the array.
	/// </summary>
	private void initPowerUpSelections()
	{
		PowerSelection[] PassivePowers = FastPaceBackEnd.Instance.PassivePowerUpIds;
		int j = 0;
		for(int i=0; i<PassivePowers.Length; ++i)
		{
			if(PassivePowers[i] != PowerSelection.NONE)
			{
				m_passivePowerUps[j].setTextureByName(FastPacePowerUps.getFastPacePowerTextureFromId(PassivePowers[i]));
				j++;
			}
		}
		for(int i=j; i<m_passivePowerUps.Length;++i)
		{
			Destroy(m_passivePowerUps[i].gameObject);
		}
		// With no active power-up, its button and uses text are destroyed rather than hidden.
		if(FastPaceBackEnd.Instance.ActivePowerUpId != PowerSelection.NONE)
		{
			m_activePowerUpButtons.setTextureByName(FastPacePowerUps.getFastPacePowerTextureFromId(FastPaceBackEnd.Instance.ActivePowerUpId));
			updateActivePowerUp();
		}
		else
		{
			Destroy(m_activePowerUpButtons.gameObject);
			Destroy(m_activePowerUpTextMesh.gameObject);
		}
	}
	
	public void updateActivePowerUp()
	{
		m_activePowerUpTextMesh.text = FastPaceBackEnd.Instance.StrActivePowerUpUseTime;
	}
	
	private void updateEarnedGold()
	{
		m_goldTextMesh.text = FastPaceBackEnd.Instance.StrGold;
	}
	
	private void updateScore()
	{
		m_scoreTextMesh.text = FastPaceBackEnd.Instance.StrScore;
	}
	
	/// <summary>
	/// Fills the level bar upward. The top vertices (y exactly 0.5) move to -0.5 + percent and the
	/// top UVs to percent, so the texture is cropped rather than squashed. For example, percent 0.3
	/// puts the top edge at -0.2 and shows the lower 30% of the image. The exact comparisons only
	/// match a quad spanning -0.5 to 0.5.
	/// </summary>
	private void updateLevel()
	{
		m_levelTextMesh.text = FastPaceBackEnd.Instance.StrLevel;
		float percent = FastPaceBackEnd.Instance.PercentLevel;
		Vector3[] vertices = m_levelOriVertices.Clone() as Vector3[];
        for (int i = 0; i < vertices.Length; i++)
        {
            if (vertices[i].y == 0.5f)
            {
                vertices[i].y = -0.5f + (percent * 1f);
            }
        }
		m_levelMeshFilter.mesh.vertices = vertices;
		Vector2[] uvs = m_levelOriUVs.Clone() as Vector2[];
		for (int i = 0; i < uvs.Length; i++)
        {
            if (uvs[i].y == 1f)
            {
                uvs[i].y = percent*1f;
            }
        }
		m_levelMeshFilter.mesh.uv = uvs;
	}
	
	/// <summary>
	/// Applies the updateLevel cropping along x, first to the countdown bar and then to the supreme
	/// bar. Right-edge vertices (x exactly 0.5) move to -0.5 + percent and right-edge UVs to
	/// percent. For example, percent 0.75 leaves the bar three quarters wide from its left edge,
	/// showing the left three quarters of the texture.
	/// </summary>
	private void updateTimer()
	{
		m_timerTextMesh.text = FastPaceBackEnd.Instance.StrCounterTimer;
		float percent = FastPaceBackEnd.Instance.PercentCounterTimer;
		Vector3[] vertices = m_timerOriVertices.Clone() as Vector3[];
        for (int i = 0; i < vertices.Length; i++)
        {
            if (vertices[i].x == 0.5f)
            {
                vertices[i].x = -0.5f + (percent * 1f);
            }
        }
		m_timerMeshFilter.mesh.vertices = vertices;
		Vector2[] uvs = m_timerOriUVs.Clone() as Vector2[];
		for (int i = 0; i < uvs.Length; i++)
        {
            if (uvs[i].x == 1f)
            {
                uvs[i].x = percent*1f;
            }
        }
		m_timerMeshFilter.mesh.uv = uvs;
		
		// The supreme bar reuses the same locals with its own cached originals and percentage.
		percent = FastPaceBackEnd.Instance.PercentSupremeTimer;
		vertices = m_supremeTimerOriVertices.Clone() as Vector3[];
		for (int j = 0; j < vertices.Length; j++) 
		{
			if (vertices[j].x == 0.5f) 
			{
				vertices[j].x = -0.5f + (percent * 1f);
			}
		}
		m_supremeTimerMeshFilter.mesh.vertices = vertices;
		uvs = m_supremeTimerOriUVs.Clone() as Vector2[];
		for (int j = 0; j < uvs.Length; j++) 
		{
			if (uvs[j].x == 1f) 
			{
				uvs[j].x = percent*1f;
			}
		}
		m_supremeTimerMeshFilter.mesh.uv = uvs;
	}
	
	/// <summary>
	/// The start countdown takes about 5.5 seconds. The banner slides up 400 units from below after
	/// a 0.5 s delay, and the digits 3, 2, 1 each show for one second. Play then begins, and the
	/// banner leaves upward before being reset and hidden.
	/// </summary>
	private IEnumerator startGameCountDown()
	{
		m_counterBg.SetActive(true);
		Vector3 _counterBgPosition = m_counterBg.transform.position;
		m_counterBg.transform.position -= new Vector3(0,400,0);
		iTween.MoveTo(m_counterBg, iTween.Hash("position", _counterBgPosition, "time",1f,"easeType",iTween.EaseType.easeInOutCubic,"delay",.5f));
		yield return new WaitForSeconds(1.5f);
		m_startCounterTextMesh.gameObject.SetActive(true);
		
		iTween.FadeFrom(m_startCounterTextMesh.gameObject,0f,0.5f);
		int counter = 3;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.FP_READY_START);
		while (counter > 0) 
		{
			
			m_startCounterTextMesh.text = counter.ToString();
			
			// On the first pass the decrement to 2 happens while 3 is on screen, so the board is
			// initialised two seconds before play starts.
			counter--;
			if (counter == 2)
			{
				m_board.initFastPaceBoard();
			}
			
			yield return new WaitForSeconds(1f);
		}
		// The banner exits upward past its resting spot by 400 units while the text switches to
		// string 166.
		iTween.MoveTo(m_counterBg, iTween.Hash("position", _counterBgPosition + new Vector3(0,400,0), "time",0.5f,"easeType",iTween.EaseType.easeInOutCubic,"delay",.5f));
		m_startCounterTextMesh.text = StringTable.getString (166);
		m_showEndGame = false;
		MonoSingleton<AudioManager>.Instance.ChangeBGMDirectly(Music.FASTPACE_MODE);
		// Play starts here: the back-end timer, the board and the HUD refresh are switched on
		// together before the buttons become usable.
		FastPaceBackEnd.Instance.startTimer();
		m_board.setGameStart();
		setUpdateOn();
		m_pauseButton.setAvailable(true);
		if(m_activePowerUpButtons != null)
		{
			m_activePowerUpButtons.setAvailable(true);
		}
		m_showStartGame = true;
		yield return new WaitForSeconds(1f);
		// Once the exit tween has finished, the banner is put back at its resting position and
		// hidden, so the next sequence can slide it from there again.
		m_counterBg.transform.position = _counterBgPosition;
		m_startCounterTextMesh.gameObject.transform.rotation = Quaternion.identity;
		m_startCounterTextMesh.gameObject.SetActive(false);
		m_counterBg.SetActive(false);
		yield return null;
	}
	
	public Vector3 getTimerPosition()
	{
		return m_timerEffectsPosition;
	}
	
	public void showEndGame()
	{
		StartCoroutine(showTimesUp());
	}
	
	public bool isEndGameShown{
		get{return m_showEndGame;}
	}
	
	/// <summary>
	/// The times-up sequence stops sound, locks the buttons, stops the warning flash and marks the
	/// end game as shown. It then slides the banner in for a second and back out. At 2.2 seconds it
	/// calls the board's showEndGameDone, then resets the banner.
	/// </summary>
	private IEnumerator showTimesUp()
	{
		MonoSingleton<AudioManager>.Instance.StopAllLoopSound();
		MonoSingleton<AudioManager>.Instance.StopBGM (true, 0.6f);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect ( Audio.FP_ENDGAME );
		m_pauseButton.setAvailable(false);
		if(m_activePowerUpButtons != null)
		{
			m_activePowerUpButtons.setAvailable(false);
		}
		stopWarningAnimation();
		m_counterBg.SetActive(true);
		m_showEndGame = true;
		m_startCounterTextMesh.gameObject.SetActive(true);
		
		m_startCounterTextMesh.text = StringTable.getString (167).ToUpper();
		Vector3 _counterBgPosition = m_counterBg.transform.position;
		m_counterBg.transform.position -= new Vector3(0,400,0);
		iTween.MoveTo(m_counterBg, iTween.Hash("position", _counterBgPosition, "time",1f,"easeType",iTween.EaseType.easeInOutCubic));
		
		yield return new WaitForSeconds(1f);
		iTween.MoveTo(m_counterBg, iTween.Hash("position", _counterBgPosition + new Vector3(0,400,0), "time",.7f,"easeType",iTween.EaseType.easeInOutCubic,"delay",.5f));
		yield return new WaitForSeconds(1.2f);
		m_board.showEndGameDone();
		m_counterBg.transform.position = _counterBgPosition;
		m_startCounterTextMesh.gameObject.transform.rotation = Quaternion.identity;
		m_startCounterTextMesh.gameObject.SetActive(false);
		m_counterBg.SetActive(false);
		MonoSingleton<AudioManager>.Instance.StopBGM (true, 0.6f);
	}
	
	/// <summary>
	/// Spawns a popup from m_FloatingPrefab, which must carry a FloatingObjects component. Only
	/// GOLD and SCORE get a position here, gold 30 units right of its anchor; any other type keeps
	/// the prefab's own position.
	/// </summary>
	public void addFloatingObjects(GlobalDefination.FloatingType _type, string _value)
	{
		GameObject obj = Instantiate(m_FloatingPrefab) as GameObject;
		FloatingObjects comp = obj.GetComponent<FloatingObjects>();
		comp.setFloatingText(_value);
		comp.setPicture(_type);
		if(_type == GlobalDefination.FloatingType.GOLD)
		{
			obj.transform.position = m_earnedGoldEffectsPosition + new Vector3(30,0,0);
		}
		else if(_type == GlobalDefination.FloatingType.SCORE)
		{
			obj.transform.position = m_scoreEffectsPosition;
		}
		
		comp.startAnimate();
	}
	
	public void hideTheBottomPanel()
	{
		m_bottomPanel.SetActive(false);
	}
	
	public void showTheBottomPanel()
	{
		m_bottomPanel.SetActive(true);
	}
	
	public void showEndGameResult()
	{
		m_endPanel.showThePanel();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.FP_PAUSE_IN);
	}
	
	public Vector3 getLevelPosition()
	{
		return m_levelTextMesh.gameObject.transform.position;
	}
	
	public void showSupremeAlien()
	{
		m_supremeAlienEffect.activateTheSprite();
	}
	
	/// <summary>
	/// Tints the board background, shows the three speakers and spawns the banner word. The first
	/// line formats string 227 with SupremeAlienTime, and the second reads, for example, X3 for a
	/// multiplier of 3.
	/// </summary>
	public void setSupremeModeHappens()
	{
		iTween.ColorTo(m_board.m_bgObject.gameObject,new Color(0.25f,0.5625f,0.61f,1f),0.5f);
		m_speakerObj.SetActive(true);
		m_speakerObj2.SetActive(true);
		m_speakerObj3.SetActive(true);
		GameObject word = EffectSystem.addFastPaceMaxAlienWordingEffect(new Vector3(0,0,0));
		word.GetComponent<TweenSupremeWord>().setContent(string.Format(StringTable.getString(227).ToUpper(),FastPaceBackEnd.Instance.SupremeAlienTime),
				                         string.Format("X{0}",FastPaceBackEnd.Instance.SupremeMultiplier));
	}
	
	public void startAnimateSupremeAlien()
	{
		m_supremeAlienEffect.startTheAnimation();
	}
	
	/// <summary>
	/// Returns the background tint to white, undoing setSupremeModeHappens.
	/// </summary>
	public void fadeOutAnimatedSupremeAlien()
	{
		m_supremeAlienEffect.fadeOutAnimationforLastPlay();
		iTween.ColorTo(m_board.m_bgObject.gameObject,new Color(1,1,1,1),0.5f);
	}
	
	/// <summary>
	/// Registered in Start for frame 5 of the supreme alien animation. With false it plays the hit
	/// sound and particles and punches each speaker and the text. The iTween.Count checks skip
	/// objects still mid-tween so punches do not stack, and resetting the scale first makes each
	/// punch start from the scale cached in Start. With true it stops and hides the speakers.
	/// </summary>
	protected void onSupremeHitGround(bool _yes)
	{
		if(_yes == false)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect ( Audio.FP_SUPREME_HITSOUND );
			m_supremeAlienParticleSystem.Play(true);
			if( iTween.Count(m_speakerObj) == 0)
			{
				m_speakerObj.transform.localScale = m_speakerScale;
				iTween.PunchScale(m_speakerObj, m_speakerScale*1.2f, 0.3f);
			}
			if( iTween.Count(m_speakerObj2) == 0)
			{
				m_speakerObj2.transform.localScale = m_speakerScale2;
				iTween.PunchScale(m_speakerObj2, m_speakerScale2*1.2f, 0.3f);
			}
			if( iTween.Count(m_speakerObj3) == 0)
			{
				m_speakerObj3.transform.localScale = m_speakerScale3;
				iTween.PunchScale(m_speakerObj3, m_speakerScale3*1.2f, 0.3f);
			}
			
			if( iTween.Count(m_supremeTextMesh.gameObject) == 0)
			{
				iTween.FadeFrom(m_supremeTextMesh.gameObject,1f,0.3f);
				iTween.ScaleFrom(m_supremeTextMesh.gameObject,new Vector3(0.8f,0.8f,0.8f),0.3f);
			}
			
			// Stopping and then playing restarts the second particle system from its beginning,
			// even if it is still emitting.
			m_supremeAlienParticleSystem2.Stop();
			m_supremeAlienParticleSystem2.Play();
		}
		else
		{
			iTween.Stop(m_speakerObj);
			iTween.Stop(m_speakerObj2);
			iTween.Stop(m_speakerObj3);
			m_speakerObj.SetActive(false);
			m_speakerObj2.SetActive(false);
			m_speakerObj3.SetActive(false);
		}
	}
	
	/// <summary>
	/// Snaps the warning background to full opacity, then ping-pongs its alpha between 0.3 and full
	/// every 0.5 s until stopWarningAnimation, which showTimesUp also calls.
	/// </summary>
	public void startWarningAnimation()
	{
		m_warningBg.SetActive(true);
		m_warningBg.renderer.material.color = new Color(1,1,1,1);
		iTween.FadeFrom(m_warningBg,iTween.Hash("amount",0.3f,"loopType",iTween.LoopType.pingPong,"time",0.5f));
	}
	
	public void stopWarningAnimation()
	{
		iTween.Stop(m_warningBg);
		m_warningBg.SetActive(false);
	}
	
	public void reviveForSecondChance()
	{
		m_showEndGame = false;
		// The coroutine is started by its method name, so renaming reviveProcedure breaks this
		// call without a compile error.
		StartCoroutine("reviveProcedure");
	}
	
	/// <summary>
	/// A shorter countdown for a revive. The banner slides in over one second, the start text
	/// shows, and the music, HUD update and buttons resume; the active power-up button is
	/// re-enabled only if uses remain. The back-end timer restarts a second later, and only if the
	/// board accepts input.
	/// </summary>
	private IEnumerator reviveProcedure()
	{
		m_counterBg.SetActive(true);
		Vector3 _counterBgPosition = m_counterBg.transform.position;
		m_counterBg.transform.position -= new Vector3(0,400,0);
		iTween.MoveTo(m_counterBg, iTween.Hash("position", _counterBgPosition, "time",1f,"easeType",iTween.EaseType.easeInOutCubic));
		yield return new WaitForSeconds(1f);
		m_startCounterTextMesh.gameObject.SetActive(true);
		
		iTween.FadeFrom(m_startCounterTextMesh.gameObject,0f,0.5f);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect ( Audio.FP_GO );
		iTween.MoveTo(m_counterBg, iTween.Hash("position", _counterBgPosition + new Vector3(0,400,0), "time",0.5f,"easeType",iTween.EaseType.easeInOutCubic,"delay",.5f));
		m_startCounterTextMesh.text = StringTable.getString (166);
		m_showEndGame = false;
		MonoSingleton<AudioManager>.Instance.PlayBGM(true, 0.6f);
		setUpdateOn();
		
		m_pauseButton.setAvailable(true);
		if(m_activePowerUpButtons != null && FastPaceBackEnd.Instance.ActivePowerUpUseTime > 0)
		{
			m_activePowerUpButtons.setAvailable(true);
		}
		m_showStartGame = true;
		yield return new WaitForSeconds(1f);
		if(BaseBoardSystem.isAvailableForInput)
		{
			FastPaceBackEnd.Instance.startTimer();
		}
		
		m_counterBg.transform.position = _counterBgPosition;
		m_startCounterTextMesh.gameObject.transform.rotation = Quaternion.identity;
		m_startCounterTextMesh.gameObject.SetActive(false);
		m_counterBg.SetActive(false);
		yield return null;
	}
	
	
	private void OnApplicationPause(bool _isPause)
	{
		// The pause panel opens at once only between the end of the countdown and the times-up
		// banner.
		if( _isPause && m_showStartGame && !m_showEndGame )
		{
			m_pausePanel.showThePausePanelImmediately();
		}
	}
}

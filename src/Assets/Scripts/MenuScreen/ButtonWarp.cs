/// <doc>
///  This handle the display of the button, with shader changed based on power bar
///  It also disappear or appear based on the status of warp power 
/// </doc>
using System;
using UnityEngine;

/// <summary>
/// Shows either a fill bar that tracks warp charge or a spinning warp button once charged. While
/// warp runs, it shows the remaining warp power. The two flags below track which of these is on
/// screen.
/// </summary>
public class ButtonWarp : ButtonBasic
{
	public GameObject m_btnFill;
	public GameObject m_btnActive;

	public TextMesh m_maxWarpText;
	public Color m_warpTextNormalColor;
	public Color m_warpTextXColor;

	public string m_fillTextureName;
	public string m_activeTextureName;

	public string m_wormholeEdgeTextureNameX;

	public string m_wormholeUiBgTextureNameX;
	
	public string m_wormholeFillTextureNameX;
	public string m_wormholeActiveTextureNameX;
	
	public string m_wormholeUiBgTexture02;
	public string m_wormholeUiBgTexture02X;
	
	public TextMesh m_warpText;

	protected GameObject[] m_warpzonesObj;
	protected MeshFilter m_meshFil;
	protected Vector3[] m_startingVertex;		//Starting vertex of the button before setPercentage
	protected Vector2[] m_startingUV;			//Starting UV of the button buffore setPercentage
	protected bool m_isWarpZoneActive;
	protected bool m_isWarpButtonActive;
	protected float m_intervalTime;
	
	protected bool m_isMaxAlienUp;
	
	protected bool m_freezeUpdate;
	
	public float m_bgAlpha = 0.4f;

	#region Start()
	//Start, perform setting up of visual
	override protected void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();
		
		m_meshFil = m_btnFill.GetComponent(typeof(MeshFilter)) as MeshFilter;
		
		//This is to store the starting vertex position, so the setPercentage is done based on that, not based on scalling
		m_startingVertex = m_meshFil.mesh.vertices;
		// Both arrays are kept so every setPercentage call starts again from the untouched mesh.
		// Without them, repeated calls would build on the previous cut.
		m_startingUV = m_meshFil.mesh.uv;
		
		//Make the background looks slightly dark
		gameObject.renderer.material.color = new Color(1, 1, 1, m_bgAlpha);
		
		m_btnActive.renderer.material.mainTexture = Util.getTextureByName(m_activeTextureName);
		
		//Set the power bar texture
		m_btnFill.renderer.material.mainTexture = Util.getTextureByName(m_fillTextureName);
		
		// The warp zones are found once, by tag, at setup. Objects tagged "warpzone" after this
		// never get toggled. This must run before setWarpZone and maxAlienTypeTriggered, which
		// loop over this array.
		m_warpzonesObj = GameObject.FindGameObjectsWithTag("warpzone");
		setWarpZone(false);
		m_isWarpZoneActive = false;
		
		m_isWarpButtonActive = false;
		m_maxWarpText.renderer.material.color = m_warpTextXColor;
		m_maxWarpText.gameObject.SetActive(false);
		
		m_maxWarpText.text = StringTable.getString(StringTable.ID.BUTTON_MAX).ToUpper();
	
		if(PlayerSystem.getInstance().getGameData().getMaxLevelAlienValue() > 0)
		{
			maxAlienTypeTriggered();
		}
		else
		{
			if(PlayerSystem.getInstance().getSetting().isMagnetOn)
				setTextureByName(m_wormholeUiBgTexture02);
			m_warpText.renderer.material.color = m_warpTextNormalColor;
		}
		
		// Runs after the textures are chosen, so the first display already matches the saved game
		// data.
		updateDisplay();
		
		//If warp is started from the last game, make the button enabled
		if(PlayerSystem.getInstance().getGameData().isWarpActive() && !PlayerSystem.getInstance().getSetting().isMagnetOn)
		{
			setAvailable(false);
		}
	}
	
	#endregion
		
	public override bool onMouseEnter()
	{
		// When warp is off, hovering dims both layers to half grey. When warp is running and no
		// magnet is being targeted, entering the button sends the message at once and returns
		// false.
		if(!PlayerSystem.getInstance().getGameData().isWarpActive())
		{
			m_btnActive.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
			m_btnFill.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
			return true;
		}
		else
		{
			if(!BaseBoardSystem.isTargettingMagnet)
			{
				if(messagee != null && message != GlobalDefination.ControllerAction.NONE)
				{
					messagee.SendMessage(message.ToString());
					AudioManager.Instance.PlaySoundEffect(m_clickId);
				}
				return false;
			}
			
			return true;
		}
	}
	
	public override void onMouseExit()
	{
		m_btnActive.renderer.material.color = new Color(1, 1, 1, 1);
		m_btnFill.renderer.material.color = new Color(1, 1, 1, 1);
	}
	
	public override void onMouseUp()
	{
		// While warp is running, the press is handled in onMouseEnter, so mouse-up is ignored.
		if(!PlayerSystem.getInstance().getGameData().isWarpActive())
		{
			base.onMouseUp();	
		}
		else
		{
			/// Do Nothing
		}
	}
		
	/// <doc>
	/// Update the displayed between power mode and warp mode
	/// If change, update display. All the logics on whether wormhole should 
	/// be activated or not is all handled in gamedata object
	/// </doc>
	public void updateDisplay()
	{
		// While frozen, nothing changes. The next call after setUpdateFreezed(false) re-syncs from
		// the game data.
		if(m_freezeUpdate)
			return ;

		if(PlayerSystem.getInstance().getGameData().isWarpActive())
		{
			// The state flags make sure each switch happens only once per change. This covers the
			// effects, the ready sound, the tutorial check and the spin tween, so they don't
			// repeat on every call.
			if(m_isWarpButtonActive)
			{
				setWarpButton(false);
				iTween.Stop(m_btnActive);
			}
			
			if(!m_isWarpZoneActive)
			{
				//It's showing power bar
				setWarpZone(true);
				// The z is -25 while the warp zone is shown and -1 otherwise.
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -25);	
			}
			
			setPercentage(PlayerSystem.getInstance().getGameData().getWarpPowerCountRatio());
			m_warpText.text = PlayerSystem.getInstance().getGameData().getWarpPowerLeftCount().ToString();
			
			m_maxWarpText.gameObject.SetActive(PlayerSystem.getInstance().getGameData().isWarpMax);
		}
		else
		{
			if(m_isWarpZoneActive)
			{
				//It's showing power bar
				setWarpZone(false);
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -1);	
				m_maxWarpText.gameObject.SetActive(false);
			}
	
			if(PlayerSystem.getInstance().getGameData().isWarpEnabled())
			{
				if(!m_isWarpButtonActive)
				{
					setWarpButton(true);
					// One full turn every 3 seconds, looping forever, until iTween.Stop is called
					// when the button hides.
					iTween.RotateAdd(m_btnActive, 
						iTween.Hash("amount", new Vector3(0, 0, 360), "time", 3, "loopType", iTween.LoopType.loop, "easeType", iTween.EaseType.linear));
					AudioManager.Instance.PlaySoundEffect(Audio.WORMHOLE_READY);
					TutorialSystem.checkWormholeFilledTutorial();
					setPercentage(1);
				}
			}
			else
			{
				if(m_isWarpButtonActive)
				{
					//It's showing power bar
					setWarpButton(false);
					iTween.Stop(m_btnActive);
				}
				setPercentage(PlayerSystem.getInstance().getGameData().getWarpRatio());
			}
		}
	}
	
	/// <doc>
	/// Set the power bar to particular direction
	/// </doc>
	protected void setPercentage(float percent)
	{
		//Geometry Adjustment
		
		Vector3[] vec = m_startingVertex.Clone() as Vector3[];
		
		// Only vertices whose local y is exactly 0.5 (the top edge) move, to -0.5 + percent. For
		// example, 0.3 gives -0.2, 1 keeps the full height and 0 flattens the bar onto the bottom
		// edge. Percent is not clamped.
		for(int i = 0; i < vec.Length; i++)
		{
			if(vec[i].y == 0.5f)
				vec[i].y = -0.5f + (percent * 1f);
		}
		
		
		m_meshFil.mesh.vertices = vec;
		
		Vector2[] uv = m_startingUV.Clone() as Vector2[];
		for(int i = 0; i < uv.Length; i++)
		{
			// The top UV v=1 becomes percent, so the texture is cropped rather than squashed. At
			// 0.3, only the bottom 30% of the texture shows.
			if(uv[i].y == 1)
				uv[i].y = (percent * 1f);
		}
		
		m_meshFil.mesh.uv = uv;
	}
	
	/// <doc>
	/// Determine if the button is in powerbar display or warp button display
	/// </doc>
	protected void setWarpButton(bool _active)
	{
		m_isWarpButtonActive = _active;
		
		if(_active)
		{
			m_btnActive.SetActive(true);
			if(m_isMaxAlienUp)
				EffectSystem.addWarpEnableXEffect(gameObject.transform.position);
			else
				EffectSystem.addWarpEnableEffect(gameObject.transform.position);
		}
		else
		{
			m_btnActive.SetActive(false);
		}
	}
	
	protected void setWarpZone(bool _active)
	{
		m_isWarpZoneActive = _active;
		for(int i = 0; i < m_warpzonesObj.Length; i++)
		{
			m_warpzonesObj[i].SetActive(_active);
		}
		m_warpText.gameObject.SetActive(_active);
	}
	
	public void maxAlienTypeTriggered()
	{
		// Runs only once; later calls return without doing anything.
		if(m_isMaxAlienUp)
			return ;
			
		m_isMaxAlienUp = true;
		for(int i = 0; i < m_warpzonesObj.Length; i++)
		{
			BasicSpriteSetup tmp = m_warpzonesObj[i].GetComponent<BasicSpriteSetup>();
			if(tmp != null)
				tmp.setTextureByName(m_wormholeEdgeTextureNameX);
		}
		
		m_btnFill.renderer.material.mainTexture = Util.getTextureByName(m_wormholeFillTextureNameX);
		
		m_btnActive.renderer.material.mainTexture = Util.getTextureByName(m_wormholeActiveTextureNameX);
		
		
		if(PlayerSystem.getInstance().getSetting().isMagnetOn)
			setTextureByName(m_wormholeUiBgTexture02X);
		else
			setTextureByName(m_wormholeUiBgTextureNameX);
		
		m_warpText.renderer.material.color = m_warpTextXColor;
	}
	
	public void setUpdateFreezed(bool _freezedUpdate)
	{
		m_freezeUpdate = _freezedUpdate;
	}
	
	public void updateMagnetDisplayIfAny()
	{
		// The background texture depends on two flags. Max alien picks the X variants and the
		// magnet setting picks the 02 variants.
		if(m_isMaxAlienUp)
		{
			if(PlayerSystem.getInstance().getSetting().isMagnetOn)
				setTextureByName(m_wormholeUiBgTexture02X);
			else
				setTextureByName(m_wormholeUiBgTextureNameX);
		}
		else
		{
			if(PlayerSystem.getInstance().getSetting().isMagnetOn)
				setTextureByName(m_wormholeUiBgTexture02);
			else
				setTextureByName(m_textureName);
		}
	}
}

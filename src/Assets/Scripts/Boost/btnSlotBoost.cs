/*
 * Runs one reel of a slot-style boost picker. Two stacked sprites, the shown item and a helper,
 * scroll down together and jump back to the top, and as they wrap they take the next entry of a
 * shuffle list. startSpin supplies the list and the index of the final pick, and FixedUpdate then
 * moves the reel. Once m_stopping is set, the reel slows, lands the picked entry at its rest spot
 * after a fixed number of wraps, and reports through m_animationDoneFunc. While a spin runs, hover
 * and clicks are ignored; otherwise a click sends the configured message with this reel's m_index.
 */
using UnityEngine;

public class btnSlotBoost : ButtonBasic
{
	public BasicSpriteSetup m_selectedBoost;
	public BasicSpriteSetup m_animationHelper;
	
	/// <summary>
	/// Downward shift per physics step, in local units. It is not multiplied by time, so the
	/// visible rate also depends on the fixed timestep.
	/// </summary>
	protected float m_speed;
	/// <summary>
	/// Speed grows by 0.22 per second and reaches the 0.22 cap after about one second. When
	/// stopping, it falls by 0.24 per second to a 0.03 floor, which takes about 0.8 seconds from
	/// full speed.
	/// </summary>
	protected float m_accelerator = 0.22f;
	protected float m_decelerator = 0.24f;
	protected float m_maxSpeed = 0.22f;
	/// <summary>
	/// Counts wraps of the shown item after stopping begins; the picked entry is loaded on the wrap
	/// where this equals m_decelerateEstLooop (4).
	/// </summary>
	protected int m_decelerateLoop = 0;
	protected int m_decelerateEstLooop = 4;
	/// <summary>
	/// Next shuffle entry to display. Both sprites share it, so a wrap of either one advances it,
	/// and it returns to 0 at the list end.
	/// </summary>
	protected int m_texIndex;
	
	protected bool m_stopping;
	
	protected float m_yScale;
	protected float m_yPos;
	/// <summary>
	/// Wrap threshold, one sprite height below the rest position.
	/// </summary>
	protected float m_downLimit;
	
	public onSlotAnimationDone m_animationDoneFunc;
	public int m_index;
	
	public bool m_animating {private set; get;}
	protected SlotAnimationInfo[] m_listOfShuffle;
	protected int m_selectedIndex;
	
	public BasicSpriteSetup m_lockPic;
	public string m_unlockTexName;
	public string m_lockTexName;
	
	public bool m_isLocked {private set; get;}
	
	public bool m_funcLock {private set; get;}
	
	public BasicSpriteSetup m_selectedLvlPic;
	public TextMesh m_selectedLvlText;
	
	public BasicSpriteSetup m_animationLvlPic;
	public TextMesh m_animationLvlText;
	
	public override void onMouseUp ()
	{
		if ( !m_animating && messagee != null && message != GlobalDefination.ControllerAction.NONE )
		{
			messagee.SendMessage ( message.ToString (), m_index );
			AudioManager.Instance.PlaySoundEffect ( m_clickId );
		}
	}
	
	public override bool onMouseEnter ()
	{
		if ( !m_animating )
		{
			// Dims the item to half grey while hovered; onMouseExit restores white.
			m_selectedBoost.m_renderer.material.color = new Color ( 0.5f, 0.5f, 0.5f, 1f );
			return base.onMouseEnter ();
		}
		else
		{
			return false;
		}
	}
	
	public override void onMouseExit ()
	{
		m_selectedBoost.m_renderer.material.color = new Color ( 1f, 1f, 1f, 1f );
		base.onMouseExit ();
	}
	
	protected override void readyBasicSpriteSetup ()
	{
		base.readyBasicSpriteSetup ();
		m_animating = false;
		m_texIndex = 0;
		m_isLocked = false;
		m_funcLock = false;
		m_lockPic.setTextureByName ( m_unlockTexName );
		
		// Rest height and sprite height are sampled once, so the item must be at its rest spot
		// when this runs. Example: rest y 0 and height 1 give a down limit of -1.
		m_yScale = m_selectedBoost.m_transform.localScale.y;
		m_yPos = m_selectedBoost.m_transform.localPosition.y;
		m_downLimit = m_selectedBoost.m_transform.localPosition.y - m_selectedBoost.m_transform.localScale.y;
	}
	
	public void setOriginalSpinCondition ( SlotAnimationInfo _ori )
	{
		m_selectedBoost.setTexture ( _ori.m_texturePack );
		m_selectedBoost.m_filter.mesh.uv = _ori.m_stillAni.getUVsByIndex ( 0 );
		m_selectedLvlPic.m_renderer.enabled = false;
		m_selectedLvlText.text = string.Empty;
	}
	
	public void startSpin ( SlotAnimationInfo[] _list, int _selectedIndex )
	{
		m_animating = true;
		m_selectedIndex = _selectedIndex;

		m_listOfShuffle = _list;
		// Only the helper receives the first entry. The shown item keeps the texture from
		// setOriginalSpinCondition until it wraps during stopping.
		m_animationHelper.setTexture ( m_listOfShuffle[0].m_texturePack );
		m_animationHelper.m_filter.mesh.uv = m_listOfShuffle[0].m_stillAni.getUVsByIndex ( 0 );
		if ( m_listOfShuffle[0].m_level > 0 )
		{
			m_animationLvlPic.m_renderer.enabled = true;
			m_animationLvlText.text = m_listOfShuffle[0].m_level.ToString ();
		}
		else
		{
			m_animationLvlPic.m_renderer.enabled = false;
			m_animationLvlText.text = string.Empty;
		}
		// Entry 0 is already on the helper, so cycling continues from 1.
		m_texIndex = 1;
	}
	
	public void toogleLock ()
	{
		m_isLocked = !m_isLocked;
		if ( m_isLocked )
		{
			m_lockPic.setTextureByName ( m_lockTexName );
		}
		else
		{
			m_lockPic.setTextureByName ( m_unlockTexName );
		}
	}
	
	public void setFunctionLock ( bool _lock )
	{
		m_funcLock = _lock;
	}
	
	private void stopSpin ()
	{
		if ( m_animating && !m_stopping )
		{
			m_stopping = true;
		}
	}
	
	private void FixedUpdate ()
	{
		if ( m_animating )
		{
			if ( !m_stopping && m_speed < m_maxSpeed )
			{
				// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
				m_speed += m_accelerator * Time.deltaTime;
				if ( m_speed > m_maxSpeed )
				{
					m_speed = m_maxSpeed;
				}
			}
			else if ( m_stopping && m_speed > 0.03f )
			{
				m_speed -= m_decelerator * Time.deltaTime;
				if ( m_speed < 0.03f )
				{
					m_speed = 0.03f;
				}
			}
			
			// main item
			m_selectedBoost.m_transform.localPosition -= new Vector3 ( 0f, m_speed, 0f );
			// Crossing the limit moves the sprite up by two heights, for example from -1 to +1
			// with height 1. That puts it one height above the other sprite, so the pair keeps
			// tiling.
			if ( m_selectedBoost.m_transform.localPosition.y <= m_downLimit )
			{
				m_selectedBoost.m_transform.localPosition += new Vector3 ( 0f, m_yScale * 2f, 0f );
				
				// The shown item changes texture on a wrap only while stopping; at full speed it
				// keeps its current picture.
				if ( m_stopping )
				{
					m_decelerateLoop++;
					if ( m_decelerateLoop == m_decelerateEstLooop )
					{
						// On the final counted wrap, the picked entry is loaded so it scrolls down
						// into the rest spot.
						m_selectedBoost.setTexture ( m_listOfShuffle[m_selectedIndex].m_texturePack );
						m_selectedBoost.m_filter.mesh.uv = m_listOfShuffle[m_selectedIndex].m_stillAni.getUVsByIndex ( 0 );
						if ( m_listOfShuffle[m_selectedIndex].m_level > 0 )
						{
							m_selectedLvlPic.m_renderer.enabled = true;
							m_selectedLvlText.text = m_listOfShuffle[m_selectedIndex].m_level.ToString ();
						}
						else
						{
							m_selectedLvlPic.m_renderer.enabled = false;
							m_selectedLvlText.text = string.Empty;
						}
					}
					else
					{
						m_selectedBoost.setTexture ( m_listOfShuffle[m_texIndex].m_texturePack );
						m_selectedBoost.m_filter.mesh.uv = m_listOfShuffle[m_texIndex].m_stillAni.getUVsByIndex ( 0 );
						if ( m_listOfShuffle[m_texIndex].m_level > 0 )
						{
							m_selectedLvlPic.m_renderer.enabled = true;
							m_selectedLvlText.text = m_listOfShuffle[m_texIndex].m_level.ToString ();
						}
						else
						{
							m_selectedLvlPic.m_renderer.enabled = false;
							m_selectedLvlText.text = string.Empty;
						}
						m_texIndex++;
						if ( m_texIndex == m_listOfShuffle.Length )
						{
							m_texIndex = 0;
						}
					}
				}
			}
			
			// animation item
			m_animationHelper.m_transform.localPosition -= new Vector3 ( 0f, m_speed, 0f );
			if ( m_animationHelper.m_transform.localPosition.y <= m_downLimit )
			{
				m_animationHelper.m_transform.localPosition += new Vector3 ( 0f, m_yScale * 2f, 0f );
				
				m_animationHelper.setTexture ( m_listOfShuffle[m_texIndex].m_texturePack );
				m_animationHelper.m_filter.mesh.uv = m_listOfShuffle[m_texIndex].m_stillAni.getUVsByIndex ( 0 );
				if ( m_listOfShuffle[m_texIndex].m_level > 0 )
				{
					m_animationLvlPic.m_renderer.enabled = true;
					m_animationLvlText.text = m_listOfShuffle[m_texIndex].m_level.ToString ();
				}
				else
				{
					m_animationLvlPic.m_renderer.enabled = false;
					m_animationLvlText.text = string.Empty;
				}
				m_texIndex++;
				if ( m_texIndex == m_listOfShuffle.Length )
				{
					m_texIndex = 0;
				}
			}
			
			// Once the picked entry is loaded, the spin ends on the first step its y reaches the
			// rest height. Both sprites are snapped, with the helper one height above, ready for
			// the next spin.
			if ( m_stopping && m_decelerateLoop == m_decelerateEstLooop )
			{
				if ( m_selectedBoost.m_transform.localPosition.y <= m_yPos )
				{
					m_selectedBoost.m_transform.localPosition = new Vector3 ( m_selectedBoost.m_transform.localPosition.x, m_yPos, m_selectedBoost.m_transform.localPosition.z );
					m_animationHelper.m_transform.localPosition = new Vector3 ( m_animationHelper.m_transform.localPosition.x, m_yPos + m_yScale, m_animationHelper.m_transform.localPosition.z );
					
					// State is reset before the callback, so the reel already reads as idle inside
					// it.
					m_animating = false;
					m_stopping = false;
					m_decelerateLoop = 0;
					m_speed = 0;
					
					if ( m_animationDoneFunc != null )
					{
						m_animationDoneFunc ( m_index );
					}
				}
			}
		}
	}
}

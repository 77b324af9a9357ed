/*
 * Plays a frame-by-frame texture animation on this object's renderer from a list of named
 * textures. Start hides the renderer and runs LoadAllTextures, which fetches each texture by name
 * and then deactivates the object until it is shown again. PlayAnimation steps frames at
 * m_framePerSeconds, can go forward-then-back, can loop, and can call a registered callback at one
 * frame. fadeOutAnimationforLastPlay fades the object out with iTween, then onCompletedFadeout
 * resets the colour, deactivates the object and clears the playing flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimatedSprites : MonoBehaviour {
	
	public int m_framePerSeconds = 10;	// animation play frame per second
	public string[] m_animatedTextureStrings;	// array of image file name string
	
	public bool m_isPingPong;
	public bool m_isLooping;
	
	protected int m_textureIndex;
	/// <summary>
	/// -1 means no callback frame has been set.
	/// </summary>
	protected int m_callbackTextureIndex = -1;
	
	protected Texture2D[] m_animatedTextures;
	
	protected bool m_isPlayingAnimation;
	protected bool m_isFaddingAnimation;
	protected GlobalDefination.onBoolFunction m_callback;
	
	void Start ()
	{
		gameObject.renderer.enabled = false;
		StartCoroutine ( LoadAllTextures () );
	}
	
	/// <summary>
	/// Reads m_animatedTextures, so LoadAllTextures must have run first.
	/// </summary>
	public void activateTheSprite ()
	{
		gameObject.SetActive ( true );
		if ( m_animatedTextures.Length > 0 )
		{
			gameObject.renderer.material.mainTexture = m_animatedTextures[0];
		}
	}
	
	public void setCallbackInFrame ( int _frameNum, GlobalDefination.onBoolFunction _callback )
	{
		m_callback = _callback;
		m_callbackTextureIndex = _frameNum;
	}
	
	public void startTheAnimation ()
	{
		if ( !m_isPlayingAnimation )
		{
			m_isPlayingAnimation = true;
			gameObject.SetActive ( true );
			StartCoroutine ( PlayAnimation () );
		}
		else if ( m_isFaddingAnimation == true )
		{
			// A start request during a fade-out does not restart playback; it fades back to full
			// opacity over half a second.
			iTween.FadeTo ( gameObject, 1f, 0.5f );
			m_isFaddingAnimation = false;
		}
	}

	public void fadeOutAnimationforLastPlay ()
	{
		if ( m_isPlayingAnimation )
		{
			iTween.FadeTo ( gameObject, iTween.Hash ( "time", 1f, "amount", 0f, "oncompletetarget", gameObject, "oncomplete", "onCompletedFadeout" ) );
			m_isFaddingAnimation = true;
		}
	}

	void onCompletedFadeout ()
	{
		// The fade left alpha at 0, so opacity is restored here; otherwise the next activation
		// would be invisible.
		gameObject.renderer.material.color = new Color ( 1f, 1f, 1f, 1f );
		gameObject.SetActive ( false );
		StopCoroutine ( "PlayAnimation" );
		m_isPlayingAnimation = false;
		m_isFaddingAnimation = false;
	}

	protected IEnumerator LoadAllTextures ()
	{
		m_animatedTextures = new Texture2D[m_animatedTextureStrings.Length];
		
		for ( int i = 0; i < m_animatedTextureStrings.Length; i++ )
		{
			m_animatedTextures[i] = Util.getTextureByName ( m_animatedTextureStrings[i] );
		}
		
		gameObject.renderer.enabled = true;
		gameObject.SetActive ( false );
		m_isPlayingAnimation = false;
		m_isFaddingAnimation = false;
		
		yield return null;
	}
	
	protected IEnumerator PlayAnimation ()
	{
		m_textureIndex = 0;
		int _iterationCount = m_animatedTextures.Length;

		if ( m_isPingPong )
		{
			// Ping-pong goes down and back without repeating the end frame. For example, 4
			// textures give 7 steps, showing 0,1,2,3,2,1,0.
			_iterationCount = _iterationCount * 2 - 1;
		}
		
		bool _reverse = false;
		
		do
		{
			for ( int i = 0; i < _iterationCount; i++ )
			{
				gameObject.renderer.material.mainTexture = m_animatedTextures[m_textureIndex];

				if ( m_textureIndex == ( m_animatedTextures.Length - 1 ) )
				{
					_reverse = true;
				}
				else if ( m_textureIndex == 0 )
				{
					_reverse = false;
				}
				
				if ( _reverse )
				{
					m_textureIndex --;
				}
				else
				{
					m_textureIndex ++;
				}
				
				// This is checked after stepping, so the callback runs one frame interval before
				// the named frame is shown. It receives whether a fade-out is in progress.
				if ( m_textureIndex == m_callbackTextureIndex && m_callback != null )
				{
					m_callback (m_isFaddingAnimation );
				}
				
				yield return new WaitForSeconds ( 1f / m_framePerSeconds );
			}

			if ( m_isLooping )
			{
				// Each loop restarts at frame 0; a ping-pong pass already ends there.
				m_textureIndex = 0;
			}
		}
		while ( m_isLooping );
		m_isPlayingAnimation = false;
	}
}

/*
 * Holds one tile's animation settings, which Unity serializes, and a runtime list with one
 * four-corner UV quad per frame. The list is built either from an atlas rect array or from a
 * pixel-space packer dictionary. Frames keep the order of m_animationTextureList; getUVsByIndex
 * reads them and getNextIndex steps the frame index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class tileAnimation
{
	public string m_animationName;
	public int m_framePerSeconds = 1;
	public bool m_isPingPong;
	public bool m_isLooping;
	public List<string> m_animationTextureList;
	/// <summary>
	/// Offset into the rect array passed to setUVRectList: frame i reads _rects[m_UVStartNo + i].
	/// </summary>
	public int m_UVStartNo;
	
	// not serialize
	protected List<Vector2[]> m_animationUVRectList;
	
	public tileAnimation()
	{
		m_animationUVRectList = new List<Vector2[]>();
	}
	
	/// <summary>
	/// Appends one quad per texture without clearing the list, so a second call adds a second set
	/// of frames after the first. Corners go (x,y), (x+w,y), (x,y+h), (x+w,y+h).
	/// </summary>
	public void setUVRectList( Rect[] _rects )
	{
		for( int i = 0; i < m_animationTextureList.Count; ++i )
		{
			Rect nowRect = _rects[m_UVStartNo+i];
			Vector2[] newRectUV = new Vector2[4];
			
			newRectUV[0] = new Vector2( nowRect.x, nowRect.y );
			newRectUV[1] = new Vector2( nowRect.x+nowRect.width, nowRect.y );
			newRectUV[2] = new Vector2( nowRect.x, nowRect.y+nowRect.height );
			newRectUV[3] = new Vector2( nowRect.x+nowRect.width, nowRect.y+nowRect.height );
			
			m_animationUVRectList.Add(newRectUV);
		}
	}
	
	/// <summary>
	/// Packer rects are in pixels with y measured from the top, so y is flipped and normalised. For
	/// example, height 1024 with y 0 and h 64 gives v = (1024-0-64)/1024 = 0.9375. A texture name
	/// with no "&lt;name&gt;.png" key throws.
	/// </summary>
	public void setInfoFromPackerInfos( float _width, float _height, Dictionary<string,Rect> _infoList )
	{
		for( int i = 0; i < m_animationTextureList.Count; ++i )
		{
			Rect nowRect = _infoList[m_animationTextureList[i]+".png"];
			Rect iconRect = new Rect( nowRect.x / _width,
				(_height - nowRect.y - nowRect.height)/_height, nowRect.width / _width, nowRect.height / _height );
				
			Vector2[] newRectUV = new Vector2[4];
			newRectUV[0] = new Vector2( iconRect.x, iconRect.y );
			newRectUV[1] = new Vector2( iconRect.x+iconRect.width, iconRect.y );
			newRectUV[2] = new Vector2( iconRect.x, iconRect.y+iconRect.height );
			newRectUV[3] = new Vector2( iconRect.x+iconRect.width, iconRect.y+iconRect.height );
				
			m_animationUVRectList.Add(newRectUV);
		}
	}

	/// <summary>
	/// Any index at or past the end logs an error and returns four zero UVs instead of throwing.
	/// </summary>
	public Vector2[] getUVsByIndex( int _index )
	{
		if( m_animationUVRectList.Count <= _index )
		{
			Debug.LogError( "getUVsByIndex Error!" );
			return new Vector2[]{ new Vector2(0,0), new Vector2(0,0), new Vector2(0,0), new Vector2(0,0)};
		}
			
		return m_animationUVRectList[_index];
	}
	
	/// <summary>
	/// Only adds or subtracts one, with no wrapping or clamping, so looping and ping-pong bounds
	/// are not applied here.
	/// </summary>
	public int getNextIndex( int _currIndex, bool _reverse )
	{
		int newIndex = 0;
		if( _reverse )
		{
			newIndex = _currIndex - 1;
		}
		else
		{
			newIndex = _currIndex + 1;
		}
		
		return newIndex;
	}
	
	/// <summary>
	/// True only when there are two or more frames.
	/// </summary>
	public bool isAnimationTileInfo
	{
		get
		{
			return m_animationTextureList.Count > 1;
		}
	}
}

/*
 * Pop-up that shows a text and an optional icon for the ENERGY, GOLD or FP_TICKET types. After the
 * text and picture are set, startAnimate moves it up 60 units over 2 seconds, fades it during the
 * last half second, and destroys it when the move completes.
 */
using UnityEngine;

public class FloatingObjects : MonoBehaviour
{
	public TextMesh m_textMesh;
	public GameObject m_object;
	
	public	void setFloatingText(string _str)
	{
		m_textMesh.text = _str;
	}
	
	public void setFloatingText(string _str, Color _color)
	{
		m_textMesh.text = _str;
		m_textMesh.color = _color;
	}
	
	public void setPicture(GlobalDefination.FloatingType _type)
	{
		Texture2D _texture2d = null;
		
		switch(_type)
		{
		case GlobalDefination.FloatingType.ENERGY:
			_texture2d = Util.getTextureByName("plus_energy");
			break;
		case GlobalDefination.FloatingType.GOLD:
			_texture2d = Util.getTextureByName("plus_gold");
			break;
		case GlobalDefination.FloatingType.FP_TICKET:
			_texture2d = Util.getTextureByName("plus_spark");
			break;
		default:
			_texture2d = null;
			break;
			
		}
		
		// For any other type, the icon is hidden and the text is moved to the icon's x and
		// anchored on its left edge, so it starts where the icon would have been.
		if(_texture2d != null)
		{
			m_object.renderer.material.mainTexture = _texture2d;
		}
		else
		{
			m_object.renderer.enabled = false;
			Vector3 _pos = m_textMesh.transform.position;
			_pos.x = m_object.transform.position.x;
			m_textMesh.transform.position = _pos;
			m_textMesh.anchor = TextAnchor.MiddleLeft;
		}
	}
	
	public void setEverythingToOpaque()
    {
        Color _tmpColor = m_textMesh.gameObject.renderer.material.color;
        // Only the text's alpha is raised, which keeps its tint, while the icon is reset to plain
        // opaque white.
        _tmpColor.a = 1f;
        m_textMesh.gameObject.renderer.material.color = _tmpColor;
        
         m_object.renderer.material.color = new Color(1, 1, 1, 1);
    }
    
    public void startAnimate()
    {
    	Vector3 _targetPos = gameObject.transform.position + (new Vector3(0, 60.0f, 0));
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", _targetPos, 
            "time", 2.0f,
            "oncomplete", "onMoveComplete",
                "oncompletetarget", gameObject,
            "easeType", iTween.EaseType.linear
            ));
        
        // A delay of 1.5 plus a time of 0.5 makes the fade end together with the 2-second move.
        iTween.FadeTo(gameObject, iTween.Hash( 
            "amount", 0.0f,
            "time", 0.5f,
            "easeType", iTween.EaseType.linear,
            "delay", 1.5f
            ));
    }
    
    void onMoveComplete()
    {
    	DestroyImmediate(gameObject);
    }
}

using UnityEngine;

/// <summary>
/// Loops a tutorial hand: optional press, then a move to the target, then a fade out, then back to
/// the start. It repeats while m_isActionRepeat is set.
/// </summary>
public class HandPointer : MonoBehaviour 
{
	//Physical change will be done on the handContainer, 
	//but the moving stuff will be done on the object itself
	public GameObject m_handContainer;
	
	public GameObject m_clickObject;
	public GameObject m_handObject;
	
	protected Vector3 m_startPos;
	protected Vector3 m_targetPos;
	
	protected Vector3 m_clickObjectOriScale;
	
	protected bool m_isActionRepeat;
	protected bool m_isClickTrigger;
	
	protected float m_intervalTime;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void init()
	{
		// Must run before movePointerToPosition, which depends on the start position and the click
		// object's original scale. Start equal to target means there is no move step.
		m_startPos = gameObject.transform.position;
		m_targetPos = m_startPos;
		
		m_isActionRepeat = false;
		m_isClickTrigger = false;
		
		m_clickObject.SetActive(false);
		Color _clickObjColor = m_clickObject.renderer.material.color;
		_clickObjColor.a = 0;
		m_clickObject.renderer.material.color = _clickObjColor;
		
		m_clickObjectOriScale = m_clickObject.transform.localScale;
	}
	
	//Move the whole object and hand container back to its start point
	protected void setBackToStartPos()
	{
		gameObject.transform.position = m_startPos;
		m_handContainer.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	//Start the animation sequence: Check Click -> Check Move -> ( Hand fade-out -> ) Re-Perform All Sequence
	protected void startAnimation()
	{
		if(!checkClick())
		{
			checkMove();
		}
	}
	
	/// <doc>
	/// Check if this animation should contain a "click" before hand move
	/// Action sequence will be click -> move
	/// </doc>
	protected bool checkClick()
	{
		if(m_isClickTrigger)
		{
			//Immediately hides the hand object and move back to start position
			if(m_targetPos != m_startPos)	//Don't do this if not moving at all
			{
				iTween.FadeFrom(m_handObject, 0f, 0.3f);
			}
			
			//Hand moving downward
			iTween.MoveFrom(m_handContainer, iTween.Hash(
	            "position", this.m_startPos + new Vector3(0, 7, 0), 
	            "time", 0.3f,
	            "easeType", iTween.EaseType.easeInBack,
	            "oncomplete", "onClickMoved",
	            	"oncompletetarget", gameObject
	            ));
            
            return true;
		}
		
		return false;
	}
	
	/// <doc>
	/// When the hand is pressing down, start the fade-out circle animation
	/// </doc>
	protected void onClickMoved()
	{
		m_clickObject.SetActive(true);
		
		//Circle expands
		iTween.ScaleTo(m_clickObject, iTween.Hash(
            "scale", this.m_clickObjectOriScale * 3, 
            "time", 1.2f,
            "easeType", iTween.EaseType.linear
            ));
        
        //Circle fades faster then couple of actions, then fade out
        iTween.FadeTo(m_clickObject, iTween.Hash( 
            "alpha", 1.0f,
            "time", 0.3f,
            "easeType", iTween.EaseType.easeInCubic
            ));
		iTween.FadeTo(m_clickObject, iTween.Hash( 
            "alpha", 0,
            "time", 0.6f,
            "oncomplete", "onClickEffectCompleted",
            	"oncompletetarget", gameObject,
            "easeType", iTween.EaseType.linear,
            "delay", 0.6f
            ));
            
        // The move starts 0.6s after the press, while the circle is still fading out.
        Invoke("onCheckNextAnimation", 0.6f);
	}
	
	protected void onCheckNextAnimation()
	{
		if(!checkMove())
		{
			//Nothing left to do, restart
			if(m_isActionRepeat)
				Invoke("startAnimation", 1);
		}
	}
	
	//Reset for click animation
	protected void onClickEffectCompleted()
	{
		iTween.Stop(m_clickObject);
		m_clickObject.SetActive(false);
		m_clickObject.transform.localScale = m_clickObjectOriScale;
	}
	
	/// <doc>
	/// Check if the hand and object should move to the target location
	/// Actione sequence will be move -> ( fade out -> start again )
	/// </doc>
	protected bool checkMove()
	{
		if(m_targetPos != m_startPos)
		{
			//Moving, move speed is constant at 140 per second
			iTween.MoveTo(m_handContainer, iTween.Hash(
	            "position", this.m_targetPos, 
	            "time", (m_targetPos - m_startPos).magnitude / 140f,
	            "oncomplete", "onMoveComplete",
	            	"oncompletetarget", gameObject,
	            "easeType", iTween.EaseType.linear
	            ));
	        
	        return true;
		}
		
		return false;
	}
	
	protected void onMoveComplete()
	{
		// Without repeat, the hand stays at the target.
		if(m_isActionRepeat)
		{
			iTween.FadeTo(m_handObject, iTween.Hash( 
	            "alpha", 0,
	            "time", 1.0f,
	            "oncomplete", "onHandFadeOut",
	            	"oncompletetarget", gameObject,
	            "easeType", iTween.EaseType.linear
	            ));
        }
	}
	
	protected void onHandFadeOut()
	{
		resetAnimation();
	}
	
	protected void resetAnimation()
	{
		Color _handObjColor = m_handObject.renderer.material.color;
		_handObjColor.a = 1;
		m_handObject.renderer.material.color = _handObjColor;
		
		setBackToStartPos();
		
		if(m_isActionRepeat)
			startAnimation();	//Don't comment this function out, Hand will disappear if so.
	}
	
	
	//
	// public part
	//
	
	public void setPointerPosition(Vector3 _pos)
	{
		// Only x and y are taken from the argument; z stays at the object's current z.
		_pos.z = gameObject.transform.position.z; //the target pos' z should be exact, or it looks bad.
		
		m_startPos = _pos;
		m_targetPos = m_startPos;
		setBackToStartPos();
	}
	
	public void movePointerToPosition(Vector3 _targetPos, bool _withClick, bool _repeat)
	{
		_targetPos.z = gameObject.transform.position.z; //the target pos' z should be exact, or it looks bad.
		
		m_targetPos = _targetPos;
		m_isClickTrigger = _withClick;
		m_isActionRepeat = _repeat;
		
		//Start the animation if not already playing
		startAnimation();
	}
	
	public void destoryHandPointer()
	{
		DestroyImmediate(gameObject);
	}
	
}

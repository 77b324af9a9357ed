/*
 * Button variant that carries a separate text object. It dims that text to half brightness on
 * hover, restores it to white on exit, lets callers replace its string, and can play a delayed
 * grow-then-shrink pulse on the button itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ButtonWithText : ButtonBasic
{
	public GameObject m_textObject;
	#region Start()
	//Start, perform setting up of visual
	override protected void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();
	}
	
	#endregion
	
	public void setTextStr(string _str)
	{
		m_textObject.GetComponent<TextMesh>().text = _str;	
	}
	
	public override bool onMouseEnter()
	{
		m_textObject.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
		return base.onMouseEnter();
	}
	
	public override void onMouseExit()
	{
		base.onMouseExit();
		m_textObject.renderer.material.color = new Color(1, 1, 1, 1);
	}
	
	public void startShaking(float _delay, float _timeOfShake)
	{
		StartCoroutine(startScaling(_delay, _timeOfShake));
	}
	
	IEnumerator startScaling(float _delay, float _timeOfShake)
	{
		// The scale is captured before the delay, so the pulse returns to the size the object had
		// when startShaking was called. For example, a scale of (1,1,1) grows to (1.1,1.1,1.1)
		// over _timeOfShake seconds, then eases back.
		Vector3 _gameObjectScale = gameObject.transform.localScale;
		yield return new WaitForSeconds(_delay);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", _gameObjectScale*1.1f, "time", _timeOfShake, "easeType", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(_timeOfShake);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", _gameObjectScale, "time", _timeOfShake, "easeType", iTween.EaseType.easeOutBack));
	}
	
}

/*
 * Plays a one-shot pop-and-fade on its own GameObject: a punch scale, then a fade to transparent
 * over the last quarter of m_timer. Afterwards the object is either restored to opaque and
 * deactivated for reuse, or destroyed.
 */
using UnityEngine;
using System.Collections;

public class TweenBase : MonoBehaviour
{
	public bool m_deactivateOnFinish;
	public float m_scaleMultiplier=1.5f;
	public float m_timer = 1f;
	public bool m_activateOnAwake;
	protected bool m_isAnimating;
	// Use this for initialization
	void Awake () 
	{
		if(m_activateOnAwake)
		{
			startAnimation();
		}
	}
	
	public void startAnimation()
	{
		// Calls made while a run is in progress are ignored. The object is activated before
		// StartCoroutine because Unity cannot start coroutines on an inactive object.
		if( m_isAnimating == true)
		{
			return;
		}
		m_isAnimating = true;
		gameObject.SetActive(true);
		StartCoroutine(startAnimate());
	}
	
	private IEnumerator startAnimate()
	{
		// With m_timer 1: the punch lasts 0.25 s, the fade starts at 0.75 s and ends at 1 s.
		iTween.PunchScale(gameObject,gameObject.transform.localScale*m_scaleMultiplier,m_timer/4f);
		yield return new WaitForSeconds(m_timer*0.75f);
		iTween.FadeTo(gameObject,0,m_timer*0.25f);
		yield return new WaitForSeconds(m_timer*0.25f);
		iTween.Stop(gameObject);
		m_isAnimating = false;
		if( m_deactivateOnFinish == true)
		{
			iTween.FadeTo(gameObject,1,0);
	       gameObject.SetActive(false);
		}
		else
			DestroyImmediate(gameObject);
		yield return null;
	}
}

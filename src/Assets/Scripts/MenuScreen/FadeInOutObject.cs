using UnityEngine;

public class FadeInOutObject : BasicSpriteSetup
{
	protected GlobalDefination.onVoidFunction m_callbackFadeIn;
	protected GlobalDefination.onVoidFunction m_callbackFadeOut;
	
	protected float m_fadeInTime;
	protected float m_fadeOutTime;
	
	protected float m_betweenWaitingTime;
	
	protected bool m_destroyOnAnimationDone;
	
	/// <doc>
	/// Start the scale up, wait and scale down animation
	/// you can optionally pass a callback to do something while the animation is waiting
	/// you can optionally decide if this instance should be destroy after finished scaling down
	/// </doc>
	public void startAnimate(GlobalDefination.onVoidFunction _callBFadeIn, GlobalDefination.onVoidFunction _callBFadeOut, 
		float _fadeInTime, float _fadeOutTime, float _waitingTime = 0.0f, bool _destroyAfterDone = true)
	{	
		m_callbackFadeIn = _callBFadeIn;
		m_callbackFadeOut = _callBFadeOut;
		
		m_fadeInTime = _fadeInTime;
		m_fadeOutTime = _fadeOutTime;
		
		m_betweenWaitingTime = _waitingTime;
		
		m_destroyOnAnimationDone = _destroyAfterDone;
		
		// Fades in from transparent black to the current colour. onFadeIn then fades back to
		// transparent black.
		iTween.ColorFrom(gameObject, iTween.Hash("color", new Color(0, 0, 0, 0), "time", 
			m_fadeInTime, "oncomplete", "onFadeIn", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeOutCubic)); 
	}
	
	void onFadeIn()
	{
		iTween.ColorTo(gameObject, iTween.Hash("color", new Color(0, 0, 0, 0), 
			"time", m_fadeOutTime, "oncomplete", "onFadeOut", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeInOutCubic,
			"delay", m_betweenWaitingTime));
		
		// The fade-in callback runs as the fade-out tween is queued, so it fires at the start of
		// the waiting time.
		if(m_callbackFadeIn != null)
			m_callbackFadeIn();
	}
	
	void onFadeOut()
	{
		if(m_callbackFadeOut != null)
			m_callbackFadeOut();
		// By default the object is destroyed. Otherwise reset makes it opaque white and inactive,
		// so it must be reactivated before reuse.
		if(m_destroyOnAnimationDone)
			GameObject.Destroy(gameObject);
		else
			reset();
	}
	
	public void reset()
	{
		gameObject.renderer.material.color = new Color(1f, 1f, 1f, 1f);
		gameObject.SetActive(false);
	}
}

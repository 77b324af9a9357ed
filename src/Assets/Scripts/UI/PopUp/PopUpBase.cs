/*
 * Gives each pop-up a shared lifecycle. readyThePop caches the "pop_bg" child and hides the
 * object, and openThePop shows it and plays the iTween entrance chosen by m_popMethod. closeThePop
 * and destroyThePop play the matching exit, then terminatePop runs the close callback, asks
 * PopUpManager to check the next pop and destroys the object. hideThePop only fades out and
 * deactivates, and it sets m_tempHide so the next openThePop fades back in instead of replaying
 * the entrance. m_isAnimating is raised when each tween starts and is cleared by the iTween
 * oncomplete methods, and subclasses read it to ignore clicks during an animation.
 */
using UnityEngine;

using GlobalDefination;

public class PopUpBase: MonoBehaviour
{
	/// <summary>
	/// Picks both the entrance in openThePop and the exit in destroyThePop; DIRECT plays no tween
	/// and finishes at once.
	/// </summary>
	public PopUpMethod m_popMethod = PopUpMethod.DIRECT;

	protected GameObject 			m_popBg;
	protected bool					m_tempHide;
	protected bool					m_isAnimating;
	protected onVoidFunction		m_closeCallback;
		
	//--------------------------base method------------------------------------
	public virtual void readyThePop()
	{
		// Must run before openThePop or destroyThePop with MOVE, and before changePopUpBg, because
		// all of them use m_popBg.
		m_popBg = transform.Find("pop_bg").gameObject;
		m_tempHide = false;
		m_isAnimating = false;
		gameObject.SetActive(false);
	}
	
	public virtual void openThePop()
	{
		m_isAnimating = true;
		onShowActivePop();
		if(m_tempHide)
		{
			//its tempHide , just fade in
			m_tempHide = false;
			iTween.FadeTo(gameObject,
				iTween.Hash("amount", 1f, 
				"time", 0.5f,
				"oncompletetarget", gameObject, "oncomplete", "onAppearingDone",
				"easeType", iTween.EaseType.linear));
		}else
		{
			if(m_popMethod == PopUpMethod.FADE)
			{
				iTween.FadeFrom(gameObject,
				iTween.Hash("alpha", 1f,
					"amount", 0f, 
					"time", 0.5f,
					"oncompletetarget", gameObject, "oncomplete", "onAppearingDone",
					"easeType", iTween.EaseType.linear));
			}else if(m_popMethod == PopUpMethod.MOVE)
			{
				iTween.MoveFrom(gameObject,
				iTween.Hash("time", 0.5f,
					"position", new Vector3(0, - (Screen.height + m_popBg.transform.localScale.y) / 2, 0),
					"oncompletetarget", gameObject, "oncomplete", "onAppearingDone",
					"easeType", iTween.EaseType.easeOutQuad));
			}else if(m_popMethod == PopUpMethod.DIRECT)
			{
				onAppearingDone();
			}
		}
	}
	
	public virtual void closeThePop()
	{
		// The pop leaves the manager's list before its exit animation starts; terminatePop later
		// asks the manager for the next pop.
		PopUpManager.getInstance().removePopFromList(this);
		destroyThePop();
	}
	
	public virtual void onBackPressed()
	{
		closeThePop();
	}
	
	public virtual void closeThePopImmediately()
	{
		PopUpManager.getInstance().removePopFromList(this);
		// Skips the exit animation and goes straight to the callback and destruction.
		terminatePop();
	}
	
	public virtual void hideThePop()
	{
		m_isAnimating = true;
		m_tempHide = true;
		iTween.FadeTo(gameObject,
			iTween.Hash("amount", 0f, 
			"time", 0.3f,
			"oncompletetarget", gameObject, "oncomplete", "onHidePop",
			"easeType", iTween.EaseType.linear));
	}
	
	public virtual void destroyThePop()
	{
		m_isAnimating = true;
		if(m_popMethod == PopUpMethod.FADE)
		{
			iTween.FadeTo(gameObject,
			iTween.Hash("amount", 0f, 
				"time", 0.5f,
				"oncompletetarget", gameObject, "oncomplete", "terminatePop",
				"easeType", iTween.EaseType.linear));
		}else if(m_popMethod == PopUpMethod.MOVE)
		{
			iTween.MoveTo(gameObject,
				iTween.Hash("time", 0.5f,
					"position", new Vector3(0, - (Screen.height + m_popBg.transform.localScale.y) / 2, 0),
					"oncompletetarget", gameObject, "oncomplete", "terminatePop",
					"easeType", iTween.EaseType.easeInQuad));
		}else if(m_popMethod == PopUpMethod.DIRECT)
		{
			terminatePop();
		}
	}
	
	public virtual void changePopUpBg(Texture2D _tex)
	{
		m_popBg.renderer.material.mainTexture = _tex;
	}
	
	//--------------------protected method--------------------------------------
	protected virtual void terminatePop()
	{
		if(m_closeCallback != null)
		{
			// Runs before the object is destroyed, while this pop still exists.
			m_closeCallback();
		}
		
		m_isAnimating = false;
		// The manager is asked for the next pop while this object still exists; DestroyImmediate
		// then removes it in the same call, and unreferenced assets are unloaded afterwards.
		PopUpManager.getInstance().checkNextPop();
		DestroyImmediate(gameObject);
		Resources.UnloadUnusedAssets();
	}
	
	protected virtual void onShowActivePop()
	{
		gameObject.SetActive(true);
	}
	
	protected virtual void onHidePop()
	{
		m_isAnimating = false;
		// Only deactivates, so the object and m_tempHide survive and a later openThePop fades it
		// back in.
		gameObject.SetActive(false);
	}
	
	protected virtual void onAppearingDone()
	{
		m_isAnimating = false;
	}
	
	//-------------------getter/setter------------------------------------------
	public void setCloseCallback(onVoidFunction _callback)
	{
		m_closeCallback = _callback;
	}
	
	//--------------------------delegate---------------------------------------
	public delegate void onConfirm(bool _yes);
}

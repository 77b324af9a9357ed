/*
 * Shows a combo count built from per-digit textures. setComboCount picks the digit sprites and
 * their positions, and startAnimate pops the object in, then shrinks and fades it out. The
 * completion handler hides it again and restores the background to full opacity.
 */
using UnityEngine;

public class ComboEffects : MonoBehaviour {

	public BasicSpriteSetup m_bg;
	public BasicSpriteSetup m_text1;
	public BasicSpriteSetup m_text2;
	
	protected Vector3 m_text1Loc;
	protected Vector3 m_text2Loc;
	
	/// <summary>
	/// Digit positions are recorded once here, so later two-digit counts can restore them after a
	/// single-digit count has moved the ones digit.
	/// </summary>
	void Awake()
	{
		m_text1Loc = m_text1.gameObject.transform.position;
		m_text2Loc = m_text2.gameObject.transform.position;
	}
	
	public void setComboCount(int _comboCount)
	{
		reset();
	
		// Splits the count into tens and ones. For example, 27 gives text1 = 2 and text2 = 7,
		// while 7 gives text1 = 0, so only the ones digit is shown.
		int text1 = _comboCount / 10;
		int text2 = _comboCount % 10;
		
		m_text2.setTextureByName("combo_number_" + text2);
		if(text1 > 0)
		{
			m_text1.setTextureByName("combo_number_" + text1);
			m_text1.gameObject.transform.position = m_text1Loc;
			m_text2.gameObject.transform.position = m_text2Loc;
			m_text1.gameObject.renderer.enabled = true;
		}
		else
		{
			// With a single digit, the ones sprite is centred at x = 0 and keeps its stored y and
			// z.
			m_text2.gameObject.transform.position = new Vector3(0, m_text2Loc.y, m_text2Loc.z);
			m_text1.gameObject.renderer.enabled = false;
		}
	}
	
	public void startAnimate()
	{
		gameObject.SetActive(true);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 1f), 
		    "time", 1.2f, "easeType", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 0.6f, "oncomplete", "onEffectsComplete", "oncompletetarget", gameObject, "easeType", iTween.EaseType.linear, "delay", 1.2f));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, 
		    "time", 0.45f, "easeType", iTween.EaseType.linear, "delay", 1.2f));
	}
	
	void reset()
	{
		// Stopping running tweens and hiding first lets a new count restart the animation cleanly
		// while a previous one is still playing.
		iTween.Stop(gameObject);
		onEffectsComplete();
		gameObject.transform.localScale = new Vector3(1, 1, 1);
	}
	

	void onEffectsComplete()
	{
		gameObject.SetActive(false);
		m_bg.gameObject.renderer.material.color = new Color(1, 1, 1, 1);
	}
}

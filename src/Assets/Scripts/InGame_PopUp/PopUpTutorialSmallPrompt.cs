/*
 * Tutorial prompt popup that shows a message and closes on continue or back. The callback from
 * setTheCallback runs just before closing, and the appearing callback runs once when the show
 * animation ends. readyThePop clears both callbacks, so they must be set again after it for each
 * showing.
 */
using UnityEngine;

public class PopUpTutorialSmallPrompt : PopUpBase
{
	protected GlobalDefination.onVoidFunction m_callback;

	protected GlobalDefination.onVoidFunction m_onAppearingCallback;

	public TextMesh m_textMesh;

	public override void readyThePop()
	{
		base.readyThePop();
		m_callback = null;
		m_onAppearingCallback = null;
	}

	public void setTheCallback(GlobalDefination.onVoidFunction _callback)
	{
		m_callback = _callback;
	}

	public void setAppearingCallback(GlobalDefination.onVoidFunction _callback)
	{
		m_onAppearingCallback = _callback;
	}

	protected void onTutorialContinueClick()
	{
		// Taps are ignored while the popup is animating. Otherwise the callback runs before the
		// popup closes.
		if (!m_isAnimating)
		{
			if (m_callback != null)
			{
				m_callback();
			}
			closeThePop();
		}
	}

	public override void onBackPressed()
	{
		onTutorialContinueClick();
	}

	public void setTextMessage(string _str)
	{
		if (m_textMesh)
		{
			m_textMesh.text = _str;
		}
	}

	public void setPos(Vector3 _pos)
	{
		gameObject.transform.position = _pos;
	}

	public void changeTutorialBgPic(Texture2D _bgTex)
	{
		// Scales the background to the texture's pixel size times the texture ratio, in the same
		// way as the big prompt's picture.
		m_popBg.transform.localScale = new Vector3((float)_bgTex.width * Util.getTextureRatio(), (float)_bgTex.height * Util.getTextureRatio(), 1f);
		m_popBg.renderer.material.mainTexture = _bgTex;
		m_popBg.GetComponent<BasicSpriteSetup>().m_textureName = string.Empty;
	}

	public void rePositionContinueButton()
	{
		GameObject continueButton = gameObject.transform.Find("Btn_continue").gameObject;
		// Places the button in world space at x = 0, 10 units above the background's bottom edge.
		// For example, a background of height 400 and a button of height 60 give y = -200 + 30 +
		// 10 = -160.
		continueButton.transform.position = new Vector3(0f, 0f - m_popBg.transform.localScale.y / 2f + continueButton.transform.localScale.y / 2f + 10f, -1f);
	}

	public void destroyContinueButton()
	{
		GameObject continueButton = gameObject.transform.Find("Btn_continue").gameObject;
		Object.Destroy(continueButton);
	}

	protected override void onAppearingDone()
	{
		if (m_onAppearingCallback != null)
		{
			m_onAppearingCallback();
			// The callback is cleared after running, so it fires once for each time the popup
			// appears.
			m_onAppearingCallback = null;
		}
		base.onAppearingDone();
	}
}

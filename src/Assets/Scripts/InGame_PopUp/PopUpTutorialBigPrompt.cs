/*
 * Extends the small tutorial prompt with a picture and a title object. The picture stays hidden
 * until setTutorialPic gives it a texture, and an empty title hides the title and moves the
 * message up into its place.
 */
using UnityEngine;

public class PopUpTutorialBigPrompt : PopUpTutorialSmallPrompt
{
	public GameObject m_tutorialPic;

	public GameObject m_titleObj;

	public override void readyThePop()
	{
		base.readyThePop();
		m_tutorialPic.renderer.enabled = false;
	}

	public void setTutorialPic(Texture2D _texture)
	{
		float textureRatio = Util.getTextureRatio();
		m_tutorialPic.renderer.material.mainTexture = _texture;
		// Sizes the picture quad to the texture's pixel size times the texture ratio. For example,
		// a 200×100 texture with ratio 0.5 gives a scale of 100×50.
		m_tutorialPic.transform.localScale = new Vector3((float)_texture.width * textureRatio, (float)_texture.height * textureRatio, 1f);
		m_tutorialPic.renderer.enabled = true;
	}

	public void setTextMeshPositionLower()
	{
		// Moves the message 10 world units down, and each call moves it further.
		m_textMesh.gameObject.transform.position -= new Vector3(0f, 10f, 0f);
	}

	public void setTitle(string _titleStr)
	{
		if (_titleStr == string.Empty)
		{
			// The message moves up to the title's height, so no empty gap is left.
			m_titleObj.renderer.enabled = false;
			Vector3 position = m_textMesh.gameObject.transform.position;
			position.y = m_titleObj.transform.position.y;
			m_textMesh.gameObject.transform.position = position;
		}
		else
		{
			m_titleObj.GetComponent<TextMesh>().text = _titleStr;
		}
	}
}

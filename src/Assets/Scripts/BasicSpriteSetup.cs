/*
 * Caches the renderer, transform and mesh filter in Awake, applies m_textureName when it is set,
 * then calls the virtual readyBasicSpriteSetup hook, so subclasses do their setup after the cached
 * handles exist.
 */
using UnityEngine;

// A textured quad: its texture is set by name.
public class BasicSpriteSetup : MonoBehaviour
{
	public string m_textureName;

	public Renderer m_renderer { get; private set; }
	public Transform m_transform { get; private set; }
	public MeshFilter m_filter { get; private set; }

	protected void Awake()
	{
		m_renderer = gameObject.renderer;
		m_transform = gameObject.transform;
		m_filter = gameObject.GetComponent<MeshFilter>();

		if (!string.IsNullOrEmpty(m_textureName))
		{
			setTextureByName(m_textureName);
		}

		readyBasicSpriteSetup();
	}

	protected virtual void readyBasicSpriteSetup()
	{
	}

	public void setTexture(Texture2D _texture)
	{
		// Renderer.material gives this renderer its own material instance, so the texture change
		// does not reach other objects that share the material.
		gameObject.renderer.material.mainTexture = _texture;
	}

	public void setTextureByName(string _name)
	{
		setTexture(Util.getTextureByName(_name));
	}

	public void unloadTexture()
	{
		Texture texture = gameObject.renderer.material.mainTexture;
		gameObject.renderer.material.mainTexture = null;
		if (texture != null)
		{
			Resources.UnloadAsset(texture);
		}
	}
}

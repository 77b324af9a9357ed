using UnityEngine;

// A sprite sheet for the effects below it: its texture, loaded by name.
public class TexturePacking : MonoBehaviour
{
	public string m_configFile;

	public Texture2D m_texture { get; private set; }

	public void loadTexture()
	{
		// Null when no Texture2D exists at this path inside a Resources folder; the `as` cast also
		// gives null for an asset of another type.
		m_texture = Resources.Load(Util.getTextureUsePath() + m_configFile, typeof(Texture2D)) as Texture2D;
	}
}

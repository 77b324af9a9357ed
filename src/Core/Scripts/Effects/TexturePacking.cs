using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A sprite sheet (texture + TexturePacker json of the same name) for the BasicSpriteSetup objects below it.
public class TexturePacking : MonoBehaviour
{
	public string m_configFile;

	public Texture2D m_texture { get; private set; }
	protected Dictionary<string, Vector2[]> m_frameUVs;

	public void loadTexture()
	{
		m_texture = Resources.Load(Util.getTextureUsePath() + m_configFile, typeof(Texture2D)) as Texture2D;
		TextAsset data = Resources.Load(Util.getTextureUsePath() + m_configFile, typeof(TextAsset)) as TextAsset;
		m_frameUVs = new Dictionary<string, Vector2[]>();

		IDictionary frames = (IDictionary)((IDictionary)MiniJSON.Json.Deserialize(data.text))["frames"];
		foreach (DictionaryEntry item in frames)
		{
			IDictionary frame = (IDictionary)((IDictionary)item.Value)["frame"];
			float x = int.Parse(frame["x"].ToString()) / (float)m_texture.width;
			float w = int.Parse(frame["w"].ToString()) / (float)m_texture.width;
			float h = int.Parse(frame["h"].ToString()) / (float)m_texture.height;
			float y = 1f - int.Parse(frame["y"].ToString()) / (float)m_texture.height - h;

			m_frameUVs[item.Key.ToString().Replace(".png", string.Empty)] = new Vector2[] {
				new Vector2(x, y), new Vector2(x + w, y), new Vector2(x, y + h), new Vector2(x + w, y + h) };
		}
	}

	// null when the sheet is not loaded or has no such frame
	public Vector2[] getUVs(string _name)
	{
		Vector2[] uvs = null;
		if (m_frameUVs != null)
		{
			m_frameUVs.TryGetValue(_name, out uvs);
		}
		return uvs;
	}
}

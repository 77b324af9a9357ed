/*
 * Loads three packed textures and their JSON frame descriptions from Resources, and turns each
 * frame into a pixel Rect keyed by frame name. Each table, with its texture's width and height, is
 * passed to every tileAnimation in the matching inspector list. The static ready flag stays false
 * until all three packs are processed, and Awake registers the instance that Instance returns.
 * Name lookups search one of the three lists and return a newly constructed tileAnimation when
 * nothing matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileSpriteSheet : MonoBehaviour {

	/// <summary>
	/// Static, so it is shared by every instance: reset to false when loading starts and set true
	/// only after all three lists are filled.
	/// </summary>
	protected static bool m_isSpriteSheetReady = false;


	public string m_texturePackConfigFile;
	public List<tileAnimation> m_listTileAnimation;
	protected Texture2D m_texturePack = null;

	public string m_textureSupremeConfigFile;
	public List<tileAnimation> m_listSupremeAnimation;
	protected Texture2D m_textureSupremePack = null;
	
	public string m_textureBoostConfigFile;
	public List<tileAnimation> m_listBoosts;
	protected Texture2D m_textureBoostPack = null;

	protected static TileSpriteSheet m_instance = null;

	private void Awake()
	{
		// A later TileSpriteSheet's Awake overwrites this static reference.
		m_instance = this;
		// The coroutine has no yield before its end, so all loading runs inside this call, before
		// Awake returns.
		StartCoroutine("startPackTileSprite");
	}
	public static bool SpriteSheetReady { get { return m_isSpriteSheetReady; } }
	public static TileSpriteSheet Instance { get { return m_instance; } }
	public Texture2D mainTex { get { return m_texturePack; } }

	public Texture2D supremeTex { get { return m_textureSupremePack; } }
	public Texture2D boostTex { get { return m_textureBoostPack; } }

	public tileAnimation getBoostByName(string _name)
	{
		int _index = findBoostIndexByName(_name);
		if(_index != -1)
		{
			return m_listBoosts[_index];
		}
		// With no matching name, callers get a new tileAnimation instead of null.
		return new tileAnimation();
	}

	protected int findBoostIndexByName(string _name)
	{
		// FindIndex returns the first match, or -1 when there is none, so with duplicate names the
		// earliest entry wins.
		return m_listBoosts.FindIndex(delegate(tileAnimation ni)
		                              {
			return (ni.m_animationName == _name);
		});
	}

	public tileAnimation getSupremeTileAnimationByName(string _supremeName)
	{
		int _index = findSupremeIndexByAnimationName(_supremeName);
		if(_index != -1)
		{
			return m_listSupremeAnimation[_index];
		}
		return new tileAnimation();
	}

	protected int findSupremeIndexByAnimationName(string _supremeName)
	{
		return m_listSupremeAnimation.FindIndex(delegate(tileAnimation ni)
		                                        {
			return (ni.m_animationName == _supremeName);
		});
	}
	
	public tileAnimation getTileAnimationByName(string _aniName)
	{
		int _index = findIndexByAnimationName(_aniName);
		if(_index != -1)
		{
			return m_listTileAnimation[_index];
		}
		return new tileAnimation();

	}

	protected int findIndexByAnimationName(string _aniName)
	{
		return m_listTileAnimation.FindIndex(delegate(tileAnimation ni)
		                                     {
			return (ni.m_animationName == _aniName);
		});
	}

	public IEnumerator startPackTileSprite()
	{
		Debug.Log("startPackTileSprite");
		m_isSpriteSheetReady = false;
		// The texture and its text description share one path; the type argument to Resources.Load
		// picks which asset is returned.
		m_texturePack = Resources.Load(Util.getTextureUsePath() + m_texturePackConfigFile, typeof(Texture2D)) as Texture2D;
		TextAsset _txtAst = (TextAsset)Resources.Load(Util.getTextureUsePath() + m_texturePackConfigFile, typeof(TextAsset));
		// The JSON must hold a top-level "frames" object that maps each frame name to an object
		// with a "frame" entry holding x, y, w and h.
		IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize(_txtAst.ToString());
		IDictionary _frames = (IDictionary)dict["frames"];
		float _width = this.m_texturePack.width;
		float _height = this.m_texturePack.height;
		Dictionary<string, Rect> _list = new Dictionary<string, Rect>();
		foreach(DictionaryEntry item in _frames)
		{
			IDictionary _frame = (IDictionary)((IDictionary)item.Value)["frame"];

			// For example, "frame": {"x":64,"y":0,"w":32,"h":32} becomes Rect(64, 0, 32, 32);
			// values go through ToString and int.Parse, so a non-integer value throws.
			_list.Add(item.Key.ToString(), new Rect(int.Parse(_frame["x"].ToString()), int.Parse(_frame["y"].ToString()), int.Parse(_frame["w"].ToString()), int.Parse(_frame["h"].ToString())));
		}
		for(int i = 0; i < m_listTileAnimation.Count; i++)
		{
			// Every animation in the list gets the full frame table and the texture size.
			m_listTileAnimation[i].setInfoFromPackerInfos(_width, _height, _list);
		}

		// Same steps for the second pack, with a fresh dictionary so frame names from the first
		// pack don't carry over.
		m_textureSupremePack = Resources.Load(Util.getTextureUsePath() + m_textureSupremeConfigFile, typeof(Texture2D)) as Texture2D;
		TextAsset _txtSupremeAst = (TextAsset)Resources.Load(Util.getTextureUsePath() + m_textureSupremeConfigFile, typeof(TextAsset));
		dict = (IDictionary)MiniJSON.Json.Deserialize(_txtSupremeAst.ToString());
		_frames = (IDictionary)dict["frames"];
		_width = this.m_textureSupremePack.width;
		_height = this.m_textureSupremePack.height;
		_list = new Dictionary<string, Rect>();
		foreach(DictionaryEntry item in _frames)
		{
			IDictionary _frame = (IDictionary)((IDictionary)item.Value)["frame"];

			_list.Add(item.Key.ToString(), new Rect(int.Parse(_frame["x"].ToString()), int.Parse(_frame["y"].ToString()), int.Parse(_frame["w"].ToString()), int.Parse(_frame["h"].ToString())));
		}
		for(int i = 0; i < m_listSupremeAnimation.Count; i++)
		{
			m_listSupremeAnimation[i].setInfoFromPackerInfos(_width, _height, _list);
		}

		// Same steps again for the third pack and m_listBoosts.
		m_textureBoostPack = Resources.Load(Util.getTextureUsePath() + m_textureBoostConfigFile, typeof(Texture2D)) as Texture2D;
		TextAsset _txtBoostAst = (TextAsset)Resources.Load(Util.getTextureUsePath() + m_textureBoostConfigFile, typeof(TextAsset));
		dict = (IDictionary)MiniJSON.Json.Deserialize(_txtBoostAst.ToString());
		_frames = (IDictionary)dict["frames"];
		_width = this.m_textureBoostPack.width;
		_height = this.m_textureBoostPack.height;
		_list = new Dictionary<string, Rect>();
		foreach(DictionaryEntry item in _frames)
		{
			IDictionary _frame = (IDictionary)((IDictionary)item.Value)["frame"];
			
			_list.Add(item.Key.ToString(), new Rect(int.Parse(_frame["x"].ToString()), int.Parse(_frame["y"].ToString()), int.Parse(_frame["w"].ToString()), int.Parse(_frame["h"].ToString())));
		}
		for(int i = 0; i < m_listBoosts.Count; i++)
		{
			m_listBoosts[i].setInfoFromPackerInfos(_width, _height, _list);
		}


		// If any load or parse above throws, this line is never reached and the flag stays false.
		m_isSpriteSheetReady = true;

		yield return null;
	}
}

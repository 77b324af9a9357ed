/*
 * A collection tile. setUpTile stores the tile's index, shows its name in upper case and its
 * amount, and has SupremeScript draw the alien. On release the tile sends its index with the
 * action.
 */
using UnityEngine;

public class ButtonAlienCollection : ButtonBasic
{
	public TextMesh m_textObject;
	public TextMesh m_textNameObject;
	public SupremeScript m_script;

	protected int m_index = -1;
	
	public void setUpTile(int _index, SupremeScript.SUPREME_TYPE _type, int _amount, string _name)
	{
		m_index = _index;

		if (m_textNameObject != null)
		{
			m_textNameObject.text = _name.ToUpper();
		}
		
		bool hasAmount = false;
		TILE_TYPE tileType = TILE_TYPE.STILL;

		// A zero or negative amount draws a silhouette and hides the count; any positive amount
		// draws a still tile with its number.
		if (_amount <= 0)
		{
			tileType = TILE_TYPE.SILHOUETTE;
		}
		else
		{
			hasAmount = true;
		}

		if (m_textObject != null)
		{
			m_textObject.text = _amount.ToString();
			m_textObject.gameObject.SetActive(hasAmount);
		}

		m_script.setupTile(_type, 0, tileType);
	}
	
	public override void onMouseUp()
	{
		if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
		{
			messagee.SendMessage(message.ToString(), m_index);
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_clickId);
		}
	}
}

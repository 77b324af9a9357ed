/// <doc>
/// Each item in the high score list, this is the start of the highscore list
/// </doc>
using UnityEngine;

public class HighScoreItem : MonoBehaviour 
{
	public BasicSpriteSetup[] m_powerUpItems;

	public TextMesh m_textMesh1;
	public TextMesh m_textMesh2;
	public TextMesh m_textMesh3;

	/// <summary>
	/// The text meshes are treated as optional here and blanked only if assigned; showEmpty checks
	/// them too, while the other show methods use them without checks.
	/// </summary>
	void Awake()
	{
		if(m_textMesh1 != null)
		{
			m_textMesh1.text = string.Empty;
		}
		if(m_textMesh2 != null)
		{
			m_textMesh2.text = string.Empty;
		}
		if(m_textMesh3 != null)
		{
			m_textMesh3.text = string.Empty;
		}
	}

	/// <doc>
	/// Display a high score with the entry
	/// </doc>
	public void showHighScore(PlayerHighScore.highScoreEntry _entry)
	{
		m_textMesh2.gameObject.renderer.enabled = true;
		m_textMesh3.gameObject.renderer.enabled = false;
		foreach(BasicSpriteSetup _basicSpriteSetup in m_powerUpItems)
		{
			_basicSpriteSetup.gameObject.renderer.enabled = false;
		}
			
		// "N0" groups thousands and drops decimals using the current culture, for example 1234567
		// becomes 1,234,567.
		m_textMesh1.text = _entry.score.ToString("N0").ToUpper();
		// entry.time is read as DateTime ticks and shown as day, abbreviated month and year,
		// upper-cased.
		m_textMesh2.text = new System.DateTime(_entry.time).ToString("dd MMM yyyy").ToUpper();
	}

	
	/// <doc>
	/// Display a high score with the entry
	/// </doc>
	public void showHighScoreFP(PlayerHighScore.fpHighScoreEntry _entry)
	{
		m_textMesh2.gameObject.renderer.enabled = false;
		m_textMesh3.gameObject.renderer.enabled = true;
		m_textMesh1.text = _entry.score.ToString("N0").ToUpper();
		// totalTime in seconds is split into minutes and seconds, for example 125 shows as 02:05.
		m_textMesh3.text = string.Format("{0:00}:{1:00}", Mathf.Floor(_entry.totalTime / 60), Mathf.Floor(_entry.totalTime % 60)).ToUpper();
	
		// _count is the next free icon slot. The active power-up takes the first slot, non-zero
		// passive ids take the following ones, and zero ids are skipped. The array needs a slot
		// for every non-zero id, or indexing throws.
		int _count = 0;
		if(_entry.activeId != 0)
		{
			m_powerUpItems[_count].gameObject.renderer.enabled = true;
			m_powerUpItems[_count].setTextureByName(FastPacePowerUps.getFastPacePowerTextureFromId(_entry.activeId));
			_count++;
		}
		for(int i=0; i<_entry.passiveIds.Length; i++)
		{
			if(_entry.passiveIds[i] != 0)
			{
				m_powerUpItems[_count].gameObject.renderer.enabled = true;
				m_powerUpItems[_count].setTextureByName(FastPacePowerUps.getFastPacePowerTextureFromId(_entry.passiveIds[i]));
				_count++;
			}
		}
	
		// Slots after the last used one are hidden, which clears icons left over from a previous
		// entry.
		for(int i= _count; i < m_powerUpItems.Length; i++)
		{
			m_powerUpItems[i].gameObject.renderer.enabled = false;
		}
	}

	/// <doc>
	/// Virtually delete the highscore, show default
	/// </doc>
	public void showEmpty()
	{
		if(m_textMesh1 != null)
		{
			m_textMesh1.text = "-";
		}
		if(m_textMesh2 != null)
		{
			m_textMesh2.gameObject.renderer.enabled = false;
		}
		if(m_textMesh3 != null)
		{
			m_textMesh3.gameObject.renderer.enabled = false;
		}
		foreach(BasicSpriteSetup _basicSpriteSetup in m_powerUpItems)
		{
			_basicSpriteSetup.gameObject.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Reuses the three meshes for ranked lists: m_textMesh3 holds the rank, m_textMesh2 the name
	/// and m_textMesh1 the score. It does not change which renderers are enabled.
	/// </summary>
	public void showScoreloopHighScore(int _rank, string _name, string _score)
	{
		m_textMesh3.text = _rank.ToString();
		m_textMesh2.text = _name;
		m_textMesh1.text = _score;
	}
	
	public void showInName(string _name)
	{
		m_textMesh3.text = string.Empty;
		m_textMesh2.text = _name;
		m_textMesh1.text = string.Empty;
	}
	
	public void showScoreloopEmpty()
	{
		m_textMesh3.text = string.Empty;
		m_textMesh2.text = string.Empty;
		m_textMesh1.text = string.Empty;
	}
}

/*
 * Keeps two per-player top-ten tables: one of plain scores stamped with tick times, and one of
 * scores with a total time and power selections, plus the best score and best time seen for the
 * second table. init reads a string stored under the current player's "_hSS" key, dispatches on
 * its leading version number, and calls reset (which saves empty tables) when parsing fails. Save
 * writes the version, "|", then getHighScoreString's text. init must run before the add methods,
 * since it creates the lists, and the add methods change memory only, so Save is needed to persist
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

public class PlayerHighScore 
{
	protected const int IO_VERSION_ORG = 0;
	protected const int IO_VERSION_1 = 1;
	protected const string IO_DELIMITER = "|";
	
	protected int 																m_version;
	protected List<PlayerHighScore.highScoreEntry> 								m_highScores;
	protected List<PlayerHighScore.fpHighScoreEntry>							m_fpHighScores;
	protected float 															m_fpBestTime;
	protected float 															m_fpBestScore;
	
	public struct fpHighScoreEntry
	{
		public float totalTime;
		public int score;
		public PowerSelection[] passiveIds;
		public PowerSelection activeId;
	}
	
	public struct highScoreEntry 
	{
		public Int64 time;
		public int score;
	}
	
	public PlayerHighScore()
	{
	}
	
	public void init()
	{
		m_highScores = new List<PlayerHighScore.highScoreEntry>();
		m_fpHighScores = new List<PlayerHighScore.fpHighScoreEntry>();

		m_fpBestTime = 0f;
		m_fpBestScore = 0f;

		// Stays true for an empty stored string, so a player with no data goes through reset and
		// gets an empty table saved.
		bool _needReset = true;
		// Load data from PlayerPrefs
		string _highScoreString = PlayerSaveSystem.getInstance().getStringData( PlayerSystem.CurrentPlayer + "_hSS", string.Empty );

		LogUtil.Log("Load High Scores Data: " + _highScoreString);
		
		m_version = IO_VERSION_1;
		if(_highScoreString != string.Empty)
		{
			var delimiter = IO_DELIMITER;
			var tokens = _highScoreString.Split(delimiter.ToCharArray());
			// This parse is outside any try, so a non-numeric prefix throws out of init; a string
			// without "|" also throws at tokens[1].
			int _version = int.Parse(tokens[0]);
			
			switch (_version)
			{				
				// Version 0 held only plain entries with no ";" section; after a successful parse
				// Save rewrites it with m_version already set to IO_VERSION_1.
				case IO_VERSION_ORG :
					_needReset = ! processHighScoreString_0(tokens[1]);
					if (!_needReset)
					{
						Save();
					}
					break;
				case IO_VERSION_1 :
				// Unknown version numbers are parsed with the version 1 layout.
				default:
					_needReset = ! processHighScoreString(tokens[1]);
					break;
			}
		}
		

		if(_needReset)
		{
			reset();
		}
	}
	
	public void reset()
	{
		m_highScores = new List<PlayerHighScore.highScoreEntry>();
		m_fpHighScores = new List<PlayerHighScore.fpHighScoreEntry>();
		
		m_fpBestTime = 0f;
		m_fpBestScore = 0f;		

		Save();
	}
	
	public void Save()
	{
		// Save current StringData
		var _currentStringData = getHighScoreString();

		var myString = m_version + IO_DELIMITER;
		myString += _currentStringData;
		
		PlayerSaveSystem.getInstance().setStringData( PlayerSystem.CurrentPlayer + "_hSS", myString);
	}
	
	protected bool processHighScoreString(string _input)
	{
		try
		{
			// Layout is "plain;fp". Missing ";" throws at _playerData[1], the outer catch returns
			// false, and init resets everything.
			string[] _playerData = _input.Split(';');
			string[] _content;
			if(_playerData[0] != string.Empty)
			{
				_content = _playerData[0].Split(',');
				for(int i = 0; i < _content.Length; ++i)
				{
					try
					{
						string[] _score = _content[i].Split(':');
						highScoreEntry _newScoreEntry = new highScoreEntry();
						
						_newScoreEntry.time = Int64.Parse(_score[0]);
						_newScoreEntry.score = int.Parse(_score[1]);
								
						m_highScores.Add(_newScoreEntry);
					}
					catch
					{
						// A single bad entry is skipped and the rest still load.
						Debug.LogError("Hive Mode HighScores Entry Corrupted, remove this: " + _content[i]);
					}
				}
			}
			
			if(_playerData[1] != string.Empty)
			{
				_content = _playerData[1].Split(',');
				for(int i = 0; i < _content.Length; ++i)
				{
					try
					{
						string[] _score = _content[i].Split(':');
						fpHighScoreEntry _newScoreEntry = new fpHighScoreEntry();
						
						_newScoreEntry.score = int.Parse(_score[0]);
						// Invariant culture matches getHighScoreString, so "65.5" round-trips on
						// devices whose locale uses a comma decimal.
						_newScoreEntry.totalTime = float.Parse (_score[1], CultureInfo.InvariantCulture);
						_newScoreEntry.activeId = (PowerSelection)Enum.Parse ( typeof(PowerSelection), _score[2] );
						_newScoreEntry.passiveIds = new PowerSelection[3];
						_newScoreEntry.passiveIds[0] = (PowerSelection)Enum.Parse ( typeof(PowerSelection), _score[3] );
						_newScoreEntry.passiveIds[1] = (PowerSelection)Enum.Parse ( typeof(PowerSelection), _score[4] );
						_newScoreEntry.passiveIds[2] = (PowerSelection)Enum.Parse ( typeof(PowerSelection), _score[5] );
								
						m_fpHighScores.Add(_newScoreEntry);
						
						// Best score and best time are separate maxima and can come from different
						// entries.
						if(_newScoreEntry.score > m_fpBestScore)
						{
							m_fpBestScore = _newScoreEntry.score;
						}
						
						if(_newScoreEntry.totalTime > m_fpBestTime)
						{
							m_fpBestTime = _newScoreEntry.totalTime;
						}
					}
					catch
					{
						Debug.LogError("BlitzMode Entry Corrupted, remove this: " + _content[i]);
					}
				}
			}
		return true;
		} catch(Exception e)
		{
			UnityEngine.Debug.Log(e.ToString());
			return false;
		}
	}
	
	protected string getHighScoreString()
	{
		string _str = string.Empty;
		List<string> _content = new List<string>();
		foreach (highScoreEntry entry in m_highScores)
		{
			_content.Add(entry.time + ":" + entry.score);
		}
		
		_str += string.Join(",", _content.ToArray() );
		
		// The ";" is always written, so two empty tables serialize as ";" and are saved as "1|;".
		_str += ";";
		
		_content.Clear();
		for( int i = 0; i < m_fpHighScores.Count; ++i )
		{
			string _conStr = string.Empty;
			_conStr += m_fpHighScores[i].score.ToString() + ":";
			_conStr += m_fpHighScores[i].totalTime.ToString(CultureInfo.InvariantCulture) + ":";
			_conStr += m_fpHighScores[i].activeId.ToString() + ":";
			// Each fp entry needs at least three passive ids or this indexing throws.
			_conStr += m_fpHighScores[i].passiveIds[0].ToString() + ":";
			_conStr += m_fpHighScores[i].passiveIds[1].ToString() + ":";
			_conStr += m_fpHighScores[i].passiveIds[2].ToString();
			_content.Add(_conStr);
		}
		
		_str += string.Join(",", _content.ToArray() );
		
		return _str;
	}
	
	/// <summary>
	/// True only when the score beats every stored score strictly; an empty table gives true, a tie
	/// gives false.
	/// </summary>
	protected bool checkIsNewHighScore(int _score)
	{
		bool _check = true;
		for(int i = 0; i < m_highScores.Count; i++)
		{
			if(m_highScores[i].score >= _score)
			{
				_check = false;
			}
		}
		
		return _check;
	}
	
	public bool addNewScore(int _score)
	{
		// Zero and negative scores are neither stored nor reported as new highs.
		if(_score <= 0)
		{
			return false;
		}
		
		Int64 _time = System.DateTime.Now.Ticks;
		
		bool _check = checkIsNewHighScore(_score);
		
		highScoreEntry _newHighScore = new highScoreEntry();
		_newHighScore.time = _time;
		_newHighScore.score = _score;
		m_highScores.Add(_newHighScore);
		
		// After adding, the list holds at most eleven entries sorted high to low, so removing
		// index 10 drops the lowest and keeps ten.
		m_highScores.Sort(new Comparison<highScoreEntry>(scoreSort));
		
		if(m_highScores.Count > 10)
		{
			m_highScores.RemoveAt(10);
		}
		
		return _check;
	}
	
	public highScoreEntry[] getAllHighScores()
	{	

		return m_highScores.ToArray();
	}
	
	protected int scoreSort(highScoreEntry a, highScoreEntry b)
	{
		// b minus a puts higher scores first.
		return b.score - a.score;
	}
	
	protected bool checkIsNewHighScoreFP(int _score)
	{
		bool _check = true;
		for(int i = 0; i < m_fpHighScores.Count; i++)
		{
			if(m_fpHighScores[i].score >= _score)
			{
				_check = false;
			}
		}
		
		return _check;
	}
	
	protected bool checkIsNewBestTimeFP(float _time)
	{
		bool _check = true;
		for(int i = 0; i < m_fpHighScores.Count; i++)
		{
			if(m_fpHighScores[i].totalTime >= _time)
			{
				_check = false;
			}
		}
		
		return _check;
	}
	
	public void addNewScoreFP(int _score, float _totalTime, PowerSelection _activeId, PowerSelection[] _passiveIds, out bool _isNewHighScore, out bool _isNewBestTime)
	{
		_isNewHighScore = false;
		_isNewBestTime = false;
		
		if(_score <= 0)
		{
			return;
		}
		
		// Compared with the running bests rather than the list, so the flags say whether this run
		// beat every earlier run.
		if(_score > m_fpBestScore)
		{
			_isNewHighScore = true;
			m_fpBestScore = _score;
		}
		
		if(_totalTime > m_fpBestTime)
		{
			_isNewBestTime = true;
			m_fpBestTime = _totalTime;
		}
		
		fpHighScoreEntry _newHighScore = new fpHighScoreEntry();
		_newHighScore.score = _score;
		_newHighScore.totalTime = _totalTime;
		_newHighScore.activeId = _activeId;
		// The caller's array is stored as is, so later changes to it alter this entry.
		_newHighScore.passiveIds = _passiveIds;
		m_fpHighScores.Add(_newHighScore);
		
		m_fpHighScores.Sort(new Comparison<fpHighScoreEntry>(scoreSortFP));
		
		if(m_fpHighScores.Count > 10)
		{
			m_fpHighScores.RemoveAt(10);
		}
	}

	public fpHighScoreEntry[] getAllHighScoresFP()
	{	
		return m_fpHighScores.ToArray();
	}
	
	protected int scoreSortFP(fpHighScoreEntry a, fpHighScoreEntry b)
	{
		int ret = b.score - a.score;
		if (ret == 0)
			return (int)(b.totalTime - a.totalTime);
		return ret;
	}

	public string StrFPBestTime
	{
		get
		{
			if(m_fpBestTime != 0)
			{
				// Minutes and seconds, e.g. 125.7 gives "02:05"; zero means no run yet and shows
				// "-".
				return string.Format("{0:00}:{1:00}", Mathf.Floor(m_fpBestTime/60f), Mathf.Floor(m_fpBestTime%60f));
			}
			return "-";
		}
	}
	
	public string StrFPBestScore
	{
		get
		{
			if(m_fpBestScore != 0)
			{
				// N0 adds the current culture's group separators, e.g. 12345 gives "12,345" in
				// en-US.
				return m_fpBestScore.ToString("N0");
			}
			return "-";
		}
	}

	/// <summary>
	/// Legacy layout with only plain entries; unlike processHighScoreString, one bad entry fails
	/// the whole load and init resets.
	/// </summary>
	protected bool processHighScoreString_0(string _input)
	{
		try
		{
			if(_input != string.Empty)
			{
				string[] _content = _input.Split(',');
				for(int i = 0; i < _content.Length; ++i)
				{
					string[] _score = _content[i].Split(':');
					highScoreEntry _newScoreEntry = new highScoreEntry();
					
					_newScoreEntry.time = Int64.Parse(_score[0]);
					_newScoreEntry.score = int.Parse(_score[1]);
							
					m_highScores.Add(_newScoreEntry);
				}
			}
		return true;
		} catch(Exception e)
		{
			UnityEngine.Debug.Log(e.ToString());
			return false;
		}
	}
}

/*
 * Tracks one achievement's counter and the platform achievement events linked to it, each with a
 * target total and a reported flag. The constructor builds the events from a config string. The
 * counter then moves through setAchievementFromGame or addAchievementFromGame, and each pushes
 * progress to GameAgent for every event not yet reported. getAchievementDataString and
 * setAchievementFromData write and read the same dash, ampersand and percent layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameModule;

public class achievementEntry
{
	protected const string ACHIEVEMENT_PREFIX = "";
	
	protected GlobalDefination.AchievementType m_type;
	protected string m_achievementSecondData;
	/// <summary>
	/// Shared progress counter checked against every event's total.
	/// </summary>
	protected int m_achvCount;

	protected List<achievementEvent> m_achievementEvents;
	
	/// <summary>
	/// When true, progress is sent as increments instead of a single unlock at completion.
	/// </summary>
	protected bool m_keenProgression;
	
	public achievementEntry(GlobalDefination.AchievementType _type, string _secondData, string _eventsStr, bool _keenProgression )
	{
		m_type = _type;
		m_achievementSecondData = _secondData;
		m_achievementEvents = new List<achievementEvent>();
		
		m_achvCount = 0;
		
		m_keenProgression = _keenProgression;
		
		// Config is "eventId:total,eventId:total", e.g. "a1:10,a2:50" gives two events with totals
		// 10 and 50.
		string[] tmp = _eventsStr.Split(',');
		for(int i = 0; i < tmp.Length; i++)
		{
			string[] itemDetail = tmp[i].Split(':');
			
			achievementEvent itemEvent;
			itemEvent = new achievementEvent();
			itemEvent.m_achievementEventId = itemDetail[0];
			itemEvent.m_achvTotal = int.Parse(itemDetail[1]);
			
			m_achievementEvents.Add(itemEvent);
		}
		
		if(m_achievementEvents.Count <= 0)
		{
			Debug.LogError("Achievement Setting Improper!!!: " + _type.ToString() + " - " + _secondData);
		}
	}
	
	public string getAchievementDataString()
	{
		string _output = string.Empty;
		// Output looks like "type-second-count-a1%0&a2%1", where 0 marks a reported event and 1 an
		// unreported one.
		_output+= ((int) m_type).ToString() + '-' + m_achievementSecondData + '-' + m_achvCount.ToString() + '-';
		
		for(int i = 0; i < m_achievementEvents.Count; i ++)
		{
			_output += m_achievementEvents[i].m_achievementEventId + '%' + (m_achievementEvents[i].m_isReported?0:1).ToString();
			if(i != (m_achievementEvents.Count - 1))
			{
				_output += '&';
			}
		}
		
		return _output;
	}
	
	public void setAchievementFromData_2(int _amount, string _extData)
	{
		m_achvCount = _amount;
		
		// Older layout: entries split on '*' with the flag written as "True" or "False".
		string[] dataArry = _extData.Split('&');
		for(int i=0; i< dataArry.Length;i ++)
		{
			string[] _eventDetails = dataArry[i].ToString().Split('*');
			int index = m_achievementEvents.FindIndex(ni => ni.m_achievementEventId == _eventDetails[0].ToString());
			if(index != -1)
			{
				achievementEvent _itmp = m_achievementEvents[index];
				_itmp.m_isReported = bool.Parse(_eventDetails[1]);
				m_achievementEvents[index] = _itmp;
			}
		}
	}
	
	public void setAchievementFromData(int _amount, string _extData)
	{
		m_achvCount = _amount;
		
		string[] dataArry = _extData.Split('&');
		for(int i=0; i< dataArry.Length;i ++)
		{
			string[] _eventDetails = dataArry[i].ToString().Split('%');
			int index = m_achievementEvents.FindIndex(ni => ni.m_achievementEventId == _eventDetails[0].ToString());
			if(index != -1)
			{
				achievementEvent _itmp = m_achievementEvents[index];
				// Inverse of getAchievementDataString: "a1%0" marks a1 as reported. Ids that match
				// no event are ignored.
				_itmp.m_isReported = (int.Parse(_eventDetails[1]) == 0)?true:false;
				m_achievementEvents[index] = _itmp;
			}
		}
	}
	
	public bool setAchievementFromGame( int _amount )
	{
		//Online only can get more not less. Online point is real adding
		if(_amount >= m_achvCount)
		{
			m_achvCount = _amount;
			checkCommitGameCenter();
			return true;
		}
		return false;
	}
	
	public void addAchievementFromGame( int _amount )
	{
		m_achvCount += _amount;
		// Passes the increment so that keen-progression events submit exactly the amount added.
		checkCommitGameCenter(_amount);
	}
	
	protected void checkCommitGameCenter(int _addedAmount = 0)
	{
		for(int i=0; i < m_achievementEvents.Count; i ++)
		{
			achievementEvent _tmp = m_achievementEvents[i];
			if(_tmp.m_isReported == false)
			{
				// With count 7 and total 10 the progress is 0.7, so a non-keen event is not
				// submitted yet.
				float _progress = (float) m_achvCount/m_achievementEvents[i].m_achvTotal;
				if(_progress > 1.0f)
				{
					_progress = 1.0f;
					
				}
				
				if(m_keenProgression)
				{
					// Called from setAchievementFromGame, the increment is the default of 0.
					GameAgent.Instance.submitIncrementAchievement(m_achievementEvents[i].m_achievementEventId
						, _addedAmount);
				}else if(_progress >= 1.0f){
					GameAgent.Instance.submitAchievement(m_achievementEvents[i].m_achievementEventId );
				}
			}
		}
	}
	
	public void setReportToFalse()
	{
		// Clears every flag so the next commit submits all events again.
		for(int i=0; i < m_achievementEvents.Count; i ++)
		{
			achievementEvent _itmp = m_achievementEvents[i];
			_itmp.m_isReported = false;
			m_achievementEvents[i] = _itmp;
		}
	}
	
	public GlobalDefination.AchievementType AchvType
	{
		get
		{
			return m_type;
		}
	}
	
	public string Type2
	{
		get
		{
			return m_achievementSecondData;
		}
	}
	
	public int AchvCounter
	{
		get
		{
			return m_achvCount;
		}
	}
}

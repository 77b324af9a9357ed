/*
 * Information pop-up that fills an optional title and message TextMesh; each setter skips any mesh
 * that is not assigned.
 */
using UnityEngine;

public class PopUpBoostInfo: PopUpBase
{
	public TextMesh		m_txtTitle;
	public TextMesh		m_txtMessage;
	
	public void setTextMessage(string _msg)
	{	
		if(m_txtMessage != null)
		{
			m_txtMessage.text = _msg;	
		}
	}
	
	public void setTextMessage(string _title, string _msg)
	{	
		if(m_txtTitle != null)
		{
			m_txtTitle.text = _title;
		}
			
		if(m_txtMessage != null)
		{
			m_txtMessage.text = _msg;	
		}
	}
}

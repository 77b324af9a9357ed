/*
 * Sets the two text lines of a TweenBase pop-and-fade word effect.
 */
using UnityEngine;

public class TweenSupremeWord : TweenBase {

	public TextMesh m_content1;
	public TextMesh m_content2;
	
	void Start () 
    {
	
	}
	
	public void setContent(string _content1, string _content2)
	{
		m_content1.text = _content1;
		m_content2.text = _content2;
	}
}

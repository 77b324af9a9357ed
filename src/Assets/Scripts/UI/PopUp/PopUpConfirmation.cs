/*
 * Yes/no pop-up. The answer goes to the onConfirm callback set through setTheCallback, and the pop
 * then closes through closeThePop. The back key counts as no, and clicks are ignored while an open
 * or close animation is running.
 */
using UnityEngine;

public class PopUpConfirmation : PopUpBase
{
	protected PopUpBase.onConfirm	m_callback;
	
	public TextMesh				m_textMesh;
	
	//--------------------------base method------------------------------------
	public override void readyThePop()
	{
		base.readyThePop();
		
		// Cleared on every ready so a callback from an earlier use can't fire; setTheCallback
		// therefore has to be called after readyThePop.
		m_callback = null;
	}
	
	public void setTheCallback(PopUpBase.onConfirm _callback)
	{
		m_callback = _callback;
	}
	
	//--------------------protected method--------------------------------------
	protected void onConfirmationYes()
	{
		if (m_isAnimating)
			return;
		
		if(m_callback != null)
		{
			m_callback(true);
		}
		
		closeThePop();
	}
	
	protected void onConfirmationNo()
	{
		if (m_isAnimating)
			return;
		
		if(m_callback != null)
		{
			m_callback(false);
		}
		
		closeThePop();
	}
	
	//--------------------------base method------------------------------------
	public override void onBackPressed()
	{
		onConfirmationNo();
	}
	
	//--------------------------default set / show  method---------------------
	public void setTextMessage(string _str)
	{	
		if(m_textMesh != null)
		{
			m_textMesh.text = _str;	
		}
	}
	
	public void disableNoButton()
	{
		// Removes only the collider, so the no button stays visible but no longer receives clicks.
		Destroy(gameObject.transform.Find("Btn_no").gameObject.collider);
	}
	
	//public function for powerup particle to return the yes button's location
	public Vector3 getYesBtnLocation()
	{
		// Looks the child up by name on every call.
		return gameObject.transform.Find("Btn_yes").gameObject.transform.position;
	}
}

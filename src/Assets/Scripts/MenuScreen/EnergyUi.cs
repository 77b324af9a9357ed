/*
 * Displays remaining energy and escalates warnings as it drops. checkEnergyNeedWarn derives a
 * state from the energy value and two flags that record whether the warning and the critical alert
 * have been given. It then plays the warning sound and tutorial, recolours the text, and starts or
 * stops a coroutine that replays the critical effect. init must run first so the original text
 * colour can be restored later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnergyUi : MonoBehaviour 
{
	public GameObject m_textObject;
	public GameObject m_energyCriticalEffect;
	public ButtonToggle m_energyImage;
	public Color m_warnTextColor;
    
    protected Color m_textObjectColor;
    
    protected bool m_warningGive;
    protected bool m_criticalGive;
    
    protected enum EnergyState
    {
    	NORMAL,
    	SHOW_WARNING,
    	WARNING,
    	SHOW_CRITICAL,
    	CRITICAL,
    	BACK_TO_WARNING,
    	BACK_TO_NORMAL,
    	GAME_OVER,
    	SHOW_GAME_OVER,
    }
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void init()
	{
		// Saved so that BACK_TO_NORMAL can put the colour back after the warning colour has been
		// applied.
		m_textObjectColor = m_textObject.renderer.material.color;
	}
	
	public void updateEnergyAmount()
	{
		m_textObject.GetComponent<TextMesh>().text = PlayerSystem.getInstance().getGameData().getEnergyLeftValue().ToString();
	}
	
	/// <summary>
	/// Clears both flags and stops the repeating effect, so later checks start again from the first
	/// warning.
	/// </summary>
	public void updateEndGame()
	{
		m_criticalGive = false;
		m_warningGive = false;
		m_textObject.GetComponent<TextMesh>().text = "-";
		StopCoroutine("updateEnergyCritical");
	}
	
	
	///
	///  ======= Energy Level Warning Start ========
	/// 
	
	void showEnergyWarningReuseCode()
	{
		m_warningGive = true;
		AudioManager.Instance.PlaySoundEffect(Audio.ENERGY_RUNNING_OUT);
		TutorialSystem.checkEnergyTutorial();
	}
	
	public void checkEnergyNeedWarn()
	{
		switch(getCurrentEnergyState())
		{
		case EnergyState.SHOW_WARNING:
			{
				// Reached the first time energy is 10 or less with no warning given. The coroutine
				// started with false restarts the critical effect once, without repeating.
				showEnergyWarningReuseCode();
				
				//Change blinking color
				m_textObject.renderer.material.color = m_warnTextColor;
				
				//Don't make it blink
				StartCoroutine("updateEnergyCritical", false);
			}
			break;
		case EnergyState.SHOW_CRITICAL:
			{
				// Energy can fall from above 10 straight to 5 or less, so the warning sound and
				// tutorial are given here if they were skipped.
				if(!m_warningGive)
				{
					showEnergyWarningReuseCode();
				}
				
				m_criticalGive = true;
				
				//Change blinking color
				m_textObject.renderer.material.color = m_warnTextColor;
				
				StartCoroutine("updateEnergyCritical", true);
			}
			break;
		case EnergyState.BACK_TO_WARNING:
			{
				m_criticalGive = false;
				
				//Stop making it blink
				StopCoroutine("updateEnergyCritical");
			}
			break;
		case EnergyState.BACK_TO_NORMAL:
			{
				m_criticalGive = false;
				m_warningGive = false;
				
				//Change blinking color
				m_textObject.renderer.material.color = m_textObjectColor;
				
				//Stop making it blink
				StopCoroutine("updateEnergyCritical");
			}
			break;
		}
	}
	
	///
	///  ======= Energy Level Warning End ========
	/// 

	public void updateEnergyImage()
	{
		m_energyImage.setTexture(PlayerSystem.getInstance().getSetting().isEnergyBoosterOn());
	}
	
	public Vector3 getTextLocation()
	{
		return gameObject.transform.TransformPoint(m_textObject.transform.localPosition);
	}
	
	/// <summary>
	/// Conditions are checked in order, so at 5 or less the critical branches win. For example,
	/// energy 4 gives SHOW_CRITICAL once, then CRITICAL; rising to 8 after that gives
	/// BACK_TO_WARNING; going above 10 with either flag set gives BACK_TO_NORMAL. Only the SHOW_
	/// and BACK_TO_ states cause work in checkEnergyNeedWarn.
	/// </summary>
	protected EnergyState getCurrentEnergyState()
	{
		if(PlayerSystem.getInstance().getGameData().getEnergyLeftValue() <= 5 && m_criticalGive)
		{
			return EnergyState.CRITICAL;
		}
		else if(PlayerSystem.getInstance().getGameData().getEnergyLeftValue() <= 5 && !m_criticalGive)
		{
			return EnergyState.SHOW_CRITICAL;
		}
		else if(PlayerSystem.getInstance().getGameData().getEnergyLeftValue() <= 10 && m_warningGive && !m_criticalGive)
		{
			return EnergyState.WARNING;
		}
		else if(PlayerSystem.getInstance().getGameData().getEnergyLeftValue() <= 10 && m_warningGive && m_criticalGive)
		{
			return EnergyState.BACK_TO_WARNING;
		}
		else if(PlayerSystem.getInstance().getGameData().getEnergyLeftValue() <= 10 && !m_warningGive)
		{
			return EnergyState.SHOW_WARNING;
		}
		else if(m_warningGive || m_criticalGive)
		{
			return EnergyState.BACK_TO_NORMAL;
		}
		return EnergyState.NORMAL;
	}
	
	/// <summary>
	/// Turning the effect object off and then on restarts it. With _loop true, this repeats every 3
	/// seconds until the coroutine is stopped by name.
	/// </summary>
	IEnumerator updateEnergyCritical(bool _loop)
	{
		do
		{
			m_energyCriticalEffect.gameObject.SetActive(false);
			m_energyCriticalEffect.gameObject.SetActive(true);
			
			if(_loop)
			yield return new WaitForSeconds(3);
			else
			StopCoroutine("updateEnergyCritical");
		}
		while(_loop == true);
	}
}

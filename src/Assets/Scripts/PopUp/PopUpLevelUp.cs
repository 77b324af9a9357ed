using UnityEngine;

public class PopUpLevelUp : PopUpBase {

	// *** Implementation parameter *** //
	public TextMesh m_energy;	// energy booster text
	public TextMesh m_gold;		// gold booster text
	public TextMesh m_energy2;	// booster2 text
	public TextMesh m_gold2;	// another booster text

	public float m_yPosAlone;	// if only have one set of boosters, use this position

	// textures (which number it is)
	public BasicSpriteSetup m_text1;
	public BasicSpriteSetup m_text2;
	protected GlobalDefination.onVoidFunction m_callBack;
	// *** End of Implementation parameter *** //



	// ************************************* //
	// ********** private methods ********** //
	// ************************************* //

	// on click yes of the confirmation
	protected void onConfirmationYes() {
		// if still animating, can not be clicked
		if ( m_isAnimating )
			return;
		
		// call the yes callback function
		if ( m_callBack != null )
			m_callBack();

		// The callback runs before closing, and only once the open animation has finished.
		closeThePop();
	}

	// call the function to set it up
	public void setPopUpText( int _level, int _energy, int _gold, int _energy2, int _gold2 ) {
		setLevelNumbers( _level );

		m_energy.text = "+ " + _energy;
		m_gold.text = "+ " + _gold;

		// A zero second value means there is no second booster. The first line moves to
		// m_yPosAlone, and the second TextMesh component is destroyed.
		if ( _energy2 != 0 )
			m_energy2.text = "+ " + _energy2;
		else {
			// set up a different height to show balance
			m_energy.transform.localPosition = new Vector3( m_energy.transform.localPosition.x, m_yPosAlone, m_energy.transform.localPosition.z );

			Destroy(m_energy2);
		}

		if ( _gold2 != 0 )
			m_gold2.text = "+ " + _gold2;
		else {
			// set up a different height to show balance
			m_gold.transform.localPosition = new Vector3( m_gold.transform.localPosition.x, m_yPosAlone, m_gold.transform.localPosition.z );

			Destroy(m_gold2);
		}
	}

	// set level number
	protected void setLevelNumbers( int _level ) {
		// The level is split into tens and units: 27 gives sprites 2 and 7. A level of 5 gives 0
		// and 5, so one sprite shows 5 and the second is hidden.
		int num1 = _level/10;
		int num2 = _level%10;

		// the number is two digit
		if ( num1 > 0 ) {
			m_text1.setTextureByName( "combo_number_" + num1 );
			m_text2.setTextureByName( "combo_number_" + num2 );
		} else {
			m_text1.setTextureByName( "combo_number_" + num2 );
			m_text2.renderer.enabled = false;
		}
	}

	// override to play sound
	public override void openThePop() {
		base.openThePop();

		// play the sound
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.LEVEL_UP);
	}

	// set the call back
	public void setTheCallback( GlobalDefination.onVoidFunction _callBack ) {
		m_callBack = _callBack;
	}

	// back key confirms the pop up
	public override void onBackPressed() {
		// The back key goes through the same animation guard as the confirm button.
		onConfirmationYes();
	}

	// ********** End of private methods ********** //
}

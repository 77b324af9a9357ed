using UnityEngine;

public class PopUpMaxAlien : PopUpBase {
	// alien portrait
	public SupremeScript m_alienPortrait;

	// alien's name
	public TextMesh m_alienNameText;

	// alien description text
	public TextMesh m_alienDescText;

	// alien's level
	public TextMesh m_alienLvlText;

	// boost of this alien
	public TextMesh m_alienBoostText;

	// unlock message for reward pop up
	public TextMesh m_alienRewardText;
	
	// boost for next level
	public TextMesh m_alienNextLevelBoostText;

	// the callback for this pop up
	public GlobalDefination.onVoidFunction m_callback;

	// callback when pop up show done
	public GlobalDefination.onVoidFunction m_appearDoneCallback;

	// set detail about the alien
	public void setAlienDetail ( SupremeScript.SUPREME_TYPE _alienType, bool _isSilhoutte, bool _isRewardPop = false ) {
		// get alien's data
		maxAlienEvolutionStruct _data = PlayerSystem.getInstance().getMetaData().getMaxAlienByType ( _alienType );
		// NONE from the lookup means no data exists for this type. Nothing on the popup is
		// updated; only a warning is logged.
		if ( _data.m_alienType != SupremeScript.SUPREME_TYPE.NONE ) {
			TILE_TYPE _silhouette = TILE_TYPE.STILL;
		
			// set silhouette
			if (_isSilhoutte) {
				// The silhouette view hides the level and the next-level boost, and the
				// description is formatted with the alien's name.
				_silhouette = TILE_TYPE.SILHOUETTE;
			
				// set description
				m_alienDescText.text = string.Format(StringTable.getString(116), _data.m_name);
				// "Find @ Queen Bee for further information"

				// set boost for next level to nothing
				m_alienNextLevelBoostText.text = string.Empty;
				
				// level empty
				m_alienLvlText.text = string.Empty;
				
			// if not silhouette, then we just grab description and level from data
			} else {
				m_alienDescText.text = _data.m_description;
				m_alienNextLevelBoostText.text = BoostSystem.Instance.getHiveBoostNextLevelDescriptionBySupremeType ( _alienType );
				
				// The level shown is capped at 9: a counter of 12 displays as 9.
				m_alienLvlText.text = string.Format( StringTable.getString( 246 ), Mathf.Min(_data.m_counter, 9).ToString());	// lvl:
			}
			
			// set boost
			m_alienBoostText.text = BoostSystem.Instance.getHiveBoostDescriptionBySupremeType ( _alienType );
			
			// set the picture of the alien
			m_alienPortrait.setupTile(_alienType, 0.0f, _silhouette);

			// set name
			m_alienNameText.text  = _data.m_name;

			// if it's reward pop..
			if (_isRewardPop && m_alienRewardText != null) {
				// show message of that pop up
				m_alienRewardText.text = StringTable.getString(114);	// Aliens Unlocked
			}
		}
		else{
			Debug.LogWarning("Can't find this type of alien: "+_alienType);
		}
	}

	// sets the callback
	public void setTheCallback ( GlobalDefination.onVoidFunction _callback ) {
		m_callback = _callback;
	}

	// call back for when this pop up shows done
	public void setAppearingCallback( GlobalDefination.onVoidFunction _callback ) {
		m_appearDoneCallback = _callback;
	}
	
	public override void closeThePop() {
		// do call back, if it needs to
		if ( m_callback != null )
			m_callback();				

		// The callback runs before the base close, on every close that goes through this override.
		base.closeThePop();
	}

	// when showing done
	protected override void onAppearingDone() {
		// see if needs callback
		if ( m_appearDoneCallback != null ){
			// This fires once per setAppearingCallback. It is cleared afterwards, so later
			// appearances don't repeat it.
			m_appearDoneCallback();

			// then reset it
			m_appearDoneCallback = null;
		}

		// pass along
		base.onAppearingDone();
	}
}

using UnityEngine;

public class PopUpHighScore : PopUpBase {
	public enum HighScoreType {
		NONE = 0,
		HIGHSCORE_HIVE = 1,
		HIGHSCORE_FASTPACE = 2
	}

	// *** Implementation parameter *** //
	public HighScoreItem[] m_highScoreLists;	// list of high score entries
	public ButtonTab m_fpBtn;					// fast pace button
	public ButtonTab m_hiveBtn;					// on hive button
	protected HighScoreType m_popUpType;
	// *** End of Implementation parameter *** //



	// ************************************ //
	// ********** public methods ********** //
	// ************************************ //

	// ready the pop up's data
	public override void readyThePop() {
		base.readyThePop();

		// The type is reset to NONE so that setHighScoreType never returns early here, and the
		// list is rebuilt on every open.
		m_popUpType = HighScoreType.NONE;

		if ( GameSystem.CurrentScene == GlobalDefination.Scene.FASTPACE_SELECTION || GameSystem.CurrentScene == GlobalDefination.Scene.FASTPACE_MODE )
			setHighScoreType( HighScoreType.HIGHSCORE_FASTPACE );
		else
			setHighScoreType( HighScoreType.HIGHSCORE_HIVE );
	}

	// set high score type
	public void setHighScoreType( HighScoreType _type ) {
		// see if need to reset
		if ( _type == m_popUpType )
			return;

		m_popUpType = _type;
		onRefresh();
	}

	// ********** End of public methods ********** //


	// ************************************* //
	// ********** Private methods ********** //
	// ************************************* //

	// ******************** Button links ******************** //

	// on hive high score, hive button clicked
	private void onHighScoreHiveClick() {
		setHighScoreType( HighScoreType.HIGHSCORE_HIVE );
	}

	// on fast pace high score, fast pace button clicked
	private void onHighScoreFPClick() {
		setHighScoreType( HighScoreType.HIGHSCORE_FASTPACE );
	}

	// ******************** End of Button links ******************** //


	// ******************** Refresh ******************** //

	// on refresh high score list
	private void onRefresh() {
		// index all the way to the end (since we are not sure which one of the game mode is being used)
		int counter = 0;

		// show different thing accordingly
		if ( m_popUpType == HighScoreType.HIGHSCORE_FASTPACE ) {
			m_fpBtn.setTexture( true );
			m_hiveBtn.setTexture( false );

			PlayerHighScore.fpHighScoreEntry[] temp = PlayerSystem.getInstance().getHighScores().getAllHighScoresFP();
			// m_highScoreLists must hold at least as many items as the entries returned.
			for ( int i = 0; i < temp.Length; ++i ) {
				m_highScoreLists[i].showHighScoreFP( temp[i] );
				counter++;
			}
		}
		else {
			m_fpBtn.setTexture( false );
			m_hiveBtn.setTexture( true );

			PlayerHighScore.highScoreEntry[] temp = PlayerSystem.getInstance().getHighScores().getAllHighScores();
			for ( int i = 0; i < temp.Length; ++i ) {
				m_highScoreLists[i].showHighScore( temp[i] );
				counter++;
			}
		}

		// showing remaining empty items
		for ( int i = counter; i < m_highScoreLists.Length; ++i ) {
			// Slots past the returned entries are blanked. Example: 10 items and 4 scores leaves
			// items 4 to 9 empty.
			m_highScoreLists[i].showEmpty();
		}
	}

	// ******************** End of Refresh ******************** //
	
	// ********** End of Private methods ********** //
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Paged help viewer. Only the current page's texture is loaded, by name from m_helpPageList.
/// </summary>
public class PopUpHelp : PopUpBase {

	public const int FASTPACE_DEFAULT_PAGE = 6;	// default page in fast pace scenes
	public const int CORE_WORMHOLE_PAGE = 5;	// wormhole page

	// *** Implementation parameter *** //
	public ButtonBasic m_prevButton;		// previous button (left one)
	public ButtonBasic m_nextButton;		// next button
	public TextMesh m_pageText;				// current page number
	public ButtonHelpPage m_helpPage;		// help page button object

	public List<string> m_helpPageList;		// help page file name list
	protected bool m_isMouseDown;			// mouse is down on help page?

	protected bool m_isChanging;		// is page changing?
	protected GlobalDefination.Direction m_direction;	// don't keep touch on the button so long...
	protected int m_pageSelection;		// current selection
	protected List<Texture2D> m_helpPageTexture;	// help page's textures

	// special: page flipping
	protected bool m_canFlipPage = true;

	// *** End of implementation parameter *** //


	// ************************************ //
	// ********** public methods ********** //
	// ************************************ //

	// ready the pop up's data
	public override void readyThePop() {
		base.readyThePop();

		// clear all the data
		m_isMouseDown = false;
		m_isChanging = false;
		m_direction = GlobalDefination.Direction.NONE;

		// remove texture first
		m_helpPage.gameObject.renderer.material.mainTexture = null;

		if ( GameSystem.CurrentScene == GlobalDefination.Scene.FASTPACE_MODE || 
			GameSystem.CurrentScene == GlobalDefination.Scene.FASTPACE_SELECTION ) {
			// The fast pace default applies only while the selection is still 0. A page chosen
			// earlier, through setPageNum or a previous open, is kept.
			if ( m_pageSelection == 0 )
				m_pageSelection = FASTPACE_DEFAULT_PAGE;
		}
	}

	// set page
	public void setPageNum( int _pageNum ) {
		// Out-of-range page numbers are ignored, and no page is opened.
		if ( _pageNum >= 0 && _pageNum < m_helpPageList.Count ) {
			m_pageSelection = _pageNum;
			LogUtil.Log( "Page Num Changed: " + m_pageSelection );

			StartCoroutine( "openPage" );
		}
	}

	// special: set flip page
	public void setFlipPage( bool _canFlipPage ) {
		m_canFlipPage = _canFlipPage;
		// set visible
		m_nextButton.gameObject.SetActive( m_canFlipPage );
		m_prevButton.gameObject.SetActive( m_canFlipPage );
		m_pageText.gameObject.SetActive( m_canFlipPage );
	}

	// set the call back
	public void setTheCallBack( GlobalDefination.onVoidFunction _closeCallBack ) {
		m_closeCallback = _closeCallBack;
	}
	// ********** End of public methods ********** //


	// ************************************* //
	// ********** Protected methods ********** //
	// ************************************* //

	// on click the pop up of help
	protected override void onShowActivePop() {
		base.onShowActivePop();

		// open help page
		if ( !m_isChanging )
			StartCoroutine( "openPage" );
	}

	// ********** End of protected methods ********** //


	// ************************************* //
	// ********** Private methods ********** //
	// ************************************* //


	// ******************** Button links ******************** //

	// on help ok clicked
	private void onHelpClickOk() {
		if ( m_closeCallback != null )
			m_closeCallback();

		closeThePop();
	}

	// help page mouse down
	private void onHelpPageDown() {
		// The guard keeps a single onMouseDownCheck running per press. That coroutine ends once
		// clearMouseDown resets m_isMouseDown.
		if ( !m_isMouseDown  && m_canFlipPage ) {
			m_isMouseDown = true;
			// * for on-going mouse down status * //
			StartCoroutine( "onMouseDownCheck" );
		}
	}

	// help page mouse exit
	private void onHelpPageExit() {
		// clear all the mouse down status
		clearMouseDown();
	}

	// help page mouse up
	private void onHelpPageUp() {
		if ( m_isChanging == true)
			return;

		// m_direction comes from the last poll of onMouseDownCheck, so it can be up to 0.5 s old
		// when the press is released.
		if ( checkNeedToChangePageNum() ) {
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.BUTTON );
			StartCoroutine( "openPage" );
		}

		// clear all the mouse down status
		clearMouseDown();
	}

	private void clearMouseDown() {
		m_isMouseDown = false;
		// This must run before m_direction is reset, because it uses the direction to decide which
		// arrow gets onMouseExit.
		setMouseLeaveForPrevSelection();
		m_direction = GlobalDefination.Direction.NONE;
	}

	// check if page needs to be changed
	private bool checkNeedToChangePageNum() {
		int temp = m_pageSelection;

		if ( m_direction == GlobalDefination.Direction.LEFT )
			temp--;
		else if ( m_direction == GlobalDefination.Direction.RIGHT )
			temp++;

		// This rejects moving past either end, and also NONE, which leaves temp unchanged.
		// m_pageSelection changes only when true is returned. Example: with 3 pages, moving right
		// from index 2 gives 3, which is past Count-1, so false.
		if ( temp < 0 || temp > m_helpPageList.Count-1 || temp == m_pageSelection ) {
			return false;
		}

		m_pageSelection = temp;
		return true;
	}

	// ******************** End of Button links ******************** //


	// ******************** Page Lock ******************** //

	// open page
	private IEnumerator openPage() {
		LogUtil.Log( "openPage: " + m_pageSelection );
		m_isChanging = true;
		// The collider is off while loading so the page can't be pressed mid-change. m_isChanging
		// also makes onHelpPageUp return early.
		m_helpPage.collider.enabled = false;

		// destory previous texture from memory
		if ( m_helpPage.gameObject.renderer.material.mainTexture != null ) {
			// get rid of previous texture
			Resources.UnloadAsset( m_helpPage.gameObject.renderer.material.mainTexture );
			// The previous page is unloaded before the next one is read, so at most one help
			// texture is held at a time.
			m_helpPage.gameObject.renderer.material.mainTexture = null;
		}

		// read new texture (given page number)
		m_helpPage.setTextureByName( m_helpPageList[m_pageSelection] );

		// check next and prev button status
		if ( m_pageSelection == 0 ) {
			// With a single page, index 0 is also Count-1. This first branch wins, so the next
			// arrow still shows.
			m_prevButton.gameObject.renderer.enabled = false;
			m_nextButton.gameObject.renderer.enabled = true;
		} else if ( m_pageSelection == (m_helpPageList.Count-1) ) {
			m_nextButton.gameObject.renderer.enabled = false;
			m_prevButton.gameObject.renderer.enabled = true;
		} else {
			// turn on both buttons
			m_prevButton.gameObject.renderer.enabled = true;
			m_nextButton.gameObject.renderer.enabled = true;
		}

		// update page number message
		m_pageText.text = (m_pageSelection+1) + "/" + m_helpPageList.Count;

		// turn on help page's collider
		m_helpPage.collider.enabled = true;
		m_isChanging = false;
		yield return null;
	}

	// check if user touch on button (left right) for changing
	private IEnumerator onMouseDownCheck() {
		while ( m_isMouseDown ) {
			// check if mouse hover left or right button
			GlobalDefination.Direction temp = getLeftRight();

			// see if changed this frame
			if ( temp != m_direction ) {
				// set prev to mouse leave
				setMouseLeaveForPrevSelection();

				// update direction
				m_direction = temp;

				// set current to mouse enter
				setMouseEnterForCurrentSelection();
			}

			// The direction is polled twice a second, not every frame.
			yield return new WaitForSeconds(0.5f);
		}
	}

	// set mouse exit for prev selection of buttons
	private void setMouseLeaveForPrevSelection() {
		if ( m_direction == GlobalDefination.Direction.LEFT ) {
			m_prevButton.onMouseExit();
		} else if ( m_direction == GlobalDefination.Direction.RIGHT ) {
			m_nextButton.onMouseExit();
		}
	}

	// set mouse enter for current selection
	private void setMouseEnterForCurrentSelection() {
		if ( m_direction == GlobalDefination.Direction.LEFT ) {
			m_prevButton.onMouseEnter();
		} else if ( m_direction == GlobalDefination.Direction.RIGHT ) {
			m_nextButton.onMouseEnter();
		}
	}


	// get left / right button or none
	private GlobalDefination.Direction getLeftRight() {
		// get mouse position to see if it's within the parent's range
		Vector3 mouse = Camera.main.ScreenToWorldPoint( Input.mousePosition );
		// get half length of the parent (defined by the range of touch)
		float half = m_helpPage.gameObject.transform.localScale.x / 2.0f;

		// The touch is compared with half the page's x scale in world units, measured from x = 0.
		// Example: scale 8 gives half 4, so x = -2 is LEFT, x = 3 is RIGHT, and x = 5 is NONE.
		// Exactly 0 counts as LEFT.
		if ( Mathf.Abs( mouse.x ) > half ) {
			return GlobalDefination.Direction.NONE;
		} else {		// compare mouse position with half
			if ( mouse.x <= 0.0f )
				return GlobalDefination.Direction.LEFT;
			else
				return GlobalDefination.Direction.RIGHT;
		}
	}

	// ******************** End of Page Lock ******************** //

	// ********** End of Private methods ********** //
}

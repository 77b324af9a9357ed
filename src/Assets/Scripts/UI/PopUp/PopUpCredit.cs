/*
 * Confirmation pop-up whose message is string 127 formatted with the game's version name.
 */
using UnityEngine;

public class PopUpCredit : PopUpConfirmation {
	public override void readyThePop()
	{
		base.readyThePop();
		setTextMessage(string.Format(StringTable.getString(127), GameSystem.getInstance().m_versionName));
	}
}

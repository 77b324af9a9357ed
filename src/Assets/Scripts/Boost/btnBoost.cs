/*
 * On release, sends its set action with its slot index to the target and plays a click.
 */
using UnityEngine;

public class btnBoost : ButtonBasic
{
	public int m_index = 0;

	public override void onMouseUp()
	{
		if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
		{
			messagee.SendMessage(message.ToString(), m_index);
			AudioManager.Instance.PlaySoundEffect(m_clickId);
		}
	}
}

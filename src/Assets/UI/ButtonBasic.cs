/*
 * The base button for the UI. A hover tints the sprite grey and leaving restores white. A release
 * sends the message enum's name to messagee, which defaults to the GameSystem object, and plays
 * m_clickId. Clickability comes from adding or removing the collider, and the disabled state
 * combines that with the dim tint.
 */
using UnityEngine;

public class ButtonBasic : BasicSpriteSetup
{
	public GameObject messagee;
	public GlobalDefination.ControllerAction message;

	public Audio m_clickId = Audio.BUTTON;

	protected bool m_isDisabled;
	protected bool m_noMouseOver;

	protected override void readyBasicSpriteSetup()
	{
		m_isDisabled = false;

		if (messagee == null)
		{
			// Buttons with no target set in the inspector send to the object named GameSystem, if
			// one exists.
			messagee = GameObject.Find("GameSystem");
		}
	}

	public virtual bool onMouseEnter()
	{
		if (!m_noMouseOver)		m_renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
		return true;
	}

	public virtual void onMouseExit()
	{
		if (m_isDisabled || m_noMouseOver)	return;
		m_renderer.material.color = new Color(1, 1, 1);
	}

	public virtual void onMouseUp()
	{
		if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
		{
			// The enum value's name is the method name that SendMessage calls on messagee.
			messagee.SendMessage(message.ToString());
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_clickId);
		}
	}

	public virtual void setAvailable(bool _avail)
	{
		// Adding a MeshCollider makes the button clickable and destroying it turns clicks off.
		// Repeated calls with the same value change nothing.
		if (_avail && gameObject.collider == null)
		{
			gameObject.AddComponent<MeshCollider>();
		}
		else if (!_avail && gameObject.collider != null)
		{
			Destroy(gameObject.collider);
		}
	}

	public virtual void setButtonDisabled()
	{
		setAvailable(false);
		m_renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
		m_isDisabled = true;
	}

	public virtual void setButtonEnabled()
	{
		setAvailable(true);
		m_renderer.material.color = new Color(1, 1, 1);
		m_isDisabled = false;
	}

	public void setButtonEnabled(bool _enable)
	{
		setAvailable(_enable);
		// Unlike setButtonEnabledDim, this overload hides the renderer entirely instead of greying
		// it, and leaves m_isDisabled untouched.
		m_renderer.enabled = _enable;
	}

	public void setButtonEnabledDim(bool _enable)
	{
		setAvailable(_enable);

		if (_enable)
		{
			m_isDisabled = false;
			m_renderer.material.color = new Color(1, 1, 1);
		}
		else
		{
			m_isDisabled = true;
			m_renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
		}
	}

	public void setButtonNoMouseOver()
	{
		// The flag has no setter back to false in this class. Once set, hover and leave never
		// change the tint.
		m_noMouseOver = true;
	}
}

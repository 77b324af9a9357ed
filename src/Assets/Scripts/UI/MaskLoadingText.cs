/*
 * Animates a loading label. While the object is enabled, a coroutine appends 0 to 3 dots to the
 * message, one more each second, and then cycles back. Disabling the object stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class MaskLoadingText : MonoBehaviour {

    protected string m_shownMessage = "LOADING ";
    private int m_stage = 0;

    public TextMesh m_text;

    private void OnEnable()
    {
        // Each enable restarts with no dots.
        m_stage = 0;
        StartCoroutine("runLoading");
    }

    private void OnDisable()
    {
        gameObject.SetActive(false);
        StopCoroutine("runLoading");
    }

    public void setLoadingText(string _msg)
    {
        if (_msg == null)
        {
            // A null message falls back to the string table entry; any other message is shown
            // upper-cased.
            m_shownMessage = StringTable.getString(88); // CONST - static loading string
        }
        else
        {
            m_shownMessage = _msg.ToUpper();
        }
    }

    public void resetPos()
    {
        gameObject.transform.position = new Vector3(0, GameSystem.CameraYMovement, -99.5f);
    }

    IEnumerator runLoading()
    {
        while (true)
        {
            // The text is rebuilt from m_shownMessage on each pass, so a message set by
            // setLoadingText appears on the next tick.
            string msg = m_shownMessage;
            for (int i = 0; i < m_stage; i++)
            {
                msg += ".";
            }

            m_text.text = msg;
            yield return new WaitForSeconds(1.0f);

            m_stage++;
            if (m_stage > 3)
            {
                m_stage = 0;
            }
        }
    }
}

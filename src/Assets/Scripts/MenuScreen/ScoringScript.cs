/*
 * Shows the player's score, with thousands separators from "N0", in this object's TextMesh.
 */
using UnityEngine;

public class ScoringScript : MonoBehaviour
{
	public TextMesh m_tx;

	void Start ()
	{
		m_tx = gameObject.GetComponent (typeof(TextMesh)) as TextMesh;
	}

	public void updateScoreAmount ()
	{
		m_tx.text = string.Format(StringTable.getString(84),PlayerSystem.getInstance().getGameData().getScoreValue ().ToString("N0"));
	}
}

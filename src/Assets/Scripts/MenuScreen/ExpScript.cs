/*
 * Shows experience as text and as a bar mesh cut to the fraction of the next level reached, along
 * with the level label.
 */
using UnityEngine;

public class ExpScript : MonoBehaviour
{
	public TextMesh m_tx;
	public TextMesh m_lvltx;
	public GameObject m_expBar; 
	public GameObject m_lvlText;

	// Offset value for the bar
	protected MeshFilter m_meshFil;
	protected Vector3[] m_startingVertex;
	protected Vector2[] m_startingUV;

	private void Start ()
	{

	}

	/// <summary>
	/// Must run before updateBar, which reads the mesh and the starting vertices and UVs cached
	/// here.
	/// </summary>
	public void init()
	{
		m_meshFil = m_expBar.GetComponent (typeof(MeshFilter)) as MeshFilter;
		m_startingVertex = m_meshFil.mesh.vertices;
		m_startingUV = m_meshFil.mesh.uv;
        m_lvltx = m_lvlText.GetComponent(typeof(TextMesh)) as TextMesh;
    }

	/// <summary>
	/// Moves vertices at x = 0.5 to -0.5 + percentage and UVs at u = 1 to percentage, so the
	/// texture is cropped rather than squashed; 0.25 gives a bar from -0.5 to -0.25. Each call
	/// starts again from the cached originals.
	/// </summary>
	public void updateBar (float percentage = 1f)
	{
		Vector3[] newVertex = m_startingVertex.Clone () as Vector3[];
		for (int i = 0; i < newVertex.Length; i++) {
			if (newVertex [i].x == .5f) {				// .5f is the pivot
				newVertex [i].x = -0.5f + percentage * 1f;
			}
		}
		m_meshFil.mesh.vertices = newVertex;

		Vector2[] newUV = m_startingUV.Clone () as Vector2[];
		for (int i = 0; i < newUV.Length; i++) {
			if (newUV [i].x == 1f) {
				newUV [i].x = percentage * 1f;
			}
		}
		m_meshFil.mesh.uv = newUV;
	}

	public void updateExpAmount ()
	{
		int _exp = PlayerSystem.getInstance ().getGameData ().getExpValue ();
		int _next = PlayerSystem.getInstance ().getGameData ().getNextLevelExpRequirement ();
		float _amount = (float)_exp / (float)_next;
		m_tx.text = _exp + "/" + _next;
		updateBar (_amount);
	}

	public void updateLvlAmount ()
	{
		m_lvltx.text = string.Format(StringTable.getString(83),PlayerSystem.getInstance().getGameData().getLvlValue ());
	}
}

/*
 * Sprite quad for a supreme alien tile that shares the supreme texture and shows one frame of the
 * animation chosen by its SUPREME_TYPE; setupTile sets type, rotation and UVs, and removeCollider
 * drops its collider.
 */
using UnityEngine;

/// <summary>
/// This is a supreme object.
/// It is meant to behave like the tile.
/// </summary>
public class SupremeScript : MonoBehaviour
{
    public enum SUPREME_TYPE
    {
        NONE,
        ALIEN_EVOLVE_1,
        ALIEN_EVOLVE_2,
        ALIEN_EVOLVE_3,
        ALIEN_EVOLVE_4,
        ALIEN_EVOLVE_5,
        ALIEN_EVOLVE_6,
        ALIEN_EVOLVE_7,
        ALIEN_EVOLVE_8,
        ALIEN_EVOLVE_9,
        ALIEN_EVOLVE_10,
        ALIEN_EVOLVE_11,
        ALIEN_EVOLVE_12,
        ALIEN_EVOLVE_13,
		ALIEN_EVOLVE_14,
		ALIEN_EVOLVE_15,
		ALIEN_EVOLVE_16,
		ALIEN_EVOLVE_17,
		ALIEN_EVOLVE_18,
		ALIEN_EVOLVE_19,
		ALIEN_EVOLVE_20,
		ALIEN_EVOLVE_21,
		ALIEN_EVOLVE_22,
		ALIEN_EVOLVE_23,
		ALIEN_EVOLVE_24
    }

    public SUPREME_TYPE m_type;

    /// <summary>
    /// Assigning through sharedMaterial gives the texture to every renderer using that material.
    /// </summary>
    private void Start()
    {
        // Mannual loading here
        GetComponent<Renderer>().sharedMaterial.mainTexture = TileSpriteSheet.Instance.supremeTex;
    }

    /// <summary>
    /// Setup the supreme tile type
    /// </summary>
    /// <param name="type">Type.</param>
    public void setupTile(SUPREME_TYPE type, float rotation = 0f, TILE_TYPE aniType = TILE_TYPE.IDLE)
    {
        if ((GetComponent<Renderer>().sharedMaterial.mainTexture == null))
            GetComponent<Renderer>().sharedMaterial.mainTexture = TileSpriteSheet.Instance.supremeTex;

        // Passing the current type returns early without reapplying rotation or UVs; since m_type
        // starts at NONE, setupTile(NONE) on a new tile does nothing.
        if (m_type == type)
            return;

        m_type = type;
        // Rotate adds to the current rotation instead of setting it.
        gameObject.transform.Rotate(new Vector3(0f, 0f, 1f), rotation);

        // Animation name is type plus state, e.g. ALIEN_EVOLVE_3_IDLE, and only its first frame's
        // UVs are applied.
        tileAnimation _anim = TileSpriteSheet.Instance.getSupremeTileAnimationByName(type.ToString() + "_" + aniType.ToString());
        GetComponent<MeshFilter>().mesh.uv = _anim.getUVsByIndex(0);
    }

    public void removeCollider()
    {
        if (gameObject.GetComponent<Collider>() != null)
            Destroy(gameObject.GetComponent<Collider>());
    }
}

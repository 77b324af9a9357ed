/*
 * Draws an arrow from this object to a target point in the XY plane and scrolls its texture to
 * animate it. The arrow starts hidden with zero height. While it is active, updateMagnetArrow
 * stretches it to the distance, rotates it toward the target and advances the scroll offset by
 * frame time.
 */
using UnityEngine;

public class MagnetArrow : MonoBehaviour {
    const float SPEED = -3.0f;//Scrolling arrow's speed

    protected float m_offsetY;

    void Start()
    {
        deactivateMagnetArrow();
    }
    
    public void activateMagnetArrow()
    {
        gameObject.SetActive(true);
    }
    
    public void deactivateMagnetArrow()
    {
        gameObject.SetActive(false);
        m_offsetY = 0;
        gameObject.renderer.material.mainTextureOffset = new Vector2(0, m_offsetY);
        gameObject.transform.localScale = new Vector3(10.0f, 0, 1);
    }
    
    public void updateMagnetArrow(Vector3 _towards)
    {
        Vector2 a = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        Vector2 b = new Vector2(_towards.x, _towards.y);
        
        float _dist = Vector2.Distance(a, b);

        gameObject.transform.localScale = new Vector3(10.0f, _dist, 1);
		// The texture repeats once per 8 units of length, so the arrow pattern keeps its size as
		// the arrow stretches.
		gameObject.renderer.material.mainTextureScale = new Vector2(1, _dist/8);
        
        gameObject.transform.rotation = Quaternion.AngleAxis(Angle(a, b), new Vector3(0, 0, 1));
        
        m_offsetY += Time.deltaTime * SPEED;

        // Keeps the offset bounded: for example -1.02 casts to -1, and -1.02 - (-1) gives -0.02.
        if(m_offsetY < -1)
        {
            m_offsetY -= (int)m_offsetY;
        }

        gameObject.renderer.material.mainTextureOffset = new Vector2(0, m_offsetY);
    }
    
    float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 from = pos2 - pos1;
        Vector2 to = new Vector2(0, 1);
        
        float result = Vector2.Angle( from, to );
        Vector3 cross = Vector3.Cross( from, to );
        
        // Vector2.Angle is unsigned (0–180); the sign of the cross product's z picks the side, so
        // the result spans 0–360 measured from +Y.
        if (cross.z > 0)
        {
            result = 360.0f - result;
        }
        
        return result;
    }
}

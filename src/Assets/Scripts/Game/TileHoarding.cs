/*
 * Builds a hoarding along a run of tiles as children of this object. It makes one link piece
 * stretched along the run and a cover piece at each end, all rotated to the given direction. Each
 * piece is placed at the start tile's position plus Util padding for that direction, with z taken
 * from this object.
 */
using UnityEngine;

public class TileHoarding : MonoBehaviour {

    public GameObject m_hoardingLinkPrefab;

    public GameObject m_hoardingCoverPrefab;

	void Start () {
	
	}

    // set hoarding
    public void setHoarding(Pos _startPos, GlobalDefination.Direction _direction, int _tileCount){
        Vector3 _pos = Util.getTilePosAt(_startPos.x, _startPos.y);

        float _rotation = Util.getHoardingRotationByDirection(_direction);
        
        // make hoarding
        GameObject _hoarding = Instantiate(m_hoardingLinkPrefab) as GameObject;
        _hoarding.transform.parent = gameObject.transform;
        // Width is 46 units per tile and height is fixed at 72; e.g. 3 tiles give a width of 138.
        _hoarding.transform.localScale = new Vector3(_tileCount * 46.0f, 72.0f, 1.0f);

        Vector3 _temp = _pos;
        _temp.z = gameObject.transform.position.z;
        _temp += Util.getHoardingTilePaddingByDirection(_direction, _tileCount *46.0f);
        _hoarding.transform.position = _temp;

        _hoarding.transform.Rotate(new Vector3(0,0,1), _rotation);


        // make cover_1
        GameObject _hoarding_cover_1 = Instantiate(m_hoardingCoverPrefab) as GameObject;
        _hoarding_cover_1.transform.parent = gameObject.transform;
        _hoarding_cover_1.name += "_1";

        _temp = _pos;
        _temp.z = gameObject.transform.position.z;
        _temp += Util.getHoardingCoverPaddingByDirection(_direction, _hoarding_cover_1.transform.localScale.x);
        _hoarding_cover_1.transform.position = _temp;

        _hoarding_cover_1.transform.Rotate(new Vector3(0,0,1), _rotation);


        // make cover_2
        GameObject _hoarding_cover_2 = Instantiate(m_hoardingCoverPrefab) as GameObject;
        _hoarding_cover_2.transform.parent = gameObject.transform;
        _hoarding_cover_2.name += "_2";
        
        _temp = _pos;
        _temp.z = gameObject.transform.position.z;
        // The second cover is placed at twice the link padding, pulled back by the cover padding,
        // and turned 180° relative to the first so the two ends face opposite ways.
        _temp += Util.getHoardingTilePaddingByDirection(_direction, _tileCount *46.0f) * 2;
        _temp -= Util.getHoardingCoverPaddingByDirection(_direction, _hoarding_cover_2.transform.localScale.x);
        _hoarding_cover_2.transform.position = _temp;

        _hoarding_cover_2.transform.Rotate(new Vector3(0,0,1), _rotation-180);
    }

    // destory hoarding
    public void destroyHoarding(){
        // DestroyImmediate removes this object and all its child pieces at once, rather than at
        // the end of the frame.
        DestroyImmediate(gameObject);
    }
}

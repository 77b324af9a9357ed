/*
 * Spawns visual effect prefabs into the scene from one persistent instance that holds every prefab
 * reference as an inspector field. getInstance loads the EffectSystem prefab from Resources,
 * instantiates it, keeps it across scene loads and runs init. Every static helper checks
 * m_instance first and does nothing, returning null where it returns a value, until getInstance
 * has run. The add helpers each instantiate one prefab, name it, place it at depth 45 or on a
 * tile, and most parent it under this object; combo and touch-prompt effects instead reuse two
 * child objects that are toggled and animated in place.
 */
using UnityEngine;

public class EffectSystem : MonoBehaviour
{
    /// <summary>
    /// Single shared instance, set only by getInstance and tested by each static helper, so calls
    /// made before creation are ignored rather than failing.
    /// </summary>
    protected static EffectSystem m_instance;

    public GameObject m_combineEffPrefabPlant;
    public GameObject m_combineEffPrefabMine;
    public GameObject m_combineEffPrefabAlien;
    public GameObject m_combineEffPrefabBug;

    public GameObject m_powerUpEffPrefabFertilizer;
    public GameObject m_powerUpEffPrefabConverter;
    public GameObject m_powerUpEffPrefabBotsKiller;
    public GameObject m_powerUpEffPrefabBlaster;
    public GameObject m_powerUpEffPrefabFruit;

    public GameObject m_fastPacePowerUpEffPrefabFruit;
    public GameObject m_fastPacePrefabEnergyTail;
    public GameObject m_fastPacePrefabBreakStone;
    public GameObject m_fastPacePrefabGold;
    public GameObject m_fastPacePrefabScore;
    public GameObject m_fastPacePrefabMaxAlienWording;

    public GameObject m_collectItemPrefab;
    public GameObject m_warpEnablePrefab;
    public GameObject m_warpEnableXPrefab;

    public GameObject m_endGamePrefab;
    public GameObject m_maxAlienHenShinPrefab;
    public GameObject m_maxAlienFlyTailPrefab;

    public GameObject m_fastPaceLevelUp;

    public ComboEffects m_comboEffects;

    public FadeInOutObject m_showTouchAnyway;

    /// <summary>
    /// Called once from getInstance right after the component is found. Hides the combo display and
    /// the touch prompt so they only appear when setComboEffects or showViewMyHiveEffects activates
    /// them, and loads the combo display's packed texture up front.
    /// </summary>
    private void init()
    {
        this.m_comboEffects.gameObject.SetActive(false);
        this.m_comboEffects.gameObject.GetComponent<TexturePacking>().loadTexture();

        this.m_showTouchAnyway.gameObject.SetActive(false);
    }

    /// <summary>
    /// The first call loads and clones the prefab and later calls return the same component. The
    /// clone is renamed and marked DontDestroyOnLoad, so it and the effects parented under it are
    /// kept across scene loads.
    /// </summary>
    public static EffectSystem getInstance()
    {
        if (m_instance == null)
        {
            GameObject hPrefab = Resources.Load("Prefab/EffectSystem") as GameObject;
            GameObject hObject = (GameObject)Instantiate(hPrefab);
            hObject.name = "EffectSystem";
            DontDestroyOnLoad(hObject);
            m_instance = hObject.GetComponent<EffectSystem>();
            m_instance.init();
            return m_instance;
        }
        return m_instance;
    }

    /// <summary>
    /// Lets callers test for the instance without creating it, unlike getInstance.
    /// </summary>
    public static bool isInstanceReady()
    {
        return m_instance != null;
    }

    public static void addEndGameEffects()
    {
        if (m_instance == null)
        {
            return;
        }

        m_instance.addEndGameSparklesEffects();
    }
    
    /// <summary>
    /// Pushes the count into the reused combo display and restarts its animation; nothing new is
    /// instantiated.
    /// </summary>
    public static void setComboEffects(int _combo)
    {
        if (m_instance == null)
        {
            return;
        }

        m_instance.m_comboEffects.setComboCount(_combo);
        m_instance.m_comboEffects.startAnimate();
    }

    public static void showViewMyHiveEffects()
    {
        if (m_instance == null)
        {
            return;
        }

        // The prompt is activated before animating because init left it inactive; the call always
        // uses the same fixed arguments.
        m_instance.m_showTouchAnyway.gameObject.SetActive(true);
        m_instance.m_showTouchAnyway.startAnimate(null, null, 0.8f, 1.0f, 0.5f, false);
    }

    public static void hideViewMyHiveEffects()
    {
        if (m_instance == null)
        {
            return;
        }

        // Acts only while the prompt is shown: tweens running on it are stopped before reset so
        // none keeps changing it afterwards.
        if (m_instance.m_showTouchAnyway.gameObject.activeInHierarchy)
        {
            iTween.Stop(m_instance.m_showTouchAnyway.gameObject);
            m_instance.m_showTouchAnyway.reset();
        }
    }

    /// <summary>
    /// Position-based helpers like this one keep only the x and y of the input and force z to 45,
    /// so these effects share one depth plane whatever the caller's z. The returned object is the
    /// caller's to manage; this class keeps no reference to it.
    /// </summary>
    public static GameObject addCollectItemEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_collectItemPrefab) as GameObject;
        hObject.name = "collectEff";
        hObject.transform.position = new Vector3(_position.x, _position.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addMaxAlienEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_maxAlienHenShinPrefab) as GameObject;
        hObject.name = "henshinEff";
        hObject.transform.position = new Vector3(_position.x, _position.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addMaxAlienFlyEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_maxAlienFlyTailPrefab) as GameObject;
        hObject.name = "flyEff";
        hObject.transform.position = new Vector3(_position.x, _position.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addFastPaceEnergyEffect(Vector3 _startPos, Vector3 _endPos)
    {
        if (m_instance == null)
        {
            return null;
        }

        // The object starts at the start point and iTween moves it to the end point over one
        // second; the end z is overwritten with 45 so the path stays on that plane. _endPos is a
        // struct copy, so the caller's vector is unchanged.
        GameObject hObject = Instantiate(m_instance.m_fastPacePrefabEnergyTail) as GameObject;
        hObject.name = "fpEnergyEff";
        hObject.transform.position = new Vector3(_startPos.x, _startPos.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        _endPos.z = 45.0f;
        iTween.MoveTo(hObject, _endPos, 1.0f);

        return hObject;
    }

    public static GameObject addFastPaceScoreEffect(Vector3 _startPos, Vector3 _endPos)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_fastPacePrefabScore) as GameObject;
        hObject.name = "fpScoreEff";
        hObject.transform.position = new Vector3(_startPos.x, _startPos.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        _endPos.z = 45.0f;
        iTween.MoveTo(hObject, _endPos, 1.0f);

        return hObject;
    }

    public static GameObject addFastPaceGoldEffect(Vector3 _startPos, Vector3 _endPos)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_fastPacePrefabGold) as GameObject;
        hObject.name = "fpGoldEff";
        hObject.transform.position = new Vector3(_startPos.x, _startPos.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        _endPos.z = 45.0f;
        // Gold travels faster than the energy and score effects, taking 0.6 seconds instead of 1.0
        // for the same kind of path.
        iTween.MoveTo(hObject, _endPos, 0.6f);

        return hObject;
    }

    public static GameObject addFastPaceMaxAlienWordingEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_fastPacePrefabMaxAlienWording) as GameObject;
        hObject.name = "fpMaxAlienEff";
        hObject.transform.position = new Vector3(_position.x, _position.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addWarpEnableEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_warpEnablePrefab) as GameObject;
        hObject.name = "WarpEnableEff";
        hObject.transform.position = new Vector3(_position.x, _position.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addWarpEnableXEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_warpEnableXPrefab) as GameObject;
        hObject.name = "WarpEnableXEff";
        hObject.transform.position = new Vector3(_position.x, _position.y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    /// <summary>
    /// Grid-based helpers like this one take tile coordinates rather than a world position and let
    /// Util.getTilePosAt turn them into a position at depth 45.
    /// </summary>
    public static GameObject addFertilizerPowerUpEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_powerUpEffPrefabFertilizer) as GameObject;
        hObject.name = "fertEff";
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addMagicFruitPowerUpEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_powerUpEffPrefabFruit) as GameObject;
        hObject.name = "fruitEff";
        // Unlike the other helpers, the fruit effect is not parented under this object, so it
        // stays at the root of the current scene instead of being kept with the persistent
        // instance.
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        return hObject;
    }

    public static GameObject addFastPaceMagicFruitPowerUpEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_fastPacePowerUpEffPrefabFruit) as GameObject;
        hObject.name = "magicEff";
        // Also left unparented, like addMagicFruitPowerUpEffect.
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        return hObject;
    }

    public static GameObject addConverterPowerUpEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_powerUpEffPrefabConverter) as GameObject;
        hObject.name = "convertEff";
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addBlasterEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_powerUpEffPrefabBlaster) as GameObject;
        hObject.name = "blasterEff";
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addFPBreakStoneEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_fastPacePrefabBreakStone) as GameObject;
        hObject.name = "fpBreakStoneEff";
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addBotsKillerEffect(int x, int y)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_powerUpEffPrefabBotsKiller) as GameObject;
        hObject.name = "botsKillEff";
        hObject.transform.position = Util.getTilePosAt(x, y, 45.0f);

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    /// <summary>
    /// Picks the prefab from the tile type via getUpgradeTileCombinedPrefab and, unlike the other
    /// helpers, keeps the caller's full position but lowers z by one; for example an input at z 50
    /// is placed at 49.
    /// </summary>
    public static GameObject addCombineEffect(TileScript.CELL_TYPE _type, Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.getUpgradeTileCombinedPrefab(_type)) as GameObject;
        hObject.name = "combineEff";
        _position.z = _position.z - 1.0f;
        hObject.transform.position = _position;

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    public static GameObject addFastPaceLevelUpEffect(Vector3 _position)
    {
        if (m_instance == null)
        {
            return null;
        }

        GameObject hObject = Instantiate(m_instance.m_fastPaceLevelUp) as GameObject;
        hObject.name = "lvlUpEff";
        // The caller's x and y are kept and only z is replaced by 45.
        _position.z = 45.0f;
        hObject.transform.position = _position;

        hObject.transform.parent = m_instance.transform;

        return hObject;
    }

    /// <summary>
    /// Reached only through addEndGameEffects, which has already checked m_instance, so parenting
    /// to m_instance is the same as parenting to this. No position is set, so the clone keeps the
    /// position stored in the prefab.
    /// </summary>
    protected void addEndGameSparklesEffects()
    {
        GameObject hObject = Instantiate(this.m_endGamePrefab) as GameObject;
        hObject.name = "endGameSparklesEff";
        hObject.transform.parent = m_instance.transform;
    }

    /// <summary>
    /// Range checks compare enum values, so each group is whatever lies between its first and last
    /// member in the enum's declared order. Example: a type between FRUIT_01 and FRUIT_05 gets the
    /// plant prefab, COMBINED_FREEZEDBUG joins the bug group by an explicit test, and a type
    /// matching no group falls back to the alien prefab.
    /// </summary>
    protected GameObject getUpgradeTileCombinedPrefab(TileScript.CELL_TYPE _type)
    {
        if (_type >= TileScript.CELL_TYPE.ALIEN_01 && _type <= TileScript.CELL_TYPE.ALIEN_08)
        {
            return this.m_combineEffPrefabAlien;
        }
        else if ((_type >= TileScript.CELL_TYPE.BUG_DAY_UP && _type <= TileScript.CELL_TYPE.BUG_FREEZE) || _type == TileScript.CELL_TYPE.COMBINED_FREEZEDBUG)
        {
            return this.m_combineEffPrefabBug;
        }
        else if (_type >= TileScript.CELL_TYPE.FRUIT_01 && _type <= TileScript.CELL_TYPE.FRUIT_05)
        {
            return this.m_combineEffPrefabPlant;
        }
        else if (_type == TileScript.CELL_TYPE.MINE_DAY || _type == TileScript.CELL_TYPE.COMBINED_MINED)
        {
            return this.m_combineEffPrefabMine;
        }

        return this.m_combineEffPrefabAlien;
    }
}

/*
 * Gives each MonoBehaviour subclass T one static instance, found in the scene on demand or
 * registered in Awake, with init as the subclass setup hook.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	protected static T m_Instance;

	protected MonoSingleton () {}

	public static T Instance {
		get {
			if( m_Instance == null ){
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if(m_Instance == null) {
					Debug.LogError("Missing MonoSingleton: "+typeof(T).ToString());
				}
			}
			return m_Instance;
		}
	}

	public static bool isInstanceReady {
		get {
			return m_Instance != null;
		}
	}

	public static void createInstance() {
		GameObject _source = new GameObject(typeof(T).ToString());
        m_Instance = _source.AddComponent(typeof(T)) as T;
	}
	
	void Awake() {
		// A later copy destroys its whole GameObject, not just the component.
		if( m_Instance == null || m_Instance == this ){
			m_Instance = this as T;
            m_Instance.init();
		} else {
			Destroy(gameObject);
		}
	}

    protected virtual void init() { }

    void OnApplicationQuit() {
        m_Instance = null;
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hermes;

/// <summary>
/// Move data.
/// </summary>
public struct MoveData
{
	private GameObject m_moveObject;					// Object that needs to be Move
	public Vector3 m_targetLocation;					// Where does the 'm_moveObject' need to move towards
	public float m_moveTime;							// How long the move should take
	public float m_delayTime;							// How long should the start of the move delay
	private bool m_deleteObject;						// Does the object need to be destroy after the completion of the move
	public bool m_moveDone;								// Flag to indicate if this particular move has finish
	public GlobalDefination.MoveType m_moveType; 		// What does the move type(Tweening method) should be applied to the object
	public Audio m_soundType;							// The sound type emitted after the completion of the move
	public bool m_playSound;							// Flag to avoid duplicates Sound emitting during updating
	private bool m_deactivateObject;					// Should the object be deactivated instead of destroy after the completion of the move

	/// <summary>
	/// Initializes a new instance of the <see cref="MoveData"/> struct.
	/// </summary>
	/// <param name="_obj">_object.</param>
	/// <param name="_endLoc">_end location.</param>
	/// <param name="_moveTime">_move time.</param>
	/// <param name="_delayTime">_delay time.</param>
	/// <param name="_deleteOnMoved">_delete on moved.</param>
	/// <param name="_moveType">_move type.</param>
	/// <param name="_soundType">_sound type.</param>
	/// <param name="_deactivateOnMoved">If set to <c>true</c> deactivate object on moved.</param>
	/// 
	public MoveData ( GameObject _obj, Vector3 _endLoc, float _moveTime = 3f, float _delayTime = 0f, 
	                 bool _deleteOnMoved = true, GlobalDefination.MoveType _moveType = GlobalDefination.MoveType.DEFAULT,
	                 Audio _soundType = Audio.NONE, bool _deactivateOnMoved = false)
	{
		m_moveObject = _obj;
		m_targetLocation = _endLoc;
		m_moveTime = _moveTime;
		m_delayTime = _delayTime;
		m_deleteObject = _deleteOnMoved;
		m_moveType = _moveType;
		m_soundType = _soundType;
		m_deactivateObject = _deactivateOnMoved;
		m_moveDone = false;
		m_playSound = false;
	}

	/// <summary>
	/// Resets the target destination.
	/// </summary>
	/// <param name="_endLoc">_end location.</param>
	public void resetTargetDestination(Vector3 _endLoc)
	{
		m_targetLocation = _endLoc;
	}

	public void setMoveDone() { m_moveDone = true; }

	// public struct attributes
	public Vector3 TargetLocation { get { return m_targetLocation; } }
	public GameObject MoveAbleObject { get { return m_moveObject; } }

	public bool isObjectNeededDestory { get{return m_deleteObject;} }
	public bool isObjectDeactivated { get{return m_deactivateObject;} }
	public bool playSound { get { return m_playSound; } }

	/// <summary>
	/// Distances the with target sqr root.
	/// </summary>
	/// <returns>this will be cheaper than calculating the square root</returns>
	public float distanceWithTargetSqrRoot() 
	{
		return Vector3.SqrMagnitude (m_targetLocation - m_moveObject.transform.position);
	}

	public void setSoundPlayed() 
	{
		m_soundType = Audio.NONE;
		m_playSound = true;
	}

	/// <summary>
	/// used to clear the Sound type withou setting the playsound flag
	/// </summary>
	public void clearSoundType() 
	{
		m_soundType = Audio.NONE;
	}
}


/// <summary>
/// Movement system.
/// The main purpose of this class is to help with organising 'tweening' using iTween animation library
/// To use : assign a list of move data and use 'triggerMovement()' to start it all
/// </summary>
public class MovementSystem : MonoBehaviour
{
	protected List<MoveData> m_moveData;
	protected bool m_triggered;
	protected static MovementSystem m_instance;


	/// <summary>
	/// since its in the scene, should be enough to use 'Start' for initialisation
	/// </summary>
	private void Start ()
	{
		init();
	}

	protected void init()
	{
		m_moveData = new List<MoveData>();
		m_triggered = false;
	}

    /// <summary>
    /// Allowing outsides to add in new move data
    /// </summary>
    /// <param name="_newData">_new data.</param>
    public bool addNewMoveData(MoveData _newData)
	{
        // Once triggered, new entries are refused until the batch finishes or endAllEffects runs.
        // An entry added now would never get a coroutine, so it would never be marked done and
        // onMoveComplete would never see the whole batch finished.
        if(m_triggered)
        {
            return false;
        }
		m_moveData.Add(_newData);
        return true;
    }

    /// <summary>
    /// Add new move data and returns the index of the list
    /// </summary>
	/// <param name="_newData">New data.</param>
    /// <param name="_index">_index.</param>
    public bool addNewMoveData(MoveData _newData, out int _index)
    {
        // On refusal _index stays 0, which can be a real entry, so check the return value before
        // using it.
        _index = 0;

        if (m_triggered)
        {
            return false;
        }

        m_moveData.Add(_newData);
        // Entries are never removed one at a time, only by Clear, so this index stays valid until
        // the batch completes or is ended.
        _index = m_moveData.Count - 1;
        return true;
    }

    public void resetMoveDataTargetDestination(int _index, Vector3 _newLoc)
    {
        // MoveData is a struct, so the list indexer returns a copy. The copy is changed and
        // written back, because changing the copy alone would leave the list unchanged.
        MoveData _tmpData = m_moveData[_index];
        _tmpData.resetTargetDestination(_newLoc);
        m_moveData[_index] = _tmpData;
    }

    public void setLastMoveDataSoundType(Audio _type)
    {
        // The list must not be empty. The last object needs a TileScript, and its first
        // MonoBehaviour needs a method named "playSound". That method fires at 80% of the move
        // time, so a 0.4 s move plays it at 0.32 s.
        m_moveData[m_moveData.Count - 1].MoveAbleObject.GetComponent<TileScript>().setPlaySound(_type);
        m_moveData[m_moveData.Count - 1].MoveAbleObject.GetComponent<MonoBehaviour>().Invoke("playSound", m_moveData[m_moveData.Count - 1].m_moveTime * 0.8f);
    }

    public bool isMovementTriggered { get { return m_triggered; } }
    public bool hasAnimationQueue { get { return m_moveData.Count > 0; } }

	/// <summary>
	/// Triggers the movement.
	/// </summary>
	public void triggerMovement()
	{
        // The flag is set before the coroutines start, so addNewMoveData refuses entries from this
        // point on.
        m_triggered = true;
        for (var i = 0; i < m_moveData.Count; i++)
        {
            // The coroutine gets the index, not a copy. It reads the entry again after its delay,
            // so resetMoveDataTargetDestination still takes effect until the delay ends.
            StartCoroutine(startTweenObject(i));
        }
	}

	public void endAllEffects()
	{
		// Coroutines are stopped first so that none resumes and indexes into the list after the
		// Clear below.
		StopAllCoroutines();
		for (int i = 0; i < m_moveData.Count; i++) {
			if(m_moveData[i].isObjectNeededDestory)
			{
                DestroyImmediate(m_moveData[i].MoveAbleObject);
			}
			else
			{
                // The tween is stopped before the position is set, so it cannot overwrite the
                // position on the next frame.
                iTween.Stop(m_moveData[i].MoveAbleObject);
                m_moveData[i].MoveAbleObject.transform.position = m_moveData[i].TargetLocation + new Vector3(0f, 0f, 1f);
			}
		}
		// After this the system accepts new move data again, and every index handed out earlier is
		// void.
		m_moveData.Clear ();
		m_triggered = false;
	}

	/// <summary>
	/// tween Object.
	/// </summary>
	/// <param name="_index">_index.</param>
	private IEnumerator startTweenObject(int _index)
	{
        // Each object is shifted 10 units along -z for the whole move, and the tween target
        // carries the same offset. onMoveComplete adds the 10 back on objects that are kept.
        m_moveData[_index].MoveAbleObject.transform.position -= new Vector3(0f, 0f, 10f);
		if (m_moveData [_index].m_delayTime > 0f) {
            // The object stays hidden for the whole delay and reappears when the tween starts.
            m_moveData[_index].MoveAbleObject.SetActive(false);
			yield return new WaitForSeconds(m_moveData[_index].m_delayTime);
            m_moveData[_index].MoveAbleObject.SetActive(true);
		}

		// Only TILE_FALLING and DEFAULT start a tween. An entry of any other move type never
		// reaches onMoveComplete, so the batch never clears.
		if (m_moveData [_index].m_moveType == GlobalDefination.MoveType.TILE_FALLING) {
			// Both callbacks find their entry by list index, so the list order must not change
			// while triggered.
			iTween.MoveTo (
                m_moveData[_index].MoveAbleObject,
				iTween.Hash(
					"position",
                    m_moveData[_index].m_targetLocation - new Vector3(0f, 0f, 10f),
					"time",
                    m_moveData[_index].m_moveTime, 
					"oncomplete",
					"onMoveComplete",
					"oncompletetarget", 
					gameObject, 
					"oncompleteparams", 
                    _index,
					"easeType", 
					iTween.EaseType.easeOutBounce,
					"onupdate",
					"onDropUpdate",
					"onupdatetarget",
					gameObject,
					"onupdateparams",
					_index
				)
			);
		} else if (m_moveData[_index].m_moveType == GlobalDefination.MoveType.DEFAULT) {
			iTween.MoveTo (
                m_moveData[_index].MoveAbleObject,
                iTween.Hash(
					"position",
                    m_moveData[_index].m_targetLocation - new Vector3(0f, 0f, 10f),
					"time",
                    m_moveData[_index].m_moveTime, 
					"oncomplete",
					"onMoveComplete",
					"oncompletetarget", 
					gameObject, 
					"oncompleteparams", 
                    _index,
					"easeType", 
					iTween.EaseType.linear
				)
			);
		}
	}

	/// <summary>
	/// Raises the drop update event.
	/// Calls per frame
	/// </summary>
	/// <param name="_index">_index.</param>
	private void onDropUpdate(int _index)
	{
        MoveData _movementData = m_moveData[_index];
        // distanceWithTargetSqrRoot returns the squared distance, so 11 * 11 = 121 means within 11
        // units of the target. playSound makes the sound fire only once per fall.
        if (!_movementData.playSound && _movementData.distanceWithTargetSqrRoot() <= 11 * 11)
		{
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(_movementData.m_soundType);
            // This also clears the sound type, so onMoveComplete does not play the same sound a
            // second time.
            _movementData.setSoundPlayed();
            m_moveData[_index] = _movementData;
        }
	}

	/// <summary>
	/// Raises the move complete event.
	/// </summary>
	/// <param name="_index">_index.</param>
	private void onMoveComplete(int _index) {
        // The copy is written back so the all-done check below sees this entry as finished.
        MoveData _movementData = m_moveData[_index];
        _movementData.m_moveDone = true;
        m_moveData[_index] = _movementData;

		if (m_moveData[_index].isObjectNeededDestory) {
            DestroyImmediate (m_moveData[_index].MoveAbleObject);
		} else if(m_moveData[_index].isObjectDeactivated){
            m_moveData[_index].MoveAbleObject.SetActive (false);
		} else {
            // This undoes the -10 z shift applied in startTweenObject.
            m_moveData[_index].MoveAbleObject.transform.position += new Vector3(0f, 0f, 10f);
        }

        // The sound is NONE here if onDropUpdate already played it.
        if (m_moveData[_index].m_soundType != Audio.NONE)
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_moveData[_index].m_soundType);
        }
        // m_moveDone is set only in this method, so the batch clears only after every entry's
        // tween has completed.
        bool _allDone = true;
        for (int i = 0; i < m_moveData.Count; i++)
        {
            if (!m_moveData[i].m_moveDone)
            {
                _allDone = false;
            }
        }

        if (_allDone)
        {
            // After the Clear, every index handed to callers is void and addNewMoveData accepts
            // entries again.
            m_moveData.Clear();
            m_triggered = false;
        }
    }
}

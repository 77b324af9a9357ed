using UnityEngine;

/// <summary>
/// Script of the ALIENS_COLLECTION scene.
/// </summary>
public class AliensCollection : MonoBehaviour
{
	public static bool isEndGameHappens { get; private set; }

	public static void setEndGameHappen()
	{
		throw new System.NotImplementedException();
	}
}

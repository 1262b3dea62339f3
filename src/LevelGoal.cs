/*
 * Exposes the most recently awakened goal object through the static Instance.
 */
using UnityEngine;

public class LevelGoal : MonoBehaviour
{
	public static LevelGoal Instance;
	
	void Awake()
	{
        Instance = this;
	}

}

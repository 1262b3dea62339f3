/*
 * Copies its inspector-set store address into StaticBits when the object starts.
 */
using UnityEngine;

public class MoreGamesLink : MonoBehaviour
{
	public	string	moreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";

	private void Start()
	{
		StaticBits.moreGamesURL = moreGamesURL;
	}
}

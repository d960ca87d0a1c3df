using UnityEngine;

/// <summary>
/// The first scene: sets up the game state before the map screen reads it.
/// </summary>
public class MenuScript : MonoBehaviour
{
	void Start()
	{
		StaticManager.getInstance();
	}

	public void play()
	{
		Application.LoadLevel("selectmap");
	}
}

using UnityEngine;

public class Explosion : MonoBehaviour {

	public Color[] explosionColors;

	/// <summary>
	/// Tints the explosion with explosionColors[index], as Rocket.Init tints the rocket.
	/// </summary>
	public void SetGlowColor(int index)
	{
		GetComponent<Renderer>().material.SetColor("_TintColor", explosionColors[index]);
	}
}

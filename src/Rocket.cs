/*
 * Moves a launched rocket. Init stores the colour and explosion indices, tints the rocket and
 * schedules Explode after timeMin to timeMax seconds, while Update pushes it up against growing
 * drag. Explode spawns the matching explosion prefab under the "RocketLauncher" object and stops
 * the rocket's emitters.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {

	public float force;
	public Transform smokeTrail;
	public float timeMin;
	public float timeMax;

	public Transform[] explosions;
	public Color[] colors;
	public ParticleEmitter glow;
	private int _color;
	private int _index;

	public void Init(int initColor, int initIndex)
	{
		_color = initColor;
		_index = initIndex;
		if(GetComponent<Renderer>()){
			GetComponent<Renderer>().material.SetColor("_TintColor", colors[_color]);
		}
		// Explode is scheduled only when an AudioSource exists; the random start offset of 0.5-3 s
		// varies the launch sound.
		if(GetComponent<AudioSource>()){
			GetComponent<AudioSource>().time = Random.Range(0.5f,3.0f);
		}
		else
			return;
		Invoke("Explode",Random.Range(timeMin,timeMax));
	}
	void Update () 
	{
		if(GetComponent<Rigidbody>())
		{
			// Drag grows by 0.3 per second while a constant upward force is added each frame, so
			// the climb slows over time.
			GetComponent<Rigidbody>().drag += 0.3f*Time.deltaTime;
			GetComponent<Rigidbody>().AddForce(new Vector3(0,force,0));
		}
	}
	void Start () {
	}
	void Explode(){
		// _index is zero-based: 0 loads FX_fireWork_1.
		if (Resources.Load ("Explosions/FX_fireWork_" + (_index + 1)) == null) {
			Debug.Log ("_index : " + _index);


		}
		GameObject copy = Instantiate (Resources.Load ("Explosions/FX_fireWork_" + (_index + 1)), transform.position, transform.rotation) as GameObject;
		copy.GetComponentInChildren <Explosion> ().SetGlowColor (_color);
		copy.transform.parent = GameObject.Find ("RocketLauncher").transform;
		if (glow)
			Destroy (glow.gameObject);
		GetComponent<ParticleEmitter>().emit = false;
		smokeTrail.GetComponent<ParticleEmitter>().emit = false;
		// Unparented so the trail stays in the world instead of following the rocket.
		smokeTrail.parent = null;
	}
}

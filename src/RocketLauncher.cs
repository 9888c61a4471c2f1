/*
 * Spawns rockets. Launch instantiates the FX_rocket resource at the launcher, passes colour and
 * explosion index to Rocket.Init, parents the rocket here and gives it an upward velocity with
 * random sideways spread. Number keys 1-4 launch colour n with explosion n.
 */
using UnityEngine;

public class RocketLauncher : MonoBehaviour {

	public GameObject rocket;
	public float randomxz;
	public float speed;
	public float speedRandom;
	public float timeMin = 0.2f;
	public float timeMax = 1.0f;
	public bool stop;//pause
	private float time, nextfire;
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Alpha1)) {
			Launch (1, 1);
		}

		if(Input.GetKeyDown(KeyCode.Alpha2)) {
			Launch (2, 2);
		}
		if(Input.GetKeyDown(KeyCode.Alpha3)) {
			Launch (3, 3);
		}
		if(Input.GetKeyDown(KeyCode.Alpha4)) {
			Launch (4, 4);
		}
	}
	
	public void Launch(int _color, int _index)
	{
		// While stop is set, every launch request is ignored, including those from AutoRocket.
		if (stop)
			return;
		GameObject copy = Instantiate(Resources.Load("FX_rocket"), transform.position, transform.rotation) as GameObject;
		copy.GetComponent<Rocket>().Init(_color, _index);
		if (copy != null) {
			copy.transform.parent = this.transform;
			//random xz and add y
			float randomX = Random.Range (-randomxz, randomxz);
			float randomZ = Random.Range (-randomxz, randomxz);
			// The velocity is built in launcher space, then turned into world space; with speed 20
			// and speedRandom 5 the upward part falls between 15 and 25.
			copy.GetComponent<Rigidbody>().velocity = transform.TransformDirection(new Vector3(randomX, speed+ Random.Range(-speedRandom, speedRandom), randomZ));
		} else
			Debug.Log ("copy is null");
	}
}

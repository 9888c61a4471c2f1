/*
 * Wanders randomly: every 0.3 s NewDir picks a speed per axis in [-speed, speed], and Update moves
 * by it per second in local space.
 */
using UnityEngine;

public class Randomvelocity : MonoBehaviour {

	public float speed;

	float randomx;
	float randomy;
	float randomz;

	public bool useYrandom = true;//y offset
	void Start () {
		InvokeRepeating("NewDir",0.3f,0.3f);
	}
	
	void NewDir() {
		randomx = Random.Range(-speed,speed);
		if(useYrandom){
			// With useYrandom off, y keeps its last value, zero if never set.
			randomy = Random.Range(-speed,speed);
		}
		randomz = Random.Range(-speed,speed);
	}
	// Update is called once per frame
	void Update () {
		transform.Translate(new Vector3(randomx,randomy,randomz)*Time.deltaTime);
	}
}

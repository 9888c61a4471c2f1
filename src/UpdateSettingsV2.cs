using UnityEngine;


public class UpdateSettingsV2 : MonoBehaviour {
	
	public Color[] colors;
	public Explosion[] fireWorks;
	public ParticleEmitter[] smokeEffects;
	public GameObject[] glowEffects;
	public Rocket rocket;
	public SmokeSettingsClass smokeSetting;
	public float glowGrow;
	
	/// <summary>
	/// Each explosion's explosionColors and rocket.colors must hold at least colors.Length entries,
	/// or the indexing throws.
	/// </summary>
	public void ChangeColors() {
		
		for(int i=0; i<fireWorks.Length; i++) {
			for(int j=0; j<colors.Length; j++) {
				fireWorks[i].explosionColors[j] = colors[j];
			}
		}
		for(int k=0; k<colors.Length; k++) {
			rocket.colors[k] = colors[k];
		}
	}
	
	public void SmokeSettings(){
		for(int i = 0;i<smokeEffects.Length;i++){
			smokeEffects[i].rndVelocity = smokeSetting.randomVelocity;
		}
		for(int j = 0; j < glowEffects.Length;j++){
			glowEffects[j].GetComponent<ParticleAnimator>().sizeGrow = glowGrow;
		}
	}
}

 /// <summary>
 /// Plain class, not a component, serializable so that the scene fills it. It holds the random velocity copied onto
 /// every smoke emitter.
 /// </summary>
 [System.Serializable]
 public class SmokeSettingsClass {
	public Vector3 randomVelocity;
}

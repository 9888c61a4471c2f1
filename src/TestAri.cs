using UnityEngine;

public class TestAri : MonoBehaviour {

    private int? a;
    private int b;
    private int? c;
	/// <summary>
	/// Logs Application.version once on start.
	/// </summary>
	private void Start () 
    {
        a = null;
        b = 1;
        c = null;

        Debug.Log(Application.version);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

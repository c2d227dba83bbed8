using UnityEngine;

public class SampleSingleton : MonoBehaviour {
    public static SampleSingleton Instance;

    void Awake(){
        if (Instance != null) {
            Debug.LogError("Instance != null");
            return;
        }
            
        Instance = this;
    }
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}

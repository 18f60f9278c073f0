using UnityEngine;

public class ChallengePauseMenu : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
	
	}
}

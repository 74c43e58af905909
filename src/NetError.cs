/*
 * Draws a full-screen network error screen on every GUI pass: a blank box, a text field holding a
 * fixed heading plus the static errorMsg, and a button that loads the title scene.
 */
using UnityEngine;

public class NetError : MonoBehaviour {

	public static string errorMsg = string.Empty;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnGUI() {
		string str = string.Empty;
		str += "Network Error!\n";
		str += errorMsg;
		GUI.Box( new Rect( 0 , 0 , Screen.width , Screen.height ) , string.Empty );
		// Disabling GUI around the text field makes it display-only.
		GUI.enabled = false;
		GUI.TextField( new Rect( 0 , Screen.height / 10 * 1 , Screen.width , Screen.height / 10 * 2 ) , str );
		GUI.enabled = true;
		if( GUI.Button( new Rect( Screen.width / 4 , Screen.height / 10 * 5 , Screen.width / 4 * 2 , Screen.height / 10 ) , "Back To Title" ) ) {
			Application.LoadLevel( "title" );
		}
	}
}

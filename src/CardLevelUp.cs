using UnityEngine;
using App.MasterData;


/// <summary>
/// This MonoBehaviour has the same name as App.MasterData.CardLevelUp. Files that use
/// App.MasterData must qualify whichever one they mean.
/// </summary>
public class CardLevelUp : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{		
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
}

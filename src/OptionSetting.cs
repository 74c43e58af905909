/*
 * Builds a list of every descendant of the child named "model", each stored with its slash-joined
 * path below that child and with display on. SearchModel runs from the Inspector context menu on
 * the list; it clears the list and refills it, leaving it empty when there is no "model" child.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class OptionSetting : MonoBehaviour{

    [System.Serializable]
    public class Substance{
	    public string name;
        public bool disp;

	    public Substance(string Name, bool Disp){
		    name = Name;
            disp = Disp;
	    }
    }

    [ContextMenuItem("SearchModel","SearchModel")]
    public List<Substance> mSubstance = new List<Substance>();

    public void SearchModel(){
        mSubstance.Clear();
        Transform modelObj = this.gameObject.transform.Find("model");
        if( modelObj != null ) checkChildModel( modelObj, string.Empty );
    }

	/// <summary>
	/// Walks depth-first in child order, adding a node before its children; for model, body, arm
	/// the entries are "body" then "body/arm".
	/// </summary>
	private void checkChildModel( Transform model, string path ){
		for( int i = 0; i < model.childCount; i++ ){
			Transform child = model.GetChild(i);
			string addName = string.Empty;
			if( !path.Equals( string.Empty ) ){
				addName = path + "/" +  child.name;
			}else{
				addName = child.name;
			}
			mSubstance.Add( new Substance( addName, true ) );

			checkChildModel( child, addName );
		}
	}
}

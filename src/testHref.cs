/*
 * Logs the name of each href clicked in the TextPic on the same GameObject, listening only while
 * this component is enabled.
 */
using UnityEngine;

using UnityEngine.UI.Extensions;


public class testHref : MonoBehaviour {
	public TextPic textPic;

	void Awake(){
		textPic = GetComponent<TextPic> ();
		
	}
	void OnEnable(){
		textPic.onHrefClick.AddListener (OnHrefClick);

	}

	void OnDisable(){
		textPic.onHrefClick.RemoveListener (OnHrefClick);

	}

	void OnHrefClick (string hrefName){
		Debug.Log ("Click on the " + hrefName);
		
	}
}

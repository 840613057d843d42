/*
 * Android clipboard that calls the static setText and getText methods of a Java clipboard class
 * through Unity's JNI bridge.
 */
using UnityEngine;

internal class AndroidBoard:IBoard{

	public void SetText(string str){
		Debug.Log("Set Text At AndroidBoard: "+str);
		cb.CallStatic("setText",str);
		
	}

	public string GetText(){
		return cb.CallStatic<string>("getText");
	}

	//CallStatic apiOnJava(android package name + class name)
	AndroidJavaClass cb=new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");

}

/*
 * Editor clipboard that uses GUIUtility.systemCopyBuffer, with the obsolete-member warning CS0618
 * suppressed around each access.
 */
using UnityEngine;

internal class EditorBoard:IBoard {

	public void SetText(string str){
#pragma warning disable CS0618
		GUIUtility.systemCopyBuffer=str;
#pragma warning restore CS0618
	}

	public string GetText(){
#pragma warning disable CS0618
		return GUIUtility.systemCopyBuffer;
#pragma warning restore CS0618
	}
}

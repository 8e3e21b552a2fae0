/*
 * A text field shown in the world: the text typed into it stands on the TextMesh of the same object,
 * and GetTextInput hands it on (TileMaster takes it as the level's file name).
 */
using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class TextEdit3D : MonoBehaviour {

	public string GetTextInput(){
		return GetComponent<TextMesh>().text;
	}
}

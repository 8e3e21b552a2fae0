/*
 * Copies this object's TextMesh text and font size down to its descendants, recursing through each
 * child that has a TextMesh. A child without one stops the copy for its whole subtree. Update
 * repeats this each frame while autoSync is set, and the public SyncText forces it.
 */
using UnityEngine;

public class TextMeshPropagateText : MonoBehaviour {

	private TextMesh qacTextMesh;	
	public bool autoSync = true;
	
	
	// Use this for initialization
	void Start () {
		this.qacTextMesh = this.GetComponent<TextMesh>();
		SyncText(qacTextMesh);
	}
	
	void OnDrawGizmosSelected(){
		SyncText(qacTextMesh);
		
	}


		
	
	
	// Update is called once per frame
	void Update () {
		if(autoSync){
			SyncText();
		}
	}
	
	//Public call to force a sync of the text
	public void SyncText(){
		SyncText(qacTextMesh);
	}
	
	private void SyncText(TextMesh sourceMesh){
		if(sourceMesh != null)
		{
			foreach(Transform child in sourceMesh.transform)
			{
				TextMesh tempMesh = child.GetComponent<TextMesh>();
				//IF It HAS A TEXT MESH- PROPAGATE
				if(tempMesh != null)
				{
					tempMesh.text = sourceMesh.text;
					tempMesh.fontSize = sourceMesh.fontSize;
					SyncText(tempMesh);
				}
			}
		}
	}
}

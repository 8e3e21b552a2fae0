/*
 * Builds a palette row under this object with one scaled-down copy of each tile type. The
 * TileMaster is searched for in the scene if none is assigned. Each copy is marked inMenu and
 * given its type index, which TileMaster's save format relies on.
 */
using UnityEngine;

public class TileBar : MonoBehaviour {

	public TileMaster tileMaster;
	public float xOffset = -2;
	public float xInterval = 0.45f;
	
	// Use this for initialization
	void Start () {
		if(tileMaster == null){
			tileMaster = (TileMaster)GameObject.FindObjectOfType(typeof(TileMaster));
			
		}
		
		PopulateTileBar();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void PopulateTileBar(){
		if (tileMaster != null){
			for(int i = 0; i < tileMaster.tileTypes.Length; i ++){
				if(tileMaster.tileTypes[i] != null){
					Vector3 tempPos = this.transform.position;
					// Spacing follows the array index, so a null entry leaves a gap. With the
					// defaults, index 3 sits at 3*0.45-2 = -0.65 along x.
					tempPos += new Vector3 (i*xInterval + xOffset,0.0f,0.0f); 
					
					Quaternion tempRot = new Quaternion (0,0,0, this.transform.rotation.w);
					
					
					GameObject tempTile = (GameObject)GameObject.Instantiate(tileMaster.tileTypes[i], tempPos, tempRot);
					Tile tempTileScript = tempTile.GetComponent<Tile>();
					float tempScale = tempTileScript.previewScale;
					
					tempTileScript.inMenu = true;
					tempTileScript.tileTypeNumber = i;
					
					tempTile.transform.localScale = new Vector3(tempScale,tempScale,tempScale);
					tempTile.transform.parent = transform;
				}
			}
		}
	}
}

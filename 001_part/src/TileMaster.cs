/*
 * Saves and loads editor levels as text files under saveDirectory, relative to the working
 * directory. Each frame saveFile is refreshed from the optional TextEdit3D. saveKey then writes
 * every placed tile, and loadKey clears placed tiles and recreates them from the file. Palette
 * tiles with inMenu set are never saved or cleared.
 */
using UnityEngine;
using System.IO;

public class TileMaster : MonoBehaviour {

	
	public GameObject[] tileTypes;
	
	public TextEdit3D userSaveFile;
	
	public int xSnap = 3;
	public int ySnap = 3;
	public int zSnap = 3;
	
	public string saveDirectory = "levels";
	
	public string saveFile = "leve1.lvl";
	

	public KeyCode saveKey = KeyCode.L;
	public KeyCode loadKey = KeyCode.K;
	
	
	// Use this for initialization
	void Start () {
		if(!Directory.Exists(this.saveDirectory)){
			Directory.CreateDirectory(this.saveDirectory);	
		}
		
		if (userSaveFile != null){
			this.saveFile = userSaveFile.GetTextInput();
		}
	}
	
	// Update is called once per frame
	void Update () {
		CheckInput();
	}
	
	void CheckInput(){
		if (userSaveFile != null){
			this.saveFile = userSaveFile.GetTextInput();
		
		}	
		
		if (Input.GetKeyDown(saveKey)){
			SaveLevel(this.saveFile);
		}
		
		if (Input.GetKeyDown(loadKey)){
			LoadLevel(this.saveFile);
		}
	}
	
	public void SaveLevel(){
		SaveLevel(this.saveFile);
	}
	public void LoadLevel(){
		LoadLevel(this.saveFile);

	}
	
	
	private void SaveLevel(string lvlfname){
		// Diagnostic textout
		Debug.Log("SAVING LEVEL: " + lvlfname);
		
		// Create a list for all of our tiles and populate it with all tiles in the scene
		Tile[] allTiles = GameObject.FindObjectsOfType(typeof(Tile)) as Tile[];
		
		//Create a StreamWriter to record level data and prepare to overwrite if the file exists already
		StreamWriter writer;
		if(!File.Exists(saveDirectory + "//" + lvlfname)){
			// The writer opens in append mode, which creates the file when it is missing.
			writer = new StreamWriter(saveDirectory + "//" + lvlfname,true);
		}else{
			File.Delete(saveDirectory + "//" + this.saveFile);
			writer = new StreamWriter(saveDirectory + "//" + lvlfname, true);
		}
		
		// Write tile data, one line per tile
		foreach(Tile tile in allTiles){
			
			if(!tile.inMenu){
				
			
				Vector3 currentWallPos = tile.transform.position;
				
				
				// One line per tile, such as ttn:2;x:3;y:0;z:-6: the type index, then the world
				// position, in the form LoadLevel parses.
				writer.WriteLine  (
					"ttn:" + tile.tileTypeNumber + 
					";x:"+currentWallPos.x+
					";y:"+currentWallPos.y+
					";z:"+currentWallPos.z
					
				);
				
			}
			
			
		}
		
		
		writer.Close();
		
		
	}
	
	
	
	private void LoadLevel(string lvlfname){
		// Placed tiles are cleared even when the file is missing, so loading a name that does not
		// exist empties the level.
		ClearTiles();
		
		if(File.Exists(saveDirectory + "//" + lvlfname)){
			
			StreamReader reader = new StreamReader(saveDirectory + "//" + lvlfname, true);
			string buffer;
			while((buffer = reader.ReadLine())!= null){
				// Splits each line on ; into key:value pairs. Keys may come in any order, unknown
				// keys are ignored and a missing key keeps its default of 0.
				string[] parserArray = buffer.Split(new char[]{';'});
				
				int tileTypeNumber = 0;
				float xpos = 0.0f;
				float ypos = 0.0f;
				float zpos = 0.0f;


				
				foreach(string i in parserArray){
					string[] propPair = i.Split(new char[]{':'});
					if(propPair[0] == "ttn"){
						tileTypeNumber = int.Parse(propPair[1]);
					}
					if(propPair[0] == "x"){
						xpos = float.Parse(propPair[1]);
					}
					if(propPair[0] == "y"){
						ypos = float.Parse(propPair[1]);
					}
					if(propPair[0] == "z"){
						zpos = float.Parse(propPair[1]);
					}
				}
				Vector3 instantVec = new Vector3(xpos,ypos,zpos);
				// A type number outside tileTypes throws here. Each new tile takes this object's
				// rotation.
				GameObject.Instantiate(this.tileTypes[tileTypeNumber], instantVec, this.transform.rotation);
			}
			reader.Close();
			
			
	
		}
		
	}
	
	private void ClearTiles(){
		Tile[] allTiles = GameObject.FindObjectsOfType(typeof(Tile)) as Tile[];
		foreach(Tile t in allTiles){
			if(!t.inMenu){
				Destroy(t.gameObject);
			}
		}
	}
	

	
	
}

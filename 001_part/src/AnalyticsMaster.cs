/*
 * Writes gameplay analytics to four append-only files under logDirectory: damage and action lines,
 * raw key and mouse presses watched each frame, and an end-of-game summary of every commander's
 * units. Start must run first, since it timestamps the file names, creates the folder and writes
 * headers. Each write opens and closes its file, so nothing stays open between calls.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AnalyticsMaster : MonoBehaviour {
	/// <summary>
	/// In-memory list of AnalyticsEvent values filled by AddAnalyticsEvent; nothing here writes it
	/// to a file.
	/// </summary>
	public ArrayList eventLog;
	public string damageLog = "dmg.log";
	public string actionsLog = "actions.log";
	public string rawInputLog = "rawinput.log";
	public string summaryLog = "summary.log";
	public string logDirectory = "logs";
	
	private struct AnalyticsEvent {
		public string timeStamp;
		public string description;
		
		public AnalyticsEvent(string newTimeStamp, string newDescription)
		{
			timeStamp = newTimeStamp;
			description = newDescription;
		}
	}
	
	// Use this for initialization
	void Start () {
		eventLog = new ArrayList();
		
		// The ddMMyyyyHHmmss pattern gives 14 digits, day first, so each run gets its own
		// _digits_dmg.log style name.
		damageLog = "_" + System.DateTime.Now.ToString("ddMMyyyyHHmmss")+ "_" + damageLog; 
		actionsLog = "_" + System.DateTime.Now.ToString("ddMMyyyyHHmmss")+ "_" + actionsLog;
		rawInputLog = "_" + System.DateTime.Now.ToString("ddMMyyyyHHmmss")+ "_" + rawInputLog;
		summaryLog = "_" + System.DateTime.Now.ToString("ddMMyyyyHHmmss")+ "_" + summaryLog;
		
		// The folder must exist before the StreamWriter constructors below, which create files but
		// not folders.
		if(!Directory.Exists(logDirectory))
			Directory.CreateDirectory(logDirectory);
		
		StreamWriter writer;
		
		// Append mode adds to any existing file; the header is a marker line, wall-clock time,
		// then Time.time.
		writer = new StreamWriter(logDirectory+"//"+damageLog, true);		
		writer.WriteLine("====BEGIN DAMAGE LOG====");
		writer.WriteLine(System.DateTime.Now.ToString());		
		writer.WriteLine(Time.time.ToString());				
		writer.Close();
		
		writer = new StreamWriter(logDirectory+"//"+actionsLog, true);		
		writer.WriteLine("====BEGIN ACTIONS LOG====");		
		writer.WriteLine(System.DateTime.Now.ToString());		
		writer.WriteLine(Time.time.ToString());						
		writer.Close();
		
		writer = new StreamWriter(logDirectory+"//"+rawInputLog, true);		
		writer.WriteLine("====BEGIN RAWINPUT LOG====");
		writer.WriteLine(System.DateTime.Now.ToString());				
		writer.WriteLine(Time.time.ToString());						
		writer.Close();
		
		writer = new StreamWriter(logDirectory+"//"+summaryLog, true);		
		writer.WriteLine("====BEGIN SUMMARY====");
		writer.WriteLine(System.DateTime.Now.ToString());				
		writer.WriteLine(Time.time.ToString());						
		writer.Close();
	}
	
	// Update is called once per frame
	void Update () {
		WatchKeys();
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			// The summary is written before loading the menu, while the commanders it searches for
			// are still in the scene.
			WriteSummary();
			Application.LoadLevel("MainMenu");
		}
	}
	
	public void WriteSummary()
	{
		RTSUnitCommander[] allcommanders = FindObjectsOfType(typeof(RTSUnitCommander)) as RTSUnitCommander[];
		
		WriteSummaryLine("Total Game Time: " + Time.timeSinceLevelLoad);
		
		// For each commander, ListMyArmy is called before its myArmy is read, and units without a
		// Killable are left out.
		foreach(RTSUnitCommander anyCommander in allcommanders)
		{
			anyCommander.ListMyArmy();
			
			foreach(RTSUnit u in anyCommander.myArmy)
			{
				Killable k = u.GetComponent<Killable>();
				if(k != null)
				{
					// Example line: a unit named Tank tagged Player with 40 health gives
					// Tank:Player:40.
					WriteSummaryLine(u.name + ":" + u.tag + ":" + k.health);
				}
			}
			
		}
	}
	
	
	public void AddAnalyticsEvent(string newTimeStamp, string newDescription){
		AnalyticsEvent newEvent = new AnalyticsEvent(newTimeStamp, newDescription);		
		eventLog.Add (newEvent);
	}
	
	/// <summary>
	/// Same as above but stamps the event with Time.time, seconds since the game started.
	/// </summary>
	public void AddAnalyticsEvent(string newDescription){
		AnalyticsEvent newEvent = new AnalyticsEvent(Time.time.ToString(), newDescription);		
		eventLog.Add (newEvent);
	}
	
	public void WriteDamageEvent(string newDescription){				
		StreamWriter writer = new StreamWriter(logDirectory +"//"+ damageLog, true);
		// Each line is game time then description: at Time.time 12.5 a client's text becomes
		// 12.5:Tank:0:Enemy:damaged by:10.
		string writeTxt = Time.time.ToString() +":"+newDescription;
		writer.WriteLine(writeTxt);
		writer.Close();		
	}
	
	public void WriteActionEvent(string newDescription){				
		StreamWriter writer = new StreamWriter(logDirectory +"//"+ actionsLog, true);
		string writeTxt = Time.time.ToString() +":"+newDescription;
		writer.WriteLine(writeTxt);
		writer.Close();		
	}

	public void WriteRawInputEvent(string newDescription){				
		StreamWriter writer = new StreamWriter(logDirectory +"//"+ rawInputLog, true);
		string writeTxt = Time.time.ToString() +":"+newDescription;
		writer.WriteLine(writeTxt);
		writer.Close();		
	}
	
	/// <summary>
	/// Summary lines carry no time stamp; the total game time line at the top gives the timing.
	/// </summary>
	public void WriteSummaryLine(string newDescription){				
		StreamWriter writer = new StreamWriter(logDirectory +"//"+ summaryLog, true);
		writer.WriteLine(newDescription);
		writer.Close();		
	}
	
	
	/// <summary>
	/// Down checks run before up checks, so a press and release in one frame log down first; only
	/// these six keys and two mouse buttons are watched.
	/// </summary>
	public void WatchKeys()
	{
		if(Input.GetKeyDown(KeyCode.W))
			WriteRawInputEvent("W:down");
		if(Input.GetKeyDown(KeyCode.A))
			WriteRawInputEvent("A:down");
		if(Input.GetKeyDown(KeyCode.S))
			WriteRawInputEvent("S:down");
		if(Input.GetKeyDown(KeyCode.D))
			WriteRawInputEvent("D:down");
		if(Input.GetKeyDown(KeyCode.LeftShift))
			WriteRawInputEvent("LShift:down");
		if(Input.GetKeyDown(KeyCode.LeftAlt))
			WriteRawInputEvent("LAlt:down");
		
		if(Input.GetKeyUp(KeyCode.W))
			WriteRawInputEvent("W:up");
		if(Input.GetKeyUp(KeyCode.A))
			WriteRawInputEvent("A:up");
		if(Input.GetKeyUp(KeyCode.S))
			WriteRawInputEvent("S:up");
		if(Input.GetKeyUp(KeyCode.D))
			WriteRawInputEvent("D:up");
		if(Input.GetKeyUp(KeyCode.LeftShift))
			WriteRawInputEvent("LShift:up");
		if(Input.GetKeyUp(KeyCode.LeftAlt))
			WriteRawInputEvent("LAlt:up");
		
		if(Input.GetMouseButtonDown(0))
			WriteRawInputEvent("LMB:down");
		if(Input.GetMouseButtonDown(1))
			WriteRawInputEvent("RMB:down");
		if(Input.GetMouseButtonUp(0))
			WriteRawInputEvent("LMB:up");
		if(Input.GetMouseButtonUp(1))
			WriteRawInputEvent("RMB:up");
		
	}
	
	
}

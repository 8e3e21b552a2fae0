/*
 * Helper component that picks and filters scene objects. The closest and furthest searches measure
 * straight-line distance from this component's own position. The Target variants wrap them to
 * return the RTSUnit on the chosen object. Filter and Reject methods build new ArrayLists and
 * leave their input alone, so a tag filter can feed a distance search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class RTSUtilities : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  /// <summary>
  /// A linear scan that keeps the nearest candidate; a tie keeps the earlier one because the test
  /// is strict. Objects 100000 units or more away are never picked, and an empty list gives null.
  /// Every entry must be a GameObject, since foreach casts each one.
  /// </summary>
  public GameObject findClosestGameObject(ArrayList candidateList){
    float closestDist = 100000f;
    GameObject resultGo = null;
    foreach(GameObject candidateGo in candidateList){
      float candidateDist = Vector3.Distance(candidateGo.transform.position, this.transform. position);
      if(candidateDist < closestDist){
        closestDist = candidateDist;
        resultGo = candidateGo;
      }
    }
    if(resultGo != null){
      return resultGo;
    }else{
      return null;
    }
  }


  /// <summary>
  /// Returns null both when nothing is found and when the nearest object has no RTSUnit.
  /// </summary>
  public RTSUnit findClosestTarget(ArrayList candidateList){
    GameObject foundGo = findClosestGameObject(candidateList);
    if(foundGo != null && foundGo.GetComponent<RTSUnit>() != null){
      return foundGo.GetComponent<RTSUnit>();
    }
    return null;
  }







  /// <summary>
  /// A candidate must also lie within searchRadius, inclusive: with radius 5, objects at 5.0 and
  /// 3.2 both qualify and the one at 3.2 wins.
  /// </summary>
  public GameObject findClosestGameObject(ArrayList candidateList, float searchRadius){
    float closestDist = 100000f;
    GameObject resultGo = null;
    foreach(GameObject candidateGo in candidateList){
      float candidateDist = Vector3.Distance(candidateGo.transform.position, this.transform.position);
      if(candidateDist <= searchRadius && candidateDist < closestDist){
        closestDist = candidateDist;
        resultGo = candidateGo;
      }
    }

    if(resultGo != null){
      return resultGo;
    }else{
      return null;
    }
  }

  /// <summary>
  /// Null when nothing lies within searchRadius or when the nearest object in range lacks RTSUnit.
  /// </summary>
  public RTSUnit findClosestTarget(ArrayList candidateList, float searchRadius){
    GameObject foundGo = findClosestGameObject(candidateList, searchRadius);
    if(foundGo != null && foundGo.GetComponent<RTSUnit>() != null){
      return foundGo.GetComponent<RTSUnit>();
    }
    return null;
  }







    /// <summary>
    /// Maps each distance to its object, sorts the distances in ascending order and looks up the
    /// largest. For distances 2, 9 and 4 the sorted list ends with 9, so the object at 9 is
    /// returned; an empty list gives null.
    /// </summary>
    public GameObject findFurthestGameObject(ArrayList candidateList){
      
      // Dictionary to store game objects and their distances
      Dictionary<float, GameObject> gameObjectMap = new Dictionary<float, GameObject>();
      // array list for things we find
      ArrayList distanceList = new ArrayList();
      foreach(GameObject candidateGo in candidateList){
        float candidateDist = Vector3.Distance(candidateGo.transform.position, this.transform. position);
        distanceList.Add(candidateDist);
        gameObjectMap[candidateDist] = candidateGo;
      }    
      
      // Sort and grab the last one (furthest away)
      distanceList.Sort();
      // if we have a list
      if(distanceList.Count > 0){
	float searchValue = (float)distanceList[(distanceList.Count)-1];
        return gameObjectMap[searchValue];
      }else{
        return null;
      }
    }


    public RTSUnit findFurthestTarget(ArrayList candidateList){
      GameObject foundGo = findFurthestGameObject(candidateList);
      if(foundGo != null && foundGo.GetComponent<RTSUnit>() != null){
        return foundGo.GetComponent<RTSUnit>();
      }
      return null;

    }







    /// <summary>
    /// The pattern matches runs of ASCII letters, and replacing them with nothing leaves the other
    /// characters: Team12 becomes 12. A non-digit that is not a letter, such as an underscore,
    /// stays in the string and makes Convert.ToInt32 throw.
    /// </summary>
    public int GetTeamNumber(string teamTag){
      string rejectArg = "([a-z]|[A-Z])*";
      string replaceArg = string.Empty;
      Regex regFormat = new Regex(rejectArg);
      string teamNumberStr =  regFormat.Replace(teamTag, replaceArg);
      int teamNumberConverted = System.Convert.ToInt32(teamNumberStr);

      return teamNumberConverted;
    }








    /// <summary>
    /// Keeps objects whose tag equals acceptTag exactly, in input order.
    /// </summary>
    public ArrayList FilterObjectsByTag(string acceptTag, GameObject[] impure){
      ArrayList newSet = new ArrayList();
      foreach(GameObject currentGo in impure){
        if(currentGo.tag ==  acceptTag){
          newSet.Add(currentGo);
        }
      }
      return newSet;

    }

  /// <summary>
  /// Beacons without a commander are dropped before the unitTag comparison.
  /// </summary>
  public static ArrayList FilterMoveCommandBeaconsByTagArrayList(string acceptTag, RTSMoveCommandBeacon[] impure){
    ArrayList newSet = new ArrayList();
    foreach(RTSMoveCommandBeacon currentRTSMCB  in impure){
      if(currentRTSMCB.commander != null && currentRTSMCB.commander.unitTag ==  acceptTag){
        newSet.Add(currentRTSMCB);
      }
    }
    return newSet;
  }

  /// <summary>
  /// Makes two passes with the same test: the first counts matches so the result array is sized
  /// exactly, and the second copies them in order. If the two tests differ, slots are left null or
  /// the array overflows.
  /// </summary>
  public static RTSMoveCommandBeacon[] FilterMoveCommandBeaconsByTag(string acceptTag, RTSMoveCommandBeacon[] impure){
    int counter = 0;

    foreach (RTSMoveCommandBeacon currentMCB in impure){
      if(currentMCB.commander != null && currentMCB.commander.unitTag ==  acceptTag){
        counter++;
      }
    }

    RTSMoveCommandBeacon[] newSet = new RTSMoveCommandBeacon[counter];
    int arrayCounter = 0;



    for(int i = 0; i < impure.Length; i++){
      if(impure[i].commander != null && impure[i].commander.unitTag == acceptTag){
        newSet[arrayCounter] = impure[i];
        arrayCounter++;
      }
    }
    Debug.Log(impure);
    return newSet;
  }


  /// <summary>
  /// Entries without an RTSMoveCommandBeacon component or without a commander are skipped, and the
  /// result holds the GameObjects, not the beacons.
  /// </summary>
  public ArrayList FilterMoveCommandBeaconsByTag(string acceptTag, ArrayList impure){
    ArrayList newSet = new ArrayList();
    foreach(GameObject currentGo in impure){

      RTSMoveCommandBeacon currentRTSMCB = currentGo.GetComponent<RTSMoveCommandBeacon>();
      if(currentRTSMCB != null){
        if(currentRTSMCB.commander != null){
          Debug.Log("RTSUtilities:FilterMoveCommandBeaconsByTag:" + acceptTag + "-vs-" + currentRTSMCB.commander.unitTag);


          if(currentRTSMCB.commander.unitTag ==  acceptTag){
            newSet.Add(currentGo);
          }
        }
      }
    }
    return newSet;
  }

  /// <summary>
  /// The array form of the overload above, with the same skip rules and GameObject results.
  /// </summary>
  public ArrayList FilterMoveCommandBeaconsByTag(string acceptTag, GameObject[] impure){
    ArrayList newSet = new ArrayList();
    for(int i = 0; i < impure.Length; i++){

      RTSMoveCommandBeacon currentRTSMCB = impure[i].GetComponent<RTSMoveCommandBeacon>();
      if(currentRTSMCB != null){
        if(currentRTSMCB.commander != null){
          Debug.Log("RTSUtilities:FilterMoveCommandBeaconsByTag:" + acceptTag + "-vs-" + currentRTSMCB.commander.unitTag);


          if(currentRTSMCB.commander.unitTag ==  acceptTag){
            newSet.Add(impure[i]);
          }
        }
      }
    }
    return newSet;

  }














    public ArrayList RejectObjectsByTag(string rejectTag, GameObject[] impure){
      ArrayList newSet = new ArrayList();
      foreach(GameObject currentGo in impure){
        if(currentGo.tag !=  rejectTag){
          newSet.Add(currentGo);
        }
      }
      return newSet;

    }


    /// <summary>
    /// Also drops null entries, and Unity reports destroyed objects as null, so stale references in
    /// a stored list are removed.
    /// </summary>
    public ArrayList RejectObjectsByTag(string rejectTag, ArrayList impure){
      ArrayList newSet = new ArrayList();
      foreach(GameObject currentGo in impure){
        if(currentGo != null && currentGo.tag !=  rejectTag){
          newSet.Add(currentGo);
        }
      }
      return newSet;

    }

    /// <summary>
    /// Contains compares with Equals, so tags match by string value, and an object is kept only if
    /// its tag is in none of rejectTags.
    /// </summary>
    public ArrayList RejectObjectsByTags(ArrayList rejectTags, ArrayList impure){
      ArrayList newSet = new ArrayList();
      foreach(GameObject currentGo in impure){
        if(!rejectTags.Contains(currentGo.tag)){
          newSet.Add(currentGo);
        }
      }
      return newSet;

    }

}

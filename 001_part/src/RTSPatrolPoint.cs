/*
 * Node of a patrol route, linked forward and backward, with a list of unit tags allowed to use it.
 */
using UnityEngine;

public class RTSPatrolPoint : MonoBehaviour
{
    public RTSPatrolPoint nextNode;
    public RTSPatrolPoint prevNode;
    public string[] teamList;

    // Use this for initialization
    void Start()
    {


    }

    /// <summary>
    /// A node with no previous link begins the route; RTSUnit stops patrolling here when it walks
    /// the route in reverse.
    /// </summary>
    public bool isStartNode()
    {
        if (prevNode == null)
        {
            return true;
        }
        return false;
    }
    public bool isEndNode()
    {
        if (nextNode == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Case-insensitive match, so "Red" matches "red"; an empty list admits no team.
    /// </summary>
    public bool inTeamList(string team)
    {
        for (int i = 0; i < teamList.Length; i++)
        {
            if (teamList[i].ToLower() == team.ToLower())
            {
                return true;
            }
        }
        return false;
    }


    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Safe-zone node for retreating units: its targeting sphere measures the danger there, and RTSUnit
 * checks the neighbours' spheres when choosing the next safe zone.
 */
using UnityEngine;

[RequireComponent(typeof(RTSTargetingSphere))]

public class RTSWayPoint : MonoBehaviour
{
    public RTSWayPoint[] neighbours;

    [System.NonSerialized]
    public Transform qacTransform;
    [System.NonSerialized]
    public RTSTargetingSphere qacTargetingSphere;

    // Use this for initialization
    void Start()
    {
        qacTransform = transform;
        qacTargetingSphere = GetComponent<RTSTargetingSphere>();
        SortNeighbours();
    }


    // Update is called once per frame
    void Update()
    {
    }


    void SortNeighbours()
    {

    }

}

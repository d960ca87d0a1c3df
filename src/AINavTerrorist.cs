/*
 * On wake, finds the scene's waypoint root by name and sends this object's NavMeshAgent toward its
 * child named Waypoints; nothing here changes that destination afterwards.
 */
using UnityEngine;
using UnityEngine.AI;

public class AINavTerrorist : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;

    private Transform nodeArrayPoints;


    void Awake()
    {

        nodeArrayPoints = GameObject.Find("WaypointPathfinder").transform;
        
        navMeshAgent = GetComponent<NavMeshAgent>();

        Vector3 destinationPoint = nodeArrayPoints.Find("Waypoints").position;

        navMeshAgent.SetDestination(destinationPoint);
        

    }

    void Update()
    {
      
       

    }
}

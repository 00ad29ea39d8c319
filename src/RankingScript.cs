/*
 * Tracks one car's progress round a loop of waypoints, counts its laps, shows a wrong-way
 * indicator and stops the car at the finish. GetWaypoints must run before the first LateUpdate,
 * because it collects the waypoints that LateUpdate indexes every frame. Each frame the car either
 * reaches its target and steps on, or takes the nearest waypoint as its new target. Moving to a
 * lower index than LastWayPoint feeds the wrong-way check through wrongPoint. Passing the halfway
 * waypoint arms lap, the next wrap past the last waypoint counts it, and on the final lap the
 * finish collider is switched on for OnTriggerEnter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RankingScript : MonoBehaviour {
    /// <summary>
    /// Check which player win race
    /// </summary>
    public Image Rank;
    public Text Name;
    public Text RankDisp;

    /// <summary>
    /// Overwritten from PlayerPrefs in Start and GetWaypoints; a missing "Lap" key reads as 0, so
    /// currentLap already equals maxlap at the start.
    /// </summary>
    [HideInInspector] public int maxlap = 3;
    //set waypoints
    public GameObject waypointContainer;
    [HideInInspector] public List<GameObject> waypoints;
    /// <summary>
    /// Index into waypoints of the point the car is heading for; it drops back to 0 after the last
    /// one.
    /// </summary>
    public int currentWaypoint;
    //set player rank
    [HideInInspector] public int currentrank; 
    //set player lap
    [HideInInspector] public int currentLap;
    /// <summary>
    /// Armed at the halfway waypoint and consumed by the next wrap past the last waypoint, which
    /// counts one lap.
    /// </summary>
    [HideInInspector] public bool lap;
    public GameObject GameOverCollider;
    public Text Lap;
    public Text MaxLap;
    /// <summary>
    /// Highest index accepted as forward progress; a nearest waypoint below it is treated as a
    /// possible step backwards.
    /// </summary>
    [HideInInspector] public int LastWayPoint;
    public Image WrongWay;
    [HideInInspector] public int wrongPoint;
    [HideInInspector] public float direction;
    public string CarName;
    public void GetWaypoints () {
        maxlap = PlayerPrefs.GetInt ("Lap");
        if (MaxLap) {
            MaxLap.text = maxlap.ToString ();
        }
        if (Lap)
            Lap.text = (currentLap + 1).ToString ();
        GameOverCollider.SetActive (false);
        if (Name) {
            Name.text = transform.name;
        }

        // The list follows the container's child hierarchy, and rising index is taken as the
        // direction of travel, so child order matters.
        Transform[] waypointTransforms = waypointContainer.GetComponentsInChildren<Transform> ();
        waypoints = new List<GameObject> ();

        foreach (Transform waypoint in waypointTransforms) {
            // GetComponentsInChildren includes the container's own Transform, which is skipped
            // here.
            if (waypoint != waypointContainer.transform) {
                waypoints.Add (waypoint.gameObject);
            }
        }
        
    }

    /// <summary>
    /// Sets the lap HUD, name and collider the same way GetWaypoints does, but collects no
    /// waypoints.
    /// </summary>
    void Start()
    {
        maxlap = PlayerPrefs.GetInt ("Lap");
        if (MaxLap) {
            MaxLap.text = maxlap.ToString ();
        }
        if (Lap)
            Lap.text = (currentLap + 1).ToString ();
        GameOverCollider.SetActive (false);  

        if (Name) {
            Name.text = transform.name;
        }
    }

    void LateUpdate () {
        // Shown counted from 1; currentrank itself is 0-based.
        if (RankDisp) {
            RankDisp.text = (currentrank + 1).ToString ();
        }

        // The target's height is replaced by the car's own, so a height difference in world space
        // does not count towards the distance.
        Vector3 nextpoint = transform.InverseTransformPoint (new Vector3 (waypoints[currentWaypoint].transform.position.x, transform.position.y, waypoints[currentWaypoint].transform.position.z));
        // 2 units is the arrival radius: on the last waypoint the target wraps to 0, otherwise it
        // steps to the next index. No lap is counted on this path.
        if (nextpoint.magnitude <= 2f) //Get Lap 
        {
            if (currentWaypoint == waypoints.Count - 1)
            {
                currentWaypoint = 0;

                // The wrap starts a new lap, so LastWayPoint wraps with it and driving on is not
                // taken for driving back.
                LastWayPoint = 0;
                if (currentWaypoint >= LastWayPoint) 
                { 
                    if (WrongWay)
                    { 
                        WrongWay.enabled = false; 
                    }
                    LastWayPoint = currentWaypoint;

                } 
                else
                {
                    if (WrongWay)
                    {
                        // A wrongPoint of 0 means no wrong-way check is pending, and the first step
                        // backwards only records the waypoint. If that waypoint is itself 0,
                        // nothing is recorded, because 0 also means none pending.
                        if (wrongPoint == 0)
                        {
                            wrongPoint = currentWaypoint;
                            Vector3 forwardDirection = (waypoints[LastWayPoint].transform.position - transform.position).normalized;
                            direction = Vector3.Dot(forwardDirection, transform.forward);
                            if (direction < 0)
                            {
                                WrongWay.enabled = false; 
                            }
                            else
                            {
                                WrongWay.enabled = false;
                            }
                        }
                        else if (wrongPoint >= currentWaypoint)
                        {
                            wrongPoint = currentWaypoint;
                            Vector3 forwardDirection = (waypoints[LastWayPoint].transform.position - transform.position).normalized;
                            direction = Vector3.Dot(forwardDirection, transform.forward);
                            if (direction < 0)
                            {
                                WrongWay.enabled = true;
                            }
                            else
                            {
                                WrongWay.enabled = false;
                            }
                        }
                        else
                        {
                            wrongPoint = 0;
                            WrongWay.enabled = false;
                            LastWayPoint = currentWaypoint;
                        }
                    } //wrong way indicator
                }
            }
            else
            {


                currentWaypoint += 1;
            }
        }

        else
        {

            // Distance from the car to every waypoint, measured the same way as the arrival check
            // above.
            var distance = new float[waypoints.Count];
            for (var i = 0; i < waypoints.Count; i++)
            {
                Vector3 currentWay = transform.InverseTransformPoint(new Vector3(waypoints[i].transform.position.x, transform.position.y, waypoints[i].transform.position.z));
                distance[i] = currentWay.magnitude;
            }
            // Mathf.Min over the array gives the smallest distance, which the loop below matches
            // back to its index.
            var closest= Mathf.Min(distance);
            
                // While laps remain, being on the halfway index arms lap; with 10 waypoints that
                // is index 5, and with 9 it is 4 by integer division. On the final lap the flag is
                // cleared instead, so no further lap counts, and the finish collider is switched
                // on. currentWaypoint here still holds last frame's target.
                if (currentLap != maxlap)
                {
                    if (currentWaypoint == waypoints.Count / 2)
                    {
                        lap = true;
                    }
                }
                else
                {
                    lap = false;
                    GameOverCollider.SetActive(true);
                }
            for (var i = 0; i< waypoints.Count; i++)
            {
                // Exact float equality matches because closest is one of the array's own values,
                // and the break keeps the first match.
                if (closest == distance[i])
                {
                    // Nearest to the last waypoint: the target wraps to 0 with LastWayPoint, so
                    // the forward branch runs and the indicator is hidden. This path alone
                    // increments currentLap, once per armed lap.
                    if (i == waypoints.Count - 1)
                {
                    currentWaypoint = 0;
                    LastWayPoint = 0;

                    if (currentWaypoint >= LastWayPoint)
                    {
                        LastWayPoint = currentWaypoint;
                        if (WrongWay)
                        {
                            WrongWay.enabled = false;
                        }
                    }
                    else
                    {
                        if (WrongWay)
                        {
                            if (wrongPoint == 0)
                            {
                                wrongPoint = currentWaypoint;
                                Vector3 forwardDirection = (waypoints[LastWayPoint].transform.position - transform.position).normalized;
                                direction = Vector3.Dot(forwardDirection, transform.forward);
                                if (direction < 0)
                                {
                                    WrongWay.enabled = false;
                                }
                                else
                                {
                                    WrongWay.enabled = false;
                                }
                            }
                            else if (wrongPoint >= currentWaypoint)
                            {
                                wrongPoint = currentWaypoint;
                                Vector3 forwardDirection = (waypoints[LastWayPoint].transform.position - transform.position).normalized;
                                direction = Vector3.Dot(forwardDirection, transform.forward);
                                if (direction < 0)
                                {
                                    WrongWay.enabled = true;
                                }
                                else
                                {
                                    WrongWay.enabled = false;
                                }
                            }
                            else
                            {
                                wrongPoint = 0;
                                WrongWay.enabled = false;
                                LastWayPoint = currentWaypoint;
                            }
                        }//wrong way indicator
                    }
                    if (lap)
                    {
                        currentLap++;
                        if (Lap)
                            Lap.text = (currentLap + 1).ToString();
                        lap = false;
                    }

                }
                else
                {

                    // The nearest waypoint becomes the target even if it is several indices away
                    // from the old one.
                    currentWaypoint = i;

                    // An equal or higher index counts as forward progress, raises LastWayPoint and
                    // hides the indicator.
                    if (currentWaypoint >= LastWayPoint)
                    {
                        LastWayPoint = currentWaypoint;
                        if (WrongWay)
                        {
                            WrongWay.enabled = false;
                        }
                    }
                    else
                    {
                        if (WrongWay)
                        {
                            // With LastWayPoint 6 and nearest 5, a first step back records
                            // wrongPoint 5 and keeps the indicator hidden. If the nearest is 5 or
                            // lower on a later frame, the facing test runs: a negative dot product
                            // between the car's forward and the direction to waypoint 6 means it
                            // faces away, and the indicator shows.
                            if (wrongPoint == 0)
                            {
                                wrongPoint = currentWaypoint;
                                Vector3 forwardDirection = (waypoints[LastWayPoint].transform.position - transform.position).normalized;
                                direction = Vector3.Dot(forwardDirection, transform.forward);
                                if (direction < 0)
                                {
                                    WrongWay.enabled = false;
                                }
                                else
                                {
                                    WrongWay.enabled = false;
                                }
                            }
                            else if (wrongPoint >= currentWaypoint)
                            {
                                wrongPoint = currentWaypoint;
                                Vector3 forwardDirection = (waypoints[LastWayPoint].transform.position - transform.position).normalized;
                                direction = Vector3.Dot(forwardDirection, transform.forward);
                                if (direction < 0)
                                {
                                    WrongWay.enabled = true;
                                }
                                else
                                {
                                    WrongWay.enabled = false;
                                }
                            }
                            else
                            {
                                // A nearest index above wrongPoint but below LastWayPoint means
                                // the car turned forward again. The pending check clears and
                                // LastWayPoint drops to this index, so later steps are measured
                                // from here.
                                wrongPoint = 0;
                                WrongWay.enabled = false;
                                LastWayPoint = currentWaypoint;
                            }
                        }//wrong way indicator
                    }
                }
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Crossing a Finish-tagged trigger on the final lap stops the car with zero speed, full brake
    /// and the engine off; on earlier laps the trigger does nothing.
    /// </summary>
    void OnTriggerEnter (Collider other) {

        if (other.gameObject.tag == "Finish" && currentLap == maxlap) {
            gameObject.GetComponent<RCC_CarControllerV3>().speed = 0;
            gameObject.GetComponent<RCC_CarControllerV3>().brakeInput = 1;
            gameObject.GetComponent<RCC_CarControllerV3>().engineRunning = false;
            if (Rank) 
            {
            }


        }

    }

}

/*
 * Tracks one car's race progress and effects. It builds an ordered waypoint list and shows lap,
 * rank and name text. Each LateUpdate after the start flag is set, it advances or snaps the car's
 * current waypoint, mirrors it into the rank manager, counts laps and drives the wrong-way image.
 * GetWaypoints creates the waypoint list, so it must run before any LateUpdate with Starts set;
 * the game manager calls it right after spawning each car and sets Starts when the countdown ends.
 * Wheel ground contacts toggle per-wheel water sprays, and trigger contacts end the race or spawn
 * a splash.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarsProperty : MonoBehaviour
{
    public Image Rank;
    public Text Name;
    public Text RankDisp;
    public GameObject waypointContainer;
    /// <summary>
    /// Filled by GetWaypoints from the container's descendants in hierarchy order, so the child
    /// order under the container is the track order.
    /// </summary>
    public List<GameObject> waypoints;

    /// <summary>
    /// Index into waypoints of the point the car is heading for or nearest to; every change is
    /// copied into the rank manager's entry at CarIndex.
    /// </summary>
    public int currentWaypoint;
    /// <summary>
    /// Zero-based rank; shown as currentrank + 1.
    /// </summary>
    public int currentrank;
    /// <summary>
    /// Zero-based count of completed laps; the lap label shows currentLap + 1, so a fresh race
    /// reads 1.
    /// </summary>
    public int currentLap = 0;
    /// <summary>
    /// Overwritten from the saved "Lap" preference in GetWaypoints and Start; a missing key yields
    /// 0.
    /// </summary>
    public int maxlap=3;
	/// <summary>
	/// Set when the car is at the middle waypoint and cleared when a lap is counted at the last
	/// waypoint, so a lap only counts after passing the midpoint.
	/// </summary>
	public bool lap = false;

    /// <summary>
    /// Hidden at setup and enabled once currentLap reaches maxlap.
    /// </summary>
    public GameObject GameOverCollider;
    public Text Lap;
    public Text MaxLap;
    /// <summary>
    /// Highest waypoint index accepted as forward progress; the wrong-way checks compare each new
    /// index against it.
    /// </summary>
    public int LastWayPoint;
    public Image WrongWay;
    /// <summary>
    /// Index where backward travel was first seen; 0 means nothing is recorded.
    /// </summary>
    public int wrongPoint = 0;

    /// <summary>
    /// Last dot product between the car's forward axis and the direction to LastWayPoint; a
    /// negative value means that waypoint lies behind the car.
    /// </summary>
    public float direction=0;

    public string CarName;
    /// <summary>
    /// Slot of this car in the rank manager's arrays; AI cars get 0 to MaxAICar - 1 and the player
    /// gets MaxAICar.
    /// </summary>
    public int CarIndex;
    public bool AICar;

    /// <summary>
    /// Set by the game manager when the countdown ends; LateUpdate does nothing until then.
    /// </summary>
    public bool Starts = false;

    /// <summary>
    /// Keeps the finish name from being stored more than once for this car.
    /// </summary>
    public bool Registered;

    public GameObject SplashWater;

    public GameObject FrontLeftWheelWater;
    public GameObject FrontRightWheelWater;
    public GameObject RearLeftWheelWater;
    public GameObject RearRightWheelWater;



    /// <summary>
    /// Cached in Start from the RCC controller's wheel objects; LateUpdate reads ground hits from
    /// them.
    /// </summary>
    WheelCollider FrontLeftWheel;
    WheelCollider RearLeftWheel;
    WheelCollider RearRightWheel;
    WheelCollider FrontRightWheel;

    /// <summary>
    /// Keeps the player's game-over screen from being raised more than once.
    /// </summary>
    public bool Done = false;

    /// <summary>
    /// Code 1 shows the given effect object and code 2 hides it; any other code leaves it
    /// unchanged.
    /// </summary>
    public void WheelWaterFunc(int i, GameObject g)
    {
        switch (i)
        {
            case 1:
                g.SetActive(true);
                break;
            case 2:
                g.SetActive(false);
                break;

        }


    }


    /// <summary>
    /// Called right after the car is instantiated, before its Start runs, so it repeats Start's UI
    /// setup and is what creates the waypoint list.
    /// </summary>
    public void GetWaypoints()
    {


        maxlap = PlayerPrefs.GetInt("Lap");





        if (MaxLap)
        {
            MaxLap.text = maxlap.ToString();
        }


        if (Lap)
        {
            Lap.text = (currentLap + 1).ToString();
        }

        if (GameOverCollider)
        {
            GameOverCollider.SetActive(false);
        }

        if (Name)
        {
            Name.text = transform.name;
        }





        // GetComponentsInChildren includes the container's own transform and walks the hierarchy
        // depth first, so nested children also become waypoints.
        Transform[] waypointTransforms = waypointContainer.GetComponentsInChildren<Transform>();


        waypoints = new List<GameObject>();


        foreach (Transform waypoint in waypointTransforms)
        {
            // Drop the container itself so only its descendants are waypoints.
            if (waypoint != waypointContainer.transform)
            {
                waypoints.Add(waypoint.gameObject);
            }
        }



    }




    // Use this for initialization
    void Start()
    {

        // Only the player car uses the shared on-screen wrong-way image; AI cars keep whatever is
        // assigned in the Inspector.
        if (!AICar)
            WrongWay = GameManager.GMInstance.WrongWayIndicator.GetComponent<Image>();


        maxlap = PlayerPrefs.GetInt("Lap");





        if (MaxLap)
        {
            MaxLap.text = maxlap.ToString();
        }


        if (Lap)
        {
            Lap.text = (currentLap + 1).ToString();
        }

        if (GameOverCollider)
        {
            GameOverCollider.SetActive(false);
        }

        if (Name)
        {
            Name.text = transform.name;
        }


        // These four colliders must be found before the countdown sets Starts, since LateUpdate
        // dereferences them every frame after that.
        FrontLeftWheel = GetComponent<RCC_CarControllerV3>().FrontLeftWheelCollider.GetComponent<WheelCollider>();
        FrontRightWheel = GetComponent<RCC_CarControllerV3>().FrontRightWheelCollider.GetComponent<WheelCollider>();
        RearLeftWheel = GetComponent<RCC_CarControllerV3>().RearLeftWheelCollider.GetComponent<WheelCollider>();
        RearRightWheel = GetComponent<RCC_CarControllerV3>().RearRightWheelCollider.GetComponent<WheelCollider>();


        // Sprays start hidden and are shown only while a wheel touches a tagged surface.
        FrontLeftWheelWater.SetActive(false);
        FrontRightWheelWater.SetActive(false);
        RearLeftWheelWater.SetActive(false);
        RearRightWheelWater.SetActive(false);



    }

    /// <summary>
    /// Puts the car back on its current waypoint, 1 unit above it with rotation reset, then turns
    /// it toward the next waypoint; the modulo wraps the last index to the first, so with 10
    /// waypoints and currentWaypoint 9 it faces waypoint 0.
    /// </summary>
    public void Spawn()
    {
        transform.rotation = Quaternion.identity;
        transform.position = new Vector3(waypoints[currentWaypoint].transform.position.x, waypoints[currentWaypoint].transform.position.y + 1.0f, waypoints[currentWaypoint].transform.position.z);
        GetComponent<RCC_CarControllerV3>().ResetCar();
        transform.LookAt(waypoints[(currentWaypoint + 1) % waypoints.Count].transform);

    }


    /// <summary>
    /// Runs after all Update calls each frame; it updates the four wheel sprays, then the rank
    /// label, then waypoint progress, laps and the wrong-way image.
    /// </summary>
    void LateUpdate()
    {

        if (Starts)
        {




            WheelHit FrontLeftHit;
            FrontLeftWheel.GetGroundHit(out FrontLeftHit);





            // GetGroundHit returns false when the wheel is airborne, and the spray is hidden then
            // as well.
            if (FrontLeftWheel.GetGroundHit(out FrontLeftHit))
            {



                // Ground tagged "Ride" or "Water Volume" counts as wet and shows the spray; any
                // other surface hides it. The other three wheels repeat this test.
                if (FrontLeftHit.collider.tag == "Ride" || FrontLeftHit.collider.tag == "Water Volume")
                {



                    WheelWaterFunc(1, FrontLeftWheelWater);




                }

                else
                {

                    WheelWaterFunc(2, FrontLeftWheelWater);
                }






            }
            else
            {
                FrontLeftWheelWater.SetActive(false);

            }






            WheelHit FrontRightHit;
            FrontRightWheel.GetGroundHit(out FrontRightHit);





            if (FrontRightWheel.GetGroundHit(out FrontRightHit))
            {




                if (FrontRightHit.collider.tag == "Ride" || FrontRightHit.collider.tag == "Water Volume")
                {



                    WheelWaterFunc(1, FrontRightWheelWater);


                }

                else
                {
                    WheelWaterFunc(2, FrontRightWheelWater);
                }






            }
            else
            {
                FrontRightWheelWater.SetActive(false);

            }







            WheelHit RearLeftHit;
            RearLeftWheel.GetGroundHit(out RearLeftHit);





            if (RearLeftWheel.GetGroundHit(out RearLeftHit))
            {




                if (RearLeftHit.collider.tag == "Ride" || RearLeftHit.collider.tag == "Water Volume")
                {

                    WheelWaterFunc(1, RearLeftWheelWater);



                }

                else
                {
                    WheelWaterFunc(2, RearLeftWheelWater);
                }






            }
            else
            {
                RearLeftWheelWater.SetActive(false);

            }





            WheelHit RearRightHit;
            RearRightWheel.GetGroundHit(out RearRightHit);





            if (RearRightWheel.GetGroundHit(out RearRightHit))
            {




                if (RearRightHit.collider.tag == "Ride" || RearRightHit.collider.tag == "Water Volume")
                {

                    WheelWaterFunc(1, RearRightWheelWater);


                }

                else
                {
                    WheelWaterFunc(2, RearRightWheelWater);
                }






            }
            else
            {
                RearRightWheelWater.SetActive(false);

            }







            // Rank is stored zero-based, so rank 0 displays as 1.
            if (RankDisp)
            {
                RankDisp.text = (currentrank + 1).ToString();
            }


            // The waypoint is moved to the car's own height so only horizontal distance counts;
            // with unit scale the local length equals the world distance.
            Vector3 relativePoint = transform.InverseTransformPoint(new Vector3(waypoints[currentWaypoint].transform.position.x, transform.position.y, waypoints[currentWaypoint].transform.position.z));


            // Within 2 units the waypoint counts as reached and the index steps forward; otherwise
            // the car is snapped to whichever waypoint is nearest.
            if (relativePoint.magnitude <= 2.0f)
            {



                // Reaching the last waypoint wraps the index to 0.
                if (currentWaypoint == waypoints.Count - 1)
                {
                    currentWaypoint = 0;
                    RankManager.RMInstance.CarsPropertys[CarIndex].CurrentWaypoint = currentWaypoint;

                    // Here currentWaypoint is 0, so the test holds when LastWayPoint is 0 or the
                    // last index, which is the normal wrap from the end of the list to its start.
                    if (currentWaypoint >= LastWayPoint || currentWaypoint == 0 && LastWayPoint == waypoints.Count - 1)
                    {
                        if (WrongWay)
                        {
                            WrongWay.enabled = false;
                        }
                        LastWayPoint = currentWaypoint;
                    }

                    else
                        if (WrongWay)
                    {

                        // First backward step: record where it happened and keep the image hidden;
                        // the image can only appear on a later backward step.
                        if (wrongPoint == 0)
                        {
                            wrongPoint = currentWaypoint;


                            Vector3 relativePoints = (waypoints[LastWayPoint].transform.position - transform.position).normalized;

                            direction = Vector3.Dot(relativePoints, transform.forward);

                            if (direction < 0.0f)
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
                            // Still at or below the recorded point, so the car keeps moving
                            // backward: track the lower index and show the image only if
                            // LastWayPoint lies behind the car's facing.
                            wrongPoint = currentWaypoint;

                            Vector3 relativePoints = (waypoints[LastWayPoint].transform.position - transform.position).normalized;

                            direction = Vector3.Dot(relativePoints, transform.forward);

                            if (direction < 0.0f)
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
                            // The index rose past the recorded point, so backward travel ended:
                            // clear the record, hide the image and accept this waypoint as
                            // progress.
                            wrongPoint = 0;
                            WrongWay.enabled = false;
                            LastWayPoint = currentWaypoint;
                        }



                    }





                }

                else
                {



                    // Plain step to the next waypoint; the lap counter is not touched here.
                    currentWaypoint += 1;
                    RankManager.RMInstance.CarsPropertys[CarIndex].CurrentWaypoint = currentWaypoint;


                }


            }




            else
            {


                // Far from the current waypoint: measure the horizontal distance to every waypoint
                // in the same way as above.
                float[] distance;
                distance = new float[waypoints.Count];


                for (int i = 0; i < waypoints.Count; i++)
                {
                    Vector3 relativePoint1 = transform.InverseTransformPoint(new Vector3(waypoints[i].transform.position.x, transform.position.y, waypoints[i].transform.position.z));
                    distance[i] = relativePoint1.magnitude;
                }


                // Mathf.Min gives the smallest distance; the loop below then handles every index
                // holding exactly that value, and the last such index is the one kept.
                float closest = Mathf.Min(distance);


				// Before the final lap is done, being at index Count / 2 arms the lap flag; with
				// 15 waypoints integer division gives index 7. Once currentLap equals maxlap the
				// flag is kept off and the finish collider is enabled.
				if (currentLap != maxlap) {
					if (currentWaypoint == waypoints.Count / 2) {
						lap = true;
					}
				} else {
					lap = false;


					if (GameOverCollider) {
						GameOverCollider.SetActive (true);

					}
				}











                for (int a = 0; a < waypoints.Count; a++)
                {
                    if (closest == distance[a])
                    {

                        // Nearest waypoint is the last one, which is where a lap is counted if the
                        // flag was armed.
                        if (a == waypoints.Count - 1)

                        {
                            currentWaypoint = waypoints.Count - 1;
                            RankManager.RMInstance.CarsPropertys[CarIndex].CurrentWaypoint = currentWaypoint;

                            if (currentWaypoint >= LastWayPoint)
                            {
                                LastWayPoint = currentWaypoint;
                                if (WrongWay)
                                {
                                    WrongWay.enabled = false;
                                }
                            }

                            else
                                if (WrongWay)
                            {
                                if (wrongPoint == 0)
                                {
                                    wrongPoint = currentWaypoint;

                                    Vector3 relativePoints = (waypoints[LastWayPoint].transform.position - transform.position).normalized;

                                    direction = Vector3.Dot(relativePoints, transform.forward);

                                    if (direction < 0.0f)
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

                                    Vector3 relativePoints = (waypoints[LastWayPoint].transform.position - transform.position).normalized;

                                    direction = Vector3.Dot(relativePoints, transform.forward);

                                    if (direction < 0.0f)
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

                            }

                            // Clearing the flag makes one pass add one lap. With maxlap 3, the
                            // third count makes currentLap 3, and the next frame spent more than 2
                            // units from the waypoint enables the finish collider.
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


                            // Any other nearest waypoint becomes the current one directly, so the
                            // index can jump forward or backward.
                            currentWaypoint = a;
                            RankManager.RMInstance.CarsPropertys[CarIndex].CurrentWaypoint = currentWaypoint;

                            // Counts as forward if the index did not fall below LastWayPoint, or
                            // if it wrapped from the last index to 0.
                            if (currentWaypoint >= LastWayPoint || currentWaypoint == 0 && LastWayPoint == waypoints.Count - 1)
                            {
                                LastWayPoint = currentWaypoint;
                                if (WrongWay)
                                {
                                    WrongWay.enabled = false;
                                }
                            }

                            else
                                if (WrongWay)
                            {
                                // Example: LastWayPoint 5 and nearest 4 sets wrongPoint to 4 with
                                // the image hidden; nearest 3 next gives wrongPoint 3 and shows
                                // the image if the car faces away from waypoint 5.
                                if (wrongPoint == 0)
                                {
                                    wrongPoint = currentWaypoint;

                                    Vector3 relativePoints = (waypoints[LastWayPoint].transform.position - transform.position).normalized;

                                    direction = Vector3.Dot(relativePoints, transform.forward);

                                    if (direction < 0.0f)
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
                                    // Backward travel continues at or below the recorded index, so
                                    // the facing test decides whether the image shows.
                                    wrongPoint = currentWaypoint;

                                    Vector3 relativePoints = (waypoints[LastWayPoint].transform.position - transform.position).normalized;

                                    direction = Vector3.Dot(relativePoints, transform.forward);

                                    if (direction < 0.0f)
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
                                    // Example: LastWayPoint 5, wrongPoint 3 and nearest 4 give
                                    // wrongPoint 0, a hidden image and LastWayPoint 4.
                                    wrongPoint = 0;
                                    WrongWay.enabled = false;
                                    LastWayPoint = currentWaypoint;
                                }




                            }





                        }


                    }


                }


            }

        }








    }

    /// <summary>
    /// The finish trigger ends this car's race only on the final lap, and a water volume plays a
    /// splash.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.tag == "Finish")
        {


            // Before the last lap is complete, passing the finish trigger does nothing.
            if (currentLap == maxlap)
            {

                WheelWaterFunc(2, FrontLeftWheelWater);
                WheelWaterFunc(2, FrontRightWheelWater);
                WheelWaterFunc(2, RearLeftWheelWater);
                WheelWaterFunc(2, RearRightWheelWater);
                // Stop the car by zeroing speed, holding the brake and switching the engine off.
                gameObject.GetComponent<RCC_CarControllerV3>().speed = 0.0f;
                gameObject.GetComponent<RCC_CarControllerV3>().brakeInput = 1.0f;
                gameObject.GetComponent<RCC_CarControllerV3>().engineRunning = false;
                // Each finishing car adds its name once, so the game manager's counter equals the
                // number of cars that have finished, including this one.
                if (!Registered)
                {
                    GameManager.GMInstance.StoreName(this.gameObject.name);
                    Registered = true;

                }

                // Only the player raises the game-over screen, and its payout is chosen from that
                // counter.
                if (!AICar && !Done)
                {
                    GameManager.GMInstance.GameOver(currentrank);
                    Done = true;
                }


            }




        }




        if (other.gameObject.tag == "Water Volume")
        {

            WheelWaterFunc(2, FrontLeftWheelWater);
            WheelWaterFunc(2, FrontRightWheelWater);
            WheelWaterFunc(2, RearLeftWheelWater);
            WheelWaterFunc(2, RearRightWheelWater);




            // The splash prefab comes from the game manager and is stored in SplashWater before
            // use.
            SplashWater = GameManager.GMInstance.WaterSplash;

            GameObject splashOb = Instantiate(SplashWater, transform.position, SplashWater.transform.rotation);
            // The destroy coroutine is started on this car's component, so it runs with this car
            // rather than with the splash object.
            StartCoroutine(splashOb.GetComponent<AutoDestroy>().WaitForDestroy());


        }

    }



}

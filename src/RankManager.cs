/*
 * Ranks the player and AI cars by the waypoint each has reached and reports the order. Setup must
 * run first: it builds one entry per car, with AI cars first and the player last, seeds the ranked
 * list in that order and sets Starts. Starts lets Update copy each car's waypoint and re-sort
 * every frame. The rankSetter coroutine restarts itself and writes the positions back about every
 * half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankManager : MonoBehaviour {
    public static RankManager RMInstance;
    //  carproperties
    public RaceCarsProperty[] CarsPropertys;
    /// <summary>
    /// Kept index-aligned with rankedCars, so entry i is the waypoint of rankedCars[i]; sort swaps
    /// both arrays together to keep it that way.
    /// </summary>
    public int[] currentWaypoints;//Get Current Waypoints
    public Sprite[] RankImage;//Set Rank UI
    public int tempRank;//Create Rank
    public bool Starts;
    public GameObject[] rankedCars;//Set Rank UI
    void Awake () {
        RMInstance = this;
    }

    public void Setup() {
        // One slot per AI car plus one for the player; with MaxAICar 3 that is four slots, indices
        // 0 to 2 for AI and 3 for the player.
        CarsPropertys = new RaceCarsProperty[GameManager.GMInstance.MaxAICar + 1];
        for (int i = 0; i < GameManager.GMInstance.MaxAICar + 1; i++) {
            CarsPropertys[i] = new RaceCarsProperty();
        }
        // the last Cars is Player
        CarsPropertys[GameManager.GMInstance.MaxAICar].Car = GameManager.GMInstance.CurrentPlayer;
        CarsPropertys[GameManager.GMInstance.MaxAICar].CarName = GameManager.GMInstance.CurrentPlayer.name;
        CarsPropertys[GameManager.GMInstance.MaxAICar].AI = false;
        currentWaypoints = new int[GameManager.GMInstance.MaxAICar + 1];

        // the number of AI cars
        for (int i = 0; i < GameManager.GMInstance.MaxAICar; i++) {
            CarsPropertys[i].Car = GameManager.GMInstance.Aicars[i];
            CarsPropertys[i].CarName = GameManager.GMInstance.Aicars[i].name;
            CarsPropertys[i].AI = true;
        }
        CarsPropertys[CarsPropertys.Length - 1].AI = false;
        StartCoroutine(rankSetter()); // Run rankSetter function repeatedly
        rankedCars = new GameObject[GameManager.GMInstance.MaxAICar+1];
        for(int i=0;i<rankedCars.Length;i++)
        {
            rankedCars[i] =CarsPropertys[i].Car;
        }
        Starts = true;
        StartCoroutine(rankSetter());
    }

    void Update()
    {
        // Starts is set only at the end of Setup, so the arrays read below exist before this loop
        // runs.
        if (Starts)
        {
           for (int i = 0; i < CarsPropertys.Length; i++)
           {
               // Read in the current ranked order, so each value lines up with its car before
               // sorting.
               currentWaypoints[i] = rankedCars[i].GetComponent<CarsProperty>().currentWaypoint;
           }
            sort();
        }
    }

    /// <summary>
    /// Swaps any pair where the car at i is further on than the car at j, over all pairs, which
    /// leaves both arrays in descending waypoint order. Waypoints 1, 3, 2 end as 3, 2, 1, and equal
    /// waypoints are never swapped, so ties keep the previous frame's order.
    /// </summary>
    void sort()
    {
        for (int i = 0; i < CarsPropertys.Length; i++)
        {
            for (int j = 0; j < CarsPropertys.Length; j++)
            {
                if (currentWaypoints[i] > currentWaypoints[j])
                {
                    GameObject tempCar = rankedCars[i];
                    rankedCars[i] = rankedCars[j];
                    rankedCars[j] = tempCar;
                    int tempWaypoint = currentWaypoints[i];
                    currentWaypoints[i] = currentWaypoints[j];
                    currentWaypoints[j] = tempWaypoint;
                }
            }

        }
    }

    IEnumerator rankSetter () {
        // Setup runs to completion before this wait ends, so rankedCars is filled by the time the
        // loop reads it.
        yield return new WaitForSeconds (0.3f);
        for (int i = 0; i < rankedCars.Length; i++) {
                // Rank 0 is the car furthest on; the game manager receives the player's rank
                // counted from 1.
                rankedCars[i].GetComponent<CarsProperty> ().currentrank = i;
                if (!rankedCars[i].GetComponent<CarsProperty>().AICar) {
                    GameManager.GMInstance.RankSetter(i + 1);
                }
        }
        yield return new WaitForSeconds (0.2f);
        StartCoroutine (rankSetter ());
    }
}
[System.Serializable]
public class RaceCarsProperty {
    public RaceCarsProperty RCPInstance;
    public GameObject Car;
    public string CarName;
    public Image RankImage;
    public int CurrentWaypoint;
    public int CurrentRank;
    public bool AI;
    public RaceCarsProperty () {
        RCPInstance = this;
    }
}

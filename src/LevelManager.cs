/*
 * Holds each level's root object, spawn points and two path objects, and on request activates the
 * level whose index is saved under "Level".
 */
using UnityEngine;

[System.Serializable]
public class LevelProperty
{
    public GameObject Level;
    public GameObject[] CarInstaPoint;

    public GameObject LevelPath;
    public GameObject WrongWayPath;

  
}

public class LevelManager : MonoBehaviour {

    public static LevelManager LMinstance;
    public LevelProperty[] LevelDetail;

    void Awake()
    {
        LMinstance = this;
    }

    public void LevelSetup()
    {

        LevelDetail[PlayerPrefs.GetInt("Level")].Level.SetActive(true);


    }
}

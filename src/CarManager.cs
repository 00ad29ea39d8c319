/*
 * Lists the scene's cars, each pairing an object with a name and number; Instance points to the
 * manager once Awake has run.
 */
using UnityEngine;

[System.Serializable]
public class CarProperty
{
    public GameObject Car;
    public string CarName;
    public int CarNumber;
}

public class CarManager : MonoBehaviour {

    public static CarManager Instance;
    public CarProperty[] CarPropertys;
    public CarProperty[] AICarProperty;

    void Awake()
    {
        Instance = this;
    }
}

// Stand-in for the car-physics package the game was written against (not on these machines):
// a car that drives on the level from its inputs, an AI driver that follows waypoints, and the
// mobile driving buttons. Called members only.
using System;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public WheelCollider FrontLeftWheelCollider;
    public WheelCollider FrontRightWheelCollider;
    public WheelCollider RearLeftWheelCollider;
    public WheelCollider RearRightWheelCollider;

    public float speed;
    public float gasInput;
    public float brakeInput;
    public float steerInput;
    public bool engineRunning = true;

    public float maxspeed = 20f;
    public float acceleration = 10f;
    public float steerRate = 90f;

    public void ResetCar()
    {
        speed = 0f;
    }

    // Gas speeds the car up to its top speed and brake slows it; steer turns it while it moves.
    // It keeps to its heading on the level, and a car above the ground comes down onto it.
    void Update()
    {
        if (!engineRunning)
            return;
        float dt = Time.deltaTime;
        speed = Math.Clamp(speed + (gasInput - 2f * brakeInput) * acceleration * dt, 0f, maxspeed);
        Vector3 heading = transform.forward;
        heading.y = 0f;
        float turn = speed > 0.1f ? steerInput * steerRate * dt : 0f;
        transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * Quaternion.LookRotation(heading);
        Vector3 position = transform.position + transform.forward * speed * dt;
        float fallen = position.y - 10f * dt;
        RaycastHit ground;
        position.y = Physics.Raycast(new Ray(position + Vector3.up, Vector3.down), out ground, 100f) ? Math.Max(ground.point.y, fallen) : fallen;
        transform.position = position;
    }
}

// Its child objects are the waypoints, in order.
public class RCC_AIWaypointsContainer : MonoBehaviour
{
}

public class RCC_AICarController : MonoBehaviour
{
    public RCC_AIWaypointsContainer waypointsContainer;
    public int currentWaypoint;
    public float nextWaypointDistance = 6f;

    // Full gas, steering toward the next waypoint, and on to the following one when close.
    void Update()
    {
        RCC_CarControllerV3 car = GetComponent<RCC_CarControllerV3>();
        Transform path = waypointsContainer.transform;
        Vector3 target = transform.InverseTransformPoint(path.GetChild(currentWaypoint).position);
        target.y = 0f;
        if (target.magnitude < nextWaypointDistance)
            currentWaypoint = (currentWaypoint + 1) % path.childCount;
        car.steerInput = Math.Clamp((float)(Math.Atan2(target.x, target.z) * 180 / Math.PI) / 20f, -1f, 1f);
        car.gasInput = 1f;
    }
}

// A driving button; the host holds it down or lets it go.
public class RCC_UIController : MonoBehaviour
{
    public bool pressing;
}

public class RCC_Settings
{
    static RCC_Settings instance;

    public static RCC_Settings Instance
    {
        get { return instance ?? (instance = new RCC_Settings()); }
    }

    public enum ControllerType
    {
        Keyboard,
        Mobile
    }

    public int toolbarSelectedIndex;
    public ControllerType controllerType;
}

public class RCC_MobileButtons : MonoBehaviour
{
    public static RCC_MobileButtons RMBInstance;

    public RCC_CarControllerV3 carControllers;
    public RCC_UIController Gas;
    public RCC_UIController Brake;
    public RCC_UIController Left;
    public RCC_UIController Right;
    public int mobileController;

    void Awake()
    {
        RMBInstance = this;
    }

    // The driving buttons show only for the mobile controller type.
    public void ChangeButton()
    {
        bool mobile = RCC_Settings.Instance.controllerType == RCC_Settings.ControllerType.Mobile;
        foreach (RCC_UIController button in new[] { Gas, Brake, Left, Right })
            button.gameObject.SetActive(mobile);
    }

    public void ChangeController(int index)
    {
        mobileController = index;
        ChangeButton();
    }

    void Update()
    {
        if (!carControllers)
            return;
        carControllers.gasInput = Gas.pressing ? 1f : 0f;
        carControllers.brakeInput = Brake.pressing ? 1f : 0f;
        carControllers.steerInput = (Right.pressing ? 1f : 0f) - (Left.pressing ? 1f : 0f);
    }
}

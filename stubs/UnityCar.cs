// Stand-in for UnityCar (vehicle physics and camera): plain fields; the host says when the wheels touch the ground.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float maxPower;
    public float maxTorque;
    public float wheelTireVelo;
}

public class CarDynamics : MonoBehaviour
{
    public bool wheelsOnGround = true;
    public bool AllWheelsOnGround() { return wheelsOnGround; }
}

public class AxisCarController : MonoBehaviour
{
    public float throttleButtonInput;
    public float brakeButtonInput;
    public float steerAxisInput;
}

public class CarCameras : MonoBehaviour
{
    public Transform target;
    public float yawAngle;
    public float rotationDamping;

    // Aims at the car spawned in the scene.
    public void startCarCameras()
    {
        target = (FindObjectOfType(typeof(CarDynamics)) as CarDynamics).transform;
        InstantLookat();
    }

    // Turns the camera round the target to its yaw at once.
    public void InstantLookat()
    {
        transform.position = target.position;
        transform.eulerAngles = new Vector3(0, target.eulerAngles.y + yawAngle, 0);
    }
}

// Stand-ins for the assets that src/ uses: the image effect MotionBlur and the car-controller
// asset's RCCCarControllerV2 and RCCCarCamera. Fields only: no rendering and no physics.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour { public float blurAmount; }
}

public class RCCCarControllerV2 : MonoBehaviour
{
    public float speed, maxspeed;
    public bool steeringWheelControl, useAccelerometerForSteer, mobileController, islevelcomplete;
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float minimumFOV;
}

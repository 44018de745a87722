// A stand-in for the on-screen touch joystick asset: whoever plays the touch sets its tilt.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal;
    public float Vertical;
}

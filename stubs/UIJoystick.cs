// Stand-in for the touch joystick (NGUI's UIJoystick): its stick's position, -1 to 1 on each axis.
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
    public Vector2 position;
}

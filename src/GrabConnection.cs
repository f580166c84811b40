/*
 * Destroys this GameObject as soon as a 2D joint on it breaks.
 */
using UnityEngine;

public class GrabConnection : MonoBehaviour {

    void OnJointBreak2D(Joint2D joint)
    {
        Destroy(gameObject);
    }
	
}

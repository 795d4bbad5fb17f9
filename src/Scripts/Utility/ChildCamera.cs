/*
 * Each frame copies the parent Camera's field of view onto this object's Camera, doing nothing
 * when the parent has none.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChildCamera : MonoBehaviour
{
    Camera cam;
    Camera thisCam;

    private void Awake()
    {
        thisCam = GetComponent<Camera>();            
    }
    private void Start()
    {
        cam =transform.parent?.GetComponent<Camera>();
    }
    private void Update()
    {
        if (!cam)
            return;
        
        thisCam.fieldOfView=cam.fieldOfView;
                                            
    }
}

/*
 * Each frame and on enable, puts this object at viewportPos as seen by cam3D, with z the distance
 * from the camera, facing the camera's direction.
 */
using UnityEngine;

public class GUIBlockRegion : MonoBehaviour
{
    public Vector3 viewportPos;
    public Camera cam3D;

    void OnEnable()
    {
        Update_Position();
    }

    void Update()
    {
        Update_Position();
    }

    void Update_Position()
    {
        Vector3 p = cam3D.ViewportToWorldPoint(this.viewportPos);
        transform.position = p;
        transform.forward = cam3D.transform.forward;
    }
}

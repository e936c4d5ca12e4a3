using UnityEngine;

[System.Serializable]
public class DrawBox : MonoBehaviour {

	public bool drawBox = true;
			
	public void OnDrawGizmos () {
		if (drawBox == true)
        {
            // Needs a BoxCollider on this object. col.size is local, so the matrix supplies
            // position, rotation and scale.
            BoxCollider col = (BoxCollider)gameObject.GetComponent(typeof(BoxCollider));
            Matrix4x4 mtrx = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.matrix = mtrx; //handles offset and rotation if any
            Gizmos.color = new Color(0, 0, 1, 0.2F);
            Gizmos.DrawCube(Vector3.zero, col.size); //ignore transform position because its in matrix
        }
    }
}

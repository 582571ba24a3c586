using UnityEngine;

public class SelfRotater : MonoBehaviour {

    public Vector3 rotateSpeed;
	
	// Update is called once per frame
	void Update () {
        // rotateSpeed is degrees per second on each local axis, independent of frame rate.
        transform.Rotate(rotateSpeed * Time.deltaTime, Space.Self);

    }
}

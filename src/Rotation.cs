using UnityEngine;

// attach to the gameObject you want to spin
public class Rotation : MonoBehaviour
{
    // the speed in degrees per second of the rotation
    public float speed = 30f;

    // Update is called once per frame
    public void Update()
    {
        // rotate by the speed spread out across a second
        transform.Rotate(Vector3.up * Time.deltaTime * speed);
    }
}

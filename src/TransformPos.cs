using UnityEngine;

public class TransformPos : MonoBehaviour
{
   
    public Transform tram;
    
    
    // Start is called before the first frame update
    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    {
        // Right Alt dumps this object's position, name and instance ID to the console.
        if (Input.GetKeyDown(KeyCode.RightAlt))
        {
            Debug.Log("C### " + transform);
            print(transform.position+"现在的位置");
            print(transform.name+"名字");
            print(transform.GetInstanceID());
        }
    }
}

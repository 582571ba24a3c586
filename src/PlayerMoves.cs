/*
 * Moves the object along its local x axis at moveSpeed units per second, turns it 90 degrees on F1
 * or F2, and logs collisions with objects tagged wall or win.
 */
using UnityEngine;

public class PlayerMoves : MonoBehaviour
{
    //停止移动用
    public BoxCollider2D collider;
    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed = 0.5f;

    // Use this for initialization
    void Start()
    {
        // new Vector2() is (0, 0), so the box collider starts with zero size.
        collider.size = new Vector2();
    }

    // Update is called once per frame
    void Update()
    {
        // Translate works in local space by default, so each turn changes the direction of travel.
        transform.Translate(new Vector3(moveSpeed, 0) * Time.deltaTime);

        if (Input.GetKeyDown(KeyCode.F1))
        {
            transform.localEulerAngles += new Vector3(0, 0, +90);
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            transform.localEulerAngles += new Vector3(0, 0, -90);

        }


    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        print(collision.transform.name);
        if (collision.transform.tag == "wall")
        {
            print("碰撞");
        }
        else if (collision.transform.tag == "win")
        {
            print("过关");
        }
    }
}

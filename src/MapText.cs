/*
 * Each frame places a player icon and scrolls a map image from world positions. The player's world
 * x and z become the icon's local x and y, and the camera's clamped x and z move the map the
 * opposite way, all scaled by beisu. F5 and F6 print positions for tuning.
 */
using UnityEngine;

/// <summary>
/// 寻找目标是否存在  显示地图名称
/// </summary>
public class MapText : MonoBehaviour
{
    public Transform player;
    public RectTransform typeIcon;
    public RectTransform map;



    public Transform cameraTsf;

    /// <summary>
    /// cameraTsfX值在clampX之间
    /// </summary>
    private float cameraX;
    /// <summary>
    /// cameraTsfX值在clampY之间
    /// </summary>
    private float cameraY;


    /// <summary>
    /// 限制视野移动x坐标
    /// </summary>
    public Vector2 cameraClampX;
    /// <summary>
    /// 限制视野移动z坐标
    /// </summary>
    public Vector2 cameraClampY;


    /// <summary>
    /// 当前地图的比例
    /// </summary>
    public float beisu = 6.2f;

    // Use this for initialization
    void Start()
    {
        // Lookup by name at start overrides whatever was set in the inspector.
        player = GameObject.Find("0").transform;
        cameraTsf = GameObject.Find("AudioListener").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is updated until player is set.
        if (player == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            print("目标X轴位置:  " + player.position.x);
            print("目标Z轴位置:  " + player.position.z);
            print("视野位置X:  " + cameraTsf.position.x);
            print("视野位置Z:  " + cameraTsf.position.z);

            // With cameraClampX (-10, 10) and a camera at x 25, cameraX is 10, so the map stops
            // scrolling at the edge.
            cameraX = Mathf.Clamp(cameraTsf.position.x, cameraClampX.x, cameraClampX.y);
            cameraY = Mathf.Clamp(cameraTsf.position.z, cameraClampY.x, cameraClampY.y);

            typeIcon.localPosition = new Vector3(player.position.x * beisu, player.position.z * beisu, 0);
            // Negating makes the map move against the camera: cameraX 10 with beisu 6.2 gives map
            // x -62.
            map.localPosition = new Vector3(-cameraX * beisu, -cameraY * beisu, 0);

        }

        cameraX = Mathf.Clamp(cameraTsf.position.x, cameraClampX.x, cameraClampX.y);
        cameraY = Mathf.Clamp(cameraTsf.position.z, cameraClampY.x, cameraClampY.y);

        if (Input.GetKeyDown(KeyCode.F6))
        {
            
            print("视野位置X:  " + cameraX);
            print("视野位置Z:  " + cameraY);
            Vector3 vector3 = new Vector3(player.position.x * beisu,player.position.z * beisu, 0);
            Vector3 vector132 = new Vector3(0,0, 0);

            // Direction from the origin to the icon position, scaled to length 130, is only
            // printed.
            Vector3 vwc = (vector3 - vector132).normalized*130;
            print(vwc);

        }
        typeIcon.localPosition = new Vector3(player.position.x * beisu, player.position.z * beisu, 0);
        map.localPosition = new Vector3(-cameraX * beisu, -cameraY * beisu, 0);
    }
}

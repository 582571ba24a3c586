/*
 * Holds one row of the map table as ints set by Map.AddInvariant. It stores the map's size, the ui
 * big map's size, min and max search bounds for each axis, and the small map's size and marker
 * position.
 */
namespace CoreSystem
{
  public class MapData : InvariantData
  {
    private int mapLength;          //地图长
    private int mapHigh;            //地图高

    private int uiLength;           //uiBigMap长
    private int uiHigh;             //uiBigMap高

    /// <summary>
    /// The min and max pairs are stored as read. Nothing here checks that LengthMin is not above
    /// LengthMax, or that HighMin is not above HighMax.
    /// </summary>
    private int lengthMin;          //地图长的搜索最小值
    private int lengthMax;          //地图长的搜索最大值
    private int highMin;            //地图高的搜索最小值
    private int highMax;            //地图高的搜索最大值

    private int bigMapLength;       //小地图的长
    private int bigMapHigh;         //小地图的高
    private int bigMapX;            //小地图的玩家标杆的x
    private int bigMapY;            //小地图的玩家标杆的y

    public MapData() : base() { }

    public int MapLength { get => mapLength; set => mapLength = value; }
    public int MapHigh { get => mapHigh; set => mapHigh = value; }

    public int UiLength { get => uiLength; set => uiLength = value; }
    public int UiHigh { get => uiHigh; set => uiHigh = value; }

    public int LengthMin { get => lengthMin; set => lengthMin = value; }
    public int LengthMax { get => lengthMax; set => lengthMax = value; }
    public int HighMin { get => highMin; set => highMin = value; }
    public int HighMax { get => highMax; set => highMax = value; }

    public int BigMapLength { get => bigMapLength; set => bigMapLength = value; }
    public int BigMapHigh { get => bigMapHigh; set => bigMapHigh = value; }
    public int BigMapX { get => bigMapX; set => bigMapX = value; }
    public int BigMapY { get => bigMapY; set => bigMapY = value; }
  }

}

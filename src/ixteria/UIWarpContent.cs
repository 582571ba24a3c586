using UnityEngine;

namespace ixteria
{
    /// <summary>
    /// Lays out the items of a scrolling list in a grid by index (0 at the top left) and tells the
    /// owner when an item takes a new index.
    /// </summary>
    public class UIWarpContent : MonoBehaviour
    {
        public delegate void OnInitializeItem(GameObject go, int dataIndex);

        public enum Arrangement
        {
            Horizontal,
            Vertical,
        }

        public OnInitializeItem onInitializeItem;

        /// <summary>
        /// Vertical fills rows of maxPerLine items from the top; Horizontal fills columns of
        /// maxPerLine items from the left.
        /// </summary>
        public Arrangement arrangement = Arrangement.Vertical;
        public int maxPerLine = 1;
        public float cellWidth = 100f;
        public float cellHeight = 100f;
        public float cellWidthSpace = 0f;
        public float cellHeightSpace = 0f;

        public Vector3 getLocalPositionByIndex(int itemIndex)
        {
            int perLine = Mathf.Max(1, maxPerLine);
            int line = itemIndex / perLine;
            int place = itemIndex % perLine;
            int column = arrangement == Arrangement.Vertical ? place : line;
            int row = arrangement == Arrangement.Vertical ? line : place;
            return new Vector3(column * (cellWidth + cellWidthSpace), -row * (cellHeight + cellHeightSpace), 0f);
        }
    }
}

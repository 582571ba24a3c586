/*
 * One cell of a UIWarpContent list: assigning Index moves, renames and fills it through its owner,
 * so WarpContent must be set first.
 */
using UnityEngine;

namespace ixteria
{
    // start from 0, same as list index
    public class UIWarpContentItem : MonoBehaviour
    {
        private int index;
        private UIWarpContent warpContent;

        private void OnDestroy()
        {
            warpContent = null;
        }

        public UIWarpContent WarpContent
        {
            set { warpContent = value; }
        }

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                this.transform.localPosition = warpContent.getLocalPositionByIndex(index);

                // Pads single digits, so 7 becomes "07" and 12 stays "12".
                this.gameObject.name = (index < 10 ? "0" + index : "" + index);

                // Negative indices still move and rename the cell but skip the fill callback.
                if (warpContent.onInitializeItem != null && index >= 0)
                {
                    warpContent.onInitializeItem(this.gameObject, index);
                }
            }
        }
    }
}

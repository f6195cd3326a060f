/*
 * Sizes square grid cells so that the children fit in two rows.
 */
using UnityEngine;
using UnityEngine.UI;


public class GridLayoutScript : MonoBehaviour
{
    public int cellCount = 2;

    GridLayoutGroup gridLayoutGroup;
    RectTransform rect;

    public float height;

    // 这个方法用来调整顶处于两行是的cell尺寸
    void Start()
    {
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        rect = GetComponent<RectTransform>();
        // GetComponentsInChildren includes this object's own RectTransform, hence the minus one;
        // deeper descendants are counted as well.
        cellCount = GetComponentsInChildren<RectTransform>().Length - 1;
        // The column count is the cell count halved and rounded up; for example, 5 cells give 3
        // columns.
        int columnCount = cellCount % 2 == 0 ? cellCount / 2 : (cellCount / 2) + 1;

        float height = (rect.rect.height - gridLayoutGroup.padding.top - gridLayoutGroup.padding.bottom - gridLayoutGroup.spacing.y) / 2;
        float width = (rect.rect.width - gridLayoutGroup.padding.left - gridLayoutGroup.padding.right - (columnCount - 1) * gridLayoutGroup.spacing.x) / columnCount;
        // Taking the smaller of the two limits keeps the cells square and fitting in both width
        // and height.
        float finalsize = height > width ? width : height;
        gridLayoutGroup.cellSize = new Vector2(finalsize, finalsize);
    }

}

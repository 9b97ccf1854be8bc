/*
 * Base for lists. Each enable clears the old rows, then either shows the empty label or lets the
 * subclass create rows, which the subclass places with PlaceItem.
 */
using UnityEngine;

public abstract class ListBase : MonoBehaviour
{
    private const float VERTICAL_SPACE_PER_ITEM = 150f;
    private const float OFFSET_Y = 100;

    public Transform itemsAnchor;
    public GameObject listEmptyLabel;

    void OnEnable()
    {
        foreach (Transform item in itemsAnchor)
        {
            // Destroy is deferred to the end of the frame, so the old rows still exist while the
            // new ones are built.
            Destroy(item.gameObject);
        }
        if (HasItems())
        {
            listEmptyLabel.SetActive(false);
            CreateItems();
        }
        else
        {
            listEmptyLabel.SetActive(true);
        }
    }

    protected abstract bool HasItems();
    protected abstract void CreateItems();
    protected abstract Transform CreateRandomItemForTestingInEditor(int index);

    protected void PlaceItem(Transform itemTransform, int row)
    {
        // Reparenting keeps the world scale, so the local scale is saved and restored.
        Vector3 prevScale = itemTransform.localScale;
        itemTransform.parent = itemsAnchor;
        itemTransform.localScale = prevScale;
        // Row 0 sits at y 100, row 1 at -50 and row 2 at -200.
        itemTransform.localPosition = new Vector3(0.0f, row * (-VERTICAL_SPACE_PER_ITEM) + OFFSET_Y);
        UIPanel panel = itemTransform.GetComponent<UIPanel>();
        if (panel != null)
        {
            Destroy(panel);
        }
    }
}

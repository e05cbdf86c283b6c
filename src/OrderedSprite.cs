/*
 * Sets the sort order from height each frame, even in the editor, so lower sprites draw in front;
 * y = -1 gives 1000.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrderedSprite : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        spriteRenderer.sortingOrder = (int)-(transform.position.y * 1000.0f);
    }
}

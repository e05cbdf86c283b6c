/*
 * Fills the area between leftCeil and rightFloor with randomly chosen tile copies in a brick
 * pattern, then destroys the template objects.
 */
using UnityEngine;

public class Floor : MonoBehaviour
{
    public Vector2 leftCeil;

    public Vector2 rightFloor;

    public GameObject[] tiles;

    // Floor部分に床を敷く
    void Start()
    {
        Debug.Log("start");
        Vector2 pos = leftCeil;
        bool hasOffset = true;
        while (rightFloor.y < pos.y)
        {
            // The index runs from 0 to 3, so tiles needs at least four entries.
            int tileID = Random.Range(0, 4);
            GameObject go = Instantiate(tiles[tileID]);
            go.transform.SetParent(this.transform);
            go.transform.position = pos;

            pos.x += 6.4f;

            if (rightFloor.x < pos.x)
            {
                pos.y -= 1.6f;
                
                pos.x = leftCeil.x;
                // Every second row shifts by half a tile (3.2 of 6.4), starting with the second
                // row.
                pos.x += hasOffset ? 3.2f : 0.0f;
                hasOffset = !hasOffset;
            }
        }

        foreach (var tile in tiles)
        {
            Destroy(tile);
        }
    }
}

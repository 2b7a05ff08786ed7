/*
 * Cuts every object with the given tag and a SlicedSprite along a straight segment. An object is
 * cut only when the segment crosses its outline exactly twice, entering and leaving it; a segment
 * that misses, touches or ends inside the outline leaves it whole. The two halves become new
 * objects named after the original with _0 and _1, with the same tag and position, their own
 * collider and SlicedSprite, and the original's material or sprite colour.
 */
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 1591

public static class SpriteSlicer2D {

    public static void SliceAllSprites(Vector2 worldStart, Vector2 worldEnd, bool destroySlicedObjects, ref List<SpriteSlicer2DSliceInfo> slicedObjectInfo, string tag)
    {
        foreach (GameObject sliceable in GameObject.FindGameObjectsWithTag(tag))
        {
            SlicedSprite slicedSprite = sliceable.GetComponent<SlicedSprite>();
            if (slicedSprite == null)
            {
                continue;
            }
            Vector2 position = sliceable.transform.position;
            Vector2 start = worldStart - position;
            Vector2 end = worldEnd - position;
            Vector2[] outline = slicedSprite.Outline;

            // Edge i runs from outline[i] to the next point; a crossing at an edge's last point
            // belongs to the next edge, so a corner is counted once.
            List<int> edges = new List<int>();
            List<float> along = new List<float>();
            Vector2 d = end - start;
            for (int i = 0; i < outline.Length; i++)
            {
                Vector2 a = outline[i];
                Vector2 b = outline[(i + 1) % outline.Length];
                Vector2 e = b - a;
                float denominator = d.x * e.y - d.y * e.x;
                if (denominator == 0)
                {
                    continue;
                }
                float s = ((a.x - start.x) * e.y - (a.y - start.y) * e.x) / denominator;
                float u = ((a.x - start.x) * d.y - (a.y - start.y) * d.x) / denominator;
                if (s >= 0 && s <= 1 && u >= 0 && u < 1)
                {
                    edges.Add(i);
                    along.Add(s);
                }
            }
            if (edges.Count != 2)
            {
                continue;
            }

            int first = edges[0];
            int second = edges[1];
            Vector2 firstCut = start + d * along[0];
            Vector2 secondCut = start + d * along[1];
            List<Vector2> pieceA = new List<Vector2> { firstCut };
            for (int i = first + 1; i <= second; i++)
            {
                pieceA.Add(outline[i]);
            }
            pieceA.Add(secondCut);
            List<Vector2> pieceB = new List<Vector2> { secondCut };
            for (int i = second + 1; i < outline.Length + first + 1; i++)
            {
                pieceB.Add(outline[i % outline.Length]);
            }
            pieceB.Add(firstCut);

            SpriteSlicer2DSliceInfo info = new SpriteSlicer2DSliceInfo();
            info.SlicedObject = sliceable;
            info.SliceEnterWorldPosition = (along[0] < along[1] ? firstCut : secondCut) + position;
            info.SliceExitWorldPosition = (along[0] < along[1] ? secondCut : firstCut) + position;
            info.ChildObjects.Add(CreatePiece(sliceable, pieceA.ToArray(), 0));
            info.ChildObjects.Add(CreatePiece(sliceable, pieceB.ToArray(), 1));
            slicedObjectInfo.Add(info);
            if (destroySlicedObjects)
            {
                Object.Destroy(sliceable);
            }
        }
    }

    private static GameObject CreatePiece(GameObject original, Vector2[] outline, int index)
    {
        GameObject piece = new GameObject(original.name + "_" + index);
        piece.tag = original.tag;
        piece.transform.position = original.transform.position;
        piece.AddComponent<PolygonCollider2D>().points = outline;
        MeshRenderer meshRenderer = original.GetComponent<MeshRenderer>();
        if (meshRenderer)
        {
            piece.AddComponent<MeshRenderer>().material = meshRenderer.material;
        }
        SpriteRenderer spriteRenderer = original.GetComponent<SpriteRenderer>();
        if (spriteRenderer)
        {
            SpriteRenderer pieceRenderer = piece.AddComponent<SpriteRenderer>();
            pieceRenderer.sprite = spriteRenderer.sprite;
            pieceRenderer.color = spriteRenderer.color;
        }
        piece.AddComponent<SlicedSprite>();
        return piece;
    }
}
#pragma warning restore 1591

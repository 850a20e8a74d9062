/*
 * Editor-only line drawing helpers that trace an axis-aligned box and a 20-segment circle in the
 * XY plane with Debug.DrawLine.
 */
using UnityEngine;

namespace BriteVel
{
    public static class DebugHelper
    {
        public static void DrawBox(Vector3 min, Vector3 max)
        {
            // The corners built as Vector2 convert to Vector3 with z = 0, while min and max keep
            // their own z.
            Debug.DrawLine(min, new Vector2(min.x, max.y));
            Debug.DrawLine(new Vector2(min.x, max.y), max);
            Debug.DrawLine(new Vector2(max.x, min.y), max);
            Debug.DrawLine(min, new Vector2(max.x, min.y));
        }

        public static void DrawCircle(Vector3 center, float radius)
        {
            Vector3 startPos = center;
            float dEndL = Mathf.PI * 2.0f;

            int NumSegments = 20;

            // i runs through NumSegments inclusive, so the last point lands at t = 2π and closes
            // the loop; each step is 18 degrees.
            for (int i = 0; i <= NumSegments; i++)
            {
                float t = (float)i / (float)NumSegments * dEndL;
                // Sin drives x and Cos drives y, so the circle starts at the top (center + (0,
                // radius)) and goes clockwise.
                Vector3 endPos = new Vector3(Mathf.Sin(t), Mathf.Cos(t)) * radius + center;
                Debug.DrawLine(startPos, endPos);
                startPos = endPos;
            }
        }

    }
}

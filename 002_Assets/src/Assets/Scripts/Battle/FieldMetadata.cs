using UnityEngine;

namespace Battle
{
    // A stage's field as its JSON file describes it: the way points, their kind and connections, and the field's bounds.
    public class FieldMetadata
    {
        public enum HandlerTypes
        {
            normal,
            castle,
            inOut,
        }

        public struct WayPoint
        {
            public HandlerTypes handleType;
            public Vector3 pointPosition;
            public int[] connectionsId;
        }

        public WayPoint[] wayPoints;
        public Vector3 boundaries;
    }
}

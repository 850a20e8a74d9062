using UnityEngine;

namespace Battle
{
    // TODO(battle): the stage's background behind the field.
    public static class Background
    {
        public static void Build(Texture2D texture, Vector3 boundsMax)
        {
            throw new System.NotImplementedException();
        }
    }
}

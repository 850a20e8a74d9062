/*
 * Holds two floats, h and s, set from health and shield. The operators apply to each field
 * separately; for example (10, 4) * (2, 0.5) gives (20, 2).
 */
namespace EldeVio.Battle.Property
{
    public struct Defense
    {
        public Defense(float health, float shield)
        {
            h = health;
            s = shield;
        }

        public float h;
        public float s;

        public static Defense operator +(Defense a, Defense b)
        {
            return new Defense(a.h + b.h, a.s + b.s);
        }

        public static Defense operator *(Defense a, Defense b)
        {
            return new Defense(a.h * b.h, a.s * b.s);
        }

        /// <summary>
        /// A zero in either field of b yields infinity or NaN for that field, not an exception.
        /// </summary>
        public static Defense operator /(Defense a, Defense b)
        {
            return new Defense(a.h / b.h, a.s / b.s);
        }

        public static Defense operator -(Defense a, Defense b)
        {
            return new Defense(a.h - b.h, a.s - b.s);
        }
    }
}

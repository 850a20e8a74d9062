/*
 * Wraps a single float p, set from the physical argument, and defines +, -, * and / on it, each
 * returning a new Attack.
 */
namespace EldeVio.Battle.Property
{
    public struct Attack
    {
        public Attack(float physical)
        {
            p = physical;
        }

        public float p;

        public static Attack operator +(Attack a, Attack b)
        {
            return new Attack(a.p + b.p);
        }

        public static Attack operator *(Attack a, Attack b)
        {
            return new Attack(a.p * b.p);
        }

        public static Attack operator /(Attack a, Attack b)
        {
            // Division follows float rules, so a zero divisor gives infinity or NaN rather than an
            // exception.
            return new Attack(a.p / b.p);
        }

        public static Attack operator -(Attack a, Attack b)
        {
            return new Attack(a.p - b.p);
        }
    }
}

using BriteVel;

namespace Battle
{
    // Finds the opponent a unit fights; the searches by physics layer are in namespace Battle.OpponentSearch.
    public abstract class OpponentSearch<T> where T : MonoCached
    {
        protected bool isActive = true;
        protected T target;
        protected T ignore;

        public abstract bool IsInRange();

        public abstract T GetOpponent();

        public void Active(bool value)
        {
            isActive = value;
        }

        // Only this opponent counts (null: any).
        public void SetTerget(T target)
        {
            this.target = target;
        }

        // This opponent never counts (null: none).
        public void SetIgnore(T ignore)
        {
            this.ignore = ignore;
        }
    }
}

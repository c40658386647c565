using Tekla.Structures.Model;

namespace pelnovel
{
    public partial class RebarInfo
    {
        public partial class RebarGeometry
        {
            /// <summary>
            /// Reads the data the geometry does not hold from the reinforcement.
            /// </summary>
            /// <param name="reinforcement">The reinforcement.</param>
            private void ReadReinforcementData(Reinforcement reinforcement)
            {
                // Only the size comes from the reinforcement here; the geometry holds the rest.
                RebarSize = reinforcement.Size;
            }
        }
    }
}

using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// The connection to the model.
    /// </summary>
    internal class Model : Tekla.Structures.Model.Model
    {
        /// <summary>
        /// Gets the topmost assembly of the given assembly.
        /// </summary>
        public static Assembly GetMainAssembly(Assembly assembly)
        {
            // Climbs through the fathers until one has none; an assembly without a father is
            // returned itself.
            Assembly father = assembly.GetFatherAssembly();
            while (father != null)
            {
                assembly = father;
                father = assembly.GetFatherAssembly();
            }
            return assembly;
        }
    }
}

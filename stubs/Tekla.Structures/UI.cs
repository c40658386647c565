// Stand-in for Tekla Structures (its Open API), not a CAD system: the selection in the model.
using System.Collections;
using System.Collections.Generic;

namespace Tekla.Structures.Model.UI
{
    public class ModelObjectSelector
    {
        public ModelObjectEnumerator GetSelectedObjects()
        {
            return new ModelObjectEnumerator(new List<int>(Host.Selection));
        }

        // Replaces the selection with the given model objects.
        public bool Select(ArrayList objects)
        {
            List<int> selection = new List<int>();
            foreach (ModelObject modelObject in objects)
            {
                selection.Add(modelObject.Identifier.ID);
            }
            Host.Selection = selection;
            return true;
        }
    }
}

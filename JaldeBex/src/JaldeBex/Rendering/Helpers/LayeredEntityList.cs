/*
 * List kept in descending Layer order as entities are added.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldeBex.Rendering.Helpers
{
    public class LayeredEntityList : List<Entity>
    {
        /// <summary>
        /// Hides List.Add, so ordering applies only when called on this type; equal layers keep
        /// insertion order.
        /// </summary>
        public new void Add(Entity entity)
        {
            for (int i = 0; i < Count; i++)
            {

                if (this.ElementAt(i).Layer < entity.Layer)
                {
                    this.Insert(i, entity);
                    return;
                }
            }
            base.Add(entity);
        }
    }
}

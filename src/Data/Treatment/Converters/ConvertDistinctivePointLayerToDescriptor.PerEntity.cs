/*
 * Converts a distinctive point layer to and from its descriptor one entity at a time, handing each
 * entity to ConvertDistinctivePointEntityToDescriptor. The converter parameter picks the mode.
 * With a ModelAndLoadedEntities context, Convert re-binds the entities of a layer already in
 * memory instead of serializing it. Without one, it builds a descriptor. ConvertBack fills the
 * context's LoadedEntities list, which the treatment rebuild later uses to attach entities to
 * analysis layers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(DistinctivePointLayer), typeof(DistinctivePointLayerDescriptor))]
    public class ConvertDistinctivePointLayerToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DistinctivePointLayer data = value as DistinctivePointLayer;
            // A non-null parameter means the layer is already loaded. Each entity is pushed
            // through the entity converter and back, and the result replaces its binding. The
            // layer itself is returned, not a descriptor.
            if (parameter != null)
            {
                ModelAndLoadedEntities modelAndLoadedEntities = parameter as ModelAndLoadedEntities;
                foreach (DistinctivePointEntity entity in data.Entities)
                {
                    ConvertDistinctivePointEntityToDescriptor entityConverter = new ConvertDistinctivePointEntityToDescriptor();
                    // Entities whose taxonomy element is not an AreaElement get their
                    // BoundAreaEntity refreshed, and the rest get BoundEntity. The current binding
                    // goes to Convert as its parameter and the context goes to ConvertBack, so the
                    // new binding is resolved against the context's model.
                    if ((entity.BoundTaxonomyElement as AreaElement) == null)
                        entity.BoundAreaEntity = (BoundAreaEntity)entityConverter.ConvertBack((DistinctivePointEntityDescriptor)entityConverter.Convert(entity, null, entity.BoundAreaEntity, null), null, modelAndLoadedEntities, null);
                    else
                        entity.BoundEntity = (BoundEntity)entityConverter.ConvertBack((DistinctivePointEntityDescriptor)entityConverter.Convert(entity, null, entity.BoundEntity, null), null, modelAndLoadedEntities, null);
                    // Once re-bound, the entity is taken out of the context's loaded list, so
                    // later passes over LoadedEntities no longer see it.
                    modelAndLoadedEntities.LoadedEntities.Remove(entity);
                }
                return data;
            }
            else
            {
                // Without a context, bound and unbound entities are written into a single
                // descriptor list. On load, the split is recovered from each entity's IsBound
                // flag.
                DistinctivePointLayerDescriptor o = new DistinctivePointLayerDescriptor();
                o.IdDistinctivePointLayer = data.Id;
                foreach (DistinctivePointEntity entity in data.Entities)
                {
                    ConvertDistinctivePointEntityToDescriptor entityConverter = new ConvertDistinctivePointEntityToDescriptor();
                    // The layer's BoundToEntity reaches the entity converter through its culture
                    // argument.
                    DistinctivePointEntityDescriptor entityDescriptor = (DistinctivePointEntityDescriptor)entityConverter.Convert(entity, null, null, data.BoundToEntity);
                    o.ListDistinctivePointEntityDescriptor.Add(entityDescriptor);
                }
                foreach (DistinctivePointEntity entity in data.UnboundCollection)
                {
                    ConvertDistinctivePointEntityToDescriptor entityConverter = new ConvertDistinctivePointEntityToDescriptor();
                    DistinctivePointEntityDescriptor entityDescriptor = (DistinctivePointEntityDescriptor)entityConverter.Convert(entity, null, null, data.BoundToEntity);
                    o.ListDistinctivePointEntityDescriptor.Add(entityDescriptor);
                }
                return o;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a ModelAndLoadedEntities, because every rebuilt entity is
            // added to its LoadedEntities.
            DistinctivePointLayerDescriptor data = value as DistinctivePointLayerDescriptor;
            DistinctivePointLayer o = new DistinctivePointLayer();
            o.Id = data.IdDistinctivePointLayer;
            ModelAndLoadedEntities modelAndLoadedEntities = parameter as ModelAndLoadedEntities;
            foreach (DistinctivePointEntityDescriptor entityDescriptor in data.ListDistinctivePointEntityDescriptor)
            {
                ConvertDistinctivePointEntityToDescriptor entityConverter = new ConvertDistinctivePointEntityToDescriptor();
                DistinctivePointEntity entity = (DistinctivePointEntity)entityConverter.ConvertBack(entityDescriptor, null, modelAndLoadedEntities, null);
                modelAndLoadedEntities.LoadedEntities.Add(entity);
                // IsBound decides which collection receives the entity. A descriptor with three
                // entities, two of them bound, yields two in Entities, one in UnboundCollection,
                // and three new items in LoadedEntities.
                if (entity.IsBound)
                    o.Entities.Add(entity);
                else
                    o.UnboundCollection.Add(entity);
            }
            return o;
        }
    }
}

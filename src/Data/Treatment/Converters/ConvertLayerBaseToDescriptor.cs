/*
 * Converts the data that every layer shares (default colours and opacity, id and the list of
 * entities) to and from a LayerBaseDescriptor, and is the common step behind the area, global and
 * distinctive-point layer converters. Saving writes one EntityElementDescriptor per entity, with
 * its display properties and parent id, and hands bound entities to ConvertBoundEntityToDescriptor
 * for their kind-specific data. Loading first looks up each entity descriptor in the
 * LoadedEntities list of the parameter, so an entity met earlier is reused, and builds and
 * registers a new entity only when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(LayerBase), typeof(LayerBaseDescriptor))]
    public class ConvertLayerBaseToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LayerBase layerbase = (LayerBase)value;
            LayerBaseDescriptor layerbaseDescriptor = null;
            List<EntityElementDescriptor> entityElementDescriptorList = new List<EntityElementDescriptor>();

            foreach (Entity entity in layerbase.Entities)
            {
                BoundEntityDescriptor boundEntityDescriptor = null;
                FreeEntityDescriptor freeEntityDescriptor = null;
                // Bound entities get their kind-specific descriptor from
                // ConvertBoundEntityToDescriptor, whose Convert does not read the null parameter.
                if (entity is BoundEntity)
                {
                    ConvertBoundEntityToDescriptor converter = new ConvertBoundEntityToDescriptor();
                    boundEntityDescriptor = (BoundEntityDescriptor)converter.Convert(entity, null, null, null);
                }
                else  if (entity is FreeEntity) { continue ; }

                EntityElementDescriptor entityElementDescriptor = new EntityElementDescriptor();

                entityElementDescriptor.IdEntityElement = entity.Id;
                entityElementDescriptor.IsVisible = entity.IsVisible;
                entityElementDescriptor.Rotation = entity.Rotation;
                entityElementDescriptor.ScalationX = entity.Scalation.X;
                entityElementDescriptor.ScalationY = entity.Scalation.Y;
                // VisibilityType is stored as a byte and cast back to the enum on load.
                entityElementDescriptor.VisiblityType = (byte)entity.VisibilityType;
                entityElementDescriptor.Opacity = entity.Opacity;
                entityElementDescriptor.ToolTip = entity.ToolTip;
                entityElementDescriptor.Name = entity.Name;
                entityElementDescriptor.BoundEntityDescriptor = boundEntityDescriptor;
                entityElementDescriptor.FreeEntityDescriptor = freeEntityDescriptor;
                // A root entity is written with Guid.Empty as its parent id.
                entityElementDescriptor.IdParentEntityElementDescriptor = entity.Parent == null ? Guid.Empty : entity.Parent.Id;

                entityElementDescriptorList.Add(entityElementDescriptor);
            }

            ConvertColorToStringColor converterColorToColorString = new ConvertColorToStringColor();
            layerbaseDescriptor = new LayerBaseDescriptor();
            layerbaseDescriptor.DefaultOpacity = layerbase.DefaultOpacity;
            layerbaseDescriptor.DefaultOutlineColorRGBA = (string)converterColorToColorString.Convert(layerbase.DefaultOutlineColor, null, null, null);
            layerbaseDescriptor.DefaultFillColorRGBA = (string)converterColorToColorString.Convert(layerbase.DefaultFillColor, null, null, null);
            // Entities keep the order in which the layer enumerated them.
            layerbaseDescriptor.Entities = entityElementDescriptorList.ToArray();
            layerbaseDescriptor.IdLayerBase = layerbase.Id;
            
            return layerbaseDescriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LayerBaseDescriptor layerbaseDescriptor = (LayerBaseDescriptor)value;
            LayerBase layerbase = null;
            ModelAndLoadedEntities modelEntities = (ModelAndLoadedEntities)parameter;

            // The result is always a DistinctivePointLayer, whatever layer is being loaded; the
            // calling layer converters copy it into their own layer type through SetLayerBase.
            layerbase = new DistinctivePointLayer();

            ConvertColorToStringColor converterColorToColorString = new ConvertColorToStringColor();

            layerbase.Id = layerbaseDescriptor.IdLayerBase;
            layerbase.DefaultFillColor = (Color)converterColorToColorString.ConvertBack(layerbaseDescriptor.DefaultFillColorRGBA, null, null, null);
            layerbase.DefaultOutlineColor = (Color)converterColorToColorString.ConvertBack(layerbaseDescriptor.DefaultOutlineColorRGBA, null, null, null);
            layerbase.DefaultOpacity = layerbaseDescriptor.DefaultOpacity;
            foreach (EntityElementDescriptor entityDescriptor in layerbaseDescriptor.Entities)
            {
                // Matching is by entity id across everything loaded so far with this
                // ModelAndLoadedEntities, so an entity listed in two layers ends up as one shared
                // instance in both.
                Entity entity = modelEntities.LoadedEntities.Find(x => x.Id.Equals(entityDescriptor.IdEntityElement));

                // Only a newly built entity gets the descriptor's common properties copied onto
                // it; a reused entity keeps the values it was given when it was first loaded.
                if (entity == null)
                {
                    if (entityDescriptor.FreeEntityDescriptor != null)
                    {
                        continue;
                    }
                    else if (entityDescriptor.BoundEntityDescriptor != null)
                    {
                        ConvertBoundEntityToDescriptor converter = new ConvertBoundEntityToDescriptor();

                        entity = (BoundEntity)converter.ConvertBack(entityDescriptor.BoundEntityDescriptor, null, modelEntities, null);
                    }
                    // The stored id replaces whatever id the entity constructor assigned, so later
                    // lookups in LoadedEntities match the saved id.
                    entity.Id = entityDescriptor.IdEntityElement;
                    entity.IsVisible = entityDescriptor.IsVisible;
                    entity.Name = entityDescriptor.Name;
                    entity.Opacity = entityDescriptor.Opacity;
                    entity.Rotation = entityDescriptor.Rotation;
                    entity.Scalation = new Point(entityDescriptor.ScalationX, entityDescriptor.ScalationY);
                    entity.VisibilityType = (Models.Treatment.VisibilityType)entityDescriptor.VisiblityType;
                    entity.ToolTip = entityDescriptor.ToolTip;

                    // The entity is registered before the next descriptor is read, so a later
                    // descriptor or layer with the same id finds it.
                    modelEntities.LoadedEntities.Add(entity);
                }
                // Both found and newly built entities are added to this layer's Entities.
                layerbase.Entities.Add(entity);
            }
            return layerbase;
        }
    }
}

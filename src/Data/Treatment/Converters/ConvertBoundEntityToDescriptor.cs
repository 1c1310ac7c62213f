/*
 * Converts the four kinds of bound entity (contour, distinctive point, guideline, structure) to
 * and from a BoundEntityDescriptor that has one sub-descriptor slot per kind, of which at most one
 * is filled. Saving picks the kind by the runtime type's name and copies its geometry and
 * alternative colours, with colours turned into four-character strings by
 * ConvertColorToStringColor. Loading picks the kind by which sub-descriptor is non-null, resolves
 * the bound taxonomy element by Guid in the model, and builds the entity with the treatment and
 * study layers held in the ModelAndLoadedEntities parameter. ConvertLayerBaseToDescriptor calls
 * both directions for each entity of a layer and sets the shared entity properties itself.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System.Windows;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(BoundEntity), typeof(BoundEntityDescriptor))]
    public class ConvertBoundEntityToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BoundEntity boundEntity = (BoundEntity)value;
            // Only the sub-descriptor matching the entity's kind is assigned below; the other
            // three stay null, which is how ConvertBack tells the kinds apart.
            BoundEntityDescriptor boundEntityDescriptor = null;
            ContourEntityDescriptor contourEntityDescriptor = null;
            DistinctivePointEntityDescriptor distinctivePointEntityDescriptor = null;
            GuideLineEntityDescriptor guideLineEntityDescriptor = null;
            StructureEntityDescriptor structureEntityDescriptor = null;
            ConvertColorToStringColor converterColorToColorString = new ConvertColorToStringColor();
            // The match compares simple type names, so only an entity whose runtime type is named
            // exactly like one of the four classes is handled; any other type falls through and
            // all four sub-descriptors stay null.
            if (boundEntity.GetType().Name.Equals(typeof(ContourEntity).Name))
            {
                ContourEntity contourEntity = (ContourEntity)boundEntity;
                List<PointDescriptor> listPointDescriptor = new List<PointDescriptor>();

                // Each contour point keeps its Guid key, so ConvertBack can rebuild the same
                // dictionary; points are written in the dictionary's enumeration order.
                foreach (KeyValuePair<Guid, Point> iddipoint in contourEntity.IddizedPointCollection)
                {
                    PointDescriptor pointDescriptor = new PointDescriptor();
                    pointDescriptor.IdPoint = iddipoint.Key;
                    pointDescriptor.PositionX = iddipoint.Value.X;
                    pointDescriptor.PositionY = iddipoint.Value.Y;

                    listPointDescriptor.Add(pointDescriptor);
                }

                contourEntityDescriptor = new ContourEntityDescriptor();
                contourEntityDescriptor.StartPointX = contourEntity.StartPoint.X;
                contourEntityDescriptor.StartPointY = contourEntity.StartPoint.Y;
                // PenStyle is stored as a byte, and the nullable thickness is stored as 0 when
                // unset; a null alternative colour becomes a null string.
                contourEntityDescriptor.PenStyle = (byte)contourEntity.PenStyle;
                contourEntityDescriptor.AlternativeThickness = contourEntity.AlternativeThickness == null ? 0 : (double)contourEntity.AlternativeThickness;
                contourEntityDescriptor.AlternativeOutlineColorRGBA = (string)converterColorToColorString.Convert(contourEntity.AlternativeOutlineColor, null, null, null);
                contourEntityDescriptor.ListPointDescriptor = listPointDescriptor.ToArray();
            }
            else if (boundEntity.GetType().Name.Equals(typeof(DistinctivePointEntity).Name))
            {
                DistinctivePointEntity distinctivePointEntity = (DistinctivePointEntity)boundEntity;
                double? alternativeAbbreviationPositionShiftX = null;
                double? alternativeAbbreviationPositionShiftY = null;
                // With no shift, both X and Y stay null; with a shift of, say, (3, -2) they become
                // 3 and -2.
                if (distinctivePointEntity.AlternativeAbbreviationPositionShift != null)
                {
                    alternativeAbbreviationPositionShiftX = (distinctivePointEntity.AlternativeAbbreviationPositionShift == null) ? (double?)null : ((Point)distinctivePointEntity.AlternativeAbbreviationPositionShift).X;
                    alternativeAbbreviationPositionShiftY = (distinctivePointEntity.AlternativeAbbreviationPositionShift == null) ? (double?)null : ((Point)distinctivePointEntity.AlternativeAbbreviationPositionShift).Y;
                }
                distinctivePointEntityDescriptor = new DistinctivePointEntityDescriptor();
                distinctivePointEntityDescriptor.AlternativeAbbreviationColorRGBA = (string)converterColorToColorString.Convert(distinctivePointEntity.AlternativeAbbreviationColor, null, null, null);
                distinctivePointEntityDescriptor.AlternativeAbbreviationPositionShiftX = alternativeAbbreviationPositionShiftX;
                distinctivePointEntityDescriptor.AlternativeAbbreviationPositionShiftY = alternativeAbbreviationPositionShiftY;
                distinctivePointEntityDescriptor.PositionX = distinctivePointEntity.Position.X;
                distinctivePointEntityDescriptor.PositionY = distinctivePointEntity.Position.Y;
                distinctivePointEntityDescriptor.ShowAbbreviation = distinctivePointEntity.ShowAbbreviation;
                distinctivePointEntityDescriptor.AlternativeOutlineColorRGBA = (string)converterColorToColorString.Convert(distinctivePointEntity.AlternativeOutlineColor, null, null, null);
                distinctivePointEntityDescriptor.AlternativeFillColorRGBA = (string)converterColorToColorString.Convert(distinctivePointEntity.AlternativeFillColor, null, null, null);
            }
            else if (boundEntity.GetType().Name.Equals(typeof(GuidelineEntity).Name))
            {
                GuidelineEntity guideLineEntity = (GuidelineEntity)boundEntity;
                // Only the alternative thickness and outline colour are written for a guideline.
                guideLineEntityDescriptor = new GuideLineEntityDescriptor();
                guideLineEntityDescriptor.AlternativeThickness = guideLineEntity.AlternativeThickness;
                guideLineEntityDescriptor.AlternativeOutlineColorRGBA = (string)converterColorToColorString.Convert(guideLineEntity.AlternativeOutlineColor, null, null, null);
            }
            else if (boundEntity.GetType().Name.Equals(typeof(StructureEntity).Name))
            {
                StructureEntity structureEntity = (StructureEntity)boundEntity;
                List<StructureEntitiesPointDescriptor> listStructureEntitiesPointDescriptor = new List<StructureEntitiesPointDescriptor>();

                // Control points are keyed by name. On every save each one gets a new Guid, shared
                // by the wrapper and its inner PointDescriptor, so point ids differ between two
                // saves of the same structure while the names stay fixed.
                foreach (KeyValuePair<string, Point> structureEntityNamePoint in structureEntity.ControlPoints)
                {
                    Guid idPoint = Guid.NewGuid();
                    StructureEntitiesPointDescriptor structureEntitiesPointDescriptor = new StructureEntitiesPointDescriptor();
                    structureEntitiesPointDescriptor.IdPoint = idPoint;
                    structureEntitiesPointDescriptor.Name = structureEntityNamePoint.Key;
                    structureEntitiesPointDescriptor.Point = new PointDescriptor();
                    structureEntitiesPointDescriptor.Point.IdPoint = idPoint;
                    structureEntitiesPointDescriptor.Point.PositionX = structureEntityNamePoint.Value.X;
                    structureEntitiesPointDescriptor.Point.PositionY = structureEntityNamePoint.Value.Y;

                    listStructureEntitiesPointDescriptor.Add(structureEntitiesPointDescriptor);
                }

                structureEntityDescriptor = new StructureEntityDescriptor();
                structureEntityDescriptor.AlternativeOutlineColorRGBA = (string)converterColorToColorString.Convert(structureEntity.AlternativeOutlineColor, null, null, null);
                structureEntityDescriptor.AlternativeFillColorRGBA = (string)converterColorToColorString.Convert(structureEntity.AlternativeFillColor, null, null, null);
                structureEntityDescriptor.AlternativeThickness = structureEntity.AlternativeThickness;
                structureEntityDescriptor.ListStructureEntitiesPointDescriptor = listStructureEntitiesPointDescriptor.ToArray();
            }

            // The shared part is filled last so it can carry whichever sub-descriptor was made
            // above.
            boundEntityDescriptor = new BoundEntityDescriptor();
            boundEntityDescriptor.IdBoundEntity = boundEntity.Id;
            // BoundTaxonomyElement must be set; its Id is what ConvertBack resolves through
            // FindElementByGuid.
            boundEntityDescriptor.BoundTaxonomyId = boundEntity.BoundTaxonomyElement.Id;
            boundEntityDescriptor.ContourEntityDescriptor = contourEntityDescriptor;
            boundEntityDescriptor.DistinctivePointEntityDescriptor = distinctivePointEntityDescriptor;
            boundEntityDescriptor.GuideLineEntityDescriptor = guideLineEntityDescriptor;
            boundEntityDescriptor.StructureEntityDescriptor = structureEntityDescriptor;

            return boundEntityDescriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BoundEntityDescriptor boundEntityDescriptor = (BoundEntityDescriptor)value;
            BoundEntity boundEntity = null;
            // The parameter must be a ModelAndLoadedEntities: it supplies the model for taxonomy
            // lookups and the treatment and layers passed to each entity constructor.
            ModelAndLoadedEntities modelEntities = (ModelAndLoadedEntities)parameter;
            ConvertColorToStringColor converterColorToColorString = new ConvertColorToStringColor();

            // Sub-descriptors are tested in the order distinctive point, guideline, contour,
            // structure, so if more than one is set the first wins; if none is set, null is
            // returned.
            if (boundEntityDescriptor.DistinctivePointEntityDescriptor != null)
            {
                // The cast requires the Guid to resolve to a DistinctivePoint; any other element
                // type throws InvalidCastException.
                DistinctivePoint distinctivePoint = (DistinctivePoint)modelEntities.GiocondaModel.FindElementByGuid(boundEntityDescriptor.BoundTaxonomyId);
                Point position = new Point(boundEntityDescriptor.DistinctivePointEntityDescriptor.PositionX, boundEntityDescriptor.DistinctivePointEntityDescriptor.PositionY);
                DistinctivePointEntity distinctivePointEntity = new DistinctivePointEntity(distinctivePoint, position, modelEntities.LayersStudy, modelEntities.Treatment);
                
                // The shift is restored only when X is present, matching Convert, which writes X
                // and Y together.
                if (boundEntityDescriptor.DistinctivePointEntityDescriptor.AlternativeAbbreviationPositionShiftX != null)
                {
                    distinctivePointEntity.AlternativeAbbreviationPositionShift = new Point((double)boundEntityDescriptor.DistinctivePointEntityDescriptor.AlternativeAbbreviationPositionShiftX, (double)boundEntityDescriptor.DistinctivePointEntityDescriptor.AlternativeAbbreviationPositionShiftY);
                }
                distinctivePointEntity.ShowAbbreviation = boundEntityDescriptor.DistinctivePointEntityDescriptor.ShowAbbreviation;
                distinctivePointEntity.AlternativeAbbreviationColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.DistinctivePointEntityDescriptor.AlternativeAbbreviationColorRGBA, null, null, null);
                distinctivePointEntity.AlternativeOutlineColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.DistinctivePointEntityDescriptor.AlternativeOutlineColorRGBA, null, null, null);
                distinctivePointEntity.AlternativeFillColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.DistinctivePointEntityDescriptor.AlternativeFillColorRGBA, null, null, null);

                boundEntity = distinctivePointEntity;
            }
            else if (boundEntityDescriptor.GuideLineEntityDescriptor != null)
            {
                Guideline guideline = (Guideline)modelEntities.GiocondaModel.FindElementByGuid(boundEntityDescriptor.BoundTaxonomyId);
                // LayersStudy must be non-null here, since its DistinctivePointLayer is read for
                // the constructor.
                GuidelineEntity guidelineEntity = new GuidelineEntity(guideline, modelEntities.LayersStudy.DistinctivePointLayer, modelEntities.Treatment);
                guidelineEntity.AlternativeThickness = boundEntityDescriptor.GuideLineEntityDescriptor.AlternativeThickness;
                guidelineEntity.AlternativeOutlineColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.GuideLineEntityDescriptor.AlternativeOutlineColorRGBA, null, null, null);

                boundEntity = guidelineEntity;
            }
            else if (boundEntityDescriptor.ContourEntityDescriptor != null)
            {
                Contour contour = (Contour)modelEntities.GiocondaModel.FindElementByGuid(boundEntityDescriptor.BoundTaxonomyId);
                Dictionary<Guid, Point> iddizedPointCollection = new Dictionary<Guid, Point>();
                // Point Guids become the dictionary keys again; a descriptor that lists the same
                // IdPoint twice makes Add throw ArgumentException.
                foreach(PointDescriptor pointDescriptor in boundEntityDescriptor.ContourEntityDescriptor.ListPointDescriptor)
                {
                    iddizedPointCollection.Add(pointDescriptor.IdPoint, new Point(pointDescriptor.PositionX, pointDescriptor.PositionY));
                }

                // When the taxonomy Guid resolves to nothing, a placeholder contour with
                // Guid.Empty and a fixed name is used instead, so a contour not bound to the model
                // can still be loaded.
                if (contour == null)
                {
                    contour = new Contour();
                    contour.Id = Guid.Empty;
                    contour.Name = "Estructura libre";
                }

                ContourEntity contourEntity = new ContourEntity(contour, iddizedPointCollection, modelEntities.Treatment);
                contourEntity.PenStyle = (PenStyle)boundEntityDescriptor.ContourEntityDescriptor.PenStyle;
                contourEntity.AlternativeThickness = boundEntityDescriptor.ContourEntityDescriptor.AlternativeThickness == 0 ? (double?)null : boundEntityDescriptor.ContourEntityDescriptor.AlternativeThickness;
                contourEntity.AlternativeOutlineColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.ContourEntityDescriptor.AlternativeOutlineColorRGBA, null, null, null);

                boundEntity = contourEntity;
            }
            else if (boundEntityDescriptor.StructureEntityDescriptor != null)
            {
                Structure structure = (Structure)modelEntities.GiocondaModel.FindElementByGuid(boundEntityDescriptor.BoundTaxonomyId);
                Dictionary<string, Point> dictionaryControlPoints = new Dictionary<string, Point>();

                // Names become the control-point keys again and the Guids written by Convert are
                // not used; a repeated name makes Add throw ArgumentException.
                foreach (StructureEntitiesPointDescriptor structureEntitiesPointDescriptor in boundEntityDescriptor.StructureEntityDescriptor.ListStructureEntitiesPointDescriptor)
                {
                    dictionaryControlPoints.Add(structureEntitiesPointDescriptor.Name, new Point(structureEntitiesPointDescriptor.Point.PositionX, structureEntitiesPointDescriptor.Point.PositionY));
                }

                // Like guidelines, structures are built against the study's distinctive point
                // layer.
                StructureEntity structureEntity = new StructureEntity(structure, modelEntities.LayersStudy.DistinctivePointLayer, dictionaryControlPoints, modelEntities.Treatment);
                structureEntity.AlternativeOutlineColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.StructureEntityDescriptor.AlternativeOutlineColorRGBA, null, null, null);
                structureEntity.AlternativeFillColor = (Color?)converterColorToColorString.ConvertBack(boundEntityDescriptor.StructureEntityDescriptor.AlternativeFillColorRGBA, null, null, null);
                structureEntity.AlternativeThickness = boundEntityDescriptor.StructureEntityDescriptor.AlternativeThickness;

                boundEntity = structureEntity;
            }

            return boundEntity;
        }
    }
}

/*
 * Keeps a list of model elements and, as each one is added or removed, maintains the two-way
 * dependency links between it and the elements it uses. Add picks a branch by the item's exact
 * runtime type name. It records every referenced element in the item's RequiredElementCollection
 * and adds the item to each referenced element's DependentElementCollection, then appends the item
 * to the list. Remove walks the same references and takes the item out of their dependent sets,
 * then removes it from the list. The links are read from the item's properties at the moment of
 * each call, so an item's references should be in place before it is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wintellect.PowerCollections;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Because the collection is itself a GiocondaModelElement, it also has an Id, a Name and its
    /// own two dependency sets, which Add and Remove never change; they edit only the sets of the
    /// items and of the elements those items refer to.
    /// </summary>
    [Serializable]
    public class GiocondaModelElementCollection<T> : GiocondaModelElement,ICollection<T> where T : GiocondaModelElement
    {
        /// <summary>
        /// Backing store in insertion order; unlike the dependency sets it is a plain list, so the
        /// same item can be stored more than once.
        /// </summary>
        private readonly List<T> _elementList = new List<T>();

        /// <summary>
        /// Read-only access by position; an index outside 0 to Count - 1 throws
        /// ArgumentOutOfRangeException from the list, and with no setter every insertion has to
        /// pass through Add and its linking.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return _elementList[index];
            }
        }
        
        /// <summary>
        /// Links the item to everything it refers to, then appends it. A null item throws
        /// NullReferenceException at GetType before anything changes. Both link sets are
        /// Set&lt;T&gt;, so linking a pair that is already linked does nothing: re-adding an item,
        /// or reaching one element by two routes, still leaves a single entry each way. A type
        /// without a case below is appended with no links at all.
        /// </summary>
        public void Add(T item)
        {
            // The match is on the exact runtime class name, not on inheritance: a subclass of
            // Analysis with another name finds no case and gets no links.
            switch (item.GetType().Name)
            {
                case "Analysis":
                    // The item is cast through object because T is only known to be a
                    // GiocondaModelElement; the matching case name is what selects the concrete
                    // class.
                    Analysis analysis = (Analysis)(object)item;
                    // Missing single references are skipped. Example: for an analysis with type A
                    // and points P1 and P2, the steps below leave RequiredElementCollection = {A,
                    // P1, P2} and add the analysis to the dependent sets of A, P1 and P2.
                    if (analysis.AnalysisType != null)
                    {
                        analysis.RequiredElementCollection.Add(analysis.AnalysisType);
                        analysis.AnalysisType.DependentElementCollection.Add(analysis);
                    }

                    //DistinctivePoints
                    foreach (DistinctivePoint point in analysis.DistinctivePoints)
                    {
                        // Entries inside these lists are not null-checked: a null entry throws
                        // NullReferenceException, keeping the links already made while the
                        // analysis is never appended.
                        analysis.RequiredElementCollection.Add(point);
                        point.DependentElementCollection.Add(analysis);
                    }

                    //Guidelines
                    foreach (Guideline guideLine in analysis.GuideLines)
                    {
                        analysis.RequiredElementCollection.Add(guideLine);
                        guideLine.DependentElementCollection.Add(analysis);
                    }

                    //Structures
                    foreach (Structure structure in analysis.Structures)
                    {
                        analysis.RequiredElementCollection.Add(structure);
                        structure.DependentElementCollection.Add(analysis);
                    }

                    //Contours
                    foreach (Contour contour in analysis.Contours)
                    {
                        analysis.RequiredElementCollection.Add(contour);
                        contour.DependentElementCollection.Add(analysis);
                    }

                    //Calculations
                    foreach (Calculation calculation in analysis.Calculations)
                    {
                        analysis.RequiredElementCollection.Add(calculation);
                        calculation.DependentElementCollection.Add(analysis);
                        // For a measure calculation, its structures also become direct
                        // requirements of the analysis, not only of the calculation; a structure
                        // also in analysis.Structures is already in the set and stays one entry.
                        if (calculation.IsMeasure)
                        {
                            foreach (Structure structure in calculation.StructureList)
                            {
                                analysis.RequiredElementCollection.Add(structure);
                                structure.DependentElementCollection.Add(analysis);
                            }
                        }
                    }
                    
                    //Meusures
                    foreach (MeasureGroup measureGroup in analysis.MeasureGroups)
                    {
                        foreach(MeasureLayoutBase measure in measureGroup.Measures)
                        {
                            // The element linked is the Measure wrapped by each layout entry; the
                            // MeasureLayoutBase object itself is not put in any set.
                            analysis.RequiredElementCollection.Add(measure.Measure);
                            measure.Measure.DependentElementCollection.Add(analysis); 
                        }
                    }
                    break;

                case "AnalysisType":
                    AnalysisType analysisType = (AnalysisType)(object)item;
                    // An analysis type requires its main and secondary images; either one may be
                    // null and is then skipped.
                    if (analysisType.MainImage != null)
                    {
                        analysisType.RequiredElementCollection.Add(analysisType.MainImage);
                        analysisType.MainImage.DependentElementCollection.Add(analysisType);
                    }
                    if (analysisType.SecondaryImage != null)
                    {
                        analysisType.RequiredElementCollection.Add(analysisType.SecondaryImage);
                        analysisType.SecondaryImage.DependentElementCollection.Add(analysisType);
                    }
                    break;

                case "Calculation":
                    Calculation calculation1 = (Calculation)(object)item;
                    // A calculation requires its analysis type and operation when they are set,
                    // then the elements its parameters point to.
                    if (calculation1.AnalysisType != null)
                    {
                        calculation1.RequiredElementCollection.Add(calculation1.AnalysisType);
                        calculation1.AnalysisType.DependentElementCollection.Add(calculation1);
                    }

                    if (calculation1.Operation != null)
                    {
                        calculation1.RequiredElementCollection.Add(calculation1.Operation);
                        calculation1.Operation.DependentElementCollection.Add(calculation1);
                    }

                    foreach (ActualParameter actualParameter in calculation1.ActualParameterCollection)
                    {
                        // Only parameters bound to another element create a link; literal
                        // parameters and unbound ones are skipped. Example: parameters (literal 5,
                        // point P, non-literal with no value) produce exactly one link, to P.
                        if (!actualParameter.IsLiteralValue && (actualParameter.CalculatedValue != null))
                        {
                            calculation1.RequiredElementCollection.Add(actualParameter.CalculatedValue);
                            actualParameter.CalculatedValue.DependentElementCollection.Add(calculation1);
                        }
                    }
                    // StructureList is read only when IsMeasure is true; here its structures
                    // become requirements of the calculation itself, whereas the Analysis case
                    // links them to the analysis.
                    if (calculation1.IsMeasure)
                    {
                        foreach (Structure structure in calculation1.StructureList)
                        {
                            calculation1.RequiredElementCollection.Add(structure);
                            structure.DependentElementCollection.Add(calculation1);
                        }
                    }
                    break;

                case "Contour":
                {
                    Contour contour = (Contour)(object)item;
                    if (contour.AnalysisType != null)
                    {
                        contour.RequiredElementCollection.Add(contour.AnalysisType);
                        contour.AnalysisType.DependentElementCollection.Add(contour);
                    }
                    // Landmark points and calculated points of a contour both become requirements;
                    // an element present in both lists is stored once in each set.
                    foreach (CalculatedElement distinctivePoint in contour.DistinctivePoints)
                    {
                        contour.RequiredElementCollection.Add(distinctivePoint);
                        distinctivePoint.DependentElementCollection.Add(contour);
                    }
                    foreach (CalculatedElement calculatedPoint in contour.CalculatedPoints)
                    {
                        contour.RequiredElementCollection.Add(calculatedPoint);
                        calculatedPoint.DependentElementCollection.Add(contour);
                    }
                    break;
                }

                case "DistinctivePoint":
                    DistinctivePoint distinctivePoint1 = (DistinctivePoint)(object)item;
                    if (distinctivePoint1.AnalysisType != null)
                    {
                        distinctivePoint1.RequiredElementCollection.Add(distinctivePoint1.AnalysisType);
                        distinctivePoint1.AnalysisType.DependentElementCollection.Add(distinctivePoint1);
                    }
                    // A point derived from a calculation depends on it; without a Calculation the
                    // point links only to its analysis type.
                    if (distinctivePoint1.Calculation != null)
                    {
                        distinctivePoint1.RequiredElementCollection.Add(distinctivePoint1.Calculation);
                        distinctivePoint1.Calculation.DependentElementCollection.Add(distinctivePoint1);
                    }
                    break;

                case "Guideline":
                    Guideline guideline = (Guideline)(object)item;
                    if (guideline.AnalysisType != null)
                    {
                        guideline.RequiredElementCollection.Add(guideline.AnalysisType);
                        guideline.AnalysisType.DependentElementCollection.Add(guideline);
                    }

                    // PointA and PointB are struct values and cannot be null, so only
                    // CalculationSource is checked; when both ends share one source the set holds
                    // it once.
                    if (guideline.PointA.CalculationSource != null)
                    {
                        guideline.RequiredElementCollection.Add(guideline.PointA.CalculationSource);
                        guideline.PointA.CalculationSource.DependentElementCollection.Add(guideline);
                    }

                    if (guideline.PointB.CalculationSource != null)
                    {
                        guideline.RequiredElementCollection.Add(guideline.PointB.CalculationSource);
                        guideline.PointB.CalculationSource.DependentElementCollection.Add(guideline);
                    }
                    break;

                case "ImageType":
                {
                    ImageType imageType = (ImageType)(object)item;
                    // An image type's only link is to its own analysis type; the study types that
                    // list it link to it from their own case.
                    if (imageType.AnalysisType != null)
                    {
                        imageType.RequiredElementCollection.Add(imageType.AnalysisType);
                        imageType.AnalysisType.DependentElementCollection.Add(imageType);
                    }
                    break;
                }

                case "ReportAnalysis":
                    ReportAnalysis reportAnalysis = (ReportAnalysis)(object)item;
                    // Report entries link only to the element they report on: the Analysis here,
                    // the StudyType in the next case.
                    if (reportAnalysis.Analysis != null)
                    {
                        reportAnalysis.RequiredElementCollection.Add(reportAnalysis.Analysis);
                        reportAnalysis.Analysis.DependentElementCollection.Add(reportAnalysis);
                    }
                    break;

                case "ReportStudy":
                    ReportStudy reportStudy = (ReportStudy)(object)item;
                    // A ReportStudy depends on its StudyType; the study type links to its own
                    // analyses only when it is itself added.
                    if (reportStudy.StudyType != null)
                    {
                        reportStudy.RequiredElementCollection.Add(reportStudy.StudyType);
                        reportStudy.StudyType.DependentElementCollection.Add(reportStudy);
                    }
                    break;

                case "Structure":
                    Structure structure1 = (Structure)(object)item;
                    if (structure1.AnalysisType != null)
                    {
                        structure1.RequiredElementCollection.Add(structure1.AnalysisType);
                        structure1.AnalysisType.DependentElementCollection.Add(structure1);
                    }
                    // A point that is in both DistinctivePoints and AssociateDistinctivePoints is
                    // linked once.
                    foreach (DistinctivePoint distinctivePoint in structure1.DistinctivePoints)
                    {
                        structure1.RequiredElementCollection.Add(distinctivePoint);
                        distinctivePoint.DependentElementCollection.Add(structure1);
                    }
                    foreach (DistinctivePoint distinctivePoint in structure1.AssociateDistinctivePoints)
                    {
                        structure1.RequiredElementCollection.Add(distinctivePoint);
                        distinctivePoint.DependentElementCollection.Add(structure1);
                    }
                    break;

                case "StudyType":
                    StudyType studyType = (StudyType)(object)item;
                    if (studyType.AnalysisType != null)
                    {
                        studyType.RequiredElementCollection.Add(studyType.AnalysisType);
                        studyType.AnalysisType.DependentElementCollection.Add(studyType);
                    }
                    // Besides its analysis type, a study type requires each of its analyses and
                    // image types.
                    foreach (Analysis analysis1 in studyType.Analyses)
                    {
                        studyType.RequiredElementCollection.Add(analysis1);
                        analysis1.DependentElementCollection.Add(studyType);
                    }
                    foreach (ImageType imageType in studyType.ImageTypes)
                    {
                        studyType.RequiredElementCollection.Add(imageType);
                        imageType.DependentElementCollection.Add(studyType);
                    }
                    break;

                case "SuperImposition":
                    SuperImposition superImposition = (SuperImposition)(object)item;
                    if (superImposition.AnalysisType != null)
                    {
                        superImposition.RequiredElementCollection.Add(superImposition.AnalysisType);
                        superImposition.AnalysisType.DependentElementCollection.Add(superImposition);
                    }
                    // Apart from the analysis-type link, the links belong to each
                    // SuperImpositionArea rather than to the superimposition: the points,
                    // guidelines, structures, measures, contours and calculations of an area list
                    // that area as their dependent. The area's SuperimpositionPoint and
                    // OrientationLine are not walked.
                    foreach (SuperImpositionArea area in superImposition.Areas)
                    {
                        foreach (DistinctivePoint point in area.DistinctivePoints)
                        {
                            area.RequiredElementCollection.Add(point);
                            point.DependentElementCollection.Add(area);
                        }
                        foreach (Guideline guidelines in area.Guidelines)
                        {
                            area.RequiredElementCollection.Add(guidelines);
                            guidelines.DependentElementCollection.Add(area);
                        }
                        foreach (Structure structure in area.Structures)
                        {
                            area.RequiredElementCollection.Add(structure);
                            structure.DependentElementCollection.Add(area);
                        }
                        foreach (MeasureLayoutBase measure in area.Measures)
                        {
                            // As with analyses, the Measure inside each layout entry is what gets
                            // linked.
                            area.RequiredElementCollection.Add(measure.Measure);
                            measure.Measure.DependentElementCollection.Add(area);
                        }
                        foreach (Contour contour in area.Contours)
                        {
                            area.RequiredElementCollection.Add(contour);
                            contour.DependentElementCollection.Add(area);
                        }
                        foreach (Calculation calculation in area.Calculations)
                        {
                            area.RequiredElementCollection.Add(calculation);
                            calculation.DependentElementCollection.Add(area);
                        }
                    }
                    break;

            }
            // Appending comes last, so a throw above leaves the item out of the list; a duplicate
            // item is appended again and counted twice.
            _elementList.Add(item);
        }

        /// <summary>
        /// Empties the list without visiting the items, so every link made by Add stays on the
        /// elements; only Remove unlinks.
        /// </summary>
        public void Clear()
        {
            _elementList.Clear();
        }

        /// <summary>
        /// Linear scan using the default equality of T.
        /// </summary>
        public bool Contains(T item)
        {
            return _elementList.Contains(item);
        }

        /// <summary>
        /// Copies in list order; the list throws for a null array, a negative index or too little
        /// room after arrayIndex.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            _elementList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _elementList.Count; }
        }

        /// <summary>
        /// Always false, matching the open Add, Remove and Clear.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Reverses the dependent side of Add: the item leaves the DependentElementCollection of
        /// each element it refers to, while its own RequiredElementCollection is left as it is. A
        /// null item throws at GetType.
        /// </summary>
        public bool Remove(T item)
        {
            // References are read again now, so they must still be the ones present at Add for
            // each link to be undone; an element that was never linked is simply not found by
            // Set.Remove, which changes nothing.
            switch (item.GetType().Name)
            {
                case "Analysis":
                    Analysis analysis = (Analysis)(object)item;
                    if (analysis.AnalysisType != null)
                    {
                        analysis.AnalysisType.DependentElementCollection.Remove(analysis);
                    }

                    foreach (DistinctivePoint point in analysis.DistinctivePoints)
                    {
                        point.DependentElementCollection.Remove(analysis);
                    }

                    foreach (Guideline guideLine in analysis.GuideLines)
                    {
                        guideLine.DependentElementCollection.Remove(analysis);
                    }

                    foreach (Structure structure in analysis.Structures)
                    {
                        structure.DependentElementCollection.Remove(analysis);
                    }
                    foreach (Contour contour in analysis.Contours)
                    {
                        contour.DependentElementCollection.Remove(analysis);
                    }
                    foreach (Calculation calculation in analysis.Calculations)
                    {
                        calculation.DependentElementCollection.Remove(analysis);
                        if (calculation.IsMeasure)
                        {
                            foreach (Structure structure in calculation.StructureList)
                            {
                                structure.DependentElementCollection.Remove(analysis);
                            }
                        }
                    }
                    foreach (MeasureGroup measureGroup in analysis.MeasureGroups)
                    {
                        foreach (MeasureLayoutBase measure in measureGroup.Measures)
                        {
                            measure.Measure.DependentElementCollection.Remove(analysis);
                        }
                    }
                    break;

                case "AnalysisType":
                    AnalysisType analysisType = (AnalysisType)(object)item;
                    if (analysisType.MainImage != null)
                    {
                        analysisType.MainImage.DependentElementCollection.Remove(analysisType);
                    }
                    if (analysisType.SecondaryImage != null)
                    {
                        analysisType.SecondaryImage.DependentElementCollection.Remove(analysisType);
                    }
                    break;

                case "Calculation":
                    Calculation calculation1 = (Calculation)(object)item;
                    if (calculation1.AnalysisType != null)
                    {
                        calculation1.AnalysisType.DependentElementCollection.Remove(calculation1);
                    }

                    if (calculation1.Operation != null)
                    {
                        calculation1.Operation.DependentElementCollection.Remove(calculation1);
                    }

                    foreach (ActualParameter actualParameter in calculation1.ActualParameterCollection)
                    {
                        // The same literal and unbound filter as in Add chooses which parameter
                        // elements to unlink.
                        if (!actualParameter.IsLiteralValue && (actualParameter.CalculatedValue != null))
                        {
                            actualParameter.CalculatedValue.DependentElementCollection.Remove(calculation1);
                        }
                    }
                    // Structures are unlinked only when IsMeasure is true at removal time, as in
                    // Add.
                    if (calculation1.IsMeasure)
                    {
                        foreach(Structure structure in calculation1.StructureList)
                        {
                            structure.DependentElementCollection.Remove(calculation1);
                        }
                    }
                    break;

                case "Contour":
                {
                    Contour contour = (Contour)(object)item;
                    if (contour.AnalysisType != null)
                    {
                        contour.AnalysisType.DependentElementCollection.Remove(contour);
                    }
                    foreach (DistinctivePoint distinctivePoint in contour.DistinctivePoints)
                    {
                        distinctivePoint.DependentElementCollection.Remove(contour);
                    }
                    foreach (CalculatedElement calculatedPoint in contour.CalculatedPoints)
                    {
                        calculatedPoint.DependentElementCollection.Remove(contour);
                    }
                    break;
                }

                case "DistinctivePoint":
                    DistinctivePoint distinctivePoint1 = (DistinctivePoint)(object)item;
                    // The order differs from Add but has no effect, since each step touches a
                    // different element's set.
                    if (distinctivePoint1.Calculation != null)
                    {
                        distinctivePoint1.Calculation.DependentElementCollection.Remove(distinctivePoint1);
                    }
                    if (distinctivePoint1.AnalysisType != null)
                    {
                        distinctivePoint1.AnalysisType.DependentElementCollection.Remove(distinctivePoint1);
                    }
                    break;

                case "Guideline":
                    Guideline guideline = (Guideline)(object)item;
                    if (guideline.AnalysisType != null)
                    {
                        guideline.AnalysisType.DependentElementCollection.Remove(guideline);
                    }

                    // Each guideline end is unlinked from its CalculationSource only if one is
                    // set, mirroring Add.
                    if (guideline.PointA.CalculationSource != null)
                    {
                        guideline.PointA.CalculationSource.DependentElementCollection.Remove(guideline);
                    }

                    if (guideline.PointB.CalculationSource != null)
                    {
                        guideline.PointB.CalculationSource.DependentElementCollection.Remove(guideline);
                    }
                    break;

                case "ImageType":
                {
                    ImageType imageType = (ImageType)(object)item;
                    if (imageType.AnalysisType != null)
                    {
                        imageType.AnalysisType.DependentElementCollection.Remove(imageType);
                    }
                    break;
                }

                case "Structure":
                {
                    Structure structure = (Structure)(object)item;
                    if (structure.AnalysisType != null)
                    {
                        structure.AnalysisType.DependentElementCollection.Remove(structure);
                    }
                    foreach (DistinctivePoint distinctivePoint in structure.DistinctivePoints)
                    {
                        distinctivePoint.DependentElementCollection.Remove(structure);
                    }
                    foreach (DistinctivePoint distinctivePoint in structure.AssociateDistinctivePoints)
                    {
                        distinctivePoint.DependentElementCollection.Remove(structure);
                    }
                    break;
                }

                case "StudyType":
                    StudyType studyType = (StudyType)(object)item;
                    if (studyType.AnalysisType != null)
                    {
                        studyType.AnalysisType.DependentElementCollection.Remove(studyType);
                    }
                    // Each analysis and image type listed on the study type drops the study type
                    // from its dependents.
                    foreach (Analysis analysis1 in studyType.Analyses)
                    {
                        analysis1.DependentElementCollection.Remove(studyType);
                    }
                    foreach (ImageType imageType in studyType.ImageTypes)
                    {
                        imageType.DependentElementCollection.Remove(studyType);
                    }
                    break;


                case "ReportAnalysis":
                    ReportAnalysis reportAnalysis = (ReportAnalysis)(object)item;
                    if (reportAnalysis.Analysis != null)
                    {
                        reportAnalysis.Analysis.DependentElementCollection.Remove(reportAnalysis);
                    }
                    break;

                case "ReportStudy":
                    ReportStudy reportStudy = (ReportStudy)(object)item;
                    if (reportStudy.StudyType != null)
                    {
                        reportStudy.StudyType.DependentElementCollection.Remove(reportStudy);
                    }
                    break;

                case "SuperImposition":
                    SuperImposition superImposition = (SuperImposition)(object)item;
                    if (superImposition.AnalysisType != null)
                    {
                        superImposition.AnalysisType.DependentElementCollection.Remove(superImposition);
                    }
                    // Each area is taken out of its parts' dependent sets, matching the per-area
                    // links made by Add.
                    foreach (SuperImpositionArea area in superImposition.Areas)
                    {
                        foreach (DistinctivePoint point in area.DistinctivePoints)
                        {
                            point.DependentElementCollection.Remove(area);
                        }
                        foreach (Guideline guidelines in area.Guidelines)
                        {
                            guidelines.DependentElementCollection.Remove(area);
                        }
                        foreach (Structure structure in area.Structures)
                        {
                            structure.DependentElementCollection.Remove(area);
                        }
                        foreach (Contour contour in area.Contours)
                        {
                            contour.DependentElementCollection.Remove(area);
                        }
                        foreach (Calculation calculation in area.Calculations)
                        {
                            calculation.DependentElementCollection.Remove(area);
                        }
                        foreach(MeasureLayoutBase measure in area.Measures)
                        {
                            measure.Measure.DependentElementCollection.Remove(area);
                        }
                    }
                    break;
            }
            // The unlinking above runs even when the item is not stored; the result only reports
            // the list removal, which drops just the first occurrence of an item added twice.
            return _elementList.Remove(item);
        }

        /// <summary>
        /// Hands out the list's own enumerator, so calling Add or Remove during a foreach makes the
        /// next step throw InvalidOperationException.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _elementList.GetEnumerator();
        }

        /// <summary>
        /// Non-generic form required by IEnumerable; it returns the same enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

// Tests of the taxonomy (Models.Taxonomy): the model of analyses, points, calculations and their norms,
// with the two-way dependency links that its collections keep. Saving the model (BinaryFormatter)
// reflects on members typed with WPF colours and brushes, so it cannot run under Mono.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Gioconda.Tests
{
    /// <summary>
    /// Each test builds its own elements and links them through the model's collections, so the
    /// tests share no state.
    /// </summary>
    public class TaxonomyTests
    {
        /// <summary>
        /// A fresh Guid per element keeps FindElementByGuid lookups apart, and the name gives the
        /// assertions a stable order to compare by.
        /// </summary>
        static T Named<T>(string name) where T : GiocondaModelElement, new()
        {
            return new T { Id = Guid.NewGuid(), Name = name };
        }

        [Fact]
        public void AddingLinksEachReferenceOnceAndRemovingUnlinksDependents()
        {
            var type = Named<AnalysisType>("Lateral");
            var point = Named<DistinctivePoint>("Sella");
            var structure = Named<Structure>("Mandibula");
            var calculation = Named<Calculation>("SNA");
            calculation.IsMeasure = true;
            calculation.StructureList.Add(structure);
            var analysis = Named<Analysis>("Ricketts");
            analysis.AnalysisType = type;
            analysis.DistinctivePoints.Add(point);
            analysis.Structures.Add(structure);
            analysis.Calculations.Add(calculation);

            var model = new GiocondaModel();
            var analyses = model.Analyses;
            analyses.Add(analysis);
            // The same analysis is added twice on purpose: the list keeps both entries, as the
            // Count of 2 below shows, while the dependency links must still be recorded once.
            analyses.Add(analysis);
            Assert.Same(analysis, model.FindElementByGuid(analysis.Id));

            // The structure is reached both directly and through the measure, and stays one link.
            Assert.Equal(new GiocondaModelElement[] { type, point, structure, calculation }.OrderBy(e => e.Name),
                analysis.RequiredElementCollection.OrderBy(e => e.Name));
            // One dependent even though the structure is reached twice (directly and through the
            // measure) and the analysis was added twice.
            Assert.Single(structure.DependentElementCollection);
            Assert.Equal(2, analyses.Count);

            // After one Remove, every required element has lost the analysis as a dependent, but
            // the analysis's own RequiredElementCollection still lists all 4, so unlinking clears
            // only the dependents' side.
            analyses.Remove(analysis);
            Assert.Empty(type.DependentElementCollection);
            Assert.Empty(point.DependentElementCollection);
            Assert.Empty(structure.DependentElementCollection);
            Assert.Empty(calculation.DependentElementCollection);
            Assert.Equal(4, analysis.RequiredElementCollection.Count());
        }

        [Fact]
        public void LookingUpAGuidTheModelLacksGivesNull()
        {
            var model = new GiocondaModel();
            model.Analyses.Add(Named<Analysis>("Ricketts"));

            // A free contour of a saved case names no model element and is loaded as a placeholder.
            Assert.Null(model.FindElementByGuid(Guid.NewGuid()));
        }

        [Fact]
        public void CalculatedPointDependsOnItsCalculationAndContourOnItsPoints()
        {
            var calculation = Named<Calculation>("Bisectriz");
            var point = Named<DistinctivePoint>("Gnathion");
            point.Calculation = calculation;
            var contour = Named<Contour>("Perfil");
            contour.DistinctivePoints.Add(point);

            // The collections are built and dropped at once: adding an element to a
            // GiocondaModelElementCollection is enough to record its links, with no GiocondaModel
            // involved.
            new GiocondaModelElementCollection<DistinctivePoint> { point };
            new GiocondaModelElementCollection<Contour> { contour };

            Assert.Contains(point, calculation.DependentElementCollection);
            Assert.Contains(contour, point.DependentElementCollection);
            // The contour requires only its point, not the point's calculation, so requirements
            // are not followed through.
            Assert.Equal(new GiocondaModelElement[] { point }, contour.RequiredElementCollection);
        }

        /// <summary>
        /// Five norms: one female range, and four male keys, where "mal" is not in the "low#high"
        /// form the other three use.
        /// </summary>
        static Calculation MeasureWithNorms()
        {
            var calculation = Named<Calculation>("SNB");
            calculation.IsMeasure = true;
            var norms = calculation.MeasureStandardData;
            norms.Add(new StandardKey { Sex = Sex.Female, Race = Race.Blanca, AgeRange = "6#9" }, new StandardData { Normal = 78, Deviation = 2 });
            norms.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "mal" }, new StandardData { Normal = 0, Deviation = 0 });
            norms.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "6#9" }, new StandardData { Normal = 79, Deviation = 2 });
            norms.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "9#12" }, new StandardData { Normal = 80, Deviation = 3 });
            norms.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "12#15" }, new StandardData { Normal = 81, Deviation = 3 });
            return calculation;
        }

        [Fact]
        public void NormKeyTakesTheAgeRangeOfThePatientsSex()
        {
            var calculation = MeasureWithNorms();
            var birth = new DateTime(2000, 1, 1);

            // 9 years (3287 days / 365 = 9.005): the lower bound is inclusive, the upper exclusive.
            var key = calculation.GetKey(Sex.Male, Race.Blanca, birth, birth.AddDays(3287));
            Assert.Equal("9#12", key.AgeRange);
            Assert.Equal(80, calculation.MeasureStandardData[key].Normal);

            // 8 * 365 days is 8 years, inside "6#9": the female key is chosen even though a male
            // "6#9" norm exists, giving Normal 78, not 79.
            key = calculation.GetKey(Sex.Female, Race.Blanca, birth, birth.AddDays(8 * 365));
            Assert.Equal(78, calculation.MeasureStandardData[key].Normal);
            // For these five norms, GetRangeNumber() is expected to return 4.
            Assert.Equal(3, calculation.GetRangeNumber() - 1);
        }

        [Fact]
        public void NextNormIsTheFollowingAgeRangeAndStaysAtTheLast()
        {
            var calculation = MeasureWithNorms();
            // "mal" is dropped first, so only well-formed male ranges remain for StandardDataNext
            // to step through.
            calculation.MeasureStandardData.Remove(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "mal" });

            // The range after "6#9" is "9#12", whose Normal is 80.
            var next = calculation.StandardDataNext(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "6#9" });
            Assert.Equal(80, next.Normal);
            // "12#15" is the last male range, so StandardDataNext returns that range's own norm
            // (81) rather than failing.
            var last = calculation.StandardDataNext(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "12#15" });
            Assert.Equal(81, last.Normal);
        }

        [Fact]
        public void DottedAgeRangesAreReadAlikeOnACommaDecimalMachine()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // es-ES uses a comma as the decimal separator, so reading "7.5" with the current
            // culture would misread these bounds.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
            try
            {
                var calculation = Named<Calculation>("SNB");
                calculation.IsMeasure = true;
                calculation.MeasureStandardData.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "6#7.5" }, new StandardData { Normal = 79, Deviation = 2 });
                calculation.MeasureStandardData.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "7.5#9" }, new StandardData { Normal = 80, Deviation = 2 });
                calculation.MeasureStandardData.Add(new StandardKey { Sex = Sex.Male, Race = Race.Blanca, AgeRange = "9#12" }, new StandardData { Normal = 81, Deviation = 3 });
                var birth = new DateTime(2000, 1, 1);

                // 8 years falls in [7.5, 9), which only holds if "7.5" is read as seven and a
                // half.
                var key = calculation.GetKey(Sex.Male, Race.Blanca, birth, birth.AddDays(8 * 365));
                Assert.Equal("7.5#9", key.AgeRange);
                // The range after "7.5#9" is "9#12", with Normal 81.
                Assert.Equal(81, calculation.StandardDataNext(key).Normal);
            }
            finally
            {
                // Restoring the culture keeps this test's es-ES setting from affecting the tests
                // that run after it on the same thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

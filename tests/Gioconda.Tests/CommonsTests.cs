// Tests of Commons: measurement scripts run by the ScriptCommons interpreter, the
// Undoer that the editing screens record their actions in, and the log's verbosity rules.
// (Mono's Vector.AngleBetween is unsigned, so the signed angle measures are not tested here.)
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using PuntoBoo = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo;
using Recta = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.Recta;

namespace Gioconda.Tests
{
    public class CommonsTests
    {
        /// <summary>
        /// Run hands the variables and the script to Scripts.Execute and returns the dictionary the
        /// interpreter gives back. The success flag comes out through ok, so each test can check
        /// both the outcome and the values the script left behind.
        /// </summary>
        static Dictionary<string, object> Run(string script, Dictionary<string, object> variables, out bool ok)
        {
            Dictionary<string, object> result;
            ok = Scripts.Execute(variables, script, out result);
            return result;
        }

        [Fact]
        public void DistanceScriptDrawsItsLineAndMeasures()
        {
            // The script of the point-to-point distance operation, with its two point parameters.
            var vars = new Dictionary<string, object> { { "P1", new PuntoBoo(1, 1) }, { "P2", new PuntoBoo(4, 5) } };
            // P1 (1,1) and P2 (4,5) differ by 3 and 4, so the distance is sqrt(9+16)=5. The bare
            // last line's value is read back as ResultDouble. The assigned line keeps its own name
            // and holds a Recta ending at P2, hence X 4.
            var result = Run("DrawResultLine1=Recta(P1,P2)\nDistanciaPaP(P1,P2)", vars, out bool ok);

            Assert.True(ok);
            Assert.Equal(5.0, (double)result["ResultDouble"], 9);
            var line = (Recta)result["DrawResultLine1"];
            Assert.Equal(4.0, line.Punto2.PuntoX);
        }

        [Fact]
        public void ArithmeticFollowsPrecedenceAndSigns()
        {
            // Trace: 3*4=12 and 8/-2=-4, so A = 2+12-(-4) = 18. B applies the sign to A before
            // multiplying: -18*2 = -36. Integer literals come back as double.
            var result = Run("A = 2 + 3 * 4 - 8 / - 2\nB = -A * 2", new Dictionary<string, object>(), out bool ok);

            Assert.True(ok);
            Assert.Equal(18.0, (double)result["A"]);
            Assert.Equal(-36.0, (double)result["B"]);
        }

        [Fact]
        public void SameRankOperatorsGoLeftToRightAndTakeASignedOperand()
        {
            // Equal ranks group from the left: (5-2)+1=4 rather than 2, and (8/2)*4=16 rather than
            // 1. A sign right after + gives 3+(-2)=1.
            var result = Run("A = 5 - 2 + 1\nB = 8 / 2 * 4\nC = 3 + - 2", new Dictionary<string, object>(), out bool ok);

            Assert.True(ok);
            Assert.Equal(4.0, (double)result["A"]);
            Assert.Equal(16.0, (double)result["B"]);
            Assert.Equal(1.0, (double)result["C"]);
        }

        [Fact]
        public void SignedDistanceToALineTakesItsSideFromTheReference()
        {
            // The point-to-line distance operation's script: the side of the line sets the sign.
            const string script = "DrawResultLine1=Recta(P1,Interseccion(R1,RectaPerpP(P1,R1)))\nSigno*DistanciaPaR(P1,R1,Referencia)";
            // The script draws a line from P1 to the foot of its perpendicular on R1, found by
            // intersecting R1 with RectaPerpP through P1. It then multiplies the reference-signed
            // distance by Signo.
            var vertical = new Recta(new PuntoBoo(0, 0), new PuntoBoo(0, 10));
            var horizontal = new Recta(new PuntoBoo(0, 0), new PuntoBoo(10, 0));

            // Referencia 1: left of the line (smaller X) is negative.
            var vars = new Dictionary<string, object> { { "P1", new PuntoBoo(-3, 5) }, { "R1", vertical }, { "Referencia", 1.0 }, { "Signo", 1.0 } };
            // P1 (-3,5) lies 3 units left of the vertical line x=0. With Referencia 1 that side is
            // negative, giving -3. With Signo -1 and the same variables, the next run flips the
            // result to 3.
            Assert.Equal(-3.0, (double)Run(script, vars, out bool ok)["ResultDouble"], 9);
            vars["Signo"] = -1.0;
            Assert.Equal(3.0, (double)Run(script, vars, out ok)["ResultDouble"], 9);

            // Referencia -1: below the line on screen (larger Y) is negative.
            vars = new Dictionary<string, object> { { "P1", new PuntoBoo(4, 2) }, { "R1", horizontal }, { "Referencia", -1.0 }, { "Signo", 1.0 } };
            // P1 (4,2) is 2 units from the horizontal line y=0 on the larger-Y side. With
            // Referencia -1 that side is negative, giving -2. The perpendicular meets the line at
            // (4,0), which is the drawn line's second point.
            var result = Run(script, vars, out ok);
            Assert.True(ok);
            Assert.Equal(-2.0, (double)result["ResultDouble"], 9);
            Assert.Equal(new PuntoBoo(4, 0), ((Recta)result["DrawResultLine1"]).Punto2);
        }

        [Fact]
        public void ScriptErrorStopsTheRunAndReportsFailure()
        {
            // The second line never closes its parenthesis; the third is not reached.
            var vars = new Dictionary<string, object> { { "P1", new PuntoBoo(0, 0) }, { "P2", new PuntoBoo(3, 4) } };
            // The unclosed parenthesis makes Execute return false. A, assigned before the faulty
            // line, is still in the returned dictionary, while C after it never appears. So lines
            // run in order and stop at the first error.
            var result = Run("A = 1\nB = DistanciaPaP(P1,P2\nC = 2", vars, out bool ok);

            Assert.False(ok);
            Assert.Equal(1.0, (double)result["A"]);
            Assert.False(result.ContainsKey("C"));
        }

        [Fact]
        public void StatisticOfMeasuresAppliesSignRoundingAndLimits()
        {
            // The statistic operation's script, expanded for two measures as the case expands M#, S#...
            var vars = new Dictionary<string, object>
            {
                { "Tipo", StadisticType.Suma }, { "SelectedValue", MeasureValueType.Value },
                { "M1", new CustomMeasureHelper { Value = 2.26 } }, { "M2", new CustomMeasureHelper { Value = 7.38 } },
                { "S1", 1.0 }, { "S2", -1.0 }, { "VMax1", null }, { "VMax2", null }, { "VMin1", null }, { "VMin2", -5.0 },
                { "NumDec1", 0.0 }, { "NumDec2", 1.0 }, { "RoundType1", RoundType.Truncate }, { "RoundType2", RoundType.Round }
            };
            // Arguments are grouped by kind, each group in measure order: measures, signs, maxima,
            // minima, decimals, then rounding types. The null limits leave their value unbounded.
            // Suma then adds the two adjusted values: 2 + (-5) = -3.
            var result = Run("Estadistico(Tipo, SelectedValue, M1, M2, S1, S2, VMax1, VMax2, VMin1, VMin2, NumDec1, NumDec2, RoundType1, RoundType2)", vars, out bool ok);

            Assert.True(ok);
            // 2.26 truncated to 2; -7.38 rounded to -7.4 and raised to the minimum -5.
            Assert.Equal(-3.0, (double)result["ResultDouble"], 9);
        }

        // Log itself reads its verbosity and folder from the running WPF application; this log
        // answers them from the test, writing under the temporary folder.
        class TestLog : GenericLog<TestLog>
        {
            /// <summary>
            /// File is static so the test can create its folder and delete any old log before
            /// writing. PathLog hands the base class the same path.
            /// </summary>
            public static string File = Path.Combine(Path.GetTempPath(), "gioconda-test-log", "log.txt");
            /// <summary>
            /// With this Default verbosity the test expects the positive codes 101 and 1002 to be
            /// left out and the negative codes -2 and -1001 to be written. The -2 entry appears
            /// tagged [Warning].
            /// </summary>
            protected override Constants.VerboseModes VerboseMode { get { return Constants.VerboseModes.Default; } }
            protected override Constants.EntryType DefaultEntryType { get { return Constants.EntryType.WarningException; } }
            protected override bool ErrorMail_IsSended { get { return false; } }
            protected override string ErrorMail_emailTo { get { return null; } }
            protected override string ErrorMail_subjectMail { get { return null; } }
            protected override string ErrorMail_emailFrom { get { return null; } }
            protected override string ErrorMail_userEmail { get { return null; } }
            protected override string ErrorMail_userPwd { get { return null; } }
            protected override int ErrorMail_port { get { return 0; } }
            protected override bool ErrorMail_enableSsl { get { return false; } }
            protected override string ErrorMail_host { get { return null; } }
            protected override string PathLog { get { return File; } }
        }

        [Fact]
        public void LogWritesOnlyWhatItsVerbosityAdmits()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TestLog.File));
            // Deleting first leaves only this run's entries in the file. Otherwise text from an
            // earlier run could remain and affect the Contains checks.
            System.IO.File.Delete(TestLog.File);

            TestLog.AddEntry("inicio", 101);
            TestLog.AddEntry("punto nulo", -2);
            // The exception entry is expected to keep both its caption and the exception's own
            // message "roto".
            TestLog.AddException(new InvalidOperationException("roto"), -1001, "Error al generar archivo GIO");
            TestLog.AddEntry("detalle", 1002);

            string text = System.IO.File.ReadAllText(TestLog.File);
            Assert.DoesNotContain("inicio", text);
            Assert.DoesNotContain("detalle", text);
            Assert.Contains("[Warning] -2 punto nulo", text);
            Assert.Contains("Error al generar archivo GIO", text);
            Assert.Contains("roto", text);
        }

        /// <summary>
        /// Doer adds the int parameter to Value and Undoer subtracts it. Value is therefore the sum
        /// of the actions currently done, and each assertion reads the undo state as a number.
        /// </summary>
        class Counter : IAction
        {
            public int Value;
            public string Name { get { return "Contar"; } }
            public Doer Doer { get { return p => { Value += (int)p; return p; }; } }
            public Doer Undoer { get { return p => { Value -= (int)p; return p; }; } }
            public Type ParameterType { get { return typeof(int); } }
        }

        [Fact]
        public void UndoAndRedoReplayRecordedActions()
        {
            var counter = new Counter();
            var undoer = new Undoer();
            // Passing false as Do's second argument makes Do run the action at once. The last test
            // shows that true records an action without running it.
            undoer.Do(new ConcreteAction(counter, 5, false), false);
            undoer.Do(new ConcreteAction(counter, 2, false), false);
            Assert.Equal(7, counter.Value);

            undoer.Undo();
            Assert.Equal(5, counter.Value);
            Assert.True(undoer.CanRedo());

            undoer.Redo();
            Assert.Equal(7, counter.Value);

            // Undo(2) steps back both remaining actions: 7-2-5=0. With nothing left to undo,
            // CanUndo is false.
            undoer.Undo(2);
            Assert.Equal(0, counter.Value);
            Assert.False(undoer.CanUndo());

            // A new action drops what could be redone.
            undoer.Do(new ConcreteAction(counter, 1, false), false);
            Assert.False(undoer.CanRedo());
            Assert.Equal(1, counter.Value);
        }

        [Fact]
        public void AutoRaisedActionIsUndoneAndRedoneWithTheActionAfterIt()
        {
            // As when the editor clears the selection (auto-raised) before the user inserts a point.
            var counter = new Counter();
            var undoer = new Undoer();
            undoer.Do(new ConcreteAction(counter, 100, false), false);
            // The true third argument marks the 10 as auto-raised. Undoing the 1 also undoes the
            // 10 recorded before it: 111-1-10=100. Redo replays both: 100+10+1=111. The 100, not
            // auto-raised, is never touched.
            undoer.Do(new ConcreteAction(counter, 10, true), false);
            undoer.Do(new ConcreteAction(counter, 1, false), false);

            undoer.Undo();
            Assert.Equal(100, counter.Value);

            undoer.Redo();
            Assert.Equal(111, counter.Value);
        }

        [Fact]
        public void ReversedActionUndoesOnDoAndAlreadyDoneIsNotRepeated()
        {
            var counter = new Counter();
            var undoer = new Undoer();
            // The fourth argument true makes the action reversed: Do runs its Undoer, so Value
            // becomes 0-3=-3.
            undoer.Do(new ConcreteAction(counter, 3, false, true), false);
            Assert.Equal(-3, counter.Value);
            // Do's second argument true records the 4 as already done, so its Doer is not run and
            // Value stays -3.
            undoer.Do(new ConcreteAction(counter, 4, false), true);
            Assert.Equal(-3, counter.Value);

            // Undo(2) first undoes the 4 through its Undoer (-3-4=-7). It then undoes the reversed
            // 3 through its Doer (-7+3=-4).
            undoer.Undo(2);
            Assert.Equal(-4, counter.Value);
        }
    }
}

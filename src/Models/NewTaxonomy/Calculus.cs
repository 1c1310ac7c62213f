/*
 * Binds an operation to a list of parameters and forwards the operation's change events as its
 * own. From the operation's base guide lines it builds a cached set of guide lines, working out
 * each endpoint from the parameters. An endpoint can be a point parameter itself, an auxiliary
 * point computed by a sub-calculus fed from the same parameters, or, for the second endpoint, the
 * far end of a referenced guide line. Both the guide lines and the names are kept in step through
 * one-way WPF bindings. Dependency walks go through the parameters and prefer the registered
 * Measure that owns a nested calculus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Calculus : GiocondaElement
    {
        protected static BitmapSource _icon;
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private List<NewGuideLine> _guideLines;
        private Operation _operation;

        /// <summary>
        /// Passes a null owner projection to the base.
        /// </summary>
        public Calculus() : this(null)
        {
        }
        public Calculus(Guid? ownerProjection) : base(ownerProjection)
        {
        }
        public Operation Operation
        {
            get { return _operation; }
            set
            {
                // The handler is removed from the previous operation so that it no longer raises
                // change events for this calculus after being replaced.
                if (_operation != null)
                {
                    _operation.HasChanged -= _operation_HasChanged;
                }
                _operation = value;
                if (_operation != null)
                {
                    _operation.HasChanged += _operation_HasChanged;
                }
                OnHasChangedHandlerEvent(this);
            }
        }
        /// <summary>
        /// Tells the designer serializer to write the list's contents, since the property has no
        /// setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<Parameter> Parameters
        {
            get { return _parameters; }
        }
        /// <summary>
        /// The list is built on the first successful read and kept afterwards, so later changes to
        /// Operation or Parameters do not rebuild it. The getter returns null while Operation is
        /// null.
        /// </summary>
        public NewGuideLine[] GuideLines
        {
            get
            {
                if (Operation != null)
                {
                    if (_guideLines == null)
                    {
                        _guideLines = new List<NewGuideLine>();
                        try
                        {
                            // No more guide lines are built than there are parameters. With 3 base
                            // guide lines and 2 parameters, only the first 2 are processed.
                            foreach (var baseGuideLine in Operation.BaseGuideLines.Take(Parameters.Count))
                            {
                                var guideLine = new NewGuideLine(GuidProjection);
                                // Each guide line's Name is bound one-way to this calculus's Name,
                                // so renaming the calculus renames its guide lines.
                                var binding = new Binding();
                                binding.Path = new PropertyPath(NameProperty);
                                binding.Source = this;
                                binding.Mode = BindingMode.OneWay;
                                BindingOperations.SetBinding(guideLine, NameProperty, binding);
                                // A point endpoint is the element of the parameter whose
                                // ParameterBase equals the base guide line's reference. First
                                // throws if there is none, and the catch below handles that.
                                if (baseGuideLine.ParameterTypeA == ParameterType.Point)
                                {
                                    guideLine.PointA =
                                        (BasePoint) (Parameters.First(e => e.ParameterBase.Equals(
                                            baseGuideLine.PararmeterPointA)) as CalculatedParameter).
                                            GiocondaElement;
                                }
                                else
                                    if (baseGuideLine.ParameterTypeA == ParameterType.Calculated)
                                    {
                                        // A nested operation becomes a new Calculus. Each of its
                                        // parameters takes the element of the outer parameter with
                                        // the same NameForScript, so the two must use matching
                                        // script names.
                                        var operation = (Operation) baseGuideLine.PararmeterPointA;
                                        var subCalculus = new Calculus {Operation = operation};
                                        foreach (var paramBase in operation.Parameters)
                                        {
                                            var subParam = new CalculatedParameter
                                                               {
                                                                   ParameterBase = paramBase,
                                                                   GiocondaElement =
                                                                       (Parameters.First(
                                                                           e =>
                                                                           e.ParameterBase.NameForScript ==
                                                                           paramBase.NameForScript) as
                                                                        CalculatedParameter).GiocondaElement
                                                               };
                                            subCalculus.Parameters.Add(subParam);
                                        }
                                        // The endpoint is an auxiliary point whose position comes
                                        // from the sub-calculus.
                                        guideLine.PointA = new AuxCalculatedPoint
                                                               {
                                                                   Calculus = subCalculus
                                                               };
                                    }
                                if (baseGuideLine.ParameterTypeB == ParameterType.Point)
                                //Si el punto B es un punto.
                                {
                                    // Endpoint B is resolved the same way as A, with one extra
                                    // case where B refers to a line.
                                    guideLine.PointB =
                                        (BasePoint) (Parameters.First(e => e.ParameterBase.Equals(
                                            baseGuideLine.PararmeterPointB)) as CalculatedParameter).
                                            GiocondaElement;
                                }
                                else
                                    if (baseGuideLine.ParameterTypeB == ParameterType.Calculated)
                                    //Si el punto B es una operacion.
                                    {
                                        var operation = (Operation) baseGuideLine.PararmeterPointB;
                                        var subCalculus = new Calculus {Operation = operation};
                                        foreach (var paramBase in operation.Parameters)
                                        {
                                            var subParam = new CalculatedParameter
                                                               {
                                                                   ParameterBase = paramBase,
                                                                   GiocondaElement =
                                                                       (Parameters.First(
                                                                           e =>
                                                                           e.ParameterBase.NameForScript ==
                                                                           paramBase.NameForScript) as
                                                                        CalculatedParameter).GiocondaElement
                                                               };
                                            subCalculus.Parameters.Add(subParam);
                                        }
                                        guideLine.PointB = new AuxCalculatedPoint
                                                               {
                                                                   Calculus = subCalculus
                                                               };
                                    }
                                    else if (baseGuideLine.ParameterTypeB == ParameterType.Line)
                                    {
                                        var guide =
                                            (NewGuideLine) (Parameters.First(e => e.ParameterBase.Equals(
                                                baseGuideLine.PararmeterPointB)) as CalculatedParameter).
                                                GiocondaElement;
                                        // The points are compared by reference. For
                                        // example, if the referenced line runs P1 to P2 and PointA
                                        // is already P1, PointB becomes P2; otherwise PointB
                                        // becomes P1.
                                        guideLine.PointB = guide.PointA != guideLine.PointA
                                                               ? guide.PointA
                                                               : guide.PointB;
                                    }
                                _guideLines.Add(guideLine);
                            }
                        }
                        catch
                        {
                            // Any failure, such as a missing parameter, a failed cast or a null
                            // element, throws away the partial list and returns null, so the next
                            // read tries the build again.
                            _guideLines = null;
                            return null;
                        }
                    }
                    // Each read returns a new array, but the guide line objects in it are the same
                    // cached instances.
                    return _guideLines.ToArray();
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Assignments are ignored. The value read is whatever the base holds, such as the name
        /// bound from an owning Measure.
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set { }
        }
        public int Standard { get; set; }
        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoCalculo.png ", UriKind.RelativeOrAbsolute))); }
        }

        /// <summary>
        /// Re-raises the operation's change as a change of this calculus.
        /// </summary>
        void _operation_HasChanged(object sender)
        {
            OnHasChangedHandlerEvent(this);
        }
        /// <summary>
        /// elementosExaminados records every visited element, so a cycle or a shared parameter is
        /// walked only once. Only elements of type T are collected into elementosTExaminados.
        /// </summary>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }
                foreach (CalculatedParameter parameter in Parameters.OfType<CalculatedParameter>())
                {
                    if (parameter.GiocondaElement != null)
                    {
                        GiocondaElement element = parameter.GiocondaElement;
                        // For a nested calculus, the walk goes through the Measure in AllMeasures
                        // whose Calculus is that same instance, so the measure itself is recorded.
                        // The calculus is used only when no such measure is registered.
                        if (parameter.GiocondaElement is Calculus)
                        {
                            element =
                                Measure.AllMeasures.FirstOrDefault(
                                    e => e.Calculus == parameter.GiocondaElement);
                            if (element == null)
                                element = parameter.GiocondaElement;
                        }
                        element.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                    }
                }
            }
        }
    }
}

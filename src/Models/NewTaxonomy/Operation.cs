/*
 * Provides the built-in catalogue of measurement operations, one shared Operation instance per
 * kind, each holding a script, an ordered list of typed parameters and optional guide lines. Every
 * static getter resolves its instance in three steps: it returns the cached static field if set,
 * otherwise it searches the current NewGiocondaModel for an Operation whose Name equals the
 * matching constant, and only if none is found it builds a new one and caches it. The Name
 * constants are the shared key. They drive the model lookup, the SampleImage switch and
 * GetOperationByName, so an operation is only recognised everywhere if its Name matches one of
 * them exactly. IsComplex and BaseGuideLines both call these getters, so reading them can trigger
 * model lookups or construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;
using Microsoft.Win32;


namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    /// <summary>
    /// Each instance describes one kind of operation rather than a result. The private constructor
    /// means this class's static getters build the only instances created here, so each kind
    /// normally resolves to one object per process.
    /// </summary>
    public class Operation : GiocondaElement
    {
        #region OPERACION ESTANDAR \ BASICAS

        /// <summary>
        /// Each operation is a pair of fields: a static cache holding the resolved instance, and a
        /// const string used both as its Name and as the search key. The cache stays null until the
        /// getter first runs.
        /// </summary>
        private static Operation _sumaMedidas;
        /// <summary>
        /// Changing any of these strings changes the key used to match operations already stored in
        /// the model. An element saved under the old text would no longer be found, and the getter
        /// would build a fresh one instead. The same strings are also used as switch labels in
        /// SampleImage and GetOperationByName, which is why they must stay const.
        /// </summary>
        public const string SumaMedidasNameString = "Suma de medidas";

        private static Operation _sumaAngulos;
        public const string SumaAngulosNameString = "Suma de ángulos";

        private static Operation _sumaDistancias;
        public const string SumaDistanciasNameString = "Suma de distancias";

        private static Operation _proporcionMedidas;
        public const string ProporcionMedidasNameString = "Proporción (%) de medidas";

        private static Operation _divisionMedidas;
        public const string DivisionMedidasNameString = "División de medidas";

        private static Operation _proporcionDistancias;
        public const string ProporcionDistanciasNameString = "Proporción (%) de distancias";

        private static Operation _proporcionAngulos;
        public const string ProporcionAngulosNameString = "Proporción (%) de ángulos";

        /// <summary>
        /// Cache and key for the plain two-point distance. The getter fills the cache, and the key
        /// also selects the distancia-p-a-p sample image.
        /// </summary>
        private static Operation _distanciaPuntoAPunto;
        public const string DistanciaPuntoAPuntoNameString = "Distancia P a P";

        /// <summary>
        /// Cache and key for the distance between two points measured along a line, after both are
        /// projected onto it.
        /// </summary>
        private static Operation _distanciaPaPsR;
        public const string DistanciaPaPsRNameString = "Distancia P a P proyectados sobre recta";

        /// <summary>
        /// Cache and key for the intersection of two lines. Its Name selects a sample picture in
        /// SampleImage.
        /// </summary>
        private static Operation _interseccion;
        public const string InterseccionNameString = "Intersección Rectas";

        private static Operation _paralelaPR;
        public const string ParalelaNameString = "Punto de recta paralela por un punto";

        private static Operation _puntoRectaBisectriz;
        public const string PuntoRectaBisectrizString = "Punto de recta bisectriz";

        /// <summary>
        /// Cache and key for the foot of the perpendicular from P1 to a line. DistanciaPaR and
        /// DistanciaPaPsR use this operation as a calculated guide-line end.
        /// </summary>
        private static Operation _interseccionPR;
        public const string InterseccionPRNameString = "Intersección recta y perpendicular desde punto";

        /// <summary>
        /// Cache and key for the same construction as InterseccionPR, but with the point named P2.
        /// It serves as the second calculated guide-line end in DistanciaPaPsR.
        /// </summary>
        private static Operation _interseccionPR2;
        public const string InterseccionPRAuxP2NameString = "Intersección recta y perpendicular desde punto (P2)";

        private static Operation _angulo3P;
        public const string Angulo3PNameString = "Ángulo entre 3 puntos";

        private static Operation _angulo2R;
        public const string Angulo2RNameString = "Ángulo entre 2 rectas";

        private static Operation _distanciaPaR;
        public const string DistanciaPaRNameString = "Distancia de punto a recta";


        /// <summary>
        /// Shows the pattern every getter below repeats. It checks the cache, then the model, and
        /// finally builds the operation with its script, parameters and guide lines. Once the cache
        /// is non-null, the model is never queried again for this operation.
        /// </summary>
        public static Operation DistanciaPuntoAPunto
        {
            get
            {
                // The cache is copied into a local so that the rest of the getter works on one
                // reference, whichever step ends up supplying it.
                Operation op = _distanciaPuntoAPunto;
                string stringToFind = DistanciaPuntoAPuntoNameString;

                // This is reached on first use only, or again while the model search keeps
                // returning null.
                if (op == null)
                {
                    // FirstOrDefault takes the first model Operation with an exactly equal Name,
                    // so if several share the name, the earliest one wins. The result, even null,
                    // is written to the cache.
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _distanciaPuntoAPunto = op;
                }

                // This runs only when neither the cache nor the model had the operation. The new
                // instance is built here and is not added to the model by this getter.
                if (op == null)
                {
                    // The script is newline-separated. The first line binds DrawResultLine1 to the
                    // line through P1 and P2, and the last line is the expression whose value is
                    // the result. P1 and P2 must match the NameForScript values of the parameters
                    // added below.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la distancia entre dos puntos",
                        ReadOnly = true,
                        ResultType = ResultType.Scalar,
                        Script = "DrawResultLine1=Recta(P1,P2)\nDistanciaPaP(P1,P2)"
                    };

                    // The cache is set before any parameters or guide lines are attached. Code
                    // reached during the rest of construction that asks for this operation then
                    // gets this same instance instead of starting a second build.
                    _distanciaPuntoAPunto = op;
                    // Parameters are added in order, and that order is part of the contract. Other
                    // code may index Parameters by position, as the BaseGuideLines getter does for
                    // Angulo2R.
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "P1",
                        ParameterType = ParameterType.Point,
                        Description = "Primer punto"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "P2",
                        ParameterType = ParameterType.Point,
                        Description = "Segundo punto"
                    };
                    op.Parameters.Add(pb2);

                    // The guide line joins the two point parameters. This lets the pair be drawn
                    // before the result is computed.
                    BaseGuideLine bgl = new BaseGuideLine
                    {
                        PararmeterPointA = pb1,
                        PararmeterPointB = pb2
                    };
                    op.BaseGuideLines.Add(bgl);
                }
                return op;
            }
        }


        /// <summary>
        /// Builds the signed perpendicular distance from a point to a line. Two fixed parameters
        /// select the reference direction and the sign.
        /// </summary>
        public static Operation DistanciaPaR
        {
            get
            {
                string stringToFind = DistanciaPaRNameString;

                Operation op = _distanciaPaR;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _distanciaPaR = op;
                }

                if (op == null)
                {
                    // The first script line draws the segment from P1 to the foot of the
                    // perpendicular on R1. The result line multiplies by Signo, so a DistanciaPaR
                    // value of 7 with Signo -1 yields -7.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la distancia perpendicular entre un punto y una recta.",
                        ReadOnly = true,
                        ResultType = ResultType.Scalar,
                        Script = "DrawResultLine1=Recta(P1,Interseccion(R1,RectaPerpP(P1,R1)))\nSigno*DistanciaPaR(P1,R1,Referencia)"
                    };
                    _distanciaPaR = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "P1",
                                                ParameterType = ParameterType.Point,
                                                Description = "Punto"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta"
                                            };
                    op.Parameters.Add(pb2);

                    // The description lists three modes for Referencia, encoded as 1, -1 and 0.
                    // The default of 1 selects the first, vertical mode.
                    ParameterBase pb3 = new ParameterBase
                                            {
                                                NameForScript = "Referencia",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Vertical (1) /Horizontal (-1)/Absoluto (0)",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb3);

                    // Signo is a plain multiplier in the script. Any number entered here scales
                    // the result, not just 1 or -1.
                    ParameterBase pb4 = new ParameterBase
                                            {
                                                NameForScript = "Signo",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positivo (1) / Negativo (-1)",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb4);

                    // ParameterTypeB = Calculated marks the B end as an Operation rather than a
                    // ParameterBase. Reading InterseccionPR here also resolves, and possibly
                    // builds and caches, that operation while this one is being built.
                    BaseGuideLine bgl = new BaseGuideLine
                    {
                        PararmeterPointA = pb1,
                        ParameterTypeB = ParameterType.Calculated,
                        PararmeterPointB = InterseccionPR
                    };
                    op.BaseGuideLines.Add(bgl);
                }
                return op;
            }
        }

        /// <summary>
        /// Builds the distance between the projections of P1 and P2 onto R1. Three draw lines are
        /// produced: one from each point to its foot on R1, and one between the two feet.
        /// </summary>
        public static Operation DistanciaPaPsR
        {
            get
            {
                Operation op = _distanciaPaPsR;
                string stringToFind = DistanciaPaPsRNameString;

                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _distanciaPaPsR = op;
                }

                if (op == null)
                {
                    // The intersection expression for each foot appears twice, once in a draw line
                    // and once in the line between the feet. Editing one copy without the others
                    // would draw lines that no longer meet.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la distancia entre dos puntos proyectados sobre una recta",
                        ReadOnly = true,
                        ResultType = ResultType.Scalar,
                        Script = "DrawResultLine1=Recta(P1,Interseccion(R1,RectaPerpP(R1,P1)))\nDrawResultLine2=Recta(P2,Interseccion(R1,RectaPerpP(R1,P2)))\nDrawResultLine3=Recta(Interseccion(R1,RectaPerpP(R1,P1)),Interseccion(R1,RectaPerpP(R1,P2)))\nDistanciaPaPenR(P1,P2,R1,Referencia)"
                    };
                    _distanciaPaPsR = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "P1",
                                                ParameterType = ParameterType.Point,
                                                Description = "Primer punto"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "P2",
                                                ParameterType = ParameterType.Point,
                                                Description = "Segundo punto"
                                            };
                    op.Parameters.Add(pb2);

                    ParameterBase pb3 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta"
                                            };
                    op.Parameters.Add(pb3);

                    // This Referencia has a default of 1 and a two-choice description. It is
                    // passed straight to DistanciaPaPenR as the last argument.
                    ParameterBase pb4 = new ParameterBase
                                            {
                                                NameForScript = "Referencia",
                                                ParameterType = ParameterType.Fix,
                                                Description =
                                                    "Horizontal/Vertical",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb4);

                    // This guide line runs from P1 to the point calculated by InterseccionPR,
                    // whose own point parameter is also named P1.
                    BaseGuideLine bgl = new BaseGuideLine
                    {
                        PararmeterPointA = pb1,
                        ParameterTypeB = ParameterType.Calculated,
                        PararmeterPointB = InterseccionPR
                    };
                    op.BaseGuideLines.Add(bgl);

                    // The bgl variable is reused for the second guide line. This one ends at
                    // InterseccionPR2, whose point parameter is named P2 to match this operation's
                    // second point.
                    bgl = new BaseGuideLine
                    {
                        PararmeterPointA = pb2,
                        ParameterTypeB = ParameterType.Calculated,
                        PararmeterPointB = InterseccionPR2
                    };
                    op.BaseGuideLines.Add(bgl);
                }
                return op;
            }
        }

        /// <summary>
        /// Builds the point where two lines meet. It has no draw lines and no guide lines, only the
        /// two line parameters.
        /// </summary>
        public static Operation Interseccion
        {
            get
            {
                string stringToFind = InterseccionNameString;

                Operation op = _interseccion;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _interseccion = op;
                }

                if (op == null)
                {
                    // ResultType.Point marks this as producing a location rather than a number.
                    // Lines and other operations can therefore be built on its result.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el punto de intersección entre dos rectas.",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Interseccion(R1,R2)"
                    };
                    _interseccion = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "R1",
                        ParameterType = ParameterType.Line,
                        Description = "Primera recta"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "R2",
                        ParameterType = ParameterType.Line,
                        Description = "Segunda recta"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Builds the midpoint of two points. Its cache and key are declared near the end of the
        /// class with the structure fields, and it has no case in SampleImage, so its sample image
        /// is the empty fallback.
        /// </summary>
        public static Operation PuntoMedio
        {
            get
            {
                string stringToFind = PuntoMedioString;

                Operation op = _puntoMedio;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _puntoMedio = op;
                }

                if (op == null)
                {
                    // The script passes P1 and P2 to PuntoMedio in the order the parameters are
                    // added below.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el punto medio entre otros dos.",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "PuntoMedio(P1,P2)"
                    };
                    _puntoMedio = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "P1",
                                                ParameterType = ParameterType.Point,
                                                Description = "Primer punto"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "P2",
                                                ParameterType = ParameterType.Point,
                                                Description = "Segundo punto"
                                            };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Serves as a calculated guide-line end for DistanciaPaPsR's second point. Apart from
        /// naming its point P2, it has the same structure as InterseccionPR.
        /// </summary>
        public static Operation InterseccionPR2
        {
            get
            {
                string stringToFind = InterseccionPRAuxP2NameString;

                Operation op = _interseccionPR2;

                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _interseccionPR2 = op;
                }

                if (op == null)
                {
                    // The script refers to P2, so the point parameter below must keep
                    // NameForScript "P2" for the script to bind it.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el punto de intersección entre una recta y la perpendicular trazada desde una punto.",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Interseccion(R1,RectaPerpP(P2,R1))"

                    };
                    _interseccionPR2 = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "P2",
                                                ParameterType = ParameterType.Point,
                                                Description = "Punto"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta"
                                            };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Computes the foot of the perpendicular from P1 to R1. DistanciaPaR and DistanciaPaPsR
        /// read this getter while they are being built, so it may be created as a side effect of
        /// building them.
        /// </summary>
        public static Operation InterseccionPR
        {
            get
            {
                string stringToFind = InterseccionPRNameString;

                Operation op = _interseccionPR;

                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _interseccionPR = op;
                }

                if (op == null)
                {
                    op = new Operation
                                {
                                    Name = stringToFind,
                                    Description = "Esta operación calcula el punto de intersección entre una recta y la perpendicular trazada desde una punto.",
                                    ReadOnly = true,
                                    ResultType = ResultType.Point,
                                    Script = "Interseccion(R1,RectaPerpP(P1,R1))"
                                    
                                };
                    _interseccionPR = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "P1",
                                                ParameterType = ParameterType.Point,
                                                Description = "Punto"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta"
                                            };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Produces the second point of a line through P1 parallel to R1. Pairing that point with
        /// P1 gives the parallel line itself.
        /// </summary>
        public static Operation ParalelaPR
        {
            get
            {
                string stringToFind = ParalelaNameString;

                Operation op = _paralelaPR;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _paralelaPR = op;
                }

                if (op == null)
                {
                    op = new Operation
                                {
                                    Name = stringToFind,
                                    Description = "Esta operación calcula el segundo punto necesario para generar una recta paralela a otra por un punto.",
                                    ReadOnly = true,
                                    ResultType = ResultType.Point,
                                    Script = "SegundoPuntoParalela(P1,R1)"
                                    
                                };
                    _paralelaPR = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "P1",
                        ParameterType = ParameterType.Point,
                        Description = "Punto"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta"
                                            };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Produces a point on the bisector between two lines. The fixed parameter "type" chooses
        /// between the two orders described as R1-R2 and R2-R1.
        /// </summary>
        public static Operation PuntoRectaBisectriz
        {
            get
            {
                string stringToFind = PuntoRectaBisectrizString;

                Operation op = _puntoRectaBisectriz;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _puntoRectaBisectriz = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el segundo punto necesario para generar una bisectriz entre 2 rectas.",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "PuntoBisectriz(R1,R2, type)"
                    };
                    _puntoRectaBisectriz = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta 1"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "R2",
                        ParameterType = ParameterType.Line,
                        Description = "Recta 2"
                    };
                    op.Parameters.Add(pb2);

                    // The lower-case name "type" is the exact token the script uses. Renaming it
                    // here without editing the script would leave that token unbound.
                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "type",
                        ParameterType = ParameterType.Fix,
                        Description = "Bisectriz R1-R2/R2-R1",
                        DefaultValue = 0
                    };
                    op.Parameters.Add(pb3);
                }
                return op;
            }
        }

        /// <summary>
        /// Builds the angle at vertex P2, measured from line P1-P2 to line P2-P3. Signo and
        /// IsReversed are passed through to the Angulo function.
        /// </summary>
        public static Operation Angulo3P
        {
            get
            {
                string stringToFind = Angulo3PNameString;

                Operation op = _angulo3P;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _angulo3P = op;
                }

                if (op == null)
                {
                    // Each draw line and the angle arguments rebuild the same two lines from the
                    // points. P2 appears in both, which makes it the shared vertex.
                    op = new Operation
                                {
                                    Name = stringToFind,
                                    Description = "Esta operación calcula el ángulo comprendido desde (la recta del punto 1 al 2) hasta (la recta del punto 3 al 2).",
                                    ReadOnly = true,
                                    ResultType = ResultType.Angle,
                                    Script = "DrawResultLine1=Recta(P1,P2)\nDrawResultLine2=Recta(P2,P3)\nAngulo(Recta(P1,P2), Recta(P2,P3), Signo, IsReversed)"
                                };
                    _angulo3P = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "P1",
                        ParameterType = ParameterType.Point,
                        Description = "Primer punto"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "P2",
                        ParameterType = ParameterType.Point,
                        Description = "Segunda punto (vértice)"
                    };
                    op.Parameters.Add(pb2);

                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "P3",
                        ParameterType = ParameterType.Point,
                        Description = "Tercer punto"
                    };
                    op.Parameters.Add(pb3);

                    // Here Signo defaults to 0, while the same-named parameter in Angulo2R
                    // defaults to 1. The value is passed unchanged to Angulo.
                    ParameterBase pb4 = new ParameterBase
                    {
                        NameForScript = "Signo",
                        ParameterType = ParameterType.Fix,
                        Description = "Positive/Negative",
                        DefaultValue = 0
                    };
                    op.Parameters.Add(pb4);

                    // IsReversed defaults to 0 and is forwarded as Angulo's last argument.
                    ParameterBase pb5 = new ParameterBase
                    {
                        NameForScript = "IsReversed",
                        ParameterType = ParameterType.Fix,
                        Description = "Reverse/NotReverse",
                        DefaultValue = 0
                    };
                    op.Parameters.Add(pb5);
                    
                    // Two guide lines follow the angle's arms: P1 to P2, then P2 to P3. Both are
                    // built from point parameters only.
                    BaseGuideLine bgl = new BaseGuideLine
                    {
                        PararmeterPointA = pb1,
                        PararmeterPointB = pb2
                    };
                    op.BaseGuideLines.Add(bgl);

                    bgl = new BaseGuideLine
                    {
                        PararmeterPointA = pb2,
                        PararmeterPointB = pb3
                    };
                    op.BaseGuideLines.Add(bgl);
                }
                return op;
            }
        }

        /// <summary>
        /// Builds the angle from R1 to R2. A reference point P1 anchors parallels of both lines so
        /// that the angle can be drawn there.
        /// </summary>
        public static Operation Angulo2R
        {
            get
            {
                string stringToFind = Angulo2RNameString;

                Operation op = _angulo2R;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _angulo2R = op;
                }

                if (op == null)
                {
                    // The draw lines are the parallels to R1 and R2 through P1, while the value
                    // itself is computed from R1 and R2 only. P1 therefore affects the drawing but
                    // not the result.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el ángulo comprendido desde la recta 1 hasta la recta 2).",
                        ReadOnly = true,
                        ResultType = ResultType.Angle,
                        Script = "DrawResultLine1=ParalelaPorPunto(P1,R1)\nDrawResultLine2=ParalelaPorPunto(P1,R2)\nAngulo2R(R1, R2, Signo, IsReversed)"
                    };
                    // Setting the cache here matters for this operation in particular. The
                    // BaseGuideLines getter reads Angulo2R.Name, and with the
                    // cache already filled it gets this instance back instead of looking up or
                    // building another Angulo2R.
                    _angulo2R = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "P1",
                        ParameterType = ParameterType.Point,
                        Description = "Punto de referencia"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "R1",
                        ParameterType = ParameterType.Line,
                        Description = "Primera recta"
                    };
                    op.Parameters.Add(pb2);

                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "R2",
                        ParameterType = ParameterType.Line,
                        Description = "Segunda recta"
                    };
                    op.Parameters.Add(pb3);

                    ParameterBase pb4 = new ParameterBase
                    {
                        NameForScript = "Signo",
                        ParameterType = ParameterType.Fix,
                        Description = "Positive/Negative",
                        DefaultValue = 1
                    };
                    op.Parameters.Add(pb4);

                    ParameterBase pb5 = new ParameterBase
                    {
                        NameForScript = "IsReversed",
                        ParameterType = ParameterType.Fix,
                        Description = "Reverse/NotReverse",
                        DefaultValue = 0
                    };
                    op.Parameters.Add(pb5);

                    // These guide lines pair a point with a line, so both ParameterTypeA and
                    // ParameterTypeB are set explicitly. The pairs are P1 with R1, and P1 with R2.
                    BaseGuideLine bgl = new BaseGuideLine
                    {
                        ParameterTypeA = ParameterType.Point,
                        PararmeterPointA = pb1,
                        ParameterTypeB = ParameterType.Line,
                        PararmeterPointB = pb2
                    };
                    op._baseGuideLines.Add(bgl);

                    bgl = new BaseGuideLine
                    {
                        ParameterTypeA = ParameterType.Point,
                        PararmeterPointA = pb1,
                        ParameterTypeB = ParameterType.Line,
                        PararmeterPointB = pb3
                    };
                    op._baseGuideLines.Add(bgl);
                }
                return op;
            }
        }
        #endregion

        #region OPERACION ESTRUCTURAS

        /// <summary>
        /// Selects the first point of a structure parameter E1. It has no fixed parameters.
        /// </summary>
        public static Operation InicioCurva
        {
            get
            {
                string stringToFind = InicioCurvaNameString;

                Operation op = _inicioCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _inicioCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación selecciona el primer punto de una estructura",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Inicial(E1)"
                    };
                    _inicioCurva = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "E1",
                                                ParameterType = ParameterType.Structure,
                                                Description = "Estructura"
                                            };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Selects the last point of structure E1 through the script function Fin.
        /// </summary>
        public static Operation FinCurva
        {
            get
            {
                string stringToFind = FinCurvaNameString;

                Operation op = _finCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _finCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación selecciona el último punto de una estructura",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Fin(E1)"
                    };
                    _finCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Selects a point of structure E1 through the script function Anterior. The stored
        /// Description is the text shown for it.
        /// </summary>
        public static Operation AnteriorCurva
        {
            get
            {
                string stringToFind = AnteriorCurvaNameString;

                Operation op = _anteriorCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _anteriorCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación selecciona el punto más a la derecha de una estructura",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Anterior(E1)"
                    };
                    _anteriorCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Selects a point of structure E1 through the script function Posterior.
        /// </summary>
        public static Operation PosteriorCurva
        {
            get
            {
                string stringToFind = PosteriorCurvaNameString;

                Operation op = _posteriorCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _posteriorCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación selecciona el punto más a la izquierda de una estructura",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Posterior(E1)"
                    };
                    _posteriorCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Composes two script functions. Antes(E1, Punto) is evaluated first and its result is
        /// given to Anterior.
        /// </summary>
        public static Operation AnteriorCurvaAntesPunto
        {
            get
            {
                string stringToFind = AnteriorCurvaAntesPuntoNameString;

                Operation op = _anteriorCurvaAntesPunto;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _anteriorCurvaAntesPunto = op;
                }

                if (op == null)
                {
                    // The Description is only "Avanzado", and the same holds for the other curve
                    // operations below. Their meaning lives in the script.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Anterior(Antes(E1, Punto))"
                    };
                    _anteriorCurvaAntesPunto = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto",
                        ParameterType = ParameterType.Point,
                        Description = "Punto"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Calls NInflexionIzquierda on E1 with the fixed second argument 1. No parameter exposes
        /// that argument.
        /// </summary>
        public static Operation PrimeraInflexionIzquierdaCurva
        {
            get
            {
                string stringToFind = PrimeraInflexionIzquierdaCurvaNameString;

                Operation op = _primeraInflexionIzquierdaCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _primeraInflexionIzquierdaCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NInflexionIzquierda(E1, 1)"
                    };
                    _primeraInflexionIzquierdaCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Calls NInflexionDerecha with the fixed argument 99. Like the other inflection
        /// operations, it takes only the structure as a parameter.
        /// </summary>
        public static Operation UltimaInflexionDerechaCurva
        {
            get
            {
                string stringToFind = UltimaInflexionDerechaCurvaNameString;

                Operation op = _ultimaInflexionDerechaCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _ultimaInflexionDerechaCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NInflexionDerecha(E1, 99)"
                    };
                    _ultimaInflexionDerechaCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Same shape as PrimeraInflexionIzquierdaCurva, but it passes the fixed argument 99
        /// instead of 1.
        /// </summary>
        public static Operation UltimaInflexionIzquierdaCurva
        {
            get
            {
                string stringToFind = UltimaInflexionIzquierdaCurvaNameString;

                Operation op = _ultimaInflexionIzquierdaCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _ultimaInflexionIzquierdaCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NInflexionIzquierda(E1, 99)"
                    };
                    _ultimaInflexionIzquierdaCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Narrows E1 with Despues(E1, Punto) before calling NInflexionSuperior with the fixed
        /// argument 1. The point parameter therefore sets where the search starts.
        /// </summary>
        public static Operation PrimeraTgSuperiorDespuesPuntoCurva
        {
            get
            {
                string stringToFind = PrimeraTgSuperiorDespuesPuntoCurvaNameString;

                Operation op = _primeraTgSuperiorDespuesPuntoCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _primeraTgSuperiorDespuesPuntoCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NInflexionSuperior(Despues(E1,Punto),1)"
                    };
                    _primeraTgSuperiorDespuesPuntoCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto",
                        ParameterType = ParameterType.Point,
                        Description = "Punto"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Mirrors PrimeraTgSuperiorDespuesPuntoCurva, but calls NInflexionInferior on the part of
        /// E1 produced by Despues(E1, Punto).
        /// </summary>
        public static Operation PrimeraTgInferiorDespuesPuntoCurva
        {
            get
            {
                string stringToFind = PrimeraTgInferiorDespuesPuntoCurvaNameString;

                Operation op = _primeraTgInferiorDespuesPuntoCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _primeraTgInferiorDespuesPuntoCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NInflexionInferior(Despues(E1,Punto),1)"
                    };
                    _primeraTgInferiorDespuesPuntoCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto",
                        ParameterType = ParameterType.Point,
                        Description = "Punto"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }



        /// <summary>
        /// The only operation here whose script defines named intermediate variables. Each later
        /// statement depends on the one before, so their order cannot change.
        /// </summary>
        public static Operation PrimerPuntoDeInlfexionAntesDePuntoCurva
        {
            get
            {
                string stringToFind = PrimerPuntoDeInlfexionAntesDePuntoCurvaNameString;

                Operation op = _primerPuntoDeInlfexionAntesDePuntoCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _primerPuntoDeInlfexionAntesDePuntoCurva = op;
                }

                if (op == null)
                {
                    // The intermediate names must not collide with parameter names E1 and Punto.
                    // They are reused by name within the script, so renaming one means renaming
                    // every occurrence.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        //Operacion especial: Busca la primera inflexion entre dos puntos
                        //1-> El primer punto ya tenemos (Punto)
                        //2-> Tratamos la estructura 1A la invertimos con una operacion especifica InvertirCurva(Antes(Estructura, Punto) (Tenemos 1b)
                        //3-> Aplicamos una primera inflexión con la estructura invertida y nos quedamos con el punto en la posición post-inflexión
                        //4-> Invertimos la curva Despues(Estructura, (PuntoPostInflexion)) para tener la estructura inversa apartir de la inflexión
                        //5-> Aplicamos primera aproximación izquierda para obtener el punto.
                        Script = "curvaInversaAntesPunto= InvertirCurva(Antes(E1, Punto))\r\nPuntoInflexion = PrimeraInflexion(curvaInversaAntesPunto)\r\ncurvaInversaAntesInflexion=InvertirCurva(Despues(E1, PuntoInflexion))\r\nPrimeraAproximacionIzquierda(curvaInversaAntesInflexion)"
                    };
                    _primerPuntoDeInlfexionAntesDePuntoCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto",
                        ParameterType = ParameterType.Point,
                        Description = "Punto"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Applies UltimaAproximacionDerecha to the part of E1 given by Antes(E1, Punto). The point
        /// parameter limits which part of the curve is searched.
        /// </summary>
        public static Operation UltimaAproximacionDerecha
        {
            get
            {
                string stringToFind = UltimaAproximacionDerechaNameString;

                Operation op = _ultimaAproximacionDerecha;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _ultimaAproximacionDerecha = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        //1 -> Aplicamos la estructura dada la fórmula Antes(Estructura,Punto) como input de la UltimaAproximacionDerecha
                        Script = "UltimaAproximacionDerecha(Antes(E1, Punto))"
                    };
                    _ultimaAproximacionDerecha = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto",
                        ParameterType = ParameterType.Point,
                        Description = "Punto"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }
        /// <summary>
        /// Restricts E1 to the section Entre(E1, Punto1, Punto2) and passes it to MaxDistancia. The
        /// result is typed as a point.
        /// </summary>
        public static Operation MaxDistanciaPuntosContorno
        {
            get
            {
                string stringToFind = MaxDistanciaPuntosContornoNameString;

                Operation op = _maxDistanciaPuntosContorno;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _maxDistanciaPuntosContorno = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "MaxDistancia(Entre(E1, Punto1, Punto2))"
                    };
                    _maxDistanciaPuntosContorno = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto1",
                        ParameterType = ParameterType.Point,
                        Description = "Punto 1"
                    };
                    op.Parameters.Add(pb2);

                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "Punto2",
                        ParameterType = ParameterType.Point,
                        Description = "Punto 2"
                    };
                    op.Parameters.Add(pb3);
                }
                return op;
            }
        }

        /// <summary>
        /// Same restriction as MaxDistanciaPuntosContorno, but the section is given to
        /// MaxDistanciaSuperior instead.
        /// </summary>
        public static Operation MaxDistanciaPuntosContornoSuperior
        {
            get
            {
                string stringToFind = MaxDistanciaPuntosContornoSuperiorNameString;

                Operation op = _maxDistanciaPuntosContornoSuperior;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _maxDistanciaPuntosContornoSuperior = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "MaxDistanciaSuperior(Entre(E1, Punto1, Punto2))"
                    };
                    _maxDistanciaPuntosContornoSuperior = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto1",
                        ParameterType = ParameterType.Point,
                        Description = "Punto 1"
                    };
                    op.Parameters.Add(pb2);

                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "Punto2",
                        ParameterType = ParameterType.Point,
                        Description = "Punto 2"
                    };
                    op.Parameters.Add(pb3);
                }
                return op;
            }
        }

        /// <summary>
        /// Passes the section of E1 between Punto1 and Punto2 to PuntoMedioCurva. The result
        /// differs from PuntoMedio, which works on two bare points without a structure.
        /// </summary>
        public static Operation PuntoMedioCurva
        {
            get
            {
                string stringToFind = PuntoMedioCurvaNameString;

                Operation op = _puntoMedioCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _puntoMedioCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "PuntoMedioCurva(Entre(E1,Punto1,Punto2))"
                    };
                    _puntoMedioCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "Punto1",
                        ParameterType = ParameterType.Point,
                        Description = "Punto 1"
                    };
                    op.Parameters.Add(pb2);

                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "Punto2",
                        ParameterType = ParameterType.Point,
                        Description = "Punto 2"
                    };
                    op.Parameters.Add(pb3);
                }
                return op;
            }
        }

        /// <summary>
        /// Selects a point of E1 through the script function Inferior. Its only parameter is the
        /// structure.
        /// </summary>
        public static Operation PuntoInferiorCurva
        {
            get
            {
                string stringToFind = PuntoInferiorCurvaNameString;

                Operation op = _puntoInferiorCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _puntoInferiorCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Inferior(E1)"
                    };
                    _puntoInferiorCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Selects a point of E1 through the script function Superior. Its only parameter is the
        /// structure.
        /// </summary>
        public static Operation PuntoSuperiorCurva
        {
            get
            {
                string stringToFind = PuntoSuperiorCurvaNameString;

                Operation op = _puntoSuperiorCurva;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _puntoSuperiorCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Avanzado",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "Superior(E1)"
                    };
                    _puntoSuperiorCurva = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);
                }
                return op;
            }
        }

        /// <summary>
        /// Finds the NCorte-th crossing of line R1 with structure E1. IsReversed chooses the end
        /// from which crossings are counted.
        /// </summary>
        public static Operation InterseccionCurva
        {
            get
            {
                string stringToFind = InterseccionCurvaNameString;
                Operation op = _interseccionCurva;

                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _interseccionCurva = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el primer punto de intersección entre una recta y una estructura",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NPuntoCorte(E1,R1,NCorte,IsReversed)"
                    };
                    _interseccionCurva = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "E1",
                                                ParameterType = ParameterType.Structure,
                                                Description = "Estructura"
                                            };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "R1",
                                                ParameterType = ParameterType.Line,
                                                Description = "Recta"
                                            };
                    op.Parameters.Add(pb2);

                    // NCorte defaults to 1, so without a change the first crossing is returned.
                    // The variable is named pb4 but is added third, and parameter order follows
                    // the Add calls, not the names.
                    ParameterBase pb4 = new ParameterBase
                    {
                        NameForScript = "NCorte",
                        ParameterType = ParameterType.Fix,
                        DefaultValue = 1,
                        Description = "Numero de corte"
                    };
                    op.Parameters.Add(pb4);

                    // IsReversed defaults to 0 here. This default is the only difference in
                    // configuration from InterseccionCurva2.
                    ParameterBase pb3 = new ParameterBase
                                            {
                                                NameForScript = "IsReversed",
                                                ParameterType = ParameterType.Fix,
                                                DefaultValue = 0,
                                                Description = "Calcula desde el punto inicial al final o viceversa"
                                            };
                    op.Parameters.Add(pb3);
                }

                return op;
            }
        }

        /// <summary>
        /// Uses exactly the same script and parameters as InterseccionCurva. It is a separate
        /// operation, with its own name and cache, whose IsReversed default is 1.
        /// </summary>
        public static Operation InterseccionCurva2
        {
            get
            {
                string stringToFind = InterseccionCurva2NameString;
                Operation op = _interseccionCurva2;

                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _interseccionCurva2 = op;
                }

                if (op == null)
                {
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula el primer punto de intersección entre una recta (invertida) y una estructura",
                        ReadOnly = true,
                        ResultType = ResultType.Point,
                        Script = "NPuntoCorte(E1,R1,NCorte,IsReversed)"
                    };
                    _interseccionCurva2 = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "E1",
                        ParameterType = ParameterType.Structure,
                        Description = "Estructura"
                    };
                    op.Parameters.Add(pb1);

                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "R1",
                        ParameterType = ParameterType.Line,
                        Description = "Recta"
                    };
                    op.Parameters.Add(pb2);

                    ParameterBase pb4 = new ParameterBase
                    {
                        NameForScript = "NCorte",
                        ParameterType = ParameterType.Fix,
                        DefaultValue = 1,
                        Description = "Numero de corte"
                    };
                    op.Parameters.Add(pb4);

                    // The default of 1 is what distinguishes this operation from
                    // InterseccionCurva. With no user change, the call is NPuntoCorte(E1, R1, 1,
                    // 1).
                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "IsReversed",
                        ParameterType = ParameterType.Fix,
                        DefaultValue = 1,
                        Description = "Calcula desde el punto inicial al final o viceversa"
                    };
                    op.Parameters.Add(pb3);
                }

                return op;
            }
        }

        #endregion

        #region Operaciones Estadísticas

        /// <summary>
        /// Combines two measures of any kind, each weighted by a sign. IsComplex lists it with the
        /// other sum, ratio and statistic operations.
        /// </summary>
        public static Operation SumaMedidas
        {
            get
            {
                string stringToFind = SumaMedidasNameString;

                Operation op = _sumaMedidas;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _sumaMedidas = op;
                }

                if (op == null)
                {
                    // Worked example: M1 = 30 and M2 = 12 with S1 = 1 and S2 = -1 give 1*30 +
                    // (-1)*12 = 18. With both signs at their default of 1, the result is 42.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la suma de las medidas seleccionadas.",
                        ReadOnly = true,
                        ResultType = ResultType.Angle,
                        Script = "S1*M1+S2*M2"
                    };
                    _sumaMedidas = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "M1",
                                                ParameterType = ParameterType.Measure,
                                                Description = "Medida 1"
                                            };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "M2",
                                                ParameterType = ParameterType.Measure,
                                                Description = "Medida 2"
                                            };
                    op.Parameters.Add(pb2);
                    // S1 and S2 are added after M1 and M2, so by position the measures come first
                    // and the signs follow.
                    ParameterBase pb3 = new ParameterBase
                                            {
                                                NameForScript = "S1",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positive/Negative",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb3);
                    ParameterBase pb4 = new ParameterBase
                                            {
                                                NameForScript = "S2",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positive/Negative",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb4);
                }
                return op;
            }
        }

        /// <summary>
        /// Same formula as SumaMedidas, but both inputs are restricted to scalar measures through
        /// ParameterType.MeasureScalar.
        /// </summary>
        public static Operation SumaDistancias
        {
            get
            {
                string stringToFind = SumaDistanciasNameString;

                Operation op = _sumaDistancias;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _sumaDistancias = op;
                }

                if (op == null)
                {
                    // Worked example: D1 = 40 and D2 = 15 with S2 = -1 give 40 - 15 = 25.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la suma de las distancias seleccionadas.",
                        ReadOnly = true,
                        ResultType = ResultType.Scalar,
                        Script = "S1*D1+S2*D2"
                    };
                    _sumaDistancias = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "D1",
                                                ParameterType = ParameterType.MeasureScalar,
                                                Description = "Distancia 1"
                                            };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "D2",
                                                ParameterType = ParameterType.MeasureScalar,
                                                Description = "Distancia 2"
                                            };
                    op.Parameters.Add(pb2);
                    ParameterBase pb3 = new ParameterBase
                                            {
                                                NameForScript = "S1",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positive/Negative",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb3);
                    ParameterBase pb4 = new ParameterBase
                                            {
                                                NameForScript = "S2",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positive/Negative",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb4);
                }
                return op;
            }
        }

        /// <summary>
        /// Sums two angle measures, restricted through ParameterType.MeasureAngle. The parentheses
        /// around each product in the script do not change the order of evaluation.
        /// </summary>
        public static Operation SumaAngulos
        {
            get
            {
                string stringToFind = SumaAngulosNameString;

                Operation op = _sumaAngulos;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _sumaAngulos = op;
                }

                if (op == null)
                {
                    // Worked example: A1 = 30 and A2 = 45 with both signs at their default of 1
                    // give 75. With S1 = -1, the result is 15.
                    op = new Operation
                                {
                                    Name = stringToFind,
                                    Description = "Esta operación calcula la suma de los ángulos seleccionados.",
                                    ReadOnly = true,
                                    ResultType = ResultType.Angle,
                                    Script = "(S1*A1)+(S2*A2)"
                                };
                    _sumaAngulos = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "A1",
                                                ParameterType = ParameterType.MeasureAngle,
                                                Description = "Ángulo 1"
                                            };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "A2",
                                                ParameterType = ParameterType.MeasureAngle,
                                                Description = "Ángulo 2"
                                            };
                    op.Parameters.Add(pb2);
                    ParameterBase pb3 = new ParameterBase
                                            {
                                                NameForScript = "S1",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positive/Negative",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb3);
                    ParameterBase pb4 = new ParameterBase
                                            {
                                                NameForScript = "S2",
                                                ParameterType = ParameterType.Fix,
                                                Description = "Positive/Negative",
                                                DefaultValue = 1
                                            };
                    op.Parameters.Add(pb4);
                }
                return op;
            }
        }

        /// <summary>
        /// Expresses D1 as a percentage of D2. ResultType.Proportion marks the result as a
        /// proportion.
        /// </summary>
        public static Operation ProporcionDistancias
        {
            get
            {
                string stringToFind = ProporcionDistanciasNameString;

                Operation op = _proporcionDistancias;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _proporcionDistancias = op;
                }

                if (op == null)
                {
                    // Worked example: D1 = 15 and D2 = 60 give (15/60)*100 = 25. No guard for a
                    // zero D2 is written here.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la proporción entre las distancias seleccionadas.",
                        ReadOnly = true,
                        ResultType = ResultType.Proportion,
                        Script = "(D1/D2)*100"
                    };
                    _proporcionDistancias = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "D1",
                                                ParameterType = ParameterType.MeasureScalar,
                                                Description = "Distancia 1"
                                            };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "D2",
                                                ParameterType = ParameterType.MeasureScalar,
                                                Description = "Distancia 2"
                                            };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Percentage ratio of two measures of any kind. It shares its sample image with the other
        /// proportion operations.
        /// </summary>
        public static Operation ProporcionMedidas
        {
            get
            {
                string stringToFind = ProporcionMedidasNameString;

                Operation op = _proporcionMedidas;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _proporcionMedidas = op;
                }

                if (op == null)
                {
                    // Worked example: M1 = 3 and M2 = 4 give (3/4)*100 = 75.
                    op = new Operation
                                {
                                    Name = stringToFind,
                                    Description = "Esta operación calcula la proporción entre las medidas seleccionadas.",
                                    ReadOnly = true,
                                    ResultType = ResultType.Proportion,
                                    Script = "(M1/M2)*100"
                                };
                    _proporcionMedidas = op;
                    ParameterBase pb1 = new ParameterBase
                                            {
                                                NameForScript = "M1",
                                                ParameterType = ParameterType.Measure,
                                                Description = "Medida 1"
                                            };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                                            {
                                                NameForScript = "M2",
                                                ParameterType = ParameterType.Measure,
                                                Description = "Medida 2"
                                            };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Plain quotient of two measures, without scaling by 100. ResultType.Scalar applies here.
        /// </summary>
        public static Operation DivisionMedidas
        {
            get
            {
                string stringToFind = DivisionMedidasNameString;

                Operation op = _divisionMedidas;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _divisionMedidas = op;
                }

                if (op == null)
                {
                    // M1 is divided by M2, so 9 and 3 give 3. Swapping the order of the parameters
                    // would invert the result.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la división entre las medidas seleccionadas.",
                        ReadOnly = true,
                        ResultType = ResultType.Scalar,
                        Script = "(M1/M2)"
                    };
                    _divisionMedidas = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "M1",
                        ParameterType = ParameterType.Measure,
                        Description = "Medida 1 (Divisor)"
                    };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "M2",
                        ParameterType = ParameterType.Measure,
                        Description = "Medida 2 (Dividendo)"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Percentage ratio of two angle measures. Worked example: A1 = 45 and A2 = 90 give
        /// (45/90)*100 = 50.
        /// </summary>
        public static Operation ProporcionAngulos
        {
            get
            {
                string stringToFind = ProporcionAngulosNameString;

                Operation op = _proporcionAngulos;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _proporcionAngulos = op;
                }

                if (op == null)
                {
                    op = new Operation
                                {
                                    Name = stringToFind,
                                    Description = "Esta operación calcula la proporción entre los ángulos seleccionadas.",
                                    ReadOnly = true,
                                    ResultType = ResultType.Proportion,
                                    Script = "(A1/A2)*100"
                                };
                    _proporcionAngulos = op;
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "A1",
                        ParameterType = ParameterType.MeasureAngle,
                        Description = "Ángulo 1"
                    };
                    op.Parameters.Add(pb1);
                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "A2",
                        ParameterType = ParameterType.MeasureAngle,
                        Description = "Ángulo 2"
                    };
                    op.Parameters.Add(pb2);
                }
                return op;
            }
        }

        /// <summary>
        /// Builds a statistic over a variable number of measures and returns a string. Two leading
        /// fixed parameters are followed by a repeated group, one per measure.
        /// </summary>
        public static Operation Estadistico
        {
            get
            {
                string stringToFind = EstadisticoString;

                Operation op = _estadistico;
                if (op == null)
                {
                    op = NewGiocondaModel.GetNewGiocondaModel().GetElements<Operation>().FirstOrDefault(e => e.Name == stringToFind);
                    _estadistico = op;
                }

                if (op == null)
                {
                    // Every name ending in '#' in the script is also the NameForScript of a
                    // parameter inside the repeated group below. The two lists must stay in step.
                    op = new Operation
                    {
                        Name = stringToFind,
                        Description = "Esta operación calcula la media, moda u otros parámetros estadísticos de las medidas seleccionados",
                        ReadOnly = true,
                        ResultType = ResultType.String,
                        Script = "Estadistico(Tipo, SelectedValue, M#, S#, VMax#, VMin#, NumDec#, RoundType#)"
                    };
                    _estadistico = op;
                    // Tipo is stored as the StadisticType enum value Media rather than as a
                    // number. DefaultValue therefore holds values of different types across
                    // operations.
                    ParameterBase pb1 = new ParameterBase
                    {
                        NameForScript = "Tipo",
                        ParameterType = ParameterType.Fix,
                        Description = "Tipo de estadístico",
                        DefaultValue = StadisticType.Media
                    };
                    op.Parameters.Add(pb1);
                    // SelectedValue chooses which component of each measure is used. Its
                    // description lists value, two deviations, norm and interpretation, and the
                    // default is MeasureValueType.Value.
                    ParameterBase pb2 = new ParameterBase
                    {
                        NameForScript = "SelectedValue",
                        ParameterType = ParameterType.Fix,
                        Description = "Valor/DS/DC/Norma/Interpretacion",
                        DefaultValue = MeasureValueType.Value
                    };
                    op.Parameters.Add(pb2);

                    // This marker has no NameForScript and no script counterpart. Together with
                    // the RepeaterEnd entry below, it brackets the parameters that form one
                    // repeated measure group.
                    ParameterBase pbStartRepeat = new ParameterBase
                    {
                        ParameterType = ParameterType.RepeaterStart,
                        Description = "Introducir medida #"
                    };
                    op.Parameters.Add(pbStartRepeat);

                    // ParameterType.FullMeasure is used instead of Measure, which distinguishes
                    // this input from the plain measures of the sum and ratio operations.
                    ParameterBase pb3 = new ParameterBase
                    {
                        NameForScript = "M#",
                        ParameterType = ParameterType.FullMeasure,
                        Description = "Medida #"
                    };
                    op.Parameters.Add(pb3);
                    ParameterBase pb4 = new ParameterBase
                    {
                        NameForScript = "S#",
                        ParameterType = ParameterType.Fix,
                        Description = "Positive/Negative",
                        DefaultValue = 1
                    };
                    op.Parameters.Add(pb4);
                    // VMax#, VMin# and NumDec# default to null, so unlike the sign they have no
                    // preset value for each measure.
                    ParameterBase pb5 = new ParameterBase
                    {
                        NameForScript = "VMax#",
                        ParameterType = ParameterType.Fix,
                        Description = "Valor máximo medida #",
                        DefaultValue = null
                    };
                    op.Parameters.Add(pb5);
                    ParameterBase pb6 = new ParameterBase
                    {
                        NameForScript = "VMin#",
                        ParameterType = ParameterType.Fix,
                        Description = "Valor mínimo medida #",
                        DefaultValue = null
                    };
                    op.Parameters.Add(pb6);
                    ParameterBase pb7 = new ParameterBase
                    {
                        NameForScript = "NumDec#",
                        ParameterType = ParameterType.Fix,
                        Description = "Número de decimales medida #",
                        DefaultValue = null
                    };
                    op.Parameters.Add(pb7);
                    ParameterBase pb8 = new ParameterBase
                    {
                        NameForScript = "RoundType#",
                        ParameterType = ParameterType.Fix,
                        Description = "Tipo de redondeo #",
                        DefaultValue = RoundType.Truncate
                    };
                    op.Parameters.Add(pb8);

                    // Closes the repeated group. Any parameter added after this line would lie
                    // outside the per-measure group.
                    ParameterBase pbEndRepeat = new ParameterBase
                    {
                        ParameterType = ParameterType.RepeaterEnd
                    };
                    op.Parameters.Add(pbEndRepeat);
                }
                return op;
            }
        }

        #endregion

        /// <summary>
        /// The list is readonly and exposed only through BaseGuideLines. Callers add to it but can
        /// never replace it.
        /// </summary>
        private readonly List<BaseGuideLine> _baseGuideLines = new List<BaseGuideLine>();

        /// <summary>
        /// Parameters are held in insertion order. Script binding uses NameForScript, but
        /// positional reads rely on this order.
        /// </summary>
        private readonly List<ParameterBase> _parameters = new List<ParameterBase>();

        /// <summary>
        /// Private, so Operation instances in this class are created only by the static getters.
        /// IsCloned starts false on every new instance.
        /// </summary>
        private Operation()
            : base()
        {
            IsCloned = false;
        }

        /// <summary>
        /// The Content setting makes designer-style serialization write the items in the list
        /// rather than the property, which has no setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ParameterBase> Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Holds the text evaluated for this operation. Its identifiers must match the parameters'
        /// NameForScript values.
        /// </summary>
        public string Script { get; set; }

        /// <summary>
        /// Declares the kind of value the script yields: scalar, angle, point, proportion or string
        /// in the operations above.
        /// </summary>
        public ResultType ResultType { get; set; }

        private BitmapSource _sampleImage;
        /// <summary>
        /// Lazily maps the operation's Name to a bundled picture and caches it on the instance.
        /// Names with no case get an empty BitmapImage, so the property never returns null after
        /// the first read.
        /// </summary>
        public BitmapSource SampleImage
        {
            get
            {
                // The cache is filled once. If Name changes after the first read, the previously
                // chosen image is still returned.
                if (_sampleImage == null)
                {
                    // The match is exact and case-sensitive against the Name constants. An
                    // operation loaded from the model with slightly different text falls to the
                    // default case.
                    switch (Name)
                    {
                        case SumaAngulosNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/suma-de-ángulos.png", UriKind.RelativeOrAbsolute)); break;
                        case SumaMedidasNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/suma_medidas.png", UriKind.RelativeOrAbsolute)); break;
                        case SumaDistanciasNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/suma-de-distancias.png", UriKind.RelativeOrAbsolute)); break;
                        case DivisionMedidasNameString:
                            _sampleImage = new BitmapImage(
                                new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/division.png",
                                    UriKind.RelativeOrAbsolute));
                            break;
                        // The three proportion operations all resolve to the same proporción.png
                        // resource.
                        case ProporcionDistanciasNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/proporción.png", UriKind.RelativeOrAbsolute)); break;
                        case ProporcionMedidasNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/proporción.png", UriKind.RelativeOrAbsolute)); break;
                        case ProporcionAngulosNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/proporción.png", UriKind.RelativeOrAbsolute)); break;
                        case DistanciaPuntoAPuntoNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/distancia-p-a-p.png", UriKind.RelativeOrAbsolute)); break;
                        case Angulo2RNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/angulo-2-rectas.png", UriKind.RelativeOrAbsolute)); break;
                        case Angulo3PNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/angulo-3p.png", UriKind.RelativeOrAbsolute)); break;
                        case DistanciaPaRNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/distancia-p-a-recta.png", UriKind.RelativeOrAbsolute)); break;
                        case DistanciaPaPsRNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/distancia-p-a-p-proyectados-sobre-recta.png", UriKind.RelativeOrAbsolute)); break;
                        case InterseccionNameString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/interseccion-de-estructura-y-recta.png", UriKind.RelativeOrAbsolute)); break;
                        case PuntoRectaBisectrizString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/BisectrizR1-R2.png", UriKind.RelativeOrAbsolute)); break;
                        case EstadisticoString:
                            _sampleImage = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/medidas-complejas.png", UriKind.RelativeOrAbsolute)); break;

                        // The empty BitmapImage is cached like the others. An unmatched name
                        // therefore builds only one empty image per instance.
                        default:
                            {
                                _sampleImage = new BitmapImage();
                                break;
                            }
                    }
                }
                return _sampleImage;
            }
        }


        /// <summary>
        /// Returns the guide-line list. For an Angulo2R instance that has none, it first rebuilds
        /// the two point-to-line guides from its parameters.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<BaseGuideLine> BaseGuideLines
        {
            get
            {
                // Reading Angulo2R.Name resolves the Angulo2R singleton, so any first read of this
                // property on any operation may look up or build Angulo2R. The check compares
                // names, so it also fires for a different instance that carries Angulo2R's name.
                if (Name == Angulo2R.Name && _baseGuideLines.Count == 0)
                {
                    // Parameters[0], [1] and [2] assume the order P1, R1, R2 used when Angulo2R is
                    // built. An instance with fewer than three parameters would make this indexing
                    // throw.
                    var bgl = new BaseGuideLine
                    {
                        ParameterTypeA = ParameterType.Point,
                        PararmeterPointA = Parameters[0],
                        ParameterTypeB = ParameterType.Line,
                        PararmeterPointB = Parameters[1]
                    };
                    _baseGuideLines.Add(bgl);

                    bgl = new BaseGuideLine
                    {
                        ParameterTypeA = ParameterType.Point,
                        PararmeterPointA = Parameters[0],
                        ParameterTypeB = ParameterType.Line,
                        PararmeterPointB = Parameters[2]
                    };
                    _baseGuideLines.Add(bgl);
                }


                return _baseGuideLines;
            }
        }


        /// <summary>
        /// A single static icon is shared by every Operation. It is created on first read and
        /// reused afterwards.
        /// </summary>
        protected static BitmapSource _icon;
        public override BitmapSource Icon
        {
            get
            {
                // The ?? operator assigns and returns the new image only when _icon is null. Every
                // later call returns the same BitmapSource.
                return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoOperacion.png", UriKind.RelativeOrAbsolute)));
            }
        }

        /// <summary>
        /// True for the sum, ratio, division and statistic operations. These take measures as
        /// inputs instead of points, lines or structures.
        /// </summary>
        public bool IsComplex
        {
            get
            {
                // Each comparison calls a static getter, which can trigger model lookups or
                // construction. The test only matches an instance that is the one those getters
                // return, so a separate copy with the same name gives false.
                return this == ProporcionAngulos ||
                    this == ProporcionDistancias ||
                    this == ProporcionMedidas ||
                    this == DivisionMedidas ||
                    this == SumaAngulos ||
                    this == SumaMedidas ||
                    this == SumaDistancias ||
                    this == Estadistico;
            }
        }

        /// <summary>
        /// Maps a stored name back to its shared operation through the same getters, so a call may
        /// create the operation. Unknown names, and a null name, give null.
        /// </summary>
        public static Operation GetOperationByName(string name)
        {
            // The switch on string is exact and case-sensitive. For example, "Distancia P a P"
            // returns DistanciaPuntoAPunto, while "distancia p a p" reaches the default case.
            switch (name)
            {
                case SumaAngulosNameString:
                    return SumaAngulos;
                case SumaMedidasNameString:
                    return SumaMedidas;
                case SumaDistanciasNameString:
                    return SumaDistancias;
                case DivisionMedidasNameString:
                    return DivisionMedidas;

                case ProporcionDistanciasNameString:
                    return ProporcionDistancias;
                case ProporcionMedidasNameString:
                    return ProporcionMedidas;
                case ProporcionAngulosNameString:
                    return ProporcionAngulos;

                case DistanciaPuntoAPuntoNameString:
                    return DistanciaPuntoAPunto;
                case Angulo2RNameString:
                    return Angulo2R;
                case Angulo3PNameString:
                    return Angulo3P;
                case DistanciaPaRNameString:
                    return DistanciaPaR;
                case DistanciaPaPsRNameString:
                    return DistanciaPaPsR;
                case InterseccionNameString:
                    return Interseccion;
                case InterseccionPRNameString:
                    return InterseccionPR;
                case InterseccionPRAuxP2NameString:
                    return InterseccionPR2;
                case InicioCurvaNameString:
                    return InicioCurva;
                case FinCurvaNameString:
                    return FinCurva;
                case AnteriorCurvaNameString:
                    return AnteriorCurva;
                case PosteriorCurvaNameString:
                    return PosteriorCurva;
                case PrimeraInflexionIzquierdaCurvaNameString:
                    return PrimeraInflexionIzquierdaCurva;
                case UltimaInflexionDerechaCurvaNameString:
                    return UltimaInflexionDerechaCurva;
                case UltimaInflexionIzquierdaCurvaNameString:
                    return UltimaInflexionIzquierdaCurva;
                case AnteriorCurvaAntesPuntoNameString:
                    return AnteriorCurvaAntesPunto;
                case PrimerPuntoDeInlfexionAntesDePuntoCurvaNameString:
                    return PrimerPuntoDeInlfexionAntesDePuntoCurva;
                case MaxDistanciaPuntosContornoNameString:
                    return MaxDistanciaPuntosContorno;
                case MaxDistanciaPuntosContornoSuperiorNameString:
                    return MaxDistanciaPuntosContornoSuperior;
                case PuntoMedioCurvaNameString:
                    return PuntoMedioCurva;
                case InterseccionCurva2NameString:
                    return InterseccionCurva2;
                case InterseccionCurvaNameString:
                    return InterseccionCurva;
                case ParalelaNameString:
                    return ParalelaPR;
                case PuntoRectaBisectrizString:
                    return PuntoRectaBisectriz;
                case PuntoMedioString:
                    return PuntoMedio;
                case PuntoSuperiorCurvaNameString:
                    return PuntoSuperiorCurva;
                case PuntoInferiorCurvaNameString:
                    return PuntoInferiorCurva;
                case EstadisticoString:
                    return Estadistico;
                case PrimeraTgSuperiorDespuesPuntoCurvaNameString:
                    return PrimeraTgSuperiorDespuesPuntoCurva;
                case PrimeraTgInferiorDespuesPuntoCurvaNameString:
                    return PrimeraTgInferiorDespuesPuntoCurva;
                case UltimaAproximacionDerechaNameString:
                    return UltimaAproximacionDerecha;
                // Null is returned rather than an exception, so callers must check the result
                // before use.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds this operation to the visited list once, and to the typed list when it is a T. It
        /// does not descend into its parameters or guide lines.
        /// </summary>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // The Contains check keeps an operation reached several times from being recorded
            // twice.
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                // The type test sits inside the first-visit branch, so the typed list also
                // receives each matching operation only once.
                if (this is T)
                    elementosTExaminados.Add(this as T);
            }
        }


        /// <summary>
        /// These caches are public, unlike the ones at the top of the class. Any code may read
        /// them, and a non-null value placed here is what the matching getter returns.
        /// </summary>
        public static Operation _inicioCurva;
        public const string InicioCurvaNameString = "Punto inicial de la estructura";
        public static Operation _finCurva;
        public const string FinCurvaNameString = "Punto final de la estructura";
        /// <summary>
        /// This field is the cache of the AnteriorCurvaAntesPunto getter. The constant beside it is
        /// the key used by the AnteriorCurva getter.
        /// </summary>
        public static Operation _anteriorCurvaAntesPunto;
        public const string AnteriorCurvaNameString = "Punto anterior de la estructura";
        public static Operation _posteriorCurva;
        public const string PosteriorCurvaNameString = "Punto posterior de la estructura";
        /// <summary>
        /// Private cache and key for PuntoMedio. Its name text is matched in GetOperationByName but
        /// has no case in SampleImage.
        /// </summary>
        private static Operation _puntoMedio;
        public const string PuntoMedioString = "Punto medio entre dos puntos";
        /// <summary>
        /// Private cache and key for Estadistico. Its name selects the medidas-complejas image in
        /// SampleImage.
        /// </summary>
        private static Operation _estadistico;
        public const string EstadisticoString = "Operación estadística entre medidas";
        public static Operation _primeraTgSuperiorDespuesPuntoCurva;
        public const string PrimeraTgSuperiorDespuesPuntoCurvaNameString = "Primera tangente superior sobre curva despues de punto";
        public static Operation _primeraInflexionIzquierdaCurva;
        public const string PrimeraInflexionIzquierdaCurvaNameString = "Primera inflexión izquierda";
        public static Operation _ultimaInflexionDerechaCurva;
        public const string UltimaInflexionDerechaCurvaNameString = "Ultima inflexión derecha";
        public static Operation _ultimaInflexionIzquierdaCurva;
        public const string UltimaInflexionIzquierdaCurvaNameString = "Ultima inflexión izquierda";
        /// <summary>
        /// This field is the cache of the AnteriorCurva getter. The constant beside it is the key
        /// used by the AnteriorCurvaAntesPunto getter.
        /// </summary>
        public static Operation _anteriorCurva;
        public const string AnteriorCurvaAntesPuntoNameString = "Punto anterior de la estructura antes de otro punto";
        public static Operation _ultimaAproximacionDerecha;
        public const string UltimaAproximacionDerechaNameString = "Última aproximación tangencial derecha de la estructura antes de otro punto";
        public static Operation _primerPuntoDeInlfexionAntesDePuntoCurva;
        public const string PrimerPuntoDeInlfexionAntesDePuntoCurvaNameString = "Primer punto de inflexión antes de otro punto sobre curva";
       
        /// <summary>
        /// The two maximum-distance keys differ only by the trailing word "Superior". Exact
        /// matching keeps them apart, so neither may be trimmed or normalised.
        /// </summary>
        public static Operation _maxDistanciaPuntosContorno;
        public const string MaxDistanciaPuntosContornoNameString = "Máxima distancia entre puntos a contorno";
        public static Operation _maxDistanciaPuntosContornoSuperior;
        public const string MaxDistanciaPuntosContornoSuperiorNameString = "Máxima distancia entre puntos a contorno Superior";
        public static Operation _puntoMedioCurva;
        public const string PuntoMedioCurvaNameString = "Punto medio entre puntos sobre contorno";
        public static Operation _puntoInferiorCurva;
        public const string PuntoInferiorCurvaNameString = "Punto inferior de la estructura";
        public static Operation _puntoSuperiorCurva;
        public const string PuntoSuperiorCurvaNameString = "Punto superior de la estructura";

        /// <summary>
        /// The two intersection keys differ by "(invertida)". Their operations share a script, so
        /// the name and the IsReversed default are all that tell them apart.
        /// </summary>
        public static Operation _interseccionCurva;
        public const string InterseccionCurvaNameString = "Punto de intersección entre recta y estructura";
        public static Operation _interseccionCurva2;
        public const string InterseccionCurva2NameString = "Punto de intersección entre recta (invertida) y estructura";
        /// <summary>
        /// Cache and key for the lower-tangent operation. Its upper-tangent counterpart is declared
        /// further up.
        /// </summary>
        public static Operation _primeraTgInferiorDespuesPuntoCurva;
        public const string PrimeraTgInferiorDespuesPuntoCurvaNameString = "Primera tangente inferior sobre curva despues de punto";
    }
}

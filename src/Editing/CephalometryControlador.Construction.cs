/*
 * Builds the editing controller for one cephalometric study on top of BaseControlador: the
 * constructor draws the study's structures and landmarks on the navigation control's ink canvas,
 * fills the list of discardable structures, sets up the toolbar and picks the first editing stage.
 * Structures go first and are then passed to the point list, because the point list is built from
 * the filled structure list. The starting stage depends on the study state, on whether the
 * application's assembly title contains "DBO", on the images of the parent study and on whether
 * the "LicenseType" application property is set. At the end it checks what is still missing, drops
 * a finished study back to InsertedContours and shows one warning. Other methods move the editor
 * to the contour or VV stage and react when the user changes which structures are marked as not
 * present.
 */
#region Using

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Shell;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using MessageBox = System.Windows.MessageBox;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using NewStudy = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using NewTaxonomyNewReport = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report;
using NewCephalometry = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Cephalometry;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Line = System.Windows.Shapes.Line;
using Path = System.Windows.Shapes.Path;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

#endregion

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Ventana de edición de un estudio.
    /// </summary>
    public partial class CephalometryControlador : BaseControlador
    {

        /// <summary>
        /// Almacena el nuevo valor de cambio de los puntos, un punto puede depender de más de uno.
        /// La clave de primer nivel es el Guid de la estructura.
        /// La clave de segundo nivel es el Guid del punto.
        /// </summary>
        public Dictionary<string, Dictionary<string, DistinctivePointDeviation>> _shiftDeviations;

        /// <summary>
        /// Fills _shiftDeviations with a fixed table. The constructor never calls this, so the
        /// field stays null until something calls it, and each call replaces the whole table with a
        /// new one. The outer key is a structure Guid string and the inner key is a point Guid
        /// string, both lowercase and hyphenated. Lookups use the default case-sensitive string
        /// comparer, so keys must be given in exactly this form. One point key can appear under two
        /// structures with different values. For example, the key starting "cb4ac47d" has Shift1
        /// Scale 0.55 under the tongue entry and 0.35 under the palate entry, so a value must
        /// always be looked up by both keys.
        /// </summary>
        public void CreateShiftPointDictionary()
        {
            // Each point gets two AnchorShiftDeviation values, Shift1 and Shift2. An entry written
            // with an empty initializer keeps whatever defaults AnchorShiftDeviation has. Many
            // pairs set AbsoluteDegrees half a turn apart, such as 90 and 270 or 0 and 180, or set
            // Degrees with opposite signs, such as 75 and -75. The collection initializer calls
            // Add for every entry, so a point key repeated inside one structure throws
            // ArgumentException when this method runs, while the same key under two structures is
            // allowed.
            _shiftDeviations = new Dictionary<string, Dictionary<string, DistinctivePointDeviation>>
            {
                {// Lengua
                    "866bec2d-fbdc-47bb-86fd-732135162967",
                    new Dictionary<string, DistinctivePointDeviation>
                    {
                        {// Dorso lingual
                            "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation(),
                                Shift2Deviation=new AnchorShiftDeviation()
                            }
                        },
                        {// Extremo lingual
                            "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale=0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                }
                            }
                        },
                        {// Punta ápice lingual
                            "b6ceb1e3-9708-4000-bccc-c71a549f52b2",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Scale=1.35
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Scale=1.75
                                }
                            }
                        },
                        {// Raíz lengua
                            "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale=1.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270,
                                    Scale=0.75
                                }
                            }
                        },
                        {// Raíz lingual
                            "cb4ac47d-f0d1-4532-a716-a03b7e435c7e",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Scale=0.55
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=0.75
                                }
                            }
                        },
                        {// Ventral lingual
                            "84413e48-48e5-4af2-8d45-99f4adaa0008",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale=1.3
                                }
                            }
                        },
                        {// Vientre lingual
                            "d7d8669f-ba44-4511-b4ba-2575af35edf3",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation(),
                                Shift2Deviation=new AnchorShiftDeviation()
                            }
                        }
                    }
                },
                {// Paladar
                    "30bbb9aa-c0bb-42a7-9b40-3b34ca781469",
                    new Dictionary<string, DistinctivePointDeviation>
                    {
                        {// Raiz lingual paladar
                            "cb4ac47d-f0d1-4532-a716-a03b7e435c7e",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Scale=0.35
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=0.75
                                }
                            }
                        },
                        {// Espina nasal posterior
                            "995310a7-a242-4709-aaeb-360a23176271",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=-10,
                                    Scale=2
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=-10
                                }
                            }
                        },
                        {// Punto A PMX
                            "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90
                                }
                            }
                        },
                        {// ENP
                            "b4528e77-2ba8-4123-a6d6-3da604aafa96",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Scale=3
                                }
                            }
                        },
                        {// ENA
                            "601b3337-595e-4b9e-b85f-648da4c03bac",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270,
                                    Scale=2
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale=1
                                }
                            }
                        },
                        {// Espina nasal posterior paladar
                            "2dc040a0-55da-455a-91fc-fee9f61ef9fb",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Scale=2
                                }
                            }
                        },
                        {// Espina nasal antero-posterior
                            "e49bdba6-3f29-4810-a1f6-b416d4baea0b",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=1.6
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Scale=2.4
                                }
                            }
                        },
                        {// Punta paladar
                            "4dded44a-1c66-444d-a417-fc9b58d21c2a",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=-75
                                }
                            }
                        },
                        {// Punto A PMX paladar
                            "bb3623cc-5ab6-4adc-8452-149f1103d88b",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                }
                            }
                        }
                    }
                },
                {// Hueso Nasal-Maxilar
                    "c2e1d5d0-2ff1-49d5-b908-e73a75d535c5",
                    new Dictionary<string, DistinctivePointDeviation>
                    {
                        {// Espina nasal anterior
                            "0cd24dde-9291-4674-9e6a-a5001548ed56",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=15,
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                }
                            }
                        },
                        {// Punto A PMX
                            "c67c271c-891e-4d19-bb50-21643d138ea6",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90
                                }
                            }
                        },
                        {// Dorso hueso nasal
                            "0dc0843c-6dc5-4106-8295-79d077793414",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Degrees = 25,
                                    Scale=1
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Degrees = -25,
                                    Scale = 0.5
                                }
                            }
                        },
                        {// ENP
                            "5531c3ad-5cfc-4886-9233-0458fc6b5c44",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Degrees = 5,
                                    Scale=1
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Degrees = -5,
                                    Scale = 3
                                }
                            }
                        },
                        {// Anterior mid-maxilar
                            "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Degrees = 45,
                                    Scale = 0.65
                                }
                            }
                        }

                    }

                },

                {// Venticra superior
                    "cbeaed12-e135-4906-9101-96792a2eefdc",
                    new Dictionary<string, DistinctivePointDeviation>
                    {
                        {//Punto A PMX
                            "06bdb76f-22de-43eb-add6-16723ffdc4a8",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                }
                            }
                        },
                        {// Anterior superior
                            "d4258273-408d-4dd2-97df-eb5c468d912e",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale = 0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                }
                            }
                        },
                        {// Anterior-posterior superior
                            "86df296f-c885-48be-beee-0eeb50455e35",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Scale=1.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Scale=1.75
                                }
                            }
                        },
                        {// Posterior superior
                            "e42d8fa9-870c-4b3e-b756-1ab060be2299",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale = 0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270,
                                    Scale = 0.75
                                }
                            }
                        },
                        {// Punta superior
                            "d7e281a8-608f-4a6d-9966-97fa015b7d8b",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=20,
                                    Scale=1.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=20,
                                    Scale=1.75
                                }
                            }
                        },
                        {// Raíz superior
                            "5545de42-8ae3-4535-9c63-d1bd411fd558",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    Scale=0.75
                                }
                            }
                        },
                        {// Vientre anterior para inicio posterior
                            "83f20595-2300-4804-9d95-a633624664b5",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Scale=2.5
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                }
                            }
                        },
                        {// Vientre dorsal
                            "c1d86745-13c0-4f94-8b52-2949d2a2be42",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=245,
                                    Scale=1.5
                                }
                            }
                        },
                        {// Anterior final
                            "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=0.75
                                }
                            }
                        }
                    }
                },
                {// Venticra inferior
                    "c3e4c710-fea2-4960-abfc-79c024bafef5",
                    new Dictionary<string, DistinctivePointDeviation>
                    {
                        {// Comisura anterior
                            "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                }
                            }
                        },
                        {// Apice inferior
                            "39fbfdb1-2333-464a-bac8-7a0eb5033f75",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=65,
                                    Scale=1.5
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                }
                            }
                        },
                        {// Anterior ventral inferior
                            "2c837254-13fb-40a1-a5da-42faa7770a4c",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale = 0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270
                                }
                            }
                        },
                        {// Anterior dorsal inferior
                            "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90,
                                    Scale = 0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270,
                                    Scale=1.7
                                }
                            }
                        },
                        {// Posterior inferior
                            "34900ef4-453f-471a-abe2-26936b998997",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=2.5
                                }
                            }
                        },
                        {// Comisura posterior
                            "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                }
                            }
                        }
                    }
                },
                {// Hueso nasal
                    "a4a67368-d6dd-4b4c-88fa-ff1dc7242f9e",
                    new Dictionary<string, DistinctivePointDeviation>
                    {
                        {// Punta del contorno
                            "e674b25d-6dc4-4546-866e-46e12778bc46",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    Degrees=-10,
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                }
                            }
                        },
                        {// Espina nasal Maxilar
                            "bdd06b42-6004-41d8-9c2c-13c0fb613d3b",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=180,
                                    Scale=0.75
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=0,
                                    Scale=0.5
                                }
                            }
                        },
                        {// Punto A
                            "b42ad414-b694-416b-a674-620353fbbdab",
                            new DistinctivePointDeviation
                            {
                                Shift1Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=90
                                },
                                Shift2Deviation=new AnchorShiftDeviation
                                {
                                    AbsoluteDegrees=270,
                                    Scale=0.75
                                }
                            }
                        }
                    }
                }

            };
        }

        /// <value>
        /// Describe si la cefalometría está retrazada o no.
        /// </value>
        public bool IsRetrazado
        {
            // Set only from the constructor argument, which defaults to false. Nothing shown
            // changes it afterwards.
            get { return _isRetrazado; }
        }

        /// <summary>
        /// Builds the whole editor state in a fixed order: reset shared flags, create the
        /// related-structure and related-point lists, draw structures, fill the not-present list,
        /// draw points, set up the toolbar, choose the stage, attach mouse handlers, and finally
        /// warn about missing elements. Configuration.Reports must contain at least one report,
        /// because the projection Guid for both lists is read from Reports[0].
        /// </summary>
        public CephalometryControlador
        (NavigationControl navigationControl, IStudiable studiable, EdEstudio estudioWindow,
            Dictionary<ButtonId, FlagButtonState> buttonStates, Undoer deshacer, GiocondaMainWindow parentWindow,
            bool isRetrazado = false)
            : base(navigationControl, studiable, estudioWindow, buttonStates, deshacer, parentWindow)
        {
            // Clears the static IsVTOing flag on StructureEntity, which every instance shares, so
            // a value left by earlier work does not carry into this editor.
            Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.StructureEntity.IsVTOing = false;
            // Stored before any drawing so the rest of the constructor and IsRetrazado can read
            // it.
            _isRetrazado = isRetrazado;
            // Writes the default buttons from the preferences into the static
            // CustomizeBotonera.LastInstance, so that instance must already exist when this
            // constructor runs.
            AuxClasses.CustomizeBotonera.LastInstance.BotonesIniciales =
                EasyPreferences.Settings.BotoneraSettings.DefaultButtons;
            _estudioWindow = estudioWindow;
            // Diapocanvas and NavigationControl.InkCanvas are the same canvas object. Its children
            // are cleared before anything is created, so shapes left on it by an earlier editor do
            // not mix with this study's shapes.
            Diapocanvas = NavigationControl.InkCanvas;
            navigationControl.InkCanvas.Children.Clear();

            // Both lists take the projection from the first report only. The point list stays
            // empty here and is filled further down, after the structure list is complete.
            _distinctivePointsRelated = new ListDistinctivePointsRelated(Configuration.Reports[0].Projection.Guid);
            // The structure list is filled with every report in the configuration before any
            // structure entity is matched against it.
            ListStructuresRelated = new ListStructureRelated(Configuration.Reports[0].Projection.Guid, Cephalometry);
            // Estructuras.
            foreach (NewTaxonomyNewReport report in Configuration.Reports)
            {
                // Every report adds its structures. If a report is missing here,
                // GetRelatedStructure finds no match for its entities and they are drawn as free
                // structures.
                ListStructuresRelated.AddReport(report);
            }
            if (Cephalometry.StudyState >= StudyState.Done)
            {
                // Taken from the state the study has on load. The downgrade to InsertedContours at
                // the end of the constructor does not reset this flag, so it stays true for a
                // study that was finished when it was opened.
                _isCompletedStudy = true;
            }
            // Añadimos las estructuras presentes a la lista de taxonomía.
            GenericLog<Log>.AddEntry("Initializate Ventana de edición", 102);
            // ButtonId.VerPuntos is shown again with the rest of the toolbar further down.
            ShowButton(ButtonId.VerPuntos, true);
            // ToList copies the entities first, so removing duplicates inside the loop does not
            // change the sequence being looped over. IsDupe, however, calls GetStructureEntities
            // again each time, so it counts the study's current entities rather than the copy.
            foreach (var structureEntity in Cephalometry.GetStructureEntities().ToList())
            {
                // Two entities count as duplicates when both are bound to the same NewStructure.
                // If each removal shows up in GetStructureEntities, two copies of one structure
                // end like this: the first copy sees a count of 2 and is removed, and the second
                // then sees a count of 1 and is kept.
                if (IsDupe(structureEntity))
                {
                    // A removed duplicate is skipped, so it is never drawn and never linked to a
                    // StructureRelated.
                    Cephalometry.RemoveStructureEntitiy(structureEntity, true);
                    continue;
                }
                // Returns null when no structure from the configured reports matches the entity's
                // bound NewStructure.
                var strR = GetRelatedStructure(structureEntity);
                if (strR == null)
                {
                    // An entity with no matching taxonomy structure still gets a new
                    // StructureRelated wrapped around a new NewStructure named "Estructura libre",
                    // so it is drawn rather than dropped. Its second constructor argument is null.
                    strR = new StructureRelated(new NewStructure { Guid = Guid.Empty, Name = "Estructura libre" }, null);
                }
                strR.StructureEntity = structureEntity;
                // IsInserted is a nullable bool. Setting it to true here makes this structure pass
                // the HasValue filter below that builds the list of structures which are not
                // present.
                strR.IsInserted = true;
                // Called after StructureEntity and IsInserted are set on strR, so CreateStructure
                // receives a fully linked object.
                CreateStructure(strR);
            }
            // Actualizamos la lista de estructuras no presentes.
            _4estructurasNoPresentes.listBoxStructures.SelectionChanged -= ListBoxStructuresSelectionChanged;
            // The SelectionChanged handler is detached before the items are cleared and the hidden
            // ones are preselected, because that handler changes the stage and the visibility.
            // Detaching a handler that was never attached does nothing, and detaching first also
            // keeps the handler from being attached twice when the listbox is reused.
            _4estructurasNoPresentes.listBoxStructures.Items.Clear();
            // Only discardable structures whose IsInserted is not null are listed. Both true and
            // false pass the filter, and only structures never given a value are left out.
            foreach (var item in ListStructuresRelated.StructuresRelated.Where(ele => ele.IsInserted.HasValue && ele.Structure.IsDiscardable))
            {
                _4estructurasNoPresentes.listBoxStructures.Items.Add(item.Structure);
                // A selected item in this list means the structure is hidden. Structures with no
                // entity are listed but start unselected.
                if (item.StructureEntity != null && item.StructureEntity.IsHidden)
                {
                    _4estructurasNoPresentes.listBoxStructures.SelectedItems.Add(item.Structure);
                }
            }
            // Visibility is applied once, directly, for the whole preselection, instead of once
            // for each item added to the selection.
            UpdateVisibleStructures(_4estructurasNoPresentes.listBoxStructures);
            // The handler is attached again only after the list is in its loaded state, so only
            // changes made by the user trigger it.
            _4estructurasNoPresentes.listBoxStructures.SelectionChanged += ListBoxStructuresSelectionChanged;

            // Puntos calculados.
            foreach (NewTaxonomyNewReport report in Configuration.Reports)
            {
                // The point list receives ListStructuresRelated after its entries have been linked
                // to entities and marked as inserted, so AddReport sees which structures are
                // actually present.
                _distinctivePointsRelated.AddReport(report, ListStructuresRelated);
            }
            foreach (DistinctivePointEntity pointEntity in Cephalometry.AddedDistinctivePoints)
            {
                // Finds the first related point whose DistinctivePoint equals the entity's bound
                // taxonomy element, compared with ==. An added point with no match is left out: it
                // is not drawn and not marked as inserted.
                var r = _distinctivePointsRelated.DistinctivePointsRelated.FirstOrDefault(e => e.DistinctivePoint == pointEntity.BoundTaxonomyElement);
                if (r != null)
                {
                    r.DistinctivePointEntity = pointEntity;
                    r.IsInserted = true;
                    // Runs after the entity is assigned and IsInserted is set, the same order as
                    // for structures.
                    CreateDistictivePoint(r, false);
                }
            }

            // Configuración de la botonera
            _editorSnapShot.IsShowBotoneraImagen = true;
            // These snapshot flags take effect when the snapshot is handed to the window with
            // SetSnapShot after the stage is chosen.
            _editorSnapShot.IsShowBlockUnblock = true;
            _editorSnapShot.IsShowEncajar = true;
            ShowButton(ButtonId.BloquearTodo, true);
            ShowButton(ButtonId.BloquearEstructuras, true);
            ShowButton(ButtonId.BloquearPerfiles, true);
            ShowButton(ButtonId.BloquearPuntos, true);
            ShowButton(ButtonId.CerrarCurvas, true);
            ShowButton(ButtonId.VerPuntos, true);
            ShowButton(ButtonId.VerTodo, true);
            ShowButton(ButtonId.VerTrazados, true);
            ShowButton(ButtonId.VerHalo, true);
            ShowButton(ButtonId.VerAbreviatura, true);
            ShowButton(ButtonId.VerImagen, true);
            ShowButton(ButtonId.VerTooltip, true);
            ShowButton(ButtonId.Lupa, false);
            ShowButton(ButtonId.Deshacer, true);
            ShowButton(ButtonId.Rehacer, true);
            ShowButton(ButtonId.Invertir, true);
            // Invertir, BrilloContraste and Negativo are both shown and enabled here, while the
            // other buttons are only shown and keep whatever enabled state they already have.
            EnableButton(ButtonId.Invertir, true);
            ShowButton(ButtonId.BrilloContraste, true);
            EnableButton(ButtonId.BrilloContraste, true);
            ShowButton(ButtonId.Negativo, true);
            EnableButton(ButtonId.Negativo, true);
            // VerVV is always shown, even when the editor does not start in the VV stage.
            ShowButton(ButtonId.VerVV, true);

            // Cambio de etapa actual.
            // Si no tiene ningún punto insertado obligamos a la selección de configuración RX
            var licenseType = Application.Current.Properties["LicenseType"];
            // Reads the title attribute of the WPF resource assembly to detect the edition. The
            // assembly must carry an AssemblyTitleAttribute, or indexing [0] throws.
            var assemblyAttributes = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            var assemblyTitle = ((AssemblyTitleAttribute)assemblyAttributes[0]).Title;
            // The match uses string.Contains, which is ordinal and case-sensitive, so only "DBO"
            // in upper case counts.
            _isDBO = assemblyTitle.Contains("DBO");
            // In the non-DBO branch where this is used, the title test is already known to be
            // false, so the value reduces to the "LicenseType" application property being null.
            var noLicense = licenseType == null && !assemblyTitle.Contains("DBO");
            // A study that has reached InsertedContours or a later state always reopens at contour
            // insertion, whatever the edition or licence.
            if (Studiable.Cephalometry.StudyState >= StudyState.Contours)
            {
                ChangeStage(Stages.InsertContours);
            }
            else
            {
                // In the DBO edition the first stage depends on the images. The photo-adjust check
                // comes first, then the VV check, then contours.
                if (_isDBO)
                {
                    // Matrix is a struct compared by value. A secondary image whose FinalMatrix
                    // still equals Matrix.Identity sends the editor to photo adjustment, while any
                    // other transform, or no secondary image at all, falls through to the next
                    // check.
                    if (Cephalometry.ParentStudy.SecondaryImage != null && Cephalometry.ParentStudy.SecondaryImage.FinalMatrix == Matrix.Identity)
                    {
                        var x = _2AjusteFoto;
                        // The adjust button's click handler is called directly with a null sender
                        // and null arguments before the stage changes, so that handler must work
                        // without them.
                        x.botonAjustar_Click(null, null);
                        ChangeStage(Stages.PhotoAdjust);
                    }
                    else if (Cephalometry.ParentStudy.MainImage.ImageType == NewImageType.RxLateral)
                    {
                        var x = _3EstablecerVV;
                        // Sets up the VV the same way GotoVV does, by calling the handlers with
                        // null arguments and then changing the stage. Here, however, SetSnapShot
                        // is left to the shared call after the event wiring, and the undo history
                        // is not cleaned.
                        x.EstablecerVV(null, null);
                        x.manualVV_Click(null, null);
                        ChangeStage(Stages.StablishVV);
                    }
                    else
                    {
                        // Unlike the other branches, this path also calls SetSnapShot and cleans
                        // the undo history before the shared SetSnapShot call further down.
                        GotoContours();
                    }

                }
                else
                {
                    // Example: a non-DBO build with no "LicenseType" property starts at inserting
                    // non-calculated points, and with the property set it starts at X-ray
                    // configuration.
                    if (noLicense)
                    {
                        ChangeStage(Stages.InsertNotCalculatedPoints);
                    }
                    else
                    {
                        ChangeStage(Stages.ConfigRx);
                    }
                }
                
            }
            // Inicializamos los eventos y mostramos la ventana.
            Diapocanvas.MouseLeftButtonDown += DiapocanvasMouseLeftButtonDown;
            // The mouse handlers are attached only after the stage is chosen, so the handler calls
            // made above run while this controller has no canvas mouse handlers attached.
            Diapocanvas.MouseLeftButtonUp += Diapocanvas_MouseLeftButtonUp;
            Diapocanvas.MouseMove += Diapocanvas_MouseMove;

            // Clicks on the navigation image go to ClickNavigation for the whole life of this
            // controller.
            NavigationControl.ClickOnImagen += ClickNavigation;
            // Hands the window the snapshot after ChangeStage has run, so the window receives the
            // toolbar flags as they stand for the chosen stage.
            EstudioWindow.SetSnapShot(_editorSnapShot, this);

            // Avisamos si tiene elementos aun sin insertar.
            var isCompleteWarning = false;
            // The contour check runs only when the TipoInsercion preference is 0. With any other
            // value, only the point check below can raise the warning.
            if (EasyPreferences.Settings.ContourSettings.TipoInsercion == 0)
            {
                // si tiene contornos
                if (ListStructuresRelated.ManualNotInsertedStructuresRelated.Count > 0
                    && Cephalometry.GetStructureEntities().Count > 0)
                {
                    // The study needs at least one structure entity for this to apply. A study
                    // with no contours drawn at all is not warned about its missing manual
                    // structures.
                    isCompleteWarning = true;
                    // Guardamos el flag que el estudio está incompleto
                    if (Studiable.Cephalometry.StudyState >= StudyState.Done)
                    {
                        // The state is lowered only when it is Finished or later. This happens
                        // after the starting stage is chosen, so it does not change the stage
                        // picked on this load.
                        Studiable.Cephalometry.StudyState = StudyState.Contours;
                    }
                }
            }
            // si tiene puntos insertado tiene que tener todos los calculados y los no calculados
            if (!isCompleteWarning && Cephalometry.AddedDistinctivePoints.Count() > 0
                && (_distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count > 0
                || _distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Count() > 0))
            {
                // The point check runs only when the contour check has not already raised the
                // warning, and only when at least one point has been added. Example: three added
                // points with one calculated point still missing is enough to set the flag.
                isCompleteWarning = true;
                // Guardamos el flag que el estudio está incompleto
                if (Studiable.Cephalometry.StudyState >= StudyState.Done)
                {
                    Studiable.Cephalometry.StudyState = StudyState.Contours;
                }
            }

            // Both checks share one flag, so at most one message is shown however many elements
            // are missing.
            if (isCompleteWarning)
            {
                CustomMessage.Show("Complete el estudio", "Hay elementos pendientes de introducir",
                    MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Obtiene la EstructuraRelacionada correspondiete a partir de la entidad.
        /// </summary>
        /// <param name="structureEntity">estructura a buscar.</param>
        /// <returns>la estructura relacionada</returns>
        private StructureRelated GetRelatedStructure(StructureEntity structureEntity)
        {
            // Casts the bound taxonomy element to StructureDraw and returns the first related
            // structure whose Structure equals that element's NewStructure, or null when there is
            // none.
            return ListStructuresRelated.StructuresRelated.FirstOrDefault(e => e.Structure == ((StructureDraw)structureEntity.BoundTaxonomyElement).NewStructure);
        }

        /// <summary>
        /// Devuelve si esta estructura esta añadida más de una vez.
        /// </summary>
        /// <param name="structureEntity">La estructura a comprobar.</param>
        /// <returns>Un booleano con el valor.</returns>
        private bool IsDupe(StructureEntity structureEntity)
        {
            // Counts, among the study's current entities, those bound to the same NewStructure as
            // the given entity. The given entity is included in the count, so the method returns
            // true only when at least one other entity shares the structure.
            return Cephalometry.GetStructureEntities().Count(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure == (structureEntity.BoundTaxonomyElement as StructureDraw).NewStructure) > 1;
        }

        /// <summary>
        /// Referencia al estudio.
        /// </summary>
        public NewStudy Study
        {
            // Reached through Studiable.Cephalometry on every read, so it always follows the
            // studiable's current cephalometry.
            get { return Studiable.Cephalometry.ParentStudy; }
        }

        /// <summary>
        /// Shortcurt a la configguración del estudio.
        /// </summary>
        protected Models.NewTaxonomy.Configuration Configuration
        {
            // The constructor reads the reports from here, which is why the parent study must have
            // a configuration before this controller is built.
            get { return Studiable.Cephalometry.ParentStudy.Configuration; }
        }

        /// <summary>
        /// Gets the distinctive points related.
        /// </summary>
        /// <returns>The distinctive points related.</returns>
        public ListDistinctivePointsRelated ListDistinctivePointsRelated
        {
            // Filled by the constructor, so it holds the linked points only after construction has
            // finished.
            get { return _distinctivePointsRelated; }
        }

        /// <summary>
        /// Pasa a la etapa de inserción de contornos.
        /// </summary>
        internal void GotoContours()
        {
            // The stage changes first, so SetSnapShot gives the window the snapshot for the
            // contour stage.
            ChangeStage(Stages.InsertContours);
            _estudioWindow.SetSnapShot(_editorSnapShot, this);
            // Cleans the window's Undoer after the switch, so undo and redo do not reach back
            // across the change of stage.
            _estudioWindow._deshacer.Clean();
        }

        /// <summary>
        /// Pasa a la etapa de establecer la vertical verdadera.
        /// </summary>
        internal void GotoVV()
        {
            // Runs the same setup as the constructor's DBO RX-lateral branch: set the VV, click
            // manual VV, then change the stage.
            var establecerVV = _3EstablecerVV;
            establecerVV.EstablecerVV(null, null);
            establecerVV.manualVV_Click(null, null);
            // Afterwards it refreshes the snapshot and cleans the undo history, in the same order
            // as GotoContours.
            ChangeStage(Stages.StablishVV);
            _estudioWindow.SetSnapShot(_editorSnapShot, this);
            _estudioWindow._deshacer.Clean();
        }

        /// <summary>
        /// Actualiza las estructuras visibles al cambiar la selección de estructuras no presentes.
        /// </summary>
        private void ListBoxStructuresSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is cast to ListBox, so this handler must only be attached to a ListBox,
            // as the constructor does with the not-present list.
            UpdateVisibleStructures((ListBox)sender);
            // Once contours exist, changing which structures are not present returns the editor to
            // contour insertion and gives the window a fresh snapshot. Below that state the stage
            // is left as it is.
            if (Studiable.Cephalometry.StudyState >= StudyState.Contours)
            {
                ChangeStage(Stages.InsertContours);
                EstudioWindow.SetSnapShot(_editorSnapShot, this);
            }
            // Runs on every selection change, whether or not the stage changed.
            ChangeVisibility();
        }
    }
}

/*
 * The program's shared message texts, named StringNNN by the screens that show them: the close-case
 * questions and the validation notices of the case header (GiocondaHeaderControl) and of the
 * open/new case screen. The first commit holds no resource file for them, so they are written here
 * from what each caller shows.
 */
namespace Zenvidor.Panacea.Gioconda.Resources
{
    public static class Resources
    {
        /// <summary>Message of the close-case question when the case has unsaved changes.</summary>
        public static string String001 { get { return "El caso tiene cambios sin guardar. ¿Desea guardarlos antes de cerrarlo?"; } }

        /// <summary>Title of the close-case question.</summary>
        public static string String002 { get { return "Cerrar caso"; } }

        /// <summary>Title of the notice shown when the case does not validate.</summary>
        public static string String003 { get { return "Datos incompletos"; } }

        /// <summary>Message of the notice shown when the case does not validate.</summary>
        public static string String004 { get { return "Revise los datos del caso: no se puede guardar hasta que estén completos."; } }

        /// <summary>Thrown when the header is not placed inside a window.</summary>
        public static string String005 { get { return "El control no está dentro de una ventana."; } }

        /// <summary>Title of the question on leaving the open/new case screen with unsaved changes.</summary>
        public static string String006 { get { return "Cambios sin guardar"; } }

        /// <summary>Message of the question on leaving the open/new case screen with unsaved changes.</summary>
        public static string String007 { get { return "El caso abierto tiene cambios sin guardar. ¿Desea guardarlos?"; } }

        /// <summary>Title of the notice shown when the open case does not validate.</summary>
        public static string String008 { get { return "Datos incompletos"; } }

        /// <summary>Message of the notice shown when the open case does not validate.</summary>
        public static string String009 { get { return "Revise los datos del caso antes de guardarlo."; } }

        /// <summary>Subtitle of the open/new case screen's header.</summary>
        public static string String013 { get { return "Abra un caso guardado o cree uno nuevo"; } }

        /// <summary>Title of the open/new case screen's header.</summary>
        public static string String014 { get { return "Abrir caso"; } }
    }
}

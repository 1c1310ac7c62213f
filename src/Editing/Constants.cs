/*
 * Shared editor types: bit flags for button state and shift direction, a result code enum, handler
 * delegates, button identifiers, and snapshots that capture the buttons, description panel, zoom
 * and position.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Editing
{
	/// <summary>
	/// Combine these with |: _Visible | _Enabled is 5, and adding _Pressed gives 7. Zero means
	/// hidden, disabled and not pressed at once.
	/// </summary>
	[Flags]
	public enum FlagButtonState
	{
		_HiddenDisableNotPressed = 0,//00000000
		_Visible = 1,				//00000001
		_Pressed = 2,				//00000010
		_Enabled = 4,				//00000100
	}
	
	public enum MCINotify
	{
		Success=1,
		Superseded=2,
		Aborted=4,
		Failure=8
	}
	
	/// <summary>
	/// These are flags, so H | V is 3 and None (0) means no shift.
	/// </summary>
	[Flags]
	public enum ShiftType
	{
		None = 0,
		H = 1,
		V = 2,
		Dg = 4,
	}

	public delegate void ChangedValueHandler(STOFinal sender);

	public delegate void ChangedShiftTypeHandler(ShiftType shiftType);

	/// <summary>
	/// Handlers get the treatment id and the new state, and return a list of exceptions.
	/// </summary>
	public delegate System.Collections.Generic.List<System.Exception> ChangeStudyStateEvent(System.Guid idTreatment, Models.OrthodonticModel.StudyState studyState);

	public enum ButtonId
	{
        VerPuntos,
        VerTrazados,
        VerAbreviatura,
        VerHalo,
        VerTooltip,
        VerTodo,
        BloquearPuntos,
        BloquearEstructuras,
        BloquearPerfiles,
        BloquearTodo,
        CerrarCurvas,
        Deshacer,
        Rehacer,
        Siguiente,
        SiguienteEnd,
        Anterior,
        Encajar,
        VerImagen,
        VerCefalometriaOriginal,
        VerCefalometriaCrecimiento,
        VerCefalometriaOriginalPreRelacionCentrica,
        VerVV,
        Dientes,
        Ortopedia,
        Lupa,
        Invertir,
        BrilloContraste,
        Negativo,
        Rotar,
        Imprimir,
        CopiarAlPortapeles,
        ActivarDesactivarRotacion,
        CopiarAlPortapeles1_1
	}

	public struct DescriptionSnapShot
	{
		public string Label1;
		public string Label2;
		public string Label3;
		public string Label4;
		public string Label5;
		public string Titulo;
		public string Descripcion;
		public bool IsPlaySound;
		public System.Windows.Media.Imaging.BitmapSource Imagen;
		public System.Windows.Documents.FlowDocument FlowDocumentDescription;
		/// <summary>
		/// Nullable, so a snapshot can leave the sample point unset.
		/// </summary>
		public System.Windows.Point? SamplePointPosition;
	    public string SoundToPlay;
	}

	public struct EditorSnapShot
	{
		/// <summary>
		/// Each ButtonId maps to a combined FlagButtonState, such as 5 for a visible, enabled,
		/// unpressed button.
		/// </summary>
		public System.Collections.Generic.Dictionary<ButtonId , FlagButtonState> ButtonStates;
		public DescriptionSnapShot DescriptionSnapShot;
		public System.Nullable<bool> IsShowBlockUnblock;
		public System.Nullable<bool> IsShowBotoneraImagen;
		public System.Nullable<bool> IsShowEncajar;
		public System.Windows.Media.SolidColorBrush BorderColor;
		public double Zoom;
		public System.Windows.Point Position;
	}

	public delegate void ReproducirSonidoEvent(DescriptionSnapShot descriptionSnapShot);
}

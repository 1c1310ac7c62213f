/*
 * Carries the colour reported by ColorPicker's SelectedColorChanging and SelectedColorChanged
 * events.
 */
using System;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
	public class SelectedColorEventArgs : EventArgs
	{
		public readonly Color SelectedColor;

		public SelectedColorEventArgs(Color color)
		{
			SelectedColor = color;
		}
	}
}

/*
 * The multi-line form of TextBoxSampled, for descriptions, notes and suggestions: the same sampled
 * text field (Text, TextChanged, ReadOnly, ...) whose inner box takes Enter as a new line and wraps
 * long lines.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public class TextBlockSampled : TextBoxSampled
    {
        public TextBlockSampled()
        {
            TextBox.AcceptsReturn = true;
            TextBox.TextWrapping = TextWrapping.Wrap;
            TextBox.VerticalContentAlignment = VerticalAlignment.Top;
            TextBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
    }
}

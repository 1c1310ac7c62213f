/*
 * Wraps a WPF RichTextBox named richText in a user control with formatting toolbars, a font combo,
 * a color picker, a template panel and an image button, and keeps a XAML string copy of its
 * document in the RichText dependency property. Each toolbar button's visibility is a dependency
 * property whose change callback copies the value onto the button, so XAML setters, bindings and
 * the CLR setters all reach the button. Edits made in the editor flow out through
 * richText_TextChanged, which serializes the FlowDocument with XamlWriter into RichText and raises
 * TextChanged. Values set from outside flow in through OnRichTextChanged, which parses them back
 * with XamlReader, and the _introduccionManual flag shared by the two paths keeps the editor's own
 * write-back from being parsed again. Selection changes read the font and foreground under the
 * selection into ComboFuentes and colorPicker, while user changes to those two controls are
 * applied back to the text through SetFontProperty.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Objeto RichTextBox modificado, con todas las propiedades y características que necesitamos en este repositorio.
    /// </summary>
    public partial class MelnelioRichTextBox : UserControl
    {
        /// <summary>
        /// True only while richText_TextChanged is writing the serialized document into RichText;
        /// OnRichTextChanged checks it and skips SetRichText, which would otherwise assign a
        /// freshly parsed Document on every edit made in the editor.
        /// </summary>
        private bool _introduccionManual;
        /// <summary>
        /// Each Visibility registration from here to the RichText one defaults to Visible and names
        /// a static callback that copies the new value onto the matching button; they are
        /// registered as attached properties, but the callbacks cast the target to
        /// MelnelioRichTextBox, so setting one on any other object makes that cast throw.
        /// </summary>
        public static readonly DependencyProperty VisibilityButtonCutProperty = DependencyProperty.RegisterAttached("VisibilityButtonCut", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonCutChanged));
        public static readonly DependencyProperty VisibilityButtonCopyProperty = DependencyProperty.RegisterAttached("VisibilityButtonCopy", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonCopyChanged));
        public static readonly DependencyProperty VisibilityButtonPasteProperty = DependencyProperty.RegisterAttached("VisibilityButtonPaste", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonPasteChanged));
        public static readonly DependencyProperty VisibilityButtonUndoProperty = DependencyProperty.RegisterAttached("VisibilityButtonUndo", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonUndoChanged));
        public static readonly DependencyProperty VisibilityButtonRedoProperty = DependencyProperty.RegisterAttached("VisibilityButtonRedo", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonRedoChanged));
        public static readonly DependencyProperty VisibilityButtonBoldProperty = DependencyProperty.RegisterAttached("VisibilityButtonBold", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonBoldChanged));
        public static readonly DependencyProperty VisibilityButtonItalicProperty = DependencyProperty.RegisterAttached("VisibilityButtonItalic", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonItalicChanged));
        public static readonly DependencyProperty VisibilityButtonUnderlineProperty = DependencyProperty.RegisterAttached("VisibilityButtonUnderline", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonUnderlineChanged));
        public static readonly DependencyProperty VisibilityButtonGrowFrontProperty = DependencyProperty.RegisterAttached("VisibilityButtonGrowFront", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonGrowFontChanged));
        public static readonly DependencyProperty VisibilityButtonShrinkFontProperty = DependencyProperty.RegisterAttached("VisibilityButtonShrinkFont", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonShrinkFontChanged));
        public static readonly DependencyProperty VisibilityButtonBulletsProperty = DependencyProperty.RegisterAttached("VisibilityButtonBullets", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonBulletsChanged));
        public static readonly DependencyProperty VisibilityButtonNumberingProperty = DependencyProperty.RegisterAttached("VisibilityButtonNumbering", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonNumberingChanged));
        public static readonly DependencyProperty VisibilityButtonAlignLeftProperty = DependencyProperty.RegisterAttached("VisibilityButtonAlignLeft", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonAlignLeftChanged));
        public static readonly DependencyProperty VisibilityButtonAlignCenterProperty = DependencyProperty.RegisterAttached("VisibilityButtonAlignCenter", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonAlignCenterChanged));
        public static readonly DependencyProperty VisibilityButtonAlignRightProperty = DependencyProperty.RegisterAttached("VisibilityButtonAlignRight", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonAlignRightChanged));
        public static readonly DependencyProperty VisibilityButtonAlignJustifyProperty = DependencyProperty.RegisterAttached("VisibilityButtonAlignJustify", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonAlignJustifyChanged));
        public static readonly DependencyProperty VisibilityButtonIncreaseIndentProperty = DependencyProperty.RegisterAttached("VisibilityButtonIncreaseIndent", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonIncreaseIndentChanged));
        public static readonly DependencyProperty VisibilityButtonDecreaseIndentProperty = DependencyProperty.RegisterAttached("VisibilityButtonDecreaseIndent", typeof(Visibility), typeof(MelnelioRichTextBox), new PropertyMetadata(Visibility.Visible, OnVisibilityButtonDecreaseIndentChanged));
        /// <summary>
        /// Holds the document as XAML text; an empty or null value reaching OnRichTextChanged
        /// clears the editor's blocks through SetRichText instead of being parsed.
        /// </summary>
        public static readonly DependencyProperty RichTextProperty = DependencyProperty.RegisterAttached("RichText", typeof(string), typeof(MelnelioRichTextBox), new PropertyMetadata("", OnRichTextChanged));

        public MelnelioRichTextBox()
        {
            // Must run before anything else here, because it creates ComboFuentes, richText, the
            // toolbar buttons and the other named elements the class uses.
            this.InitializeComponent();
            // The combo gets its own collection of the system font families;
            // SeleccionarFuenteActual picks a family from Fonts.SystemFontFamilies and then looks
            // it up among these items with IndexOf.
            this.ComboFuentes.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.FontFamily>(System.Windows.Media.Fonts.SystemFontFamilies);
            // The initial focus, the font and color sync and the toolbar trimming wait for Loaded,
            // when the toolbar templates have been applied and FindName can reach their parts.
            this.Loaded += new RoutedEventHandler(this.MelnelioRichTextBox_Loaded);
        }

        /// <summary>
        /// The CLR setter both stores the value and sets the button directly; XAML attributes and
        /// bindings call SetValue without going through this setter, so the change callback is what
        /// keeps the button in step in those cases. The same pattern holds for every Visibility
        /// property below.
        /// </summary>
        public Visibility VisibilityButtonCut
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonCutProperty);
            }

            set
            {
                SetValue(VisibilityButtonCutProperty, value);
                this.buttonCut.Visibility = value;
            }
        }

        public Visibility VisibilityButtonCopy
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonCopyProperty);
            }

            set
            {
                SetValue(VisibilityButtonCopyProperty, value);
                this.buttonCopy.Visibility = value;
            }
        }

        public Visibility VisibilityButtonPaste
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonPasteProperty);
            }

            set
            {
                SetValue(VisibilityButtonPasteProperty, value);
                this.buttonPaste.Visibility = value;
            }
        }

        public Visibility VisibilityButtonUndo
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonUndoProperty);
            }

            set
            {
                SetValue(VisibilityButtonUndoProperty, value);
                this.buttonUndo.Visibility = value;
            }
        }

        public Visibility VisibilityButtonRedo
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonRedoProperty);
            }

            set
            {
                SetValue(VisibilityButtonRedoProperty, value);
                this.buttonRedo.Visibility = value;
            }
        }

        public Visibility VisibilityButtonBold
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonBoldProperty);
            }

            set
            {
                SetValue(VisibilityButtonBoldProperty, value);
                this.buttonBold.Visibility = value;
            }
        }

        public Visibility VisibilityButtonItalic
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonItalicProperty);
            }

            set
            {
                SetValue(VisibilityButtonItalicProperty, value);
                this.buttonItalic.Visibility = value;
            }
        }

        public Visibility VisibilityButtonUnderline
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonUnderlineProperty);
            }

            set
            {
                SetValue(VisibilityButtonUnderlineProperty, value);
                this.buttonUnderline.Visibility = value;
            }
        }

        /// <summary>
        /// Named GrowFront here and in its registration, while it drives buttonGrowFont through
        /// OnVisibilityButtonGrowFontChanged.
        /// </summary>
        public Visibility VisibilityButtonGrowFront
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonGrowFrontProperty);
            }

            set
            {
                SetValue(VisibilityButtonGrowFrontProperty, value);
                this.buttonGrowFont.Visibility = value;
            }
        }

        public Visibility VisibilityButtonShrinkFont
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonShrinkFontProperty);
            }

            set
            {
                SetValue(VisibilityButtonShrinkFontProperty, value);
                this.buttonShrinkFont.Visibility = value;
            }
        }

        public Visibility VisibilityButtonBullets
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonBulletsProperty);
            }

            set
            {
                SetValue(VisibilityButtonBulletsProperty, value);
                this.buttonBullets.Visibility = value;
            }
        }

        public Visibility VisibilityButtonNumbering
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonNumberingProperty);
            }

            set
            {
                SetValue(VisibilityButtonNumberingProperty, value);
                this.buttonNumbering.Visibility = value;
            }
        }

        public Visibility VisibilityButtonAlignLeft
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonAlignLeftProperty);
            }

            set
            {
                SetValue(VisibilityButtonAlignLeftProperty, value);
                this.buttonAlignLeft.Visibility = value;
            }
        }

        public Visibility VisibilityButtonAlignCenter
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonAlignCenterProperty);
            }

            set
            {
                SetValue(VisibilityButtonAlignCenterProperty, value);
                this.buttonAlignCenter.Visibility = value;
            }
        }

        public Visibility VisibilityButtonAlignRight
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonAlignRightProperty);
            }

            set
            {
                SetValue(VisibilityButtonAlignRightProperty, value);
                this.buttonAlignRight.Visibility = value;
            }
        }

        public Visibility VisibilityButtonAlignJustify
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonAlignJustifyProperty);
            }

            set
            {
                SetValue(VisibilityButtonAlignJustifyProperty, value);
                this.buttonAlignJustify.Visibility = value;
            }
        }

        public Visibility VisibilityButtonIncreaseIndent
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonIncreaseIndentProperty);
            }

            set
            {
                SetValue(VisibilityButtonIncreaseIndentProperty, value);
                this.buttonIncreaseIndent.Visibility = value;
            }
        }

        public Visibility VisibilityButtonDecreaseIndent
        {
            get
            {
                return (Visibility)GetValue(VisibilityButtonDecreaseIndentProperty);
            }

            set
            {
                SetValue(VisibilityButtonDecreaseIndentProperty, value);
                this.buttonDecreaseIndent.Visibility = value;
            }
        }

        /// <summary>
        /// The getter uses "as string", so it yields null rather than throwing if the stored value
        /// is not a string; setting a different value runs OnRichTextChanged, which loads the text
        /// into the editor unless the editor itself is the writer.
        /// </summary>
        public string RichText
        {
            get
            {
                return GetValue(RichTextProperty) as string;
            }
            set
            {
                SetValue(RichTextProperty, value);
            }
        }

        /// <summary>
        /// Has no backing field: the template panel's Visibility is the stored state, so the getter
        /// returns true only for Visible and false for both Collapsed and Hidden, and setting false
        /// always collapses the panel rather than hiding it.
        /// </summary>
        public bool ShowTemplates
        {
            set
            {
                if (value == true)
                {
                    this.PanelPlantillas.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.PanelPlantillas.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            get
            {
                return this.PanelPlantillas.Visibility == System.Windows.Visibility.Visible ? true : false;
            }
        }

        /// <summary>
        /// Focuses the editor, syncs the font combo and color picker to the caret, then collapses
        /// the template part named OverflowGrid in each ToolBar that is a direct child of
        /// panelToolBars; toolbars nested deeper than that are not visited.
        /// </summary>
        private void MelnelioRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.richText.Focus();
            this.SeleccionarFuenteActual();
            this.SeleccionarColorActual();
            this.panelToolBars.Children.OfType<ToolBar>().ToList().ForEach(b =>
            {
                // FindName searches the applied template of b, so it returns null when that
                // template has no element with this name, and the null check then leaves that
                // toolbar unchanged.
                var templateRoot = b.Template.FindName("OverflowGrid", b) as FrameworkElement;
                if (templateRoot != null)
                {
                    templateRoot.Visibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Selecciona en la comboFuentes la fuente definida por defecto en el texto.
        /// </summary>
        private void SeleccionarFuenteActual()
        {
            // The handler is detached while the combo is set from code, because
            // ComboFuentes_SelectionChanged would otherwise apply the chosen font back onto the
            // selection; it is reattached at the end of the method.
            this.ComboFuentes.SelectionChanged -= new SelectionChangedEventHandler(this.ComboFuentes_SelectionChanged);
            System.Windows.Media.FontFamily fontdefaut = null;

            if (this.richText.Selection != null)
            {
                try
                {
                    // For a selection with mixed fonts GetPropertyValue returns
                    // DependencyProperty.UnsetValue, so the "as" cast leaves fontdefaut null, the
                    // lambda below throws on fontdefaut.Source, the empty catch swallows it and
                    // the combo keeps its current item.
                    var textRange = new System.Windows.Documents.TextRange(this.richText.Selection.Start, this.richText.Selection.End);
                    fontdefaut = textRange.GetPropertyValue(System.Windows.Documents.TextElement.FontFamilyProperty) as System.Windows.Media.FontFamily;
                    // Maps the selection's family to an installed one by suffix: an entry matches
                    // when the selection's Source ends with that entry's Source, so a Source of
                    // "Verdana, Arial" matches the installed "Arial", and the first match in
                    // enumeration order wins; with no match the result is null and the combo is
                    // not touched.
                    fontdefaut = System.Windows.Media.Fonts.SystemFontFamilies.Where(e => fontdefaut.Source.ToString().EndsWith(e.Source.ToString())).FirstOrDefault();
                }
                catch
                {
                }
            }
            else
            {
                // Reached only when Selection is null; the control-level FontFamily of richText is
                // matched by the same suffix rule.
                fontdefaut = System.Windows.Media.Fonts.SystemFontFamilies.Where(e => this.richText.FontFamily.Source.ToString().EndsWith(e.Source.ToString())).FirstOrDefault();
            }

            if (fontdefaut != null)
            {
                // IndexOf returns -1 when the family is not among the combo items, and setting
                // SelectedIndex to -1 clears the combo's selection.
                this.ComboFuentes.SelectedIndex = this.ComboFuentes.Items.IndexOf(fontdefaut);
            }
            this.ComboFuentes.SelectionChanged += new SelectionChangedEventHandler(this.ComboFuentes_SelectionChanged);
        }

        /// <summary>
        /// Selecciona la fuente en la comboFuentes y el color en la comboColores definida por defecto en el texto.
        /// </summary>
        private void SeleccionarColorActual()
        {
            // The cast to SolidColorBrush throws for a mixed-color selection, where
            // GetPropertyValue returns DependencyProperty.UnsetValue, or for any other brush type;
            // the empty catch then leaves the picker on its previous color.
            if (this.richText.Selection != null)
            {
                var textRange = new System.Windows.Documents.TextRange(this.richText.Selection.Start, this.richText.Selection.End);
                try
                {
                    System.Windows.Media.SolidColorBrush colorBrush = (System.Windows.Media.SolidColorBrush)textRange.GetPropertyValue(System.Windows.Documents.TextElement.ForegroundProperty);
                    this.colorPicker.SelectedColor = colorBrush.Color;
                }
                catch
                {
                }
            }
            else
            {
                this.ComboFuentes.SelectedValue = System.Windows.Media.Colors.Black;
            }

        }

        /// <summary>
        /// Each callback casts obj to this control and copies the new Visibility onto its button;
        /// WPF calls it only when the effective value changes, so setting Visible while the
        /// property is already Visible does not touch the button.
        /// </summary>
        private static void OnVisibilityButtonCutChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonCut.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonCopyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonCopy.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonPasteChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonPaste.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonUndoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonUndo.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonRedoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonRedo.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonBoldChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonBold.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonItalicChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonItalic.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonUnderlineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonUnderline.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonGrowFontChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonGrowFont.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonShrinkFontChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonShrinkFont.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonBulletsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonBullets.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonNumberingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonNumbering.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonAlignLeftChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonAlignLeft.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonAlignCenterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonAlignCenter.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonAlignRightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonAlignRight.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonAlignJustifyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonAlignJustify.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonIncreaseIndentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonIncreaseIndent.Visibility = (Visibility)arg.NewValue;
        }

        private static void OnVisibilityButtonDecreaseIndentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((MelnelioRichTextBox)obj).buttonDecreaseIndent.Visibility = (Visibility)arg.NewValue;
        }

        /// <summary>
        /// Lets outside code put keyboard focus in the editor, as Loaded does when the control
        /// first appears.
        /// </summary>
        public void SetFocusRichTextBox()
        {
            this.richText.Focus();
        }

        /// <summary>
        /// Serializes any FlowDocument to XAML markup with XamlWriter.Save and returns it as a
        /// string that SetRichText can parse back with XamlReader; the instance overload and
        /// richText_TextChanged both use it to produce the RichText value.
        /// </summary>
        public static string GetRichText(System.Windows.Documents.FlowDocument documento)
        {
            byte[] richTextBoxContents = null;
            using (MemoryStream tempStream = new MemoryStream())
            {
                System.Windows.Markup.XamlWriter.Save(documento, tempStream);
                tempStream.Flush();
                // Rewinds to the start after writing, because the byte copy below reads from the
                // current position.
                tempStream.Position = 0;
                int streamlen = 0;
                // The buffer is sized to the whole stream and filled with one ReadByte call per
                // byte, so 1,500 bytes of markup take 1,500 iterations; the loop stops at Length,
                // so ReadByte's -1 end marker is never stored.
                richTextBoxContents = new Byte[tempStream.Length];
                while (streamlen < tempStream.Length)
                {
                    richTextBoxContents[streamlen] = (Byte)tempStream.ReadByte();
                    streamlen++;
                }
                tempStream.Close();
            }
            // Decoded as UTF-8, the same encoding SetRichText uses when it turns the string back
            // into bytes for XamlReader.
            string rtfText = System.Text.Encoding.UTF8.GetString(richTextBoxContents);
            return rtfText;
        }

        /// <summary>
        /// Obtiene el texto con el formato del RichTextBox
        /// </summary>
        public string GetRichText()
        {
            // Serializes the editor's current document, the same text richText_TextChanged stores
            // in RichText.
            return GetRichText(this.richText.Document);
        }

        /// <summary>
        /// Non-empty text must be XAML whose root is a FlowDocument: XamlReader.Load throws on
        /// malformed markup and the cast throws on any other root type, and in both cases the
        /// current document stays in place. Null or empty text clears the blocks of the existing
        /// document instead of replacing the document object, so its own properties such as
        /// LineHeight are kept.
        /// </summary>
        public void SetRichText(string valueRichText)
        {
            if (!string.IsNullOrEmpty(valueRichText))
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(valueRichText)))
                {
                    richText.Document = (System.Windows.Documents.FlowDocument)System.Windows.Markup.XamlReader.Load(ms);
                    ms.Close();
                }
            }
            else
            {
                richText.Document.Blocks.Clear();
            }
        }
        
        /// <summary>
        /// Inserta un texto con formato dentro del RichTextBox
        /// </summary>
        private static void OnRichTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            // External sets go through SetRichText; the flag only blocks the editor's own
            // write-back. Typing a letter raises richText_TextChanged, which raises the flag,
            // writes the new XAML into RichText, arrives here with the flag up and returns without
            // reloading, then lowers the flag in its finally block.
            var editor = (MelnelioRichTextBox)obj;
            if (!editor._introduccionManual) editor.SetRichText((string)arg.NewValue);
        }

        /// <summary>
        /// Cuando se produce un cambio en la propiedad RichText
        /// </summary>
        public event HasChangedHandler TextChanged;

        /// <summary>
        /// Invokes TextChanged with the given sender when at least one handler is attached; with
        /// none attached the call does nothing.
        /// </summary>
        protected void OnTextChangedHandlerEvent(object sender)
        {
            if (this.TextChanged != null)
            {
                this.TextChanged(sender);
            }
        }

        /// <summary>
        /// Cuando acaba un cambio en el texto RichText, sea por la introduccion manual o por la carga de la propiedad Richtext
        /// </summary>
        private void richText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag goes up before RichText is written so that OnRichTextChanged skips the
            // reload. TextChanged subscribers run while it is still up, so a RichText assignment
            // made inside such a handler is stored but not loaded into the editor. The finally
            // block lowers it even if serialization or a handler throws, so later external sets
            // are not ignored.
            _introduccionManual = true;
            try
            {
                this.RichText = GetRichText(this.richText.Document);
                OnTextChangedHandlerEvent(this);
            }
            finally
            {
                _introduccionManual = false;
            }
        }
        
        private void buttonAddTemplate_Click(object sender, RoutedEventArgs e)
        {
            // SelectedValue is read as a ComboBoxItem, which holds when the combo's items are
            // ComboBoxItem elements and no SelectedValuePath is set; the item's Tag, turned into a
            // string with ToString, is the template text, and an item without a Tag inserts
            // nothing.
            var plantilla = this.ComboPlantillas.SelectedValue as ComboBoxItem;
            if (plantilla != null && plantilla.Tag != null)
            {
                // Assigning Selection.Text replaces the selected text, or inserts at the caret
                // when the selection is empty, as plain text without formatting.
                this.richText.Selection.Text = plantilla.Tag.ToString();
            }
        }

        /// <summary>
        /// Lets the user pick an image file and appends it in a new paragraph at the end of the
        /// document, not at the caret.
        /// </summary>
        private void buttonImage_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openDialogFotocarnet = new System.Windows.Forms.OpenFileDialog();
            // The part before the bar is the text shown in the dialog and the part after it lists
            // the accepted patterns separated by semicolons.
            openDialogFotocarnet.Filter = "Tipos de Imagen (*.jpg, *.gif, *.png, *.tif, *.bmp) | *.jpg;*.gif;*.png;*.tif;*.bmp";
            // Restores the process's current directory after the dialog closes, so choosing a file
            // elsewhere does not change it.
            openDialogFotocarnet.RestoreDirectory = true;
            if (openDialogFotocarnet.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(openDialogFotocarnet.FileName))
                {
                    System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph();
                    paragraph = new System.Windows.Documents.Paragraph();
                    // The image is loaded from the chosen file path as a Uri; adding the Image to
                    // Inlines wraps the UIElement in an InlineUIContainer inside the paragraph.
                    System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(openDialogFotocarnet.FileName));
                    System.Windows.Controls.Image imageObject = new System.Windows.Controls.Image();
                    imageObject.Source = bitmapImage;
                    paragraph.Inlines.Add(imageObject);
                    richText.Document.Blocks.Add(paragraph);
                }
            }
        }

        /// <summary>
        /// Applies a FontFamily or a Color to the target's selection; any other value, including
        /// null when the font combo has no selected item, changes nothing and only refocuses the
        /// editor. A non-empty selection is formatted directly, while an empty one prepares the
        /// formatting for the text typed next.
        /// </summary>
        private static void SetFontProperty(System.Windows.Controls.RichTextBox target, object value)
        {
            if (target == null) return;
            if (target.Selection != null)
            {
                if (target.Selection.IsEmpty)
                {
                    // When the caret is not inside a paragraph, a new paragraph carrying the
                    // property is appended at the end of Blocks; the caret is not moved into it.
                    if (target.Selection.Start.Paragraph == null)
                    {
                        var newParagraph = new System.Windows.Documents.Paragraph();
                        if (value is System.Windows.Media.FontFamily)
                        {
                            newParagraph.FontFamily = value as System.Windows.Media.FontFamily;
                        }
                        else if (value is System.Windows.Media.Color)
                        {
                            newParagraph.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)value);
                        }
                        target.Document.Blocks.Add(newParagraph);
                    }
                    else
                    {
                        System.Windows.Documents.TextPointer curCaret = target.CaretPosition;
                        // Only top-level Blocks are searched and the caret must lie strictly
                        // inside one: CompareTo gives -1 when ContentStart is before the caret and
                        // 1 when ContentEnd is after it. A caret exactly at a block's ContentStart
                        // or ContentEnd matches nothing, and a caret inside a List finds the List
                        // rather than its inner paragraph.
                        var curBlock = target.Document.Blocks.Where(x => x.ContentStart.CompareTo(curCaret) == -1
                            && x.ContentEnd.CompareTo(curCaret) == 1).FirstOrDefault();

                        if (curBlock != null)
                        {
                            var curParagraph = curBlock as System.Windows.Documents.Paragraph;
                            // Given a TextPointer, the Run constructor inserts the empty run at
                            // the caret; given null, which happens when the block is not a
                            // Paragraph, the run is created but never inserted, so the property
                            // set below does not reach the document.
                            System.Windows.Documents.Run newRun = new System.Windows.Documents.Run(string.Empty, curParagraph != null ? curCaret : null);
                            if (value is System.Windows.Media.FontFamily)
                            {
                                newRun.FontFamily = value as System.Windows.Media.FontFamily;
                            }
                            else if (value is System.Windows.Media.Color)
                            {
                                newRun.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)value);
                            }
                            if (curParagraph != null)
                            {
                                // Moving the caret into the empty run makes the text typed next
                                // take the run's font or color.
                                target.CaretPosition = newRun.ContentStart;
                            }
                        }
                    }    

                }

                else
                {
                    // A non-empty selection is formatted over exactly its range; a Color is
                    // wrapped in a new SolidColorBrush because ForegroundProperty takes a Brush.
                    var textRange = new System.Windows.Documents.TextRange(target.Selection.Start, target.Selection.End);
                    if (value is System.Windows.Media.FontFamily)
                    {
                        textRange.ApplyPropertyValue(System.Windows.Documents.TextElement.FontFamilyProperty, value as System.Windows.Media.FontFamily);
                    }
                    else if (value is System.Windows.Media.Color)
                    {
                        textRange.ApplyPropertyValue(System.Windows.Documents.TextElement.ForegroundProperty, new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)value));
                    }
                }
            }
            // Returns keyboard focus to the editor so typing can resume after using the combo or
            // the picker.
            target.Focus();
        }

        private void ComboFuentes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is the FontFamily item itself; when it is null, SetFontProperty
            // applies nothing.
            SetFontProperty(this.richText, this.ComboFuentes.SelectedValue as System.Windows.Media.FontFamily);
        }

        /// <summary>
        /// Runs on every caret move or selection change: it sets the document's LineHeight to 0.5,
        /// then updates the combo and picker to what lies under the new selection, and since
        /// SeleccionarFuenteActual detaches the combo handler this sync does not reformat the text.
        /// </summary>
        private void richText_SelectionChanged(object sender, RoutedEventArgs e)
        {
            this.richText.Document.LineHeight = 0.5;
            this.SeleccionarFuenteActual();
            this.SeleccionarColorActual();
        }

        private void ColorPicker_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            // SetFontProperty acts on e.SelectedColor only when it is a Color, applying it to the
            // selection or to the text typed next.
            SetFontProperty(this.richText, e.SelectedColor);
        }
    }
}
